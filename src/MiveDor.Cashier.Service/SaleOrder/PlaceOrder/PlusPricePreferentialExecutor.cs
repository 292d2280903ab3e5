/*
 * Applies plus-member prices to order lines under a per-order cap on the total plus discount. The
 * discount already held by plus-priced lines in context.OrderItems seeds a running total. Each
 * candidate line is duplicated, and its plus price must beat the ordinary member price.
 * TryApplySpecialPriceLimit then asks DecideAppliableAmountWithLimit how many units fit under the
 * cap, shrinks the duplicate to that quantity and prices it. Units that do not fit are cloned from
 * the source line into the remaining list. Consumed source lines are finally removed from that
 * list by ID, and the result reports whether the cap was hit.
 */
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Product;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Collections;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    /// <summary>
    /// Plus会员优惠执行器
    /// Plus会员优惠会把原来订单明细继续拆分
    /// </summary>
    public class PlusPricePreferentialExecutor : PreferentialExecutorBase
    {
        public override PreferentialType PreferentialType => PreferentialType.PlusPrice;

        protected override PreferentialExecutedResult ExecutePreferentialCore(IList<PosOrderItem> orderItems, PreferentialExecutingContext context)
        {
            QueryMemberModel member = context.Member;
            decimal sumPerOrderLimit = 0;
            sumPerOrderLimit = default;
            // This reads context.OrderItems rather than the orderItems argument, so discount
            // already given to plus-priced lines counts against the cap.
            List<PosOrderItem> limitDic = context.OrderItems.Where(o => o.IsPlusPrice).ToList();
            bool isExceedLimit = false;
            if (limitDic.IsNotNullAndEmpty())
            {
                sumPerOrderLimit = limitDic.Sum(o => o.PlusDiscountAmount);
            }


            Assert.NotNull(member, "会员不能为空");
            Assert.NotNull(context.AllMemberLevels, "会员等级集合不能为空");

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

            List<PosOrderItem> appliedDics = new List<PosOrderItem>();
            Dictionary<string, decimal> quantityLimitMap = new Dictionary<string, decimal>();

            List<PosOrderItem> remains = new List<PosOrderItem>();
            List<PosOrderItem> consumedItems = new List<PosOrderItem>();
            // 满减数额
            decimal fullsubtractAmount = sumPerOrderLimit;
            foreach (var orderItem in orderItems)
            {
                // Work happens on a duplicate. The source line is tracked in consumedItems, while
                // the duplicate goes to either the applied list or the remaining list.
                PosOrderItem originalOrderItemToApply = OrderItemHelper.DuplicateOrderItem(orderItem);
                // The member's plusMemberDiscountAmount is passed on as the per-order cap on plus
                // discount.
                decimal fullsubtractOnce = member.plusMemberDiscountAmount;
                decimal calcuatedPrice = MemberPriceHelper.ComputeMemberPriceByMemberLevel(posMemberLevel, orderItem);
                decimal calcuatedPlusMemberPrice = MemberPriceHelper.ComputePlusMemberPriceByMemberLevel(posMemberLevel, member, orderItem);
                // The plus price must be strictly below the ordinary member price. Otherwise the
                // untouched duplicate is kept as remaining.
                if (calcuatedPlusMemberPrice >= calcuatedPrice)
                {
                    remains.Add(originalOrderItemToApply);
                    continue;
                }

                bool isLimitExist = member.plusMonthlyDiscountLimit > decimal.Zero;
                PosOrderItem appliedItem = TryApplySpecialPriceLimit(originalOrderItemToApply, calcuatedPlusMemberPrice, member.plusSchemeId, member.plusMemberPriceType, fullsubtractOnce, fullsubtractAmount, out bool applied, out decimal remainingDic);
                if (applied == false)
                {
                    // A refused line with a positive remainder sets the flag that reports the cap
                    // as exceeded.
                    isExceedLimit = remainingDic > 0;
                    remains.Add(originalOrderItemToApply);
                    continue;
                }

                if (isLimitExist)
                {
                    decimal appliedAmount = appliedItem.TotalQuantity;

                }
                // The used amount grows with every applied item, so each later item is checked
                // against the amount used so far.
                fullsubtractAmount += appliedItem.PlusDiscountAmount;



                // A positive remainder means only part of the quantity fitted. For example, with
                // 10 of cap room at 3 off per unit on 5 units, 3 units apply and 2 are cloned from
                // the source line as a new remaining line.
                if (remainingDic > 0)//分单
                {
                    PosOrderItem remainingOrderItem = OrderItemHelper.CloneNewOrderItemByQuantity(orderItem, remainingDic);
                    isExceedLimit = true;
                    // The leftover quantity is inserted at the source item's index so remaining
                    // lines keep roughly the original order; the index is capped at the list length
                    // once earlier items were skipped.
                    remains.Insert(Math.Min(orderItems.IndexOf(orderItem), remains.Count), remainingOrderItem);//插到指定位置
                }

                consumedItems.Add(orderItem);
                appliedDics.Add(appliedItem);
            }
            // Any entry in remains that shares an ID with a consumed source line is dropped.
            OrderItemHelper.RemoveRangeById(remains, consumedItems);
            return new PreferentialExecutedResult
            {
                AppliedOrderItems = appliedDics,
                RemainingOrderItems = remains,
                ExceedLimitAmount = isExceedLimit
            };
        }
        /// <summary>
        /// Splits a line's quantity against a cap on total discount and returns whether any unit
        /// applies. Example: cap 20, 12 already used, Price 10, new price 7, quantity 4. The room
        /// is 8 and the full saving is 12, which is over 8. So 8 divided by 3 truncates to 2
        /// applied units, leaving 2 remaining.
        /// </summary>
        protected static bool DecideAppliableAmountWithLimit(PosOrderItem orderItem, decimal limitDecPerOrder, decimal previousAppliedDec, decimal price, out decimal appliedDec, out decimal remaining)
        {
            // A cap of zero or below means no limit, so the whole TotalQuantity applies.
            if (limitDecPerOrder > 0)
            {
                //判断该单品购物是否应用优惠
                decimal reminingCanApplyDec = limitDecPerOrder - previousAppliedDec;
                if (reminingCanApplyDec > 0)
                {
                    // The full saving is the per-unit saving times TotalQuantity, and a split is
                    // needed only when it exceeds the room left.
                    if (((orderItem.Price - price) * orderItem.TotalQuantity) > reminingCanApplyDec)
                    {//项目需要分单
                        // This is reached only when a positive room is exceeded, so the per-unit
                        // saving is nonzero here; Truncate drops fractional units.
                        appliedDec = System.Math.Truncate(reminingCanApplyDec / (orderItem.Price - price));
                        // A room smaller than one unit's saving applies nothing and leaves the
                        // whole quantity remaining.
                        if (appliedDec == 0)
                        {//余额无法优惠最小的数量单位
                            appliedDec = default;
                            remaining = orderItem.TotalQuantity;
                            return false;
                        }
                        remaining = orderItem.TotalQuantity - appliedDec;
                    }
                    else
                    {//当前购物未超出该优惠购物额度计划，当前物品全额在该优惠中执行
                        appliedDec = orderItem.TotalQuantity;
                        remaining = default;
                    }
                }
                else
                {//该优惠购买额度已经用完
                    // The room is already used up, so nothing applies and the full quantity
                    // remains.
                    appliedDec = default;
                    remaining = orderItem.TotalQuantity;
                    return false;
                }
            }
            else
            {
                appliedDec = orderItem.TotalQuantity;
                remaining = default;
            }
            return true;
        }

        /// <summary>
        /// Prices a duplicated line at the plus price within the cap, changing it in place and
        /// returning it. It returns null with applied false when the plus price is not below the
        /// sale price or when the cap leaves no whole unit. Otherwise it reduces the quantity when
        /// needed, tags the scheme and price type, changes the price, derives PlusDiscount from the
        /// sale price and records a preferential.
        /// </summary>
        private PosOrderItem TryApplySpecialPriceLimit(PosOrderItem orderItemToApply, decimal price, long plusSchemeId, PlusVipPriceType plusVipPriceType, decimal perOrderLimit, decimal previousAppliedDec, out bool applied, out decimal remaining)
        {
            if (price >= orderItemToApply.Saleprice)
            {//如果当前的优惠价格不比原售价低，则无需计算
                applied = false;
                remaining = orderItemToApply.Totalamount;
                return null;
            }
            //验证并拆分订单项主体
            decimal appliedDec;
            applied = DecideAppliableAmountWithLimit(orderItemToApply, perOrderLimit, previousAppliedDec, price, out appliedDec, out remaining);
            if (applied == false)
            {
                return null;
            }

            //只有订单项进行了拆分才能应用到该订单
            if (orderItemToApply.TotalQuantity != appliedDec)
            {
                // The quantity is reduced before the price is changed, so ChangeOrderItemPrice
                // works on the applied units only.
                OrderItemHelper.ChangeOrderItemQuantity(orderItemToApply, appliedDec);
            }
            //订单项应用关联的会员特惠方案ID
            orderItemToApply.plusSchemeId = plusSchemeId;
            orderItemToApply.PlusPriceType = plusVipPriceType;
            orderItemToApply.IsPlusPrice = true;
            OrderItemHelper.ChangeOrderItemPrice(orderItemToApply, price, true);
            // PlusDiscount is computed from the sale price and the plus price, and is not rounded
            // here.
            orderItemToApply.PlusDiscount = PriceHelper.ComputeDiscountValue(orderItemToApply.Saleprice, price);

            AppendPreferential(orderItemToApply, orderItemToApply.Saleprice, orderItemToApply.Totalamount);
            return orderItemToApply;
        }
        /// <summary>
        /// Accumulates an amount per key, adding it to an existing entry or creating the entry with
        /// that amount.
        /// </summary>
        private static void AddOrIncreaseLimitAmount(System.Collections.Generic.Dictionary<string, decimal> quantityLimitMap, string quantityLimitKey, decimal totalAmount)
        {
            if (quantityLimitMap.ContainsKey(quantityLimitKey))
            {
                quantityLimitMap[quantityLimitKey] += totalAmount;
            }
            else
            {
                quantityLimitMap[quantityLimitKey] = totalAmount;
            }
        }
    }
}
