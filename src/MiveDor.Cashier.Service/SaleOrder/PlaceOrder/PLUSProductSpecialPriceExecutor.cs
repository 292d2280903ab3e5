/*
 * Applies member-specific PLUS special prices under a per-spec quota. It first requires a member
 * and the member level list, then finds the member's level; without one, every line is returned as
 * remaining. Each line is duplicated and priced only when the member holds a custom special price
 * for its spec, that price has quota left, and it is not above either level-based price. The quota
 * already used counts context lines marked as PLUS special plus quantity applied earlier in this
 * pass, tracked in quantityLimitMap. Any quantity beyond the quota is cloned back into the
 * remaining list.
 */
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Product;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    public class PLUSProductSpecialPriceExecutor : PreferentialExecutorBase
    {
        public override PreferentialType PreferentialType => PreferentialType.Member;

        /// <summary>
        /// 将PLUS会员价优惠执行到指定订单项
        /// </summary>
        /// <param name="orderItems"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        protected override PreferentialExecutedResult ExecutePreferentialCore(IList<PosOrderItem> orderItems, PreferentialExecutingContext context)
        {
            var member = context.Member;
            Assert.NotNull(member, "会员不能为空");
            Assert.NotNull(context.AllMemberLevels, "会员等级集合不能为空");

            // Lines anywhere in the context that are already flagged as PLUS special count toward
            // the quota used for their spec.
            var plusCustomizationOrderItems = context.OrderItems.Where(o => o.IsPlusSepcialPrice).ToList();
            
            #region 获取当前会员等级 不再依赖 会员权益

            var currentMemberLevel = context.AllMemberLevels.Find(o => o.ID == context.Member.memberLevelId);
            if (currentMemberLevel == null)
            {
                PricingLogger.Warn($"当前会员[{member.memberNo} {member.mname}]会员等级数据缺失，无法计算会员优惠");

                return new PreferentialExecutedResult
                {
                    AppliedOrderItems = new List<PosOrderItem>(),
                    RemainingOrderItems = orderItems.ToList()
                };
            }

            #endregion

            var appliedOrderItems = new List<PosOrderItem>();
            var remainingOrderItems = new List<PosOrderItem>();
            var duplicatingOrderIds = new List<PosOrderItem>();

            var quantityLimitMap = new Dictionary<string, decimal>();
            
            foreach (var orderItem in orderItems)
            {
                var clonedOrderItem = OrderItemHelper.DuplicateOrderItem(orderItem);
                var orderedSpecItems = plusCustomizationOrderItems.Where(o => o.SpecID == clonedOrderItem.SpecID).ToList();

                bool isCustomSpecial = false;
                decimal spPrice = decimal.Zero;
                decimal remainingQuantity = decimal.Zero;
                decimal orderedQuantity = orderedSpecItems.IsNotNullAndEmpty() ? orderedSpecItems.Sum(o => o.TotalQuantity) : decimal.Zero;

                /*
                 * 判断个人是否有定制的PLUS价格，并且额度未用完
                 */
                if (member.isFixedCycleBuySpecialProduct && member.plusMemberPriceProducts.IsNotNullAndEmpty())
                {
                    var specialPriceProduct = member.plusMemberPriceProducts.FirstOrDefault(o => o.specId == orderItem.SpecID);

                    // The remaining quota is limitNumber minus periodNumber. For example, a limit
                    // of 5 with 3 already used leaves 2, and a missing product leaves 0.
                    remainingQuantity = specialPriceProduct != null ? specialPriceProduct.limitNumber - specialPriceProduct.periodNumber : decimal.Zero;
                    if (specialPriceProduct != null && remainingQuantity > decimal.Zero)
                    {
                        isCustomSpecial = true;
                        spPrice = specialPriceProduct.specialPrice;
                    }
                }
                var plusPrice = MemberPriceHelper.ComputeMemberPriceByMemberLevel(currentMemberLevel, orderItem);
                var plusMemberPrice = MemberPriceHelper.ComputePlusMemberPriceByMemberLevel(currentMemberLevel, member, orderItem);
                /*
                 * 如果存在定制的价格(SpecialPrice>0)，
                 * 比较参加定制的价格与会员价，采用最便宜的
                 * 如果定制的价格高于会员价，或不存在定制的价格，则不应用
                 */

                var isBigger = isCustomSpecial && (spPrice > plusMemberPrice || spPrice > plusPrice);
                // The custom price must not exceed either the level member price or the PLUS
                // member price. For example, a special price of 8 against prices of 9 and 7.5 is
                // rejected. Lines without a custom special price have spPrice 0 and are skipped
                // too.
                if (isBigger|| (!isCustomSpecial && spPrice == decimal.Zero))
                {
                    remainingOrderItems.Add(clonedOrderItem);
                    continue;
                }

                if (remainingQuantity <= decimal.Zero)
                {          
                    remainingOrderItems.Add(clonedOrderItem);
                    continue;
                }

                var isNeedLimitQuantity = remainingQuantity > decimal.Zero;
                string quantityLimitKey = null;
                if (isNeedLimitQuantity)
                {
                    quantityLimitKey = orderItem.SpecID.ToStringEx();
                    // Quantity applied to earlier lines of the same spec in this loop is added
                    // here, so cart lines that were split share one quota.
                    orderedQuantity += quantityLimitMap.ContainsKey(quantityLimitKey) ? quantityLimitMap[quantityLimitKey] : decimal.Zero;
                }


                // The remaining quota serves as the limit and orderedQuantity as the amount
                // already used. For example, a quota of 2 with none used and a line of 3 gives 2
                // applied and remainingOrders of 1.
                var appliedOrderToApplied = TryApplySpecialPriceOrDiscountWithQuantityLimit(clonedOrderItem, spPrice, member.plusSchemeId, remainingQuantity, orderedQuantity, out var applied, out var remainingOrders);
                
                // Nothing is applied when the special price is not below the sale price or the
                // quota is used up. The untouched duplicate then stays remaining.
                if (!applied)
                {
                    remainingOrderItems.Add(clonedOrderItem);
                    continue;
                }

                if (isNeedLimitQuantity)
                {
                    // 如果购物车中有相同的商品，则增加额度（因为相同商品可能会被切割）
                    var appliedQuantity = appliedOrderToApplied.TotalQuantity;
                    // Recording the applied quantity lowers the quota seen by later lines of this
                    // spec.
                    AddOrIncreaseLimitQuantity(quantityLimitMap, quantityLimitKey, appliedQuantity);
                }

                if (remainingOrders > decimal.Zero)
                {
                    var remainingItem = OrderItemHelper.CloneNewOrderItemByQuantity(orderItem, remainingOrders);
                    // The unpriced excess is cloned from the original line and inserted at that
                    // line's index, capped at the list length.
                    remainingOrderItems.Insert(Math.Min(orderItems.IndexOf(orderItem), remainingOrderItems.Count), remainingItem);
                }

                // The original is recorded for the id-based removal from the remaining list that
                // runs before returning.
                duplicatingOrderIds.Add(orderItem);
                appliedOrderItems.Add(appliedOrderToApplied);
            }

            //移除被尝试应用了促销的订单
            OrderItemHelper.RemoveRangeById(remainingOrderItems, duplicatingOrderIds);
            
            return new PreferentialExecutedResult
            {
                AppliedOrderItems = appliedOrderItems,
                RemainingOrderItems = remainingOrderItems
            };
        }

        /// <summary>
        /// 增加或增加商品的限量数量（同款商品可能在购物车不同行）
        /// </summary>
        /// <param name="quantityLimitMap"></param>
        /// <param name="quantityLimitKey"></param>
        /// <param name="totalQuantity"></param>
        private static void AddOrIncreaseLimitQuantity(Dictionary<string, decimal> quantityLimitMap, string quantityLimitKey, decimal totalQuantity)
        {
            // The first use of a key creates its entry and later uses add to it, so totals
            // accumulate per spec.
            if (quantityLimitMap.ContainsKey(quantityLimitKey))
            {
                quantityLimitMap[quantityLimitKey] += totalQuantity;
            }
            else
            {
                quantityLimitMap[quantityLimitKey] = totalQuantity;
            }
        }

        /// <summary>
        /// 决定数量优惠（如限制每人限购5个）的可应用数量
        /// </summary>
        /// <param name="orderItem"></param>
        /// <param name="limitQtyPerOrder"></param>
        /// <param name="previousAppliedQuantity"></param>
        /// <param name="appliedQuantity"></param>
        /// <param name="remaining"></param>
        /// <returns>是否可以应用</returns>
        protected static bool DecideAppliableQuantityWithLimit(PosOrderItem orderItem, decimal limitQtyPerOrder, decimal previousAppliedQuantity, out decimal appliedQuantity, out decimal remaining)
        {
            // A limit of zero or less means no limit: the whole line applies and nothing remains.
            if (limitQtyPerOrder > decimal.Zero)
            {
                // Example: a limit of 5 with 3 used gives 2 available, so a line of 4 applies 2
                // and leaves 2.
                var availableQuantity = limitQtyPerOrder - previousAppliedQuantity;                
                if (availableQuantity > decimal.Zero)
                {
                    appliedQuantity = Math.Min(orderItem.TotalQuantity, availableQuantity);
                    remaining = orderItem.TotalQuantity - appliedQuantity;
                }
                else
                {
                    // With the quota spent, the method returns false and reports the full quantity
                    // as remaining.
                    appliedQuantity = decimal.Zero;
                    remaining = orderItem.TotalQuantity;
                    return false;
                }
            }
            else
            {
                appliedQuantity = orderItem.TotalQuantity;
                remaining = decimal.Zero;
            }

            return true;
        }

        /// <summary>
        /// 尝试应用特价或折扣（数量优惠）
        /// </summary>
        /// <param name="orderItemToApply">待应用期特价或折扣的商品</param>
        /// <param name="price">特价或折扣价</param>
        /// <param name="plusSchemeId">方案ID</param>
        /// <param name="perOrderLimit">每单限量</param>
        /// <param name="previousAppliedQuantity">已应用商品数量</param>
        /// <param name="applied">是否应用成功</param>
        /// <param name="remaining">剩余未应用商品数量</param>
        /// <returns></returns>
        private PosOrderItem TryApplySpecialPriceOrDiscountWithQuantityLimit(PosOrderItem orderItemToApply, decimal price, long plusSchemeId, decimal perOrderLimit, decimal previousAppliedQuantity, out bool applied, out decimal remaining)
        {
            // A special price not below the sale price gives no benefit. Nothing changes, and null
            // is returned with the full quantity remaining.
            if (price >= orderItemToApply.Saleprice)
            {
                applied = false;
                remaining = orderItemToApply.TotalQuantity;
                return null;
            }

            applied = DecideAppliableQuantityWithLimit(orderItemToApply, perOrderLimit, previousAppliedQuantity, out var appliedQuantity, out remaining);
            // 不能应用特价或折扣
            if (!applied)
                return null;

            // The passed line is shrunk in place to the applied quantity. The caller hands in its
            // duplicate, and later clones the excess from the original line.
            if (orderItemToApply.TotalQuantity != appliedQuantity)
            {
                OrderItemHelper.ChangeOrderItemQuantity(orderItemToApply, appliedQuantity);
            }

            // Price and amount are read after any quantity change but before repricing, so
            // AppendPreferential records the reduction on the applied quantity only.
            var originalPrice = orderItemToApply.Price;
            var originalOrderAmount = orderItemToApply.Amount;

            orderItemToApply.plusSchemeId = plusSchemeId;
            orderItemToApply.IsPlusSepcialPrice = true;
            orderItemToApply.FirstPreferentialType = PreferentialType;
            OrderItemHelper.ChangeOrderItemPrice(orderItemToApply, price, false);

            // PlusDiscount is derived from the sale price and the special price by the discount
            // helper.
            orderItemToApply.PlusDiscount = PriceHelper.ComputeDiscountValue(orderItemToApply.Saleprice, price);
            AppendPreferential(orderItemToApply, originalPrice, originalOrderAmount, null, decimal.Zero);
            return orderItemToApply;
        }
    }
}
