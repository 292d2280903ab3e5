/*
 * Limits a product-scoped promotion item to the order items with the same spec id; sorting keeps
 * input order before the shared common pass.
 */
using System.Collections.Generic;
using System.Linq;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Promotion;
using MiveDor.Cashier.Service.SaleOrder.PlaceOrder;

namespace MiveDor.Cashier.Service
{
    using MiveDor.Cashier.Model.Enums;

    public class ProductScopeCollator : IScopeCollator
    {
        public List<PosOrderItem> GetScopedOrderItems(List<PosOrderItem> source, PromotionItem promotionItem)
        {
            // A SpecId of zero or less means no spec restriction, so the source instance itself is
            // returned. Otherwise FindAll builds a new list, possibly empty, of the items with an
            // equal SpecID.
            if (promotionItem.SpecId <= 0)
                return source;
            return source.FindAll(o => o.SpecID == promotionItem.SpecId);
        }

        public List<PromotionItem> SortPromotionItems(List<PromotionItem> promotionItems)
        {
            return PromotionApplyHelper.SortPromotionItemCommom(promotionItems.OrderBy(o => 1));
        }
    }
}
