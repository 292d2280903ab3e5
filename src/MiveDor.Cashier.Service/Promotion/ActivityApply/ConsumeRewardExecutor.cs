/*
 * Decides whether an order should receive a consume-reward coupon when its receipt is printed.
 * Orders whose reward state is Needless or TaskExecuted are rejected outright. Each ConsumeReward
 * activity must then pass, in turn, the coupon-printing flags, the time window, member
 * eligibility, the coupon-mutex flag and a minimum amount computed from the order items in the
 * activity's scope. The survivors are reduced to one per scope-and-items key and sorted by scope
 * priority, then lower threshold, then latest modification, and the method reports whether any
 * remain.
 */
using NLog;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Service.SaleOrder.ActivityApply;
using MiveDor.Cashier.Service.SaleOrder.PlaceOrder;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace MiveDor.Cashier.Service.Promotion.ActivityApply
{
    /// <summary>
    /// Holds no state apart from a static logger; all helper methods are static and are used only
    /// through ShouldRewardAtReceiptPrint.
    /// </summary>
    public class ConsumeRewardExecutor
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 过滤金额达标的消费奖励可用活动
        /// </summary>
        /// <returns></returns>
        public bool ShouldRewardAtReceiptPrint(EntireOrder order, List<Activity> activities)
        {
            if (activities == null || order == null)
            {
                return false;
            }
            // These two states mean the reward question is already settled for this order, so the
            // activities are not examined at all.
            if (order.OrderInfo.ConsumeRewardState == TaskHandleStatus.Needless || order.OrderInfo.ConsumeRewardState == TaskHandleStatus.TaskExecuted)
            {
                // 订单运行到这里之前已经执行了工单，不应重复计算
                if (_logger.IsTraceEnabled)
                {
                    _logger.Trace($"当前订单[{order.OrderNo}]不需要奖励或已执行了奖励，当前奖励状态：{order.OrderInfo.ConsumeRewardState}");
                }
                return false;
            }
            var consumeActivities = activities.FindAll(o => o.ActivityType == MarketingActivityType.ConsumeReward);
            if (consumeActivities.IsNullOrEmpty())
            {
                return false;
            }

            var rwdActivities = new List<Activity>();

            foreach (var activity in consumeActivities)
            {
                // The flag passed in means "remove"; when it is true the reason is traced and
                // false is returned, which the caller turns into a continue.
                bool ValidateAndLog(bool filtered, string logMsg)
                {
                    if (filtered)
                    {
                        if (_logger.IsTraceEnabled)
                        {
                            PricingLogger.Trace($"消费奖励活动过滤--{ActivityApplyHelper.GetReadableTag(activity)}{logMsg}");
                        }
                        return false;
                    }
                    return true;
                }


                if (!ValidateAndLog(!activity.CouponLaunchAtPos, "由于不需打印券，已被移除。"))
                {
                    continue;
                }
                if (!ValidateAndLog(!activity.RewardCoupon, "由于不送券，已被移除。"))
                {
                    continue;
                }
                // For Limited activities the window is inclusive, StartDate <= now <= EndDate;
                // other time-limit types skip this check.
                var now = DateTime.Now;
                if (activity.TimeLimitType == TimeLimitType.Limited)
                {
                    if (activity.StartDate > now || activity.EndDate < now)
                    {
                        if (_logger.IsTraceEnabled)
                        {
                            PricingLogger.Trace($"消费奖励活动过滤--{ActivityApplyHelper.GetReadableTag(activity)}由于不在有效活动时间内，已被移除。活动时间为：{activity.StartDate.ToDateTimeString()}-{activity.EndDate.ToDateTimeString()}");
                        }
                        continue;
                    }
                }
                List<long> memberLevelIds = null;
                // Levels are parsed from a comma list, so "3,7" becomes [3, 7]; an empty string
                // leaves the list null.
                if (activity.MemberLevelIdString.IsNotNullAndEmpty())
                {
                    memberLevelIds = activity.MemberLevelIdString.Split(new[] { ',' }).Select(o => o.ToLong()).ToList();
                }
                // Orders without a member are checked as member level 0.
                if (!ApplyConditionHelper.IsMemberwiseAvailable(order.MemberInfo?.memberLevelId ?? 0, activity.OnlyMemberFlag, activity.MemberLevelAll, memberLevelIds))
                {
                    if (PricingLogger.IsTraceEnabled)
                    {
                        PricingLogger.Trace($"消费奖励活动过滤--{ActivityApplyHelper.GetReadableTag(activity)}由于会员群体不适用，已被移除");
                    }
                    continue;
                }
                // Any activity flagged as mutually exclusive with coupons is dropped here
                // regardless of the amount.
                if (activity.CouponMutex)
                {
                    if (PricingLogger.IsTraceEnabled)
                    {
                        PricingLogger.Trace($"消费奖励活动过滤--{ActivityApplyHelper.GetReadableTag(activity)}由于不可与优惠券同享，已被移除");
                    }
                    continue;
                }
                {
                    var thresholdAmount = GetThresholdReceivableAmount(order, activity);
                    // Example: with MinOrderAmount 100, a scoped receivable of 99.50 is rejected
                    // and 100.00 is accepted.
                    if (thresholdAmount < activity.MinOrderAmount)
                    {
                        if (_logger.IsTraceEnabled)
                        {
                            _logger.Trace($"消费奖励活动过滤--{ActivityApplyHelper.GetReadableTag(activity)}由于未达到门槛金额，已被移除，订单可用门槛金额：{thresholdAmount}");
                        }
                        continue;
                    }
                }
                rwdActivities.Add(activity);

            }

            // Duplicates are collapsed before the final sort; the first activity per key in sorted
            // order is the one kept.
            rwdActivities = KeepLatestOnlyIfSameKind(rwdActivities);

            // Final order: scope priority, then the lower MinOrderAmount, then the more recently
            // modified activity.
            rwdActivities = SortActivities(rwdActivities);
            if (rwdActivities.Any() && _logger.IsTraceEnabled)
            {
                var sb = new StringBuilder();
                sb.AppendLine("消费奖励活动过滤--找到以下符合条件的消费奖励活动(已压单排序)：");
                for (int i = 0; i < rwdActivities.Count; i++)
                {
                    var o = rwdActivities[i];
                    sb.AppendLine($"{i + 1}、{$"{o.ActivityName} 创建时间={o.CreateDate} id={o.Id}"}");
                }
                _logger.Trace(sb.ToString());
            }
            return rwdActivities.Any();
        }

        /// <summary>
        /// The threshold is the sum of Receivableamount over the order items that fall within the
        /// activity's scope.
        /// </summary>
        private static decimal GetThresholdReceivableAmount(EntireOrder order, Activity activity)
        {
            var noAggregatedItems = order.OrderItems.NewList();
            var includedItems = activity.ActivityItems.FindAll(o => o.Included);
            var excludedItems = activity.ActivityItems.FindAll(o => !o.Included);
            // Items marked not Included are removed by spec id before the scope is applied, so
            // exclusions apply under every scope.
            if (excludedItems.Any())
                noAggregatedItems.RemoveAll(o => excludedItems.Exists(p => p.SpecId == o.SpecID));
            var orderItemsScoped = new List<PosOrderItem>();
            switch (activity.ProductScope)
            {
                case ProductScope.All:
                    orderItemsScoped.AddRange(noAggregatedItems);
                    break;
                case ProductScope.Category:
                    // A category path such as "3,112" splits into "3" and "112", and each included
                    // CategoryId is compared against these whole tokens.
                    foreach (var orderItem in noAggregatedItems)
                    {
                        // Matches whole category ids within the category path, so 12 does not
                        // match inside "112".
                        if (includedItems.Exists(o => orderItem.CategoryPath.IsNotNullAndEmpty() && Regex.Split(orderItem.CategoryPath, @"\D+").Contains(o.CategoryId.ToString())))
                        {
                            orderItemsScoped.Add(orderItem);
                        }
                    }
                    break;
                case ProductScope.Product:
                    // Product scope keeps the order items whose SpecID matches an included item's
                    // SpecId.
                    orderItemsScoped.AddRange(noAggregatedItems.FindAll(orderItem => includedItems.Exists(productItem => productItem.SpecId == orderItem.SpecID)));
                    break;
                // Item scope adds no items, so the threshold is 0 and the activity passes only
                // when MinOrderAmount is 0 or less.
                case ProductScope.Item:
                    break;
            }
            return orderItemsScoped.Sum(o => o.Receivableamount);
        }

        /// <summary>
        /// The key combines the scope with the sorted included spec or category ids, so two Product
        /// activities on specs {9, 5} and {5, 9} share a key. All and Item scopes get an empty item
        /// part, which means only one activity per such scope survives. Walking the sorted list
        /// means the kept activity has the lowest threshold, or, when thresholds are equal, the
        /// latest ModifyDate.
        /// </summary>
        private static List<Activity> KeepLatestOnlyIfSameKind(List<Activity> consumeActivities)
        {
            var retained = new List<Activity>();
            var keyPool = new HashSet<string>();
            foreach (var activity in SortActivities(consumeActivities))
            {

                var readableTag = ActivityApplyHelper.GetReadableTag(activity);
                string itemKeyString = null;
                var includedItems = activity.ActivityItems.FindAll(o => o.Included);
                if (activity.ProductScope == ProductScope.Product)
                {
                    itemKeyString = includedItems.Select(o => o.SpecId).OrderBy(o => o).ToCommaSeparatedString("");
                }
                else if (activity.ProductScope == ProductScope.Category)
                {
                    itemKeyString = includedItems.Select(o => o.CategoryId).OrderBy(o => o).ToCommaSeparatedString("");
                }
                var thisKey = $"{activity.ProductScope}:{itemKeyString}";
                if (keyPool.Contains(thisKey))
                {
                    if (_logger.IsTraceEnabled)
                    {
                        _logger.Trace("消费奖励活动压单--" + readableTag + "因相对较旧，已被排除。活动标识key:" + thisKey);
                    }
                    continue;
                }

                keyPool.Add(thisKey);
                retained.Add(activity);
                if (_logger.IsTraceEnabled)
                {
                    _logger.Trace("消费奖励活动压单--" + readableTag + "为最优先活动，保留。活动标识key:" + thisKey);
                }
            }
            return retained;
        }

        /// <summary>
        /// MapScopePriority decides the primary rank; ModifyDate descending breaks ties left after
        /// MinOrderAmount.
        /// </summary>
        private static List<Activity> SortActivities(List<Activity> consumeActivities)
        {
            return consumeActivities
                .OrderBy(o => PromotionApplyHelper.MapScopePriority(o.ProductScope)) // 活动范围
                .ThenBy(o => o.MinOrderAmount) // 门槛金额
                .ThenByDescending(o => o.ModifyDate) // 后修改优先
                .ToList();
        }

    }
}
