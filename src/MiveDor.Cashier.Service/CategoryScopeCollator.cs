/*
 * Selects the order items that fall under the promotion item's CategoryPath, including descendant
 * categories, through FindCategoryDescendantOrderItems.
 */
using System.Collections.Generic;
using System.Linq;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Promotion;
using MiveDor.Cashier.Service.SaleOrder.PlaceOrder;

namespace MiveDor.Cashier.Service
{
    public class CategoryScopeCollator : IScopeCollator
    {
        public List<PosOrderItem> GetScopedOrderItems(List<PosOrderItem> source, PromotionItem promotionItem)
        {
            return source.FindCategoryDescendantOrderItems(promotionItem.CategoryPath);
        }

        public List<PromotionItem> SortPromotionItems(List<PromotionItem> promotionItems)
        {
            // Longer CategoryPath strings sort first, so deeper, more specific categories are
            // tried before their ancestors in the common sort. A null path counts as length 0 and
            // sorts last.
            return PromotionApplyHelper.SortPromotionItemCommom(promotionItems.OrderByDescending(o => o.CategoryPath?.Length ?? 0));
        }
    }
}
