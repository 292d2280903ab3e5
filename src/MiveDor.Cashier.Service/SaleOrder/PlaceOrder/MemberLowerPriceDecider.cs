/*
 * Decides, for each product spec in a member's order, whether the member gets a fixed-cycle
 * special price, the PLUS member price or the member-level price, and in one variant drops specs
 * where a promotion gives a lower price. Both Decide methods price the list returned by
 * DuplicateOrderItems, store one decision per SpecID in a dictionary of decided type and price,
 * and then map those decisions back onto the caller's source items. DecideMemberPreferential also
 * runs ComparePriceWithPromotions and removes specs in promotionPriceSpecIds, and it reports
 * through ref exceedLimit when the PLUS discount allowance falls short of the saving. The activity
 * helpers execute the top available activity of one type and split the items into applied and
 * remaining lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Member.PLUSMember;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Model.Promotion;
using MiveDor.Cashier.Model.Promotion.Activities;
using MiveDor.Cashier.Model.SaleOrder.PlaceOrder;
using MiveDor.Cashier.Service.SaleOrder.ActivityApply;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    /// <summary>
    /// 会员最低价决策器
    /// </summary>
    public class MemberLowerPriceDecider
    {
        /// <summary>
        /// 决定会员优惠（会员等级折扣、会员折扣券、PLUS会员）
        /// </summary>
        /// <param name="sourceOrderItems"></param>
        /// <param name="member"></param>
        /// <param name="memberLevels"></param>
        /// <param name="schemeSet"></param>
        /// <param name="exceedLimit"></param>
        /// <returns></returns>
        public List<MemberPriceDecidedItem> DecideMemberPreferential(List<PosOrderItem> sourceOrderItems, QueryMemberModel member, List<PosMemberLevel> memberLevels, PreferentialSchemeSet schemeSet, ref bool exceedLimit)
        {
            // Prices are worked out on this list, but the result is built from sourceOrderItems
            // further down, so each MemberPriceDecidedItem refers to the caller's own
            // PosOrderItem.
            var duplicatedOrderItems = OrderItemHelper.DuplicateOrderItems(sourceOrderItems);

            var result = new List<MemberPriceDecidedItem>();
            // An empty item list or a null member gives an empty list, never null.
            if (duplicatedOrderItems.IsNullOrEmpty() || member == null)
            {
                return result;
            }

            // A null memberLevels counts as empty, so the level is not found and the method logs a
            // warning and returns an empty result.
            var memberLevel = (memberLevels ?? new List<PosMemberLevel>()).Find(o => o.ID == member.memberLevelId);
            if (memberLevel == null)
            {
                PricingLogger.Warn($"会员等级缺失，数据未可能未下载或数据异常，当前会员[id={member.id}, memberNo={member.memberNo}, levelId={member.memberLevelId}]");
                return result;
            }

            // Maps SpecID to the decided type and price. Every Add below is guarded by
            // ContainsKey, so when several items share a SpecID the first item's decision stands
            // for all of them.
            var memberPriceDictionary = new Dictionary<long, System.Tuple<MemberPriceDecidedType, decimal>>();
            //针对商品进行比价
            foreach (var orderItem in duplicatedOrderItems)
            {
                // （1）普通会员价 
                var memberPriceIsLess = ComputeMemberPrice(memberLevel, orderItem, out var memberPrice);

                // -1 marks a price or count that is unavailable or was not computed, and the
                // comparisons below test for it.
                var tmpPeriodicSpecialMemberPrice = decimal.MinusOne;
                var plusPriceIsLess = false;
                var plusPrice = decimal.MinusOne;
                var remainLimitCount = decimal.MinusOne;

                // （2）周期购买特价 
                if (member.isFixedCycleBuySpecialProduct
                    && member.plusMemberPriceProducts.IsNotNullAndEmpty())
                {
                    // Only the first fixed-cycle entry whose specId matches is used.
                    var tempItem = member.plusMemberPriceProducts.FirstOrDefault(o => o.specId == orderItem.SpecID);

                    // The entry counts only while limitNumber is not below periodNumber. For
                    // example, limit 5 and period 3 give a remaining count of 2, and limit 3 and
                    // period 3 give 0.
                    if (tempItem != null
                        && tempItem.limitNumber - tempItem.periodNumber >= decimal.Zero)
                    {
                        remainLimitCount = tempItem.limitNumber - tempItem.periodNumber;
                        //本地比前台多了一层限购数量判断。所以用前台的价格会接近一样的结果。
                        tmpPeriodicSpecialMemberPrice = tempItem.specialPrice;
                    }
                }

                // （3）PLUS会员价 
                if (member.isPlusMember && member.isPlusMemberPrice)
                {
                    // Because && binds tighter than ||, this reads (limit > 0 && amount > 0) ||
                    // limit == 0. A negative monthly limit, or a positive limit with no remaining
                    // amount, leaves plusPrice at -1.
                    if (member.plusMonthlyDiscountLimit > decimal.Zero
                        && member.plusMemberDiscountAmount > decimal.Zero
                        || member.plusMonthlyDiscountLimit == decimal.Zero
                        )
                    {
                        plusPriceIsLess = ComputePLUSMemberPrice(orderItem, memberLevel, member, out plusPrice);
                    }
                }
                // （3.7）周期购买特惠的优先级在最高（如果经过是一个最低价的话）
                if (tmpPeriodicSpecialMemberPrice != decimal.MinusOne)
                {
                    // The fixed-cycle price wins when it is below the PLUS price. A PLUS price of
                    // -1 (not computed) also lets the fixed-cycle price through.
                    if (tmpPeriodicSpecialMemberPrice < plusPrice || plusPrice == decimal.MinusOne)
                    {
                        // With a remaining count of 0 (limit equal to period), the fixed-cycle
                        // price is skipped here and the item falls through to the PLUS and level
                        // checks.
                        if (remainLimitCount > decimal.Zero)
                        {
                            if (!memberPriceDictionary.ContainsKey(orderItem.SpecID))
                            {
                                memberPriceDictionary.Add(orderItem.SpecID, Tuple.Create(MemberPriceDecidedType.FixedCycle, tmpPeriodicSpecialMemberPrice));
                                // continue ends this item's checks, so the PLUS and level branches
                                // cannot overwrite the fixed-cycle decision.
                                continue;
                            }
                        }
                    }
                }

                // PLUS wins only when it is below the sale price and below the level price, and
                // only while exceedLimit is false. Once any earlier item or the caller sets the
                // flag, later items cannot get the PLUS price.
                if (!memberPriceDictionary.ContainsKey(orderItem.SpecID) && plusPriceIsLess && plusPrice < memberPrice && !exceedLimit)
                {
                    // The remaining PLUS amount must be larger than the saving, or equal -1. For
                    // example, Price 50 and plusPrice 40 give a saving of 10: an amount of 15
                    // takes PLUS, while 10 or 8 falls through to the level price.
                    if (member.plusMemberDiscountAmount > orderItem.Price - plusPrice || member.plusMemberDiscountAmount == decimal.MinusOne)
                    {
                        memberPriceDictionary.Add(orderItem.SpecID, Tuple.Create(MemberPriceDecidedType.PlusMember, plusPrice));
                        continue;
                    }
                }

                // A level price not strictly below Saleprice is only logged, so the item gets no
                // entry here.
                if (!memberPriceIsLess)
                {
                    PricingLogger.Info($"比价，{OrderItemHelper.GetLogTag(orderItem)}计算出来的会员价={memberPrice}，未低于售价{orderItem.Saleprice}, 此会员价无效");
                }
                else if (!memberPriceDictionary.ContainsKey(orderItem.SpecID))
                {
                    // The flag is raised when a positive PLUS amount is smaller than the PLUS
                    // saving, even if the PLUS price was not below the level price. With amount 8
                    // and saving 10 it becomes true, the item takes the level price, and the flag
                    // stays set for the rest of the loop and for the caller.
                    if (member.plusMemberDiscountAmount < orderItem.Price - plusPrice && plusPriceIsLess && member.plusMemberDiscountAmount > decimal.Zero)
                    {
                        exceedLimit = true;
                    }

                    memberPriceDictionary.Add(orderItem.SpecID, Tuple.Create(MemberPriceDecidedType.MemberLevel, memberPrice));
                }
            }
            // Collects specs whose promotion price undercuts the decided member price; those specs
            // are left out of the result.
            var promotionPriceSpecIds = new HashSet<long>();
            //与优惠限时特价比价
            ComparePriceWithPromotions(schemeSet.Promotions, sourceOrderItems, member, memberPriceDictionary, ref promotionPriceSpecIds);

            // Walking the source items means every item with the same SpecID receives the same
            // decided type.
            foreach (var orderItem in sourceOrderItems)
            {
                // An item is returned only if a member price was decided for its spec and no
                // promotion beat that price.
                if (memberPriceDictionary.TryGetValue(orderItem.SpecID, out var decidedPrice) && !promotionPriceSpecIds.Contains(orderItem.SpecID))
                {
                    result.Add(new MemberPriceDecidedItem()
                    {
                        DecidedType = decidedPrice.Item1,
                        OrderItem = orderItem,
                    });
                    // Checking IsTraceEnabled first avoids building the log string when tracing is
                    // off.
                    if (PricingLogger.IsTraceEnabled)
                    {
                        PricingLogger.Trace($"比价，{OrderItemHelper.GetLogTag(orderItem)}享受会员价，类型为{decidedPrice.Item1}，价格={decidedPrice.Item2}");
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 决定会员优惠（会员等级折扣、会员折扣券、PLUS会员）
        /// </summary>
        /// <param name="sourceOrderItems"></param>
        /// <param name="member"></param>
        /// <param name="memberLevels"></param>
        /// <param name="schemeSet"></param>
        /// <param name="exceedLimit"></param>
        /// <returns></returns>
        public List<MemberPriceDecidedItem> DecideMemberAndPlusPreferential(List<PosOrderItem> sourceOrderItems, QueryMemberModel member, List<PosMemberLevel> memberLevels, PreferentialSchemeSet schemeSet,bool exceedLimit)
        {
            // Same steps as DecideMemberPreferential but without the remaining-count and
            // PLUS-allowance checks and without the promotion comparison. exceedLimit is only read
            // here.
            var duplicatedOrderItems = OrderItemHelper.DuplicateOrderItems(sourceOrderItems);

            var result = new List<MemberPriceDecidedItem>();

            // An empty item list or a null member yields an empty list.
            if (duplicatedOrderItems.IsNullOrEmpty() || member == null)
            {
                return result;
            }

            // A null memberLevels is treated as empty, and a missing level ends in a warning and
            // an empty result.
            var memberLevel = (memberLevels ?? new List<PosMemberLevel>()).Find(o => o.ID == member.memberLevelId);
            if (memberLevel == null)
            {
                PricingLogger.Warn($"会员等级缺失，数据未可能未下载或数据异常，当前会员[id={member.id}, memberNo={member.memberNo}, levelId={member.memberLevelId}]");
                return result;
            }

            // Holds one decision per SpecID, and the first item with a given SpecID decides for
            // all of them.
            var memberPriceDictionary = new Dictionary<long, System.Tuple<MemberPriceDecidedType, decimal>>();
            //针对商品进行比价
            foreach (var orderItem in duplicatedOrderItems)
            {
                // （1）普通会员价 
                var memberPriceIsLess = ComputeMemberPrice(memberLevel, orderItem, out var memberPrice);
                var tmpPeriodicSpecialMemberPrice = decimal.MinusOne;
                var plusPriceIsLess = false;
                var plusPrice = decimal.MinusOne;

                // （2）周期购买特价 
                if (member.isFixedCycleBuySpecialProduct
                    && member.plusMemberPriceProducts.IsNotNullAndEmpty())
                {
                    // Only the first fixed-cycle entry whose specId matches is used.
                    var tempItem = member.plusMemberPriceProducts.FirstOrDefault(o => o.specId == orderItem.SpecID);

                    // Unlike the first method, an entry with limitNumber equal to periodNumber
                    // still supplies its special price, and no remaining count is kept.
                    if (tempItem != null
                        && tempItem.limitNumber - tempItem.periodNumber >= decimal.Zero)
                    {
                        tmpPeriodicSpecialMemberPrice = tempItem.specialPrice;
                    }
                }

                // （3）PLUS会员价 
                if (member.isPlusMember && member.isPlusMemberPrice)
                {
                    if (member.plusMonthlyDiscountLimit > decimal.Zero
                        && member.plusMemberDiscountAmount > decimal.Zero
                        || member.plusMonthlyDiscountLimit == decimal.Zero
                        )
                    {
                        plusPriceIsLess = ComputePLUSMemberPrice(orderItem, memberLevel, member, out plusPrice);
                    }
                }
                // （3.7）周期购买特惠的优先级在最高（如果经过是一个最低价的话）
                if (tmpPeriodicSpecialMemberPrice != decimal.MinusOne)
                {
                    // The fixed-cycle price wins when it is below the PLUS price, or when the PLUS
                    // price was never computed (-1).
                    if (tmpPeriodicSpecialMemberPrice < plusPrice || plusPrice == decimal.MinusOne)
                    {
                        if (!memberPriceDictionary.ContainsKey(orderItem.SpecID))
                        {
                            memberPriceDictionary.Add(orderItem.SpecID, Tuple.Create(MemberPriceDecidedType.FixedCycle, tmpPeriodicSpecialMemberPrice));
                            continue;
                        }
                    }
                }

                // When exceedLimit is passed in as true, PLUS is never chosen and every item falls
                // to the level-price checks.
                if (!memberPriceDictionary.ContainsKey(orderItem.SpecID) && plusPriceIsLess && plusPrice < memberPrice && !exceedLimit)
                {
                    memberPriceDictionary.Add(orderItem.SpecID, Tuple.Create(MemberPriceDecidedType.PlusMember, plusPrice));
                }
                else if (!memberPriceIsLess)
                {
                    PricingLogger.Info($"比价，商品[{orderItem.Barcode} {orderItem.GetShowName()}]计算出来的会员价={memberPrice}，未低于售价{orderItem.Saleprice}, 此会员价无效");
                }
                else if (!memberPriceDictionary.ContainsKey(orderItem.SpecID))
                {
                    memberPriceDictionary.Add(orderItem.SpecID, Tuple.Create(MemberPriceDecidedType.MemberLevel, memberPrice));
                }
            }

            // No promotion exclusion is applied, so every source item whose spec has a decision is
            // returned.
            foreach (var orderItem in sourceOrderItems)
            {
                if (memberPriceDictionary.TryGetValue(orderItem.SpecID, out var decidedPrice))
                {
                    result.Add(new MemberPriceDecidedItem()
                    {
                        DecidedType = decidedPrice.Item1,
                        OrderItem = orderItem,
                    });
                    if (PricingLogger.IsTraceEnabled)
                    {
                        PricingLogger.Trace($"比价，{OrderItemHelper.GetLogTag(orderItem)}享受会员价，类型为{decidedPrice.Item1}，价格={decidedPrice.Item2}");
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 计算普通会员价
        /// </summary>
        /// <param name="memberLevel"></param>
        /// <param name="orderItem"></param>
        /// <param name="memberPrice"></param>
        /// <returns></returns>
        public bool ComputeMemberPrice(PosMemberLevel memberLevel, PosOrderItem orderItem, out decimal memberPrice)
        {
            // Strictly below is required: with Saleprice 20, a level price of 20 returns false and
            // no level price is applied.
            memberPrice = MemberPriceHelper.ComputeMemberPriceByMemberLevel(memberLevel, orderItem);
            //按折扣比价，会员等级折扣优先级最高，无论折扣如何跑不掉
            return memberPrice < orderItem.Saleprice;
        }

        /// <summary>
        /// Returns whether the PLUS price, after any volatile override or PLUS discount, is
        /// strictly below the item's Saleprice. The price is returned through memberPrice either
        /// way.
        /// </summary>
        public bool ComputePLUSMemberPrice(PosOrderItem orderItem, PosMemberLevel memberLevel, QueryMemberModel member, out decimal memberPrice)
        {
            // The starting price depends on the member's PLUS price type.
            memberPrice = MemberPriceHelper.ExtractPlusPriceByPlusVipPriceType(member.plusMemberPriceType, orderItem);
            // A volatile price set for this same member level overrides the PLUS price type
            // lookup and is taken as is, without the PLUS discount. -1 means no volatile member
            // price has been set.
            if (orderItem.PriceVolatile && orderItem.FinalVolatileMemberPrice != decimal.MinusOne && orderItem.VolatileMemberLevelId == memberLevel.ID)
            {
                memberPrice = orderItem.FinalVolatileMemberPrice;
                return memberPrice < orderItem.Saleprice;
            }
            // PLUS会员折扣券
            memberPrice = member.plusDiscount > decimal.Zero && member.plusDiscount < new decimal(100) ? PriceHelper.ComputeDiscountedPrice(memberPrice, member.plusDiscount) : memberPrice;
            return memberPrice < orderItem.Saleprice;
        }

        /// <summary>
        /// Marks specs where a price-comparison promotion yields a lower price than the decided
        /// member price, or where no member price was decided.
        /// </summary>
        public void ComparePriceWithPromotions(List<PromotionScheme> promotions, List<PosOrderItem> sourceOrderItems, QueryMemberModel member,
                                               Dictionary<long, System.Tuple<MemberPriceDecidedType, decimal>> memberPriceDictionary, ref HashSet<long> promotionPriceSpecIds)
        {
            // 可用促销：活动时间内 & 门店可用 & 会员卡适用 & 优先级排序
            var newPromotions = PromotionApplyHelper
                .FindAndSortAvailablePromotions(promotions, member.memberLevelId, sourceOrderItems);

            // 找出优先级最高的一个促销，然后筛选出用于比较价格的促销（如：换购、赠品）
            var compParativeList = PromotionApplyHelper.FindPromotionsForPriceComparison(newPromotions);

            // Every promotion returned for comparison is executed, and marks from all of them are
            // added to the same set.
            foreach (var promotion in compParativeList)
            {
                // Each promotion is executed on its own list from DuplicateOrderItems, not on a
                // list another promotion has already run on.
                var sourceItems = OrderItemHelper.DuplicateOrderItems(sourceOrderItems);
                var result = PreferentialExecutorFactory
                    .CreatePreferentialExecutor(PreferentialHelper.MapToPreferentialType(promotion.Mode))
                    .Execute(sourceItems, new PreferentialExecutingContext
                    {
                        PromotionScheme = promotion
                    });
                if (result.AppliedOrderItems != null)
                {
                    foreach (var orderItem in result.AppliedOrderItems)
                    {
                        // Strictly lower is required: a promotion price of 18 against a member
                        // price of 18 keeps the member price.
                        if (!memberPriceDictionary.ContainsKey(orderItem.SpecID) || orderItem.Price < memberPriceDictionary[orderItem.SpecID].Item2)
                        {
                            promotionPriceSpecIds.Add(orderItem.SpecID);
                            if (PricingLogger.IsTraceEnabled)
                            {
                                // The tuple's ToString prints the decided type and price as
                                // (Item1, Item2), and the text 无 is logged when no member price
                                // exists.
                                string desc = memberPriceDictionary.ContainsKey(orderItem.SpecID) ? memberPriceDictionary[orderItem.SpecID].ToString() : "无";
                                PricingLogger.Debug($"比价，{OrderItemHelper.GetLogTag(orderItem)}由于{PromotionApplyHelper.GetPromotionTag(promotion)}的价格[{orderItem.Price}]低于会员价[{desc}]，应取促销价");
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Works like ComparePriceWithPromotions but passes null instead of the items to the
        /// availability filter. It also returns through remainingOrderItems the items that were
        /// left by the executed promotions.
        /// </summary>
        public void ComparePriceWithPromotionsNew(List<PromotionScheme> promotions, List<PosOrderItem> sourceOrderItems, QueryMemberModel member,
                                               Dictionary<long, System.Tuple<MemberPriceDecidedType, decimal>> memberPriceDictionary, ref HashSet<long> promotionPriceSpecIds,
            ref List<PosOrderItem> remainingOrderItems)
        {
            // 可用促销：活动时间内 & 门店可用 & 会员卡适用 & 优先级排序
            var newPromotions = PromotionApplyHelper
                .FindAndSortAvailablePromotions(promotions, member.memberLevelId, null);

            // 找出优先级最高的一个促销，然后筛选出用于比较价格的促销（如：换购、赠品）
            var compParativeList = PromotionApplyHelper.FindPromotionsForPriceComparison(newPromotions);

            // Each promotion that returns applied items replaces remainingOrderItems with a new
            // list, so the caller sees the remaining items of the last such promotion.
            foreach (var promotion in compParativeList)
            {
                // Each promotion runs on its own list from DuplicateOrderItems.
                var sourceItems = OrderItemHelper.DuplicateOrderItems(sourceOrderItems);
                var result = PreferentialExecutorFactory
                    .CreatePreferentialExecutor(PreferentialHelper.MapToPreferentialType(promotion.Mode))
                    .Execute(sourceItems, new PreferentialExecutingContext
                    {
                        PromotionScheme = promotion
                    });
                if (result.AppliedOrderItems != null)
                {
                    remainingOrderItems = new List<PosOrderItem>();
                    foreach (var orderItem in result.AppliedOrderItems)
                    {
                        // A spec is marked when it has no member price or when the promotion price
                        // is strictly lower.
                        if (!memberPriceDictionary.ContainsKey(orderItem.SpecID) || orderItem.Price < memberPriceDictionary[orderItem.SpecID].Item2)
                        {
                            promotionPriceSpecIds.Add(orderItem.SpecID);
                            if (PricingLogger.IsTraceEnabled)
                            {
                                string desc = memberPriceDictionary.ContainsKey(orderItem.SpecID) ? memberPriceDictionary[orderItem.SpecID].ToString() : "无";
                                PricingLogger.Debug($"比价，{OrderItemHelper.GetLogTag(orderItem)}由于{PromotionApplyHelper.GetPromotionTag(promotion)}的价格[{orderItem.Price}]低于会员价[{desc}]，应取促销价");
                            }
                        }
                    }
                    // Remaining items are appended only when the executor returned a non-empty
                    // list.
                    if (result.RemainingOrderItems.IsNotNullAndEmpty() && result.RemainingOrderItems.Count > 0)
                    {
                        remainingOrderItems.AddRange(result.RemainingOrderItems);
                    }
                }
            }
        }

        /// <summary>
        /// Executes only the highest-priority available activity of the given type and adds its
        /// applied and remaining items to the caller's lists. Both lists must already exist,
        /// because this method appends to them.
        /// </summary>
        public void ComparePriceWithActivityOfPromotion(List<Activity> promotions, List<PosOrderItem> sourceOrderItems, QueryMemberModel member,
            MarketingActivityType Mode,ref HashSet<long> promotionPriceSpecIds,ref List<PosOrderItem> appliedOrderItems, ref List<PosOrderItem> remainingOrderItems)
        {
            // 可用促销：活动时间内 & 门店可用 & 会员卡适用 & 优先级排序
            var activities = promotions?.Where(o => o.ActivityType == Mode)?.ToList();
            // activities is null only when promotions is null, and then the method returns without
            // adding anything to either list.
            if (activities == null)
            {
                return;
            }
            // The activities are converted to promotion schemes so that the same availability
            // filter and priority sort can be used.
            var newPromotions = PromotionApplyHelper.FindAndSortAvailablePromotions(activities.ActivityConverToPromotionScheme(), member.memberLevelId,null);

            if (newPromotions.IsNotNullAndEmpty())
            {
                // 找出优先级最高的一个促销
                var promotion = newPromotions.FirstOrDefault();
                // The chosen activity runs on the list from DuplicateOrderItems.
                var sourceItems = OrderItemHelper.DuplicateOrderItems(sourceOrderItems);
                var result = PreferentialExecutorFactory
                    .CreatePreferentialExecutor(PreferentialHelper.MapToPreferentialType(promotion.Mode))
                    .Execute(sourceItems, new PreferentialExecutingContext
                    {
                        PromotionScheme = promotion
                    });

                if (result.AppliedOrderItems.Any())
                {
                    foreach (var orderItem in result.AppliedOrderItems)
                    {
                        // Every applied spec is marked, with no comparison against a member price.
                        promotionPriceSpecIds.Add(orderItem.SpecID);
                    }
                    appliedOrderItems.AddRange(result.AppliedOrderItems);
                }
                if (result.RemainingOrderItems.IsNotNullAndEmpty() && result.RemainingOrderItems.Count > 0)
                {
                    remainingOrderItems.AddRange(result.RemainingOrderItems);
                }
            }
            else
            {
                // With no available activity of this type, all source items count as remaining.
                remainingOrderItems.AddRange(sourceOrderItems);
            }
        }


        /// <summary>
        /// Wraps ComparePriceWithActivityOfPromotion with fresh id and remaining lists. It returns
        /// the items the activity did not apply to and appends the applied items to the caller's
        /// non-null appliedOrderItems.
        /// </summary>
        public List<PosOrderItem> SpliteNotApplyNewCommersActivityOrderItem(List<Activity> Activities, List<PosOrderItem> sourceOrderItems, QueryMemberModel member, MarketingActivityType Mode, ref List<PosOrderItem> appliedOrderItems)
        {
            HashSet<long> promotionPriceSpecIds = new HashSet<long>();
            List<PosOrderItem> remainingOrderItems = new List<PosOrderItem>();


            ComparePriceWithActivityOfPromotion(Activities, sourceOrderItems, member, Mode, ref promotionPriceSpecIds, ref appliedOrderItems, ref remainingOrderItems);

            return remainingOrderItems;
        }


        /// <summary>
        /// 与限时特价比价
        /// </summary>
        /// <param name="activities"></param>
        /// <param name="duplicatedOrderItems"></param>
        /// <param name="memberPriceDictionary"></param>
        /// <param name="promotionPriceSpecIds"></param>
        private static void ComparePriceWithActivities(List<DownloadActivity> activities, 
            List<PosOrderItem> duplicatedOrderItems, 
            Dictionary<long, System.Tuple<MemberPriceDecidedType, decimal>> memberPriceDictionary,
            ref HashSet<long> promotionPriceSpecIds)
        {
            // Returns early for an empty item list, leaving promotionPriceSpecIds unchanged.
            if (duplicatedOrderItems.IsNullOrEmpty())
            {
                return;
            }

            // 过滤出“限时特价”类型的activity
            var specialActivities = activities.FindAll(o => o.activityType == (int)MarketingActivityType.SpecialOffer);

            // Holds only the special-offer activities that pass both the store check and the
            // current-time check.
            var available = new List<DownloadActivity>();

            // The store check uses the StoreId of the first order item for every activity.
            foreach (var act in specialActivities)
            {
                // 1. 检查门店条件
                if (!ApplyConditionHelper.IsStoreAvailable(duplicatedOrderItems.First().StoreId,
                    act.allStore, act.allOfflineStore, act.offlineStores.Select(o => o.StoreId).ToList())) continue;

                // 2. 检查时间条件
                if (!ApplyConditionHelper.IsTimeAvailableNow((TimeLimitType)act.timeLimitType, act.startDate, act.endDate)) continue;

                available.Add(act);
            }

            // A spec can be marked by any available activity; marks accumulate and are never
            // removed.
            foreach (var act in available)
            {
                foreach (var productsItem in act.products)
                {
                    // Only the first order item with the product's specId is compared.
                    var bean = duplicatedOrderItems.Find(o => o.SpecID == productsItem.specId);
                    if (bean != null)
                    {
                        // A spec is marked when it has no member price or when the special price
                        // is strictly lower than the decided member price.
                        if (!memberPriceDictionary.ContainsKey(bean.SpecID) || productsItem.specialPrice < memberPriceDictionary[bean.SpecID].Item2)
                        {
                            promotionPriceSpecIds.Add(bean.SpecID);
                            if (PricingLogger.IsTraceEnabled)
                            {
                                string desc = memberPriceDictionary.ContainsKey(bean.SpecID) ? memberPriceDictionary[bean.SpecID].ToString() : "无";
                                PricingLogger.Debug($"商品比价，{OrderItemHelper.GetLogTag(bean)}由于活动[{act.activityName} activityId={act.activityName}]的价格[{productsItem.specialPrice}]低于会员价[{desc}]，应取活动价");
                            }
                        }
                    }
                }
            }
        }
    }
}
