/*
 * Reuses the direct special-price executor's pricing for the NewCommer mode, then relabels each
 * affected order item as an activity in its final step. The item and every PreferentialShared
 * entry take the activity id from PromotionId and the activity product id from the promotion
 * item's Id. Promotion id, mode and item id are cleared.
 */
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Promotion;
using MiveDor.Cashier.Service.SaleOrder.PlaceOrder;

namespace MiveDor.Cashier.Service
{
    public class NewCommerActivityExecutor : DirectSpecialPromotionExecutor
    {
        public override PromotionMode PromotionMode => PromotionMode.NewCommer;

        protected override void TheFinalPromotionTransformationActivity(PosOrderItem orderItem, PromotionItem promotionItem)
        {
            orderItem.IsPromotion = false;
            orderItem.IsActivity = true;
            orderItem.PromotionMode = PromotionMode.None;
            // The activity type recorded is 特价活动, while the executor's PromotionMode is NewCommer.
            orderItem.ActivityType = MarketingActivityType.特价活动;
            orderItem.ActivityId = promotionItem?.PromotionId ?? 0;
            orderItem.ActivityProductId = promotionItem?.Id ?? 0;

            if (orderItem.PreferentialShareds != null)
            {
                foreach (var PreferentialShared in orderItem.PreferentialShareds)
                {
                    PreferentialShared.ActivityId = promotionItem?.PromotionId ?? 0;
                    PreferentialShared.ActivityType = MarketingActivityType.特价活动;
                    PreferentialShared.ActivityProductId = promotionItem?.Id ?? 0;

                    PreferentialShared.PromotionId = 0;
                    PreferentialShared.PromotionMode = PromotionMode.None;
                    PreferentialShared.PromotionItemId = 0;
                }

            }
        }
    }
}
