/*
 * Declares the stock list operations: province and city area lookup, paged stock search, supplier
 * lookup and creation, and batch warehouse in, out, check, cancel and listing. Nine members return
 * tasks, while the paged search and both inventory cache methods run synchronously.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Product.Model;
using Product.Model.Response;
using Product.Model.Stock;
using MiveDor.Cashier.Dtos.Product;

namespace Product.Core.Interfaces.Stock
{
    public interface IProductStockList
    {
        Task<List<CityAreaModel>> GetProvincesCityArea();
        (List<ProductStockExtendDto>, int) SearchProductStocksPaging(int pageSize, int pageIndex, StockMainSearchParam searchParam);
        /// <summary>
        /// Takes both a product id and a spec id, so the last supplier is found per product
        /// specification.
        /// </summary>
        Task<InvSupplierVo> GetLastSupplier(long productId, long productSpecId);
        Task<SupplierListResult> GetSupplierList(string searchValue);
        Task<ProductResBase> CreateSupplier(SupplierDetailInfo info);
        Task<BatchWarehouseInResponse> BatchWarehouseIn(BatchWarehouseInPara para);
        Task<BatchWarehouseOutResponse> BatchWarehouseOut(BatchWarehouseOutPara para);
        Task<QueryBatchListResponse> QueryBatchList(QueryBatchListPara para);
        Task<StockCheckResponse> BatchWarehouseCheck(BatchWarehouseCheckPara para);
        Task<BatchWarehouseCancelResponse> BatchWarehouseCancel(BatchWarehouseCancelPara para);
        /// <summary>
        /// 同类型缓存新增
        /// </summary>
        /// <param name="spceId"></param>
        /// <param name="productId"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        int AddInventory(long spceId, long productId, decimal num);
        /// <summary>
        /// 同类型缓存修改
        /// </summary>
        /// <param name="spceId"></param>
        /// <param name="productId"></param>
        /// <param name="num"></param>
        /// <param name="price"></param>
        /// <param name="lastPrice"></param>
        /// <returns></returns>
        int UpdateInventory(long spceId, long productId, decimal num, string price, string lastPrice);
    }
}
