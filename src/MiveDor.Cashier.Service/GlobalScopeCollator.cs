/*
 * Puts every order item in scope and returns the same list instance rather than a copy. Sorting
 * uses a constant key, which keeps input order, and then the shared SortPromotionItemCommom pass.
 */
using System.Collections.Generic;
using System.Linq;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Promotion;
using MiveDor.Cashier.Service.SaleOrder.PlaceOrder;

namespace MiveDor.Cashier.Service
{
    public class GlobalScopeCollator : IScopeCollator
    {
        public List<PosOrderItem> GetScopedOrderItems(List<PosOrderItem> source, PromotionItem promotionItem)
        {
            return source;
        }

        public List<PromotionItem> SortPromotionItems(List<PromotionItem> promotionItems)
        {
            return PromotionApplyHelper.SortPromotionItemCommom(promotionItems.OrderBy(o => 1));
        }
    }
}
