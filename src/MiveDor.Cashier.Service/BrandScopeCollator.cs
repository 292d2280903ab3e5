/*
 * Selects the order items whose brand matches the promotion item's BrandId. Sorting passes a
 * constant key, which keeps input order because OrderBy is stable, and then applies the shared
 * SortPromotionItemCommom pass.
 */
using System.Collections.Generic;
using System.Linq;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Promotion;
using MiveDor.Cashier.Service.SaleOrder.PlaceOrder;

namespace MiveDor.Cashier.Service
{
    public class BrandScopeCollator : IScopeCollator
    {
        public List<PosOrderItem> GetScopedOrderItems(List<PosOrderItem> source, PromotionItem promotionItem)
        {
            return source.FindOrderItemsByBrand(promotionItem.BrandId);
        }

        public List<PromotionItem> SortPromotionItems(List<PromotionItem> promotionItems)
        {
            return PromotionApplyHelper.SortPromotionItemCommom(promotionItems.OrderBy(o => 1));
        }
    }
}
