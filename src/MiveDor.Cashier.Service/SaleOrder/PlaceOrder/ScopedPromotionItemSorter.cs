/*
 * Ranks candidate promotion items within each scope and returns a new sorted list, leaving the
 * input order untouched. The global, brand and product sorters use the same order: the latest
 * ConfirmDate first, then the larger BuyAmount, then the smaller Id.
 */
using System.Collections.Generic;
using System.Linq;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    public static class ScopedPromotionItemSorter
    {
        public static List<Model.Promotion.PromotionItem> GlobalSorter(
            List<Model.Promotion.PromotionItem> promotionItems)
        {
            // The final Id sort breaks every remaining tie, so equal dates and amounts still give
            // the same order on every run.
            return
                promotionItems.OrderByDescending(o => o.ConfirmDate)
                    .ThenByDescending(o => o.BuyAmount)
                    .ThenBy(o => o.Id)
                    .ToList();
        }

        public static List<Model.Promotion.PromotionItem> CategorySorter(
            List<Model.Promotion.PromotionItem> promotionItems)
        {
            // A longer CategoryPath string ranks first regardless of date, so a path of length 12
            // precedes one of length 6. A null path counts as length 0 and sorts last.
            return
                promotionItems.OrderByDescending(o => o.CategoryPath?.Length ?? 0)
                    .ThenByDescending(o => o.ConfirmDate)
                    .ThenByDescending(o => o.BuyAmount)
                    .ThenBy(o => o.Id)
                    .ToList();
        }

        public static List<Model.Promotion.PromotionItem> BrandSorter(
            List<Model.Promotion.PromotionItem> promotionItems)
        {
            return
                promotionItems.OrderByDescending(o => o.ConfirmDate)
                    .ThenByDescending(o => o.BuyAmount)
                    .ThenBy(o => o.Id)
                    .ToList();
        }

        public static List<Model.Promotion.PromotionItem> ProductSorter(
            List<Model.Promotion.PromotionItem> promotionItems)
        {
            return
                promotionItems.OrderByDescending(o => o.ConfirmDate)
                    .ThenByDescending(o => o.BuyAmount)
                    .ThenBy(o => o.Id)
                    .ToList();
        }
    }
}
