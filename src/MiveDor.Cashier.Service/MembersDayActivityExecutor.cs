/*
 * Reuses the direct-discount executor's pricing for members-day, then in the final step relabels
 * each affected order item as a members-day activity instead of a promotion. The item and each
 * PreferentialShared entry take the activity id from PromotionId and the activity product id from
 * the promotion item's Id. Promotion fields are zeroed so the discount is recorded only as an
 * activity.
 */
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Promotion;
using MiveDor.Cashier.Service.SaleOrder.PlaceOrder;

namespace MiveDor.Cashier.Service
{
    public class MembersDayActivityExecutor : DirectDiscountPromotionExecutor
    {
        public override PromotionMode PromotionMode => PromotionMode.MembersDay;

        protected override void TheFinalPromotionTransformationActivity(PosOrderItem orderItem, PromotionItem promotionItem)
        {
            orderItem.IsPromotion = false;
            orderItem.IsActivity = true;
            orderItem.PromotionMode = PromotionMode.None;
            orderItem.ActivityType = MarketingActivityType.MembersDay;
            // A null promotionItem yields ids of 0 instead of throwing.
            orderItem.ActivityId = promotionItem?.PromotionId ?? 0;
            orderItem.ActivityProductId = promotionItem?.Id ?? 0;


            if (orderItem.PreferentialShareds != null)
            {
                foreach (var PreferentialShared in orderItem.PreferentialShareds)
                {
                    PreferentialShared.ActivityId = promotionItem?.PromotionId ?? 0;
                    PreferentialShared.ActivityType = MarketingActivityType.MembersDay;
                    PreferentialShared.ActivityProductId = promotionItem?.Id ?? 0;

                    PreferentialShared.PromotionId = 0;
                    PreferentialShared.PromotionMode =  PromotionMode.None;
                    PreferentialShared.PromotionItemId = 0;
                }

            }
        }
    }
}
