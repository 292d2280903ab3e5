/*
 * Contract for a source that returns the user's selected products as EssentialPricedProduct items
 * for price-tag scheme printing.
 */
using System.Collections.Generic;
using MiveDor.Cashier.Model.Product.Item;

namespace MiveDor.Cashier.Pages.PriceTag.SchemePrint.Schemes
{
    public interface IEssentialProductSelector
    {
        /// <summary>
        /// 用户选择商品
        /// </summary>
        /// <returns></returns>
        List<EssentialPricedProduct> GetSelectedProdcts();
    }
}
