/*
 * Selects the order items a promotion item applies to, with one method per scope: every item, the
 * items under a category path, the items of a brand, or the items with one spec ID.
 */
using System.Collections.Generic;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Promotion;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    public static class PromotionScopeOrderItemFinder
    {
        public static List<PosOrderItem> GlobalFinder(
            List<PosOrderItem> source,
            Model.Promotion.PromotionItem promotionItem)
        {
            // Returns the same list instance rather than a copy, so changing the result changes
            // the source.
            return source;
        }

        public static List<PosOrderItem> CategoryFinder(
            List<PosOrderItem> source,
            Model.Promotion.PromotionItem promotionItem)
        {
            // Category matching is done by the item's CategoryPath.
            return OrderItemHelper.FindCategoryDescendantOrderItems(source, promotionItem.CategoryPath);
        }

        public static List<PosOrderItem> BrandFinder(
            List<PosOrderItem> source,
            Model.Promotion.PromotionItem promotionItem)
        {
            return OrderItemHelper.FindOrderItemsByBrand(source, promotionItem.BrandId);
        }

        public static List<PosOrderItem> ProductFinder(
            List<PosOrderItem> source,
            Model.Promotion.PromotionItem promotionItem)
        {
            // FindAll returns a new list by exact SpecID match, which is empty if nothing matches.
            return source.FindAll(o => o.SpecID == promotionItem.SpecId);
        }
    }
}
