/*
 * Contract for paged product searches. Each method takes a page size, a page index and a
 * ProductMainSearchParam, and returns one page plus the total match count through an out
 * parameter.
 */
using System.Collections.Generic;
using MiveDor.Cashier.Dtos.Param;
using MiveDor.Cashier.Dtos.Product;

namespace Product.Core.Interfaces
{
    public interface IProductMainService
    {
        List<ProductListInfo> SearchProductsPaging(int pageSize, int pageIndex, ProductMainSearchParam searchParam, out int totalCount);
        List<ProductListInfo> SearchProductsPageing(int pageSize, int pageIndex, ProductMainSearchParam searchParam, out int totalCount);
        List<ProductListInfo> SearchAIProductsPageing(int pageSize, int pageIndex, ProductMainSearchParam searchParam, out int totalCount);

    }
}
