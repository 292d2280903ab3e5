/*
 * Computes the loyalty points a member earns on an order and converts between points and cash. A
 * lazily created singleton keeps the member point rules that LoadPointRelus reads from the
 * database, and LoadPointRelus must run before ComputeOrderPoint, because GetPointRule searches
 * that list. ComputeOrderPoint works out the eligible amount from the order items and pays, picks
 * the member's rule, and sets the shared _multiple from birthday, weekday, day-of-month and
 * member-day settings. It then sends the order to the amount, product or category calculator,
 * which returns the points and also writes per-item Addpoint values. The exchange methods pick a
 * PointExChangedModel through a fallback search and convert amounts to points or points to
 * amounts.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Service;
using MiveDor.Cashier.Service.Promotion;
using MiveDor.Cashier.Service.SaleOrder.PlaceOrder;
using Mapster;
using MiveDor.Cashier.Service.SaleOrder.ActivityApply;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Infrastructure.Algorithm;
using MiveDor.Cashier.Infrastructure.Model.Algorithm;
using MiveDor.Cashier.Service.Common.Context;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Model;

namespace MiveDor.Cashier.ViewModel
{
    public class PointManager
    {
        /// <summary>
        /// One logger is shared by the class, since every caller reaches the same singleton.
        /// </summary>
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Created on the first read of Instance and kept for the life of the process.
        /// </summary>
        private static PointManager instance = null;
        /// <summary>
        /// Guards the creation of instance so that concurrent first callers build only one object.
        /// </summary>
        private static object _lock = new object();

        /// <summary>
        /// Holds the non-deleted point rules; stays null until LoadPointRelus runs, and
        /// GetPointRule dereferences it without a check.
        /// </summary>
        private List<PosMemberPointRule> _allPointRules;

        private const string CategoryLogTag = "<按分类计算积分>";

        /// <summary>
        /// MarkID given to the fallback rule that the category calculator builds for items whose
        /// category path matches no rule detail.
        /// </summary>
        private const string OtherId = "-1";

        /// <summary>
        /// The multiple applied to earned points; ComputeOrderPoint resets it to 1, MultiplePoint
        /// and LastestActivityMultiple set it, and the calculators read it. Because it lives on the
        /// shared instance, those steps must run in that order for each order.
        /// </summary>
        private decimal _multiple= 1;
        /// <summary>
        /// Added to the calculated points just before the final floor in ComputeOrderPoint.
        /// </summary>
        private int _giftPoint = 0;

        private PointManager()
        {
        }

        public static PointManager Instance
        {
            get
            {
                // The outer check skips the lock once the instance exists; the inner check stops a
                // second thread that was waiting on the lock from creating another one.
                if (instance == null)
                {
                    lock (_lock)
                    {
                        if (instance == null)
                        {
                            instance = new PointManager();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Picks the exchange rule in four steps: an exact member-level match, then a level-0
        /// store-specific rule, then any matchAll rule, then any level-0 rule at all. A null
        /// member, or a rule list that IsNullOrEmpty reports as empty, gives null, and later steps
        /// run only when earlier ones find nothing.
        /// </summary>
        public PointExChangedModel GetPointMoneyExchangeRule(QueryMemberModel member)
        {
            if(member==null)
                return null;
            var pointExchangeRules = ServiceConfig.DataLoader?.Invoke()?.PointExchangeRules;
            if (pointExchangeRules.IsNullOrEmpty())
            {
                return null;
            }
            // 1. 会员等级匹配的（不区分门店、是否全部门店，因为每个门店的会员数据都是有的）
            var pointExchangeRule = pointExchangeRules
                .Find(o => o.memberLevelId == member.memberLevelId);
            // 2. 会员等级为0的，且不适用于全部的
            if (pointExchangeRule == null)
            {
                // A level-0 rule qualifies when it is not matchAll and either names the logged-in
                // user's store, or has store 0 while the store's MemberLevelManage is 0.
                pointExchangeRule = pointExchangeRules
                    .Find(o => o.memberLevelId == 0 && o.matchAll == false &&
                        (o.matchStoreId == Common.Global.Global.UserInfo.user_info.storeId ||
                            (o.matchStoreId == 0 && ShareData.PosStoreInfo?.MemberLevelManage == 0)));
            }
            // 3. 会员等级为0的，且适用于全部的
            if (pointExchangeRule == null)
            {
                // The first matchAll rule wins regardless of member level or store.
                pointExchangeRule = pointExchangeRules.FirstOrDefault(o => o.matchAll == true);
            }
            if (pointExchangeRule == null)
            {
                // Last resort: a level-0 rule is accepted even when its store or matchAll setting
                // did not qualify in the earlier steps.
                pointExchangeRule = pointExchangeRules.FirstOrDefault(o => o.memberLevelId == 0);
            }
            return pointExchangeRule;
        }

        /// <summary>
        /// Uses the same first three steps as GetPointMoneyExchangeRule but has no final level-0
        /// fallback, so it can return null, and ComputeOrderPoint then awards no points.
        /// </summary>
        private PosMemberPointRule GetPointRule(QueryMemberModel member)
        {
            var pointRule = this._allPointRules.Find(o => o.memberLevelId == member.memberLevelId);
            if (pointRule == null)
            {
                pointRule = this._allPointRules.Find(o => o.memberLevelId == 0 && !o.matchAll &&
                        (o.matchStoreId == Common.Global.Global.UserInfo.user_info.storeId ||
                            (o.matchStoreId == 0 && ShareData.PosStoreInfo?.MemberLevelManage == 0)));
            }
            if (pointRule == null)
            {
                pointRule = this._allPointRules.FirstOrDefault(o => o.matchAll);
            }
            return pointRule;
        }

        #region public methods

        /// <summary>
        /// 从数据库加载积分规则
        /// </summary>
        public void LoadPointRelus()
        {
            // Replaces the whole cached list on each call; rows with DeleteFlag set are dropped
            // here, so later lookups never see them.
            var entityBaseDAL = new EntityBaseDAL<PosMemberPointRule>();
            this._allPointRules = entityBaseDAL.GetAll()
                .Where(o => o.DeleteFlag == false)
                .ToList();
        }

        /// <summary>
        /// Eligible amount = receivable minus pays whose pmIntegral is false, capped at the sum of
        /// rewardable items. Example: receivable 100 with a 30 non-point payment gives 70; if
        /// rewardable items sum to 80, finalAmount is min(80, 70) = 70.
        /// </summary>
        public int ComputeOrderPoint(EntireOrder entireOrder)
        {
            var tag = OrderHelper.GetOrderTag(entireOrder);
            var member = entireOrder.MemberInfo;
            _logger.Info(string.Format("{0}准备计算积分，当前会员等级ID：{1},会员生日：{2}",
                tag, member.memberLevelId, member.birthday));
            var orderDetails = entireOrder.OrderItems;
            var receivableAmount = entireOrder.ReceivableAmount;
            var unableSchedulePersionAmount = 0M;
            // Each non-point payment is summed, whatever its method, so two such payments of 10
            // and 20 remove 30 from the amount.
            foreach (var pay in entireOrder.OrderPays)
            {
                if (pay.pmIntegral == false)
                {
                    unableSchedulePersionAmount += pay.Amount;
                    if (_logger.IsDebugEnabled)
                    {
                        _logger.Debug(string.Format("支付方式[{0} {1}]不可积分，付款金额：{2}", pay.No, pay.Name, pay.Amount));
                    }
                }
            }
            // 会员日积分倍数重置
            _multiple = 1;
            // 仅获取可以参与积分的明细
            var availableOrderItems = new List<PosOrderItem>();
            foreach (var detail in orderDetails)
            {
                // Only items with CanRewardPoint go on to the calculators; the others are just
                // logged.
                if (detail.CanRewardPoint)
                {
                    availableOrderItems.Add(detail);
                }
                else if (_logger.IsDebugEnabled)
                {
                    _logger.Debug(string.Format("订单明细[{0} id={1}]不可积分", OrderItemHelper.GetLogTag(detail), detail.Id));
                }
            }
            // This sum caps the amount at 166, so order-level discounts not reflected in item
            // amounts can't raise the points above what the items allow.
            var totalAmountByOrderItems = availableOrderItems.Sum(o => o.Amount);
            // 应积分金额 = 应收金额 - 支付金额中不可积分部分 
            var amount = entireOrder.ReceivableAmount - unableSchedulePersionAmount;
            // 应积分金额再次取订单明细可用积分总和部分金额，为了应对优惠金额不清的问题，暂时以此方式处理
            var finalAmount = Math.Min(totalAmountByOrderItems, amount);
            if (_logger.IsDebugEnabled)
            {
                _logger.Debug(string.Format("最终可积分金额为：{0}", finalAmount));
            }
            // The rule is looked up only after the amount is known; with no matching rule the
            // order earns 0, and _giftPoint is not added.
            var pointRule = GetPointRule(member);
            if (pointRule == null)
            {
                if (_logger.IsDebugEnabled)
                {
                    _logger.Debug("未找到匹配的积分规则，不用计算积分");
                }
                return 0;
            }
            decimal multiplePoint = 0;
            // Only an exact zero returns early, before any multiple is computed. A negative amount
            // continues: the amount calculator clamps it to 0, while the product and category
            // calculators never use finalAmount.
            if (finalAmount == 0)
            {
                return 0;
            }
            //会员生日特殊积分计算
            MultiplePoint(member, pointRule);
            // A pointType outside the three cases leaves multiplePoint at 0, so the result is just
            // the floor of _giftPoint.
            switch (pointRule.pointType)
            {
                case PointType.ByAmount:
                    multiplePoint = MemberPointByAmount(member, pointRule, finalAmount, availableOrderItems);
                    break;
                case PointType.ByProduct:
                    multiplePoint = MemberPointByProduct(member, pointRule, availableOrderItems);
                    break;
                case PointType.ByCategory:
                    multiplePoint = MemberPointByCategory(member, pointRule, availableOrderItems);
                    break;
                default:
                    break;
            }
            // The sum is floored before the cast, so 12.9 points becomes 12; fractional values
            // come from fractional multiples.
            int point = (int)Math.Floor(multiplePoint + _giftPoint);
            _logger.Info(string.Format("{0}最终的积分值为：{1}", tag, point));
            return point;
        }

        #region 按算积分

        /// <summary>
        /// 按金额计算积分
        /// </summary>
        /// <param name="member"></param>
        /// <param name="pointRule"></param>
        /// <param name="availableAmount">实际应积分金额= 应收 — 优惠 — 不参与积分的实付</param>
        /// <param name="availableOrderItems"></param>
        /// <returns></returns>
        private decimal MemberPointByAmount(QueryMemberModel member, PosMemberPointRule pointRule, decimal availableAmount, List<PosOrderItem> availableOrderItems)
        {
            // Points = floor(amount after removing non-point items / otherSale) times the
            // member-day and PLUS multiples, then spread across the items.
            if (_logger.IsDebugEnabled)
            {
                _logger.Debug("按消费金额积分");
            }

            var detailsToCalPoint = availableOrderItems;

            // otherSale is the divisor at 259, so zero or negative values stop here; that also
            // prevents a division by zero.
            if (pointRule.otherSale <= 0)
            {
                _logger.Info("由于积分规则每X元积Y元中的X为0或负值，属无效值，不可计算积分");
                return 0;
            }
            var totalPoint = 0M;
            var point = 0M;

            // Items with Pointflag 0 are taken out of both the amount and the items that receive a
            // share. On the ComputeOrderPoint path every item already has CanRewardPoint, so only
            // Pointflag decides here.
            var nonSchedulingItems = availableOrderItems.Where(o => o.Pointflag == 0 || o.CanRewardPoint == false)
                .ToList();
            // 非积分的明细
            detailsToCalPoint = availableOrderItems.Except(nonSchedulingItems).ToList();
            var nonSchedulingAmout = nonSchedulingItems.Sum(o => o.Amount);
            if (nonSchedulingAmout > 0 && _logger.IsDebugEnabled)
            {
                _logger.Debug(string.Format("不参与积分的金额：{0}元", nonSchedulingAmout));
                foreach (var nonsPoint in nonSchedulingItems)
                {
                    _logger.Debug(string.Format("订单明细[{0} id={1}]不参与积分", OrderItemHelper.GetLogTag(nonsPoint), nonsPoint.Id));
                }
            }
            // 需要积分金额 = 订单实际消费金额 - 非积分金额
            point = availableAmount - nonSchedulingAmout;
            // Removing the non-point items can push the amount below zero, for example 50
            // available minus 60 excluded; it is clamped to 0 and then returns 0 below.
            if (point < 0)
                point = 0;
            if (_logger.IsDebugEnabled)
            {
                _logger.Debug(string.Format("参与积分的金额：{0}元", point));
            }
            // 过滤掉可用金额小于或等于0的情况,不享受积分
            if (point <= 0)
            {
                return 0;
            }
            // Example: 157 eligible with otherSale 10 gives 15.7, floored to 15 before any
            // multiple, so multiples scale whole units only.
            var floorPoint = point / pointRule.otherSale;
            totalPoint = Math.Floor(floorPoint);
            if (_logger.IsDebugEnabled)
            {
                _logger.Debug(string.Format("计算出的积分原始值：{0}，取整后：{1}", floorPoint, totalPoint));

            }
            // 先乘以会员日倍数
            totalPoint = totalPoint * _multiple;
            //再乘以PLUS积分倍数
            var plusMultiple = 1M;
            // PLUS scaling needs a PLUS member with a scheme detail that enables polyploid points
            // and has a positive value; otherwise it stays 1.
            if (member.isPlusMember && member.plusSchemeDetail != null && member.plusSchemeDetail.isPolyploidPoint == true && member.plusSchemeDetail.polyploidPoint > 0)
            {
                plusMultiple = member.plusSchemeDetail.polyploidPoint;
            }
            totalPoint = totalPoint * plusMultiple;

            if (_logger.IsDebugEnabled)
            {
                _logger.Debug(string.Format("积分乘以倍数后的值：{0}, 会员日倍数：{1}, PLUS倍数：{2}", totalPoint, _multiple, plusMultiple));
            }
            // Every item but the last gets floor(item amount / total × points), and the last gets
            // the remainder, so the shares add up exactly to totalPoint. Example: 10 points over
            // three items of 1 each gives 3, 3 and then 10 − 6 = 4.
            var i = 0;
            var total = detailsToCalPoint.Sum(o => o.Amount);
            decimal points = 0;
            foreach (var p in detailsToCalPoint)
            {
                if (i + 1 == detailsToCalPoint.Count)
                {
                    // The remainder can be fractional when a multiple was fractional, since only
                    // the earlier items are floored.
                    p.Addpoint = totalPoint - points;
                }
                else
                {
                    p.Addpoint = Math.Floor((p.Amount / total) * totalPoint);
                }
                points += p.Addpoint;
                i++;
            }
            return totalPoint;
        }

        /// <summary>
        /// 按商品计算积分
        /// </summary>
        /// <param name="member"></param>
        /// <param name="pointRule"></param>
        /// <param name="availableOrderItems"></param>
        /// <returns></returns>
        private decimal MemberPointByProduct(QueryMemberModel member, PosMemberPointRule pointRule, List<PosOrderItem> availableOrderItems)
        {
            // Ignores finalAmount and otherSale; points come from each item's own Pointvalue,
            // scaled by _multiple and the PLUS multiple.
            if (_logger.IsDebugEnabled)
            {
                _logger.Debug("按单品积分");
            }
            // PLUS倍数取值
            var plusMultiple = 1M;
            if (member.isPlusMember && member.plusSchemeDetail != null && member.plusSchemeDetail.isPolyploidPoint == true && member.plusSchemeDetail.polyploidPoint > 0)
            {
                plusMultiple = member.plusSchemeDetail.polyploidPoint;
            }
            var totalPoint = 0M;
            // 最终应用倍数 = 按商品积分的倍数（目前都是1）* 会员日倍数 * PLUS倍数
            var finalMultiple = _multiple * plusMultiple;
            foreach (var p in availableOrderItems)
            {
                // Only Pointflag 1 items earn points here; other items keep whatever Addpoint they
                // already had.
                if (p.Pointflag == 1)
                {
                    // 积分计算公式改为：积分规则 * 对应数量 * 倍数
                    p.Addpoint = p.Weightway == 0 ? p.Pointvalue * p.Quantity * finalMultiple : p.Pointvalue * finalMultiple; //修改BUG 在积分规则修改与倍数修改的时候 会重算积分
                    totalPoint += p.Addpoint;
                    if (_logger.IsDebugEnabled)
                    {
                        _logger.Debug(string.Format("订单明细[{0} id={1}]积{2}分", OrderItemHelper.GetLogTag(p), p.Id, p.Addpoint));
                    }
                }
                else if (_logger.IsDebugEnabled)
                {
                    _logger.Debug(string.Format("订单明细[{0} id={1}]不可积分", OrderItemHelper.GetLogTag(p), p.Id));
                }
            }
            return totalPoint;
        }

        /// <summary>
        /// 按商品类别积分
        /// </summary>
        /// <param name="member"></param>
        /// <param name="pointRule"></param>
        /// <param name="availableOrderItems"></param>
        /// <returns></returns>
        private decimal MemberPointByCategory(QueryMemberModel member, PosMemberPointRule pointRule, List<PosOrderItem> availableOrderItems)
        {
            // Maps each eligible item to the deepest matching category rule detail (or the
            // otherSale fallback), groups the items by rule, and earns floor(group amount / rule
            // amount) × rule point × multiples per group.
            if (_logger.IsDebugEnabled)
            {
                _logger.Debug("按类别积分");
            }
            // 总的应算分值
            var multipleTotalPoint = 0M;
            // 获取规则明细
            var allCategoryPointRules = new EntityBaseDAL<PosMemberPointRuleDetail>().GetList(
                $"select * from pos_member_point_rule_detail where masterId='{pointRule.id}' and tenantId='{ShareData.TenantId}' and  deleteFlag=0");
            
            var combinedOrderings = new List<Tuple<PosOrderItem, PosMemberPointRuleDetail>>();
            // An empty result skips the grouping work and earns 0.
            var satifiedOrderItems = FindSatifiedOrderItems(pointRule, availableOrderItems);
            if (satifiedOrderItems.Count == 0)
            {
                return 0;
            }
            // MarkID must be unique among the detail rows, or ToDictionary throws
            // ArgumentException.
            var ruleCategorizedOrders = allCategoryPointRules.ToDictionary(o => o.MarkID);
            // 声明一个其他偶的规则
            var otherCategoryPointRule = new PosMemberPointRuleDetail()
            {
                MarkID = OtherId,
                Amount = pointRule.otherSale,
                Point = 1
            };
            // 初始化组合，规则则赋值，无规则则赋值其他的规则
            foreach (var detail in satifiedOrderItems)
            {
                // When no category on the path matches, or CategoryPath is empty, the item falls
                // back to the rule with MarkID OtherId, every otherSale earning 1 point.
                PosMemberPointRuleDetail combinedRule = null;
                if (!string.IsNullOrEmpty(detail.CategoryPath))
                {
                    // 从最底层的分类优先开始取规则，取得一个则不再向上查找
                    var categoryPath = detail.CategoryPath;
                    var categories = categoryPath.Split(',');
                    // The path is comma-separated from the top level down, so reversing checks the
                    // deepest category first. Example: "10,20,30" tries 30, then 20, then 10, and
                    // stops at the first hit.
                    foreach (var category in categories.Reverse())
                    {
                        if (ruleCategorizedOrders.ContainsKey(category))
                        {
                            combinedRule = ruleCategorizedOrders[category];
                            break;
                        }
                    }
                }
                if (combinedRule != null)
                {
                    combinedOrderings.Add(Tuple.Create(detail, combinedRule));
                    if (_logger.IsDebugEnabled)
                    {
                        _logger.Debug(string.Format("{0} 订单明细[id={1}, name={2}]使用规则[id={3}, categoryId={4}, 每{5}元积{6}分]计算", CategoryLogTag, detail.Id, detail.Productname, combinedRule.ID, combinedRule.MarkID,
                        combinedRule.Amount, combinedRule.Point));
                    }
                }
                else
                {
                    combinedOrderings.Add(Tuple.Create(detail, otherCategoryPointRule));
                    if (_logger.IsDebugEnabled)
                    {
                        _logger.Debug(string.Format("{0} 订单明细[id={1}, name={2}]使用其他规则计算", CategoryLogTag, detail.Id, detail.Productname));
                    }
                }
            }
            // 根据规则分类
            var categorizedCombinedOrderings = combinedOrderings.GroupBy(o => string.Format("{0}_{1}_{2}", o.Item2.MarkID, o.Item2.Amount, o.Item2.Point),
                o => o.Item1);
            // Items are grouped by a "MarkID_Amount_Point" key, so all items under the same rule
            // share one floored amount, and the loop splits the key back into its three parts.
            var equalityCalc = new EqualitySharer();
            foreach (var combinedOrdering in categorizedCombinedOrderings)
            {
                var keys = combinedOrdering.Key.Split('_');
                var markid = keys[0];
                var ruleAmount = keys[1].ToDecimal(0);
                var rulePoint = keys[2].ToDecimal(0);
                // Rules with a zero or negative amount are skipped, which avoids division by zero;
                // their items get no Addpoint here and add no points.
                if (ruleAmount <= 0)
                {
                    if (_logger.IsDebugEnabled)
                    {
                        _logger.Debug(string.Format("{0} 规则[ruleCategoryId={1}, ruleAmount={2}, rulePoint={3}]，因金额值无效，跳过该规则",
                            CategoryLogTag, markid, ruleAmount, rulePoint));
                    }
                    continue;
                }
                // Example: group amount 57.5, rule 10 yuan per 2 points, multiple 1.5: floor(5.75)
                // = 5, × 2 = 10, × 1.5 = 15. Math.Round with 0 digits rounds midpoints to even, so
                // 12.5 becomes 12.
                var totalAmount = PriceHelper.RoundAmount(combinedOrdering.Sum(o => o.Amount));
                //规则计算积分直接忽略小数部分取整规则不跟随后台计算积分取整设置
                var totalPoint = Math.Round(Math.Floor(totalAmount / ruleAmount) * rulePoint * _multiple, 0);
                //再乘以PLUS积分倍数
                //PLUS倍数取值
                if (member.isPlusMember && member.plusSchemeDetail != null && member.plusSchemeDetail.isPolyploidPoint == true && member.plusSchemeDetail.polyploidPoint > 0)
                {
                    // The PLUS multiple is applied after rounding, so a group total can still
                    // carry a fraction.
                    totalPoint = totalPoint * member.plusSchemeDetail.polyploidPoint;
                }
                if (_logger.IsDebugEnabled)
                {
                    _logger.Debug(string.Format("{0} 规则[ruleCategoryId={1}, ruleAmount={2}, rulePoint={3}]，商品金额: {4}，计算出应积分: {5}",
                        CategoryLogTag, markid, ruleAmount, rulePoint, totalAmount, totalPoint));
                }
                //分到每个明细
                var sources = combinedOrdering.Select(o => new QuantitiveItem(o.Id.ToString(), 0));
                // The result is matched back to the items by their Id as a string; an item whose
                // Id is missing from it keeps its earlier Addpoint.
                var sourceItems = equalityCalc.Share(sources.ToList(), totalPoint, 0);
                var sourceDic = sourceItems.ToDictionary(o => o.Id, o => o.Value);
                foreach (var orderItemDetail in combinedOrdering)
                {
                    if (sourceDic.ContainsKey(orderItemDetail.Id.ToString()))
                    {
                        orderItemDetail.Addpoint = sourceDic[orderItemDetail.Id.ToString()];
                    }
                }
                // The group total, not the sum of the shares written to the items, is what gets
                // added.
                multipleTotalPoint += totalPoint;
            }
            return multipleTotalPoint;
        }
        #endregion 按算积分


        /// <summary>
        /// 根据等值金额计算需要的积分，支持浮动
        /// </summary>
        /// <param name="member"></param>
        /// <param name="equivalentAmount"></param>
        /// <returns></returns>
        public int ComputeNeededPointsForAmountViolently(QueryMemberModel member, decimal equivalentAmount)
        {
            // Unlike the overload below, bad input throws instead of returning 0: the rule must
            // exist with non-zero values, and the amount must be positive and an exact multiple of
            // rule.amount. Example: with amount 5, 15 is accepted and 12 is rejected.
            var rule = GetPointMoneyExchangeRule(member);
            RequireExchangeRuleValid(rule);
            Assert.GreaterThanZero(equivalentAmount, "兑换金额必须大于0");
            Assert.GreaterThanZero(rule.amount, "积分兑换设置错误，设置的兑换金额须大于0");
            Assert.Zero(equivalentAmount % rule.amount, () => $"兑换金额只能是最小可兑换金额[{rule.amount}]的整数倍");
            return ComputeNeededPointsForAmount(rule, equivalentAmount);
        }

        /// <summary>
        /// 根据等值金额计算需要的积分，不考虑浮动问题
        /// </summary>
        /// <param name="rule"></param>
        /// <param name="exchangeAmount"></param>
        /// <returns></returns>
        public int ComputeNeededPointsForAmount(PointExChangedModel rule, decimal exchangeAmount)
        {
            if (!IsExchangeRuleValid(rule))
            {
                return 0;
            }
            // Rounds up so the points always cover the amount. Example: 3 points per 2 yuan for 5
            // yuan gives 7.5, which becomes 8.
            return Math.Ceiling(rule.point * exchangeAmount / rule.amount).ToInt();
        }

        /// <summary>
        /// 根据等值金额计算需要的积分
        /// </summary>
        /// <param name="member"></param>
        /// <param name="exchangeAmount"></param>
        /// <returns></returns>
        public int ComputeNeededPointsForAmount(QueryMemberModel member, decimal exchangeAmount)
        {
            // A member with no exchange rule ends with null here, which the overload turns into 0.
            var rule = GetPointMoneyExchangeRule(member);
            return ComputeNeededPointsForAmount(rule, exchangeAmount);
        }

        /// <summary>
        /// 计算可兑换的金额
        /// </summary>
        /// <param name="memmer"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public decimal ComputeExchangeableAmount(QueryMemberModel memmer, decimal point)
        {
            // Resolves the member's rule first; no rule means an amount of 0.
            var rule = GetPointMoneyExchangeRule(memmer);
            return ComputeExchangeableAmount(rule, point);
        }

        /// <summary>
        /// 计算可兑换的金额
        /// </summary>
        /// <param name="exchangeModel"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public decimal ComputeExchangeableAmount(PointExChangedModel exchangeModel, decimal point)
        {
            if (!IsExchangeRuleValid(exchangeModel))
            {
                return 0;
            }
            // Only whole exchange units count. Example: 100 points per 1 yuan and 250 points gives
            // floor(2.5) = 2 units, so 2 yuan.
            return Math.Floor(point / exchangeModel.point).ToInt() * exchangeModel.amount;
        }

        /// <summary>
        /// 将原金额按积分兑换规则的兑换金额向下舍入为其整数倍
        /// </summary>
        /// <param name="exchangeRule"></param>
        /// <param name="originalAmount"></param>
        /// <returns></returns>
        public decimal GetFloorIntegralMultipleAmount(PointExChangedModel exchangeRule, decimal originalAmount)
        {
            // Rounds down to a whole number of exchange units. Example: unit 5 and 23 gives 20; a
            // zero or negative unit gives 0.
            if (exchangeRule == null)
            {
                _logger.Info("积分规则为空，因此返回0");
                return 0;
            }
            return exchangeRule.amount > 0 ?
                Math.Floor(originalAmount / exchangeRule.amount) * exchangeRule.amount :
                0;
        }

        public void RequireExchangeRuleValid(PointExChangedModel rule)
        {
            Assert.NotNull(rule, () => "未设置兑换储值与现金，请先前往商户后台完善");
            // Only zero values are rejected here; negative values pass this check, while
            // IsExchangeRuleValid rejects them as well.
            if (rule.point == 0 || rule.amount == 0)
            {
                throw new ServiceException("兑换储值与现金设置错误，兑换积分或金额值为0，请前往商户后台修正");
            }
        }

        /// <summary>
        /// The soft check behind the non-throwing methods, which return 0 when it fails.
        /// </summary>
        private bool IsExchangeRuleValid(PointExChangedModel rule)
        {
            return rule != null && rule.point > 0 && rule.amount > 0;
        }

        /// <summary>
        /// 获取可读的积分兑换规则
        /// </summary>
        /// <param name="exchangeRule"></param>
        /// <returns></returns>
        public string GetReadableExchangeRule(PointExChangedModel exchangeRule)
        {
            // Reads both fields without a null check, so the caller must pass an existing rule.
            return $"{exchangeRule.point}积分兑现金{exchangeRule.amount}元";
        }

        #endregion

        #region private methods

        private List<PosOrderItem> FindSatifiedOrderItems(PosMemberPointRule pointRule,List<PosOrderItem> availableOrderItems)
        {
            return availableOrderItems.FindAll(o => {
                // An item is excluded when Pointflag is 0, or when it is a promotion item that
                // can't earn points; all other items pass.
                if (o.Pointflag == 0 || (o.IsPromotion && !o.CanRewardPoint))
                {
                    return false;
                }                
                return true;
            });
        }

        #region 会员生日积分计算
        /// <summary>
        /// 会员生日积分计算
        /// </summary>
        /// <param name="member"></param>
        /// <param name="pointRule"></param>
        private void MultiplePoint(QueryMemberModel member, PosMemberPointRule pointRule)
        {
            // The birthday-day multiple is set directly; the birthday week and month, weekday,
            // day-of-month and member-day multiples can only raise _multiple, so the largest one
            // applies.
            var day = DateTime.Now.Date;
            if (!string.IsNullOrEmpty(member.birthday))
            {
                var birthDay = CommonMethods.StringToDateTime(member.birthday);
                var birthDay_MM = birthDay.ToString("MM-dd"); // 06-01
                //本周星期一日期
                var Monday = day.AddDays(1 - (Convert.ToInt32(day.DayOfWeek.ToString("d")) == 0 ? 7 : Convert.ToInt32(day.DayOfWeek.ToString("d"))));
                if (pointRule.birthdayMultiple > 0)
                {
                    // Only month and day are compared, so the birth year is ignored; a 29 February
                    // birthday matches only in leap years.
                    if (birthDay_MM == DateTime.Now.ToString("MM-dd"))
                    {
                        _multiple = pointRule.birthdayMultiple;
                        if (_logger.IsDebugEnabled)
                        {
                            _logger.Debug(string.Format("会员生日当天积分倍数：{0}", pointRule.birthdayMultiple));
                        }
                    }
                }

                // Monday above is the Monday of the current week: DayOfWeek formatted as "d" gives
                // 0 for Sunday, which is treated as 7, so a Wednesday (3) moves back 2 days and a
                // Sunday moves back 6.
                if (pointRule.birthWeekMultiple > 0)
                {
                    //将生日置为本年度
                    var birthDayThisYear = birthDay.AddYears(day.Year - birthDay.Year);
                    // AddYears moves the birthday into the current year, with 29 February becoming
                    // 28 February in a non-leap year. A birthday two days after this Monday gives
                    // Days 2, which is inside the week.
                    var spantime = birthDayThisYear - Monday;
                    // Days == 0 means the birthday falls on Monday itself and is included; the
                    // following Monday at 7 is excluded.
                    if (spantime.Days >= 0 && spantime.Days < 7)
                    {
                        _multiple = _multiple < pointRule.birthWeekMultiple ? pointRule.birthWeekMultiple : _multiple;
                        if (_logger.IsDebugEnabled)
                        {
                            _logger.Debug(string.Format("会员生日当周积分倍数：{0}", pointRule.birthWeekMultiple));
                        }
                    }
                }

                if (pointRule.birthMonthMultiple > 0)
                {
                    // Only the month numbers are compared, so any day in the birthday month
                    // qualifies.
                    var birth = birthDay.ToString("MM");
                    var ord_day = day.ToString("MM");
                    if (birth == ord_day)
                    {
                        _multiple = _multiple < pointRule.birthMonthMultiple ? pointRule.birthMonthMultiple : _multiple;
                        if (_logger.IsDebugEnabled)
                        {
                            _logger.Debug(string.Format("会员生日当月积分倍数：{0}", pointRule.birthMonthMultiple));
                        }
                    }
                }
            }
            //按星期计算倍数
            if (!String.IsNullOrEmpty(pointRule.weekDayPointDetail))
            {
                // Commas at the ends are trimmed, and at least 7 entries are needed; DayOfWeek is
                // the index, so the first entry is Sunday and the seventh is Saturday.
                var pointDetail = pointRule.weekDayPointDetail.Trim(',');
                var pointDetailList = pointDetail.Split(',');
                if (pointDetailList.Length > 6)
                {
                    var dayWeek = day.DayOfWeek;
                    var point = pointDetailList[(int)dayWeek];
                    decimal pt = 1M;
                    // When parsing fails, TryParse sets pt to 0, so the maximum below leaves
                    // _multiple unchanged.
                    decimal.TryParse(point, out pt);
                    _multiple = _multiple < pt ? pt : _multiple;
                    if (_logger.IsDebugEnabled)
                    {
                        _logger.Debug("按星期设置的积分倍数：" + point);
                    }
                }
            }

            //按日计算倍数
            if (!String.IsNullOrEmpty(pointRule.weekDatePointDetail))
            {
                var pointDetail = pointRule.weekDatePointDetail.Trim(',');
                var pointDetailList = pointDetail.Split(',');
                // At least 31 entries are needed; the entry at day-of-month minus 1 is used, so
                // the 1st reads the first entry.
                if (pointDetailList.Length > 30)
                {
                    var dayInt = day.Day;
                    var point = pointDetailList[dayInt - 1];
                    decimal pt = 1M;
                    decimal.TryParse(point, out pt);
                    _multiple = _multiple < pt ? pt : _multiple;
                    if (_logger.IsDebugEnabled)
                    {
                        _logger.Debug("按日设置的积分倍数：" + point);
                    }
                }
            }
            // 会员日倍数叠加
            LastestActivityMultiple(member);
        }
        #endregion

        /// <summary>
        /// 计算会员日最大倍数
        /// </summary>
        /// <param name="member"></param>
        private void LastestActivityMultiple(QueryMemberModel member)
        {
            // Only the most recently modified member-day activity counts. It applies when the
            // member's level qualifies, the day check passes and its order multiple is enabled,
            // and then it can only raise _multiple.
            var activities = new ActivityService().GetAllEffectiveActivities();
            var memberActivity = activities?.Where(o => o.ActivityType == MarketingActivityType.MemberActivity).OrderByDescending(o => o.ModifyDate).ToList();
            if (memberActivity != null && memberActivity.Count > 0)
            {
                var activity = memberActivity.FirstOrDefault();
                if (ApplyConditionHelper.IsMemberwiseAvailable(member.memberLevelId,
                    true, activity.MemberLevelAll, activity.MemberLevelIdString.SpileStringToLongList()) &&
                     ActivityApplyHelper.CheckMerbersDayCanUse(activity) && activity.OrderMultiplePointEnabled)
                {
                    var multiple = activity.OrderMultiplePoint.ToDecimal(0);
                    _multiple = _multiple < multiple ? multiple : _multiple;
                    if (_logger.IsDebugEnabled)
                    {
                        _logger.Debug(string.Format("按会员日设置的积分倍数：{0},当前应用最大倍数{1}", multiple, _multiple));
                    }
                }
            }
        }
        #endregion

    }
}
