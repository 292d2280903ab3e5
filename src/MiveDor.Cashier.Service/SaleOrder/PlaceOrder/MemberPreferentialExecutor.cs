/*
 * Applies member-level pricing to each given line. The member's level is looked up by ID among all
 * levels. If no level matches, a warning is logged and every line is returned as remaining.
 * Otherwise each line's member price is computed from the level and is applied only when it is
 * strictly below the sale price. An applied line is marked as member-priced, repriced, and given a
 * rounded discount value and a preferential. Applied lines and the rest are returned separately.
 */
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums.Member;
using MiveDor.Cashier.Model.Product;
using System.Collections.Generic;
using System.Linq;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{

    public class MemberPreferentialExecutor : PreferentialExecutorBase
    {
        public override PreferentialType PreferentialType => PreferentialType.Member;

        protected override PreferentialExecutedResult ExecutePreferentialCore(IList<PosOrderItem> orderItems, PreferentialExecutingContext context)
        {
            QueryMemberModel member = context.Member;
            Assert.NotNull(member, "会员不能为空");
            Assert.NotNull(context.AllMemberLevels, "会员等级集合不能为空");

            // Find returns null when no level carries the member's level ID, and that case is
            // handled just below.
            PosMemberLevel posMemberLevel = context.AllMemberLevels.Find(o => o.ID == context.Member.memberLevelId);
            if (posMemberLevel == null)
            {
                PricingLogger.Warn($"当前会员[{member.memberNo} {member.mname}]会员等级数据缺失，无法计算会员优惠");
                return new PreferentialExecutedResult
                {
                    AppliedOrderItems = new List<PosOrderItem>(),
                    RemainingOrderItems = orderItems.ToList()
                };
            }

            // Discountmode is parsed into the price-type enum, with SalePrice passed as the
            // default value.
            MemberLevelPriceType discountMode = EnumUtil.Parse(posMemberLevel.Discountmode, MemberLevelPriceType.SalePrice);
            List<PosOrderItem> appliedDics = new List<PosOrderItem>();
            foreach (var orderItem in orderItems)
            {
                decimal calcuatedPrice = MemberPriceHelper.ComputeMemberPriceByMemberLevel(posMemberLevel, orderItem);
                // A member price equal to or above the sale price gives no benefit, so the line is
                // left unchanged and ends up in the remaining list.
                if (calcuatedPrice >= orderItem.Saleprice)
                {
                    continue;
                }

                //对商品项添加优惠信息
                orderItem.MemberPriceType = discountMode;
                orderItem.IsMemberPrice = true;

                OrderItemHelper.ChangeOrderItemPrice(orderItem, calcuatedPrice);
                // The discount value is computed from the sale price and the member price, then
                // rounded before it is stored.
                orderItem.MemberDiscount = PriceHelper.RoundPrice(PriceHelper.ComputeDiscountValue(orderItem.Saleprice, calcuatedPrice));

                AppendPreferential(orderItem, orderItem.Saleprice, orderItem.Totalamount);

                appliedDics.Add(orderItem);
            }

            return new PreferentialExecutedResult
            {
                AppliedOrderItems = appliedDics,
                RemainingOrderItems = orderItems.Except(appliedDics).ToList()
            };
        }
    }
}
