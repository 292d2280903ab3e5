/*
 * Runs threshold promotions, where spending or buying enough earns a reduction, a gift or a
 * rebate, and leaves two steps to each derived class: picking the valid promotion items and
 * applying a matched item. ExecutePromotionCore splits the order items into applicable and
 * remaining ones, then asks the derived class for promotion items. ApplyThresholdTemplate walks
 * the top-level promotion items in collator order and hands each one its in-scope pending items
 * through ApplyThresholdCore. The protected helpers match amount or quantity thresholds, share
 * reductions across items by weight, pull out attached child items, and merge the results. One
 * pending list is shared and changed in place through the whole loop, so each promotion item sees
 * only what earlier ones left.
 */
using MiveDor.Cashier.Infrastructure.Algorithm;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Model.Algorithm;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model.Common.Converter;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Promotion;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using MiveDor.Cashier.Service.SaleOrder.PlaceOrder;
namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    /// <summary>
    /// 满返、满赠模式的基类，采集了通用的促销算法和特有算法的抽象
    /// 通用算法包括对相关订单项的选定及排序，使用权重分摆促销额，移除促销关联项等通用的算法
    /// 基类通过模板方法模式，要求派生类提供两个特有算法：获取有效促销明细，及特有活动的优惠逻辑
    /// <para>如果促销活动类型是满赠，那么特有活动的优惠逻辑是在“ApplyThresholdCore"里累加总优惠，累加促销赠出项到专属订单项集合，且视情况抵扣原订单项的累进金额</para>
    /// <para>如果促销活动类型是满返，则优惠逻辑是在优惠明细里累加余额返款项，并视情况抵扣原订单项的累进金额及库存</para>
    /// </summary>
    public abstract class ThresholdPromotionExecutorBase : PromotionExecutorBase
    {
        /// <summary>
        /// Sealed, so derived classes change behaviour only through
        /// FindValidThresholdPromotionItems and ApplyThresholdCore. The order matters: the items
        /// are filtered before the template runs, and the template's leftovers are appended to the
        /// items filtered out, so RemainingOrderItems in the result holds both groups.
        /// </summary>
        protected sealed override PreferentialExecutedResult ExecutePromotionCore(PromotionScheme scheme, IList<PosOrderItem> orderItems, PreferentialExecutingContext context)
        {
            // applicableOrderItems is the list the template mutates; remainingOrderItems starts as
            // every input item the filters rejected.
            SortOutOrderItemsForThresholding(scheme, orderItems, out var applicableOrderItems, out var remainingOrderItems);
            var promotionItems = FindValidThresholdPromotionItems(scheme);
            var executedResult = ApplyThresholdTemplate(promotionItems, applicableOrderItems);
            // executedResult.RemainingOrderItems is the same list object as applicableOrderItems,
            // after the template has shrunk or extended it.
            remainingOrderItems.AddRange(executedResult.RemainingOrderItems);
            var preferentialExecutedResult = new PreferentialExecutedResult
            {
                AppliedOrderItems = executedResult.AppliedOrderItems,
                RemainingOrderItems = remainingOrderItems
            };
            return preferentialExecutedResult;
        }

        /// <summary>
        /// 满赠满返算法只有两种差别：找销售数据，以及，如何应用
        /// 满赠满返算法差不多，只有拿搭售项，和抵扣额的方式不同
        /// 所以引入模板方法，让派生类的方向变得清晰
        /// </summary>
        /// <param name="promotionItems">有效的促销明细</param>
        /// <param name="applicableOrderItems">可计算的订单项</param>
        /// <returns></returns>
        PreferentialExecutedResult ApplyThresholdTemplate(List<PromotionItem> promotionItems, List<PosOrderItem> applicableOrderItems)
        {
            //只选取最小范围的促销
            Assert.NotNullAndEmpty(promotionItems, "促销参数错误，促销明细为空");
            // The collator is chosen from the first promotion item's scope alone, then used both
            // to sort every promotion item and to find each item's scoped order items.
            var scopeCollator = ScopeCollatorFactory.Create(promotionItems.First().Scope);
            promotionItems = scopeCollator.SortPromotionItems(promotionItems);

            // An alias, not a copy: ApplyThresholdCore and MergeAttatchedResult remove and add
            // entries on this list, so the caller's applicableOrderItems changes too, and later
            // promotion items see only items not yet consumed.
            var allPendingOrderItems = applicableOrderItems;
            var appliedOrderItems = new List<PosOrderItem>();
            //对单品排序后，循环计算抵扣将
            foreach (var promotionItem in promotionItems)
            {
                //只对父促销进行计算，因为子促销不会关联到订单项
                if (promotionItem.ParentId > 0)
                {
                    // Child items are never matched here; they are reached through their ParentId
                    // inside ExtractAffiliatedOrderItems.
                    continue;
                }
                //直接遍历父促销记录就好
                if (allPendingOrderItems.IsNullOrEmpty())
                {
                    // Once every pending item has been consumed, the remaining promotion items
                    // cannot apply, so the loop stops instead of skipping each one.
                    break;
                }

                // An empty scope for one promotion item does not end the loop, since a later item
                // with a different scope may still match.
                var scopedOrderItems = scopeCollator.GetScopedOrderItems(allPendingOrderItems, promotionItem);
                if (scopedOrderItems.IsNullOrEmpty())
                {
                    continue;
                }
                //此时得到可计算优惠的销售
                scopedOrderItems = SortOrderItemsForDeduction(scopedOrderItems);
                //在这个算法者下删去参与主促销  scopedOrderItems 具备引用类型的特性，所以在方法头部修改scopedOrderItems， toRemoveInAllPending 操作的scopedOrderItems跟外层是一样的
                ApplyThresholdCore(promotionItem, promotionItems, allPendingOrderItems, scopedOrderItems, appliedOrderItems);
            }
            // appliedOrderItems is filled only by the derived ApplyThresholdCore; this method adds
            // nothing to it itself.
            return new PreferentialExecutedResult
            {
                AppliedOrderItems = appliedOrderItems,
                RemainingOrderItems = allPendingOrderItems
            };
        }

        /// <summary>
        /// 算法核心。抽象掉满向模式和满赠模式中不同部分，符合模板模式的思路
        /// </summary>
        /// <param name="promotionItem">当前业务正在计算的促销实体</param>
        /// <param name="allIncludedPromotionItems">所有计算出来的促销条目</param>
        /// <param name="allPendingOrderItems">还未核定优惠的订单项</param>
        /// <param name="scopedOrderItems">促销范围内的订单项</param>
        /// <param name="appliedOrderItems">已核定金额的订单项</param>
        protected abstract void ApplyThresholdCore(PromotionItem promotionItem,
          List<PromotionItem> allIncludedPromotionItems,
          List<PosOrderItem> allPendingOrderItems,
          List<PosOrderItem> scopedOrderItems,
          List<PosOrderItem> appliedOrderItems);

        /// <summary>
        /// 各个快照计算类挑选出有效的促销明细，<para>不处理单品范围为空的场景，</para>
        /// <para>也不用处理促销主项为空的场景，</para>
        /// <para>为空情况应该是具体执行者去判断，且此时不应该有优惠生产</para>
        /// </summary>
        /// <param name="scheme">促销方案</param>
        /// <returns></returns>
        protected abstract List<PromotionItem> FindValidThresholdPromotionItems(PromotionScheme scheme);

        /// <summary>
        /// 按额度扣减
        /// </summary>
        /// <param name="promotionItem"></param>
        /// <param name="candidateItems"></param>
        /// <param name="isMet"></param>
        /// <param name="totalReduced"></param>
        /// <param name="selectedItems"></param>
        protected void MatchAmountThreshold(PromotionItem promotionItem, List<PosOrderItem> candidateItems, out bool isMet, out decimal totalReduced, out List<PosOrderItem> selectedItems)
        {
            //优先选择订单项
            isMet = false;
            // Every output is given a value before any branch, so callers always receive a list
            // even when the threshold is not met.
            selectedItems = new List<PosOrderItem>();
            totalReduced = decimal.Zero;

            //最大可扣减额
            decimal maxCanReduceAmount = Math.Min(promotionItem.BuyAmount, promotionItem.ReduceAmount);

            //价格Desc排序优先选计算优惠,最低原则在权重扣减和创建集合时保证，以原价计算
            var worthOrderItems = OrderItemHelper.SortByWorth(candidateItems);

            // maxCanReduceAmount caps each multiple's reduction at BuyAmount. Example: BuyAmount
            // 100, ReduceAmount 20, item amounts totalling 250. With Multiple set,
            // floor(250/100)=2, so isMet is true and totalReduced is 40. Without it, 250>=100
            // gives isMet true and totalReduced 20. totalReduced is filled even when isMet is
            // false, so callers must check isMet first.
            if (promotionItem.Multiple)
            {
                //计算阀值满足几倍,满足条件的最大倍数,floor不管整数部分多少，总是往小的方向取最大的整数 
                int calculatableMultiple = Math.Floor(worthOrderItems.Sum(o => o.Amount) / promotionItem.BuyAmount).ToInt();
                isMet = calculatableMultiple > 0;
                totalReduced = maxCanReduceAmount * calculatableMultiple;
                // Every candidate is selected, not only those needed to reach the threshold; the
                // value sort has no effect on which items are chosen.
                selectedItems = candidateItems.Select(o => o).ToList();
            }
            else
            {
                isMet = worthOrderItems.Sum(o => o.Amount) >= promotionItem.BuyAmount;
                totalReduced = maxCanReduceAmount;
                selectedItems = candidateItems.Select(o => o).ToList();
            }
        }

        /// <summary>
        /// 按数量扣减
        /// </summary>
        /// <param name="promotionItem">促销明细</param>
        /// <param name="candidateItems">明细可作用优惠的候选订单项</param>
        /// <param name="isMet">当阀值满足条件时为真</param>
        /// <param name="totalReduced">总抵扣额</param>
        /// <param name="selectedItems">抵扣时被选中的订单项</param>
        protected void MatchQuantityThreshold(PromotionItem promotionItem, List<PosOrderItem> candidateItems, out bool isMet, out decimal totalReduced, out List<PosOrderItem> selectedItems)
        {
            //计算阀值并选择出参与满赠的明细
            isMet = false;
            selectedItems = new List<PosOrderItem>();
            var worthOrderItems = OrderItemHelper.SortByWorth(candidateItems);

            decimal possibleReducedAmount;
            // Example: BuyQuantity 3, ReduceAmount 10, total quantity 7. With Multiple set,
            // floor(7/3)=2, giving a possible reduction of 20. Without it, 7>=3 gives 10.
            if (promotionItem.Multiple)//是否按照倍数来抵扣
            {
                //满足条件的最大倍数,floor不管整数部分多少，总是往小的方向取最大的整数
                int calculatableMultiple =
                    Math.Floor(OrderItemHelper.CountTotalQuantityNew(worthOrderItems) / promotionItem.BuyQuantity).ToInt();
                isMet = calculatableMultiple > 0;
                possibleReducedAmount = promotionItem.ReduceAmount * calculatableMultiple;
                selectedItems = candidateItems.Select(o => o).ToList();
            }
            else
            {
                // Uses the unsorted candidates, but the total matches the sorted list because both
                // hold the same items.
                isMet = OrderItemHelper.CountTotalQuantityNew(candidateItems) >= promotionItem.BuyQuantity;
                possibleReducedAmount = promotionItem.ReduceAmount;
                selectedItems = candidateItems.Select(o => o).ToList();
            }

            decimal totalReceivableAmount = selectedItems.Sum(o => o.Receivableamount); 

            // Unlike the amount match, the reduction is capped at what is still receivable. With a
            // possible 20 and receivable amounts summing to 15, totalReduced becomes 15.
            totalReduced = Math.Min(possibleReducedAmount, totalReceivableAmount);
        }

        /// <summary>
        /// 应用权重来分配优惠
        /// </summary>
        /// <param name="reducedPromotionItem">默认</param>
        /// <param name="totalReduced">默认</param>
        /// <param name="selectedItems">具备权重的订单项</param>
        protected void ApplyWeightedReceivableAmountReduced(PromotionItem reducedPromotionItem, decimal totalReduced, List<PosOrderItem> selectedItems)
        {
            //按权重分配总优惠金额,免除误差
            var weightedItems = EntityConverter.ToWeightedItemsReceivableAmountBased(selectedItems);
            // Splits totalReduced across the selected items, weighted by their receivable amounts;
            // each share is later looked up by the order item's Id as a string.
            var assignedItems = WeightedSharer.Share(totalReduced, weightedItems, 2);
            //分配完毕后应用优惠到每个订单项
            foreach (var orderItem in selectedItems)
            {
                // A share is expected for every selected item; the assert stops processing if the
                // weighted list lost one.
                var assignedItem = assignedItems.Find(o => o.Id == orderItem.Id.ToString());
                Assert.NotNull(assignedItem, "数据错误，权重项缺失，请检查并修正");
                // The price and amount are captured before the change, so the preferential record
                // keeps the values from before the reduction.
                var originalPrice = orderItem.Price;
                var originalAmount = orderItem.Amount;
                // The new receivable amount is counted down from Amount, not from the current
                // receivable. Example: Amount 60 with a share of 12 gives 48.
                var revisedAmount = orderItem.Amount - assignedItem.AssignedValue;
                OrderItemHelper.ChangeOrderItemReceivableAmount(orderItem, revisedAmount, false);
                AppendPromotionPreferential(orderItem, originalPrice, originalAmount, reducedPromotionItem, decimal.Zero);
                orderItem.WholePromotionType = PreferentialType;
            }
        }

        /// <summary>
        /// 起始金额抵扣，无权重计算空间
        /// 只负责金额分配，promotionpreferential扣减记录要在业务执行者类里添加,parentPromotionItem是传入的最上层的父项
        /// </summary>
        /// <param name="parentPromotionItem">默认</param>
        /// <param name="orderItemsToAssign">用于分配的订单项</param>
        protected void ApplyWeightedReceivableAmountDirect(PromotionItem parentPromotionItem, List<PosOrderItem> orderItemsToAssign)
        {
            // Weights come from original amounts, and each item's receivable amount is set to its
            // share of the parent's ReduceAmount rather than reduced by it. Example: ReduceAmount
            // 30 over originals of 20 and 40 gives shares of 10 and 20, which become the new
            // receivable amounts.
            var weightedItems = EntityConverter.ToWeightedItemsOriginalAmountBased(orderItemsToAssign);
            //分摊
            var assignedItems = WeightedSharer.Share(parentPromotionItem.ReduceAmount, weightedItems, 2);
            //分配完毕后按照“价格最低原则”应用优惠到每个订单项
            foreach (var orderItem in orderItemsToAssign)
            {
                var assignedItem = assignedItems.Find(o => o.Id == orderItem.Id.ToString());
                Assert.NotNull(assignedItem, "数据错误，权重项缺失，请检查并修正");
                var originalPrice = orderItem.Price;
                var originalAmount = orderItem.Amount;
                OrderItemHelper.ChangeOrderItemReceivableAmount(orderItem, assignedItem.AssignedValue, false);
                orderItem.WholePromotionType = PreferentialType;
                // The preferential record is built from the values captured before the change.
                AppendPromotionPreferential(orderItem, originalPrice, originalAmount, parentPromotionItem, decimal.Zero);//用手动修改优惠内容，使优惠信息更准确
            }
        }

        /// <summary>
        /// 取出订单项中附属于指定促销项的所有订单项
        /// <para>取出订单项时依靠SpecId,所以请求时要带有SpecId</para>
        /// </summary>
        /// <param name="parentPromotionItem"></param>
        /// <param name="allIncludedPromotionItems"></param>
        /// <param name="allPendingOrderItems"></param>
        /// <param name="scopedOrderItems"></param>
        /// <param name="toRemoveInAllPending"></param>
        /// <param name="toAddInAllPending"></param>
        /// <param name="attachedBuyItems"></param>
        /// <returns></returns>
        protected bool ExtractAffiliatedOrderItems(PromotionItem parentPromotionItem, List<PromotionItem> allIncludedPromotionItems, List<PosOrderItem> allPendingOrderItems, ref List<PosOrderItem> scopedOrderItems, out List<PosOrderItem> toRemoveInAllPending, out List<PosOrderItem> toAddInAllPending, out List<PosOrderItem> attachedBuyItems)
        {
            //找到父促销下的已经计算出的子促销
            var childPromotionItems = allIncludedPromotionItems.FindAll(o => o.ParentId == parentPromotionItem.Id);

            //如果没有可供搭售的子赠出项，返回一个搭售项为null的对象
            if (childPromotionItems.IsNullOrEmpty())
            {
                // All three out lists are null on a false return, so callers must check the result
                // before using them.
                toRemoveInAllPending = null;
                toAddInAllPending = null;
                attachedBuyItems = null;
                return false;
            }
            else
            {
                //所有可搭售的订单项，排除适用于促销的订单项
                var attachableOrderItems = allPendingOrderItems.FindAll(o => !o.IsPreferential &&
                                                                              childPromotionItems.Exists(p => p.SpecId == o.SpecID));
                // Attachable items come from the whole pending list, not only the scoped items.
                // Items already marked IsPreferential are excluded, and an item qualifies only if
                // its SpecID matches some child item's SpecId.
                if (attachableOrderItems.IsNullOrEmpty())
                {
                    toRemoveInAllPending = null;
                    toAddInAllPending = null;
                    attachedBuyItems = null;
                    return false;
                }

                //如果有赠出项，我们按照“价格最高原则”去搭配，这有利于赠出不同产品的时候，价格比较高者能够优先使用
                var sortedChildPromotionItems = childPromotionItems.OrderByDescending(
                  p => attachableOrderItems.Find(o => o.SpecID == p.SpecId)?.Saleprice ?? 0m)
                  .ThenBy(p => attachableOrderItems.Find(o => o.SpecID == p.SpecId)?.Barcode ?? "");
                // Children are visited in order of the sale price of their first attachable match,
                // highest first, with ties broken by barcode; a child without a match sorts as
                // price 0. The parent's LimitQty caps the total quantity attached across all
                // children, and 0 means no cap.
                var maxQtyPerOrder = parentPromotionItem.LimitQty == 0m ? int.MaxValue : parentPromotionItem.LimitQty.ToInt();

                //因为归集后得到的中间数据是通过引用修改makeupOrderItems对象得到的，找那些需要扣除数量的对象
                toRemoveInAllPending = new List<PosOrderItem>();
                //因为归集后得到的中间数据是通过引用修改makeupOrderItems对象得到的，
                toAddInAllPending = new List<PosOrderItem>();
                //最终返回的结果，将modifyOrderItem和originalOrderItem用在计算，makeupResultItems直接返回
                attachedBuyItems = new List<PosOrderItem>();
                //因为可计算促销的项传入计算的是另外一个引用的集合，所以我们计算的是那个计算集合，那个集合通过引用的特性，会间接反映到本记忆集合
                var orderItemDict = scopedOrderItems.ToDictionaryUnique(o => o.SpecID, o => o);
                // orderItemDict records the SpecIDs of the scoped items before any removal; it
                // later decides which split remainders return to the scoped list.
                foreach (var childPromotionItem in sortedChildPromotionItems)
                {
                    // A child's own LimitQty is the quantity it may attach; a child at zero or
                    // below attaches nothing.
                    var appliableBuyQty = childPromotionItem.LimitQty;
                    if (appliableBuyQty <= 0m)
                    {
                        continue;
                    }
                    var matchedBuyItems = attachableOrderItems.FindAll(o => o.SpecID == childPromotionItem.SpecId);
                    //此时可能找不到赠出项,因为弹框中选择的规格不一定拥有赠出项
                    if (matchedBuyItems.IsNullOrEmpty())
                    {
                        continue;
                    }

                    int qtyChangeWithinOrderItem = 0;
                    foreach (var buyItem in matchedBuyItems)
                    {
                        // Example: child limit 3, parent cap 5, and matches with whole counts of 2
                        // and 4. The first match is taken entirely, leaving 1 for the child and 3
                        // for the cap. The second match gives 1 of its 4, so it is split into an
                        // attached piece of 1 and a leftover of 3.
                        var integralCount = OrderItemHelper.GetIntegralCount(buyItem);
                        qtyChangeWithinOrderItem = Math.Min(integralCount, appliableBuyQty).ToInt();
                        qtyChangeWithinOrderItem = Math.Min(qtyChangeWithinOrderItem, maxQtyPerOrder);
                        appliableBuyQty -= qtyChangeWithinOrderItem;//对应促销项的赠出量
                        maxQtyPerOrder -= qtyChangeWithinOrderItem;//上限

                        //如果是全部搭售，则把该订单项放入清除集合中
                        if (integralCount == qtyChangeWithinOrderItem)
                        {
                            // A fully used item leaves the pending list and is attached as it is.
                            toRemoveInAllPending.Add(buyItem);
                            attachedBuyItems.Add(buyItem);
                        }
                        else if (qtyChangeWithinOrderItem < integralCount)//这里确保满足搭售数量，且余下的也能正确的登记在订单生会话集合里
                        {//如果是部分搭售，则把该订单项放入清除集合中，并且把剩余订单项放入余下集合中
                            toRemoveInAllPending.Add(buyItem);
                            // The original buyItem is queued for removal; the attached piece is
                            // returned, and the leftover piece is queued to rejoin the pending
                            // list.
                            OrderItemHelper.SplitIntoTwo(buyItem, qtyChangeWithinOrderItem, out var attachedOrderItem, out var leftOrderItem);
                            attachedBuyItems.Add(attachedOrderItem);
                            toAddInAllPending.Add(leftOrderItem);
                        }

                        // This ends only the current child when its own limit or the parent cap
                        // runs out.
                        if (appliableBuyQty <= 0m || maxQtyPerOrder <= 0)
                        {
                            break;
                        }
                    }

                    // The parent cap is shared by all children, so once it is used up no later
                    // child may attach anything.
                    if (maxQtyPerOrder <= 0)
                    {
                        break;
                    }
                }

                //因为搭售品促销后不能再次参与该促销，所以直接把抵扣的中使用过的订单项，不会影响余下订单项的统一性
                OrderItemHelper.RemoveRangeById(scopedOrderItems, toRemoveInAllPending);
                // Consumed items are removed from the caller's scoped list by Id. A leftover piece
                // is re-added only if its SpecID was in scope beforehand, so pieces of items that
                // were only attachable stay out of scope.
                foreach (var orderItem in toAddInAllPending)
                {
                    //只有存在搭售项的情况下才会添加集合，不为空肯定在session空间里
                    if (orderItemDict.ContainsKey(orderItem.SpecID))
                    {
                        scopedOrderItems.Add(orderItem);
                    }
                }

                // True whenever attachable items existed, even if every child's limit was zero and
                // attachedBuyItems stays empty.
                return true;
            }
        }

        /// <summary>
        /// 排序金额数量名称，用于促销计算
        /// </summary>
        /// <param name="seededItems"></param>
        /// <returns></returns>
        private static List<PosOrderItem> SortOrderItemsForDeduction(List<PosOrderItem> seededItems)
        {
            // Ascending by Amount, then by barcode, so cheaper lines come first and lines of equal
            // amount keep a stable order.
            return seededItems.OrderBy(o => o.Amount).ThenBy(o => o.Barcode).ToList();
        }

        /// <summary>
        /// 满赠满返活动计算的时候的订单项筛选
        /// </summary>
        /// <param name="scheme"></param>
        /// <param name="orderItems"></param>
        /// <param name="applicableOrderItems"></param>
        /// <param name="remainingOrderItems"></param>
        protected void SortOutOrderItemsForThresholding(PromotionScheme scheme, IList<PosOrderItem> orderItems, out List<PosOrderItem> applicableOrderItems, out List<PosOrderItem> remainingOrderItems)
        {
            // Filtering runs in order: first the items the scheme includes, then removal of items
            // that conflict with the scheme.
            applicableOrderItems = FindIncludedOrderItems(scheme, orderItems);
            PromotionApplyHelper.RemovePromotionConflictingOrderItems(scheme, ref applicableOrderItems);
            // Zero-amount items are dropped in every mode except the four listed here, which keep
            // them.
            if (scheme.Mode != Model.Enums.PromotionMode.文本版&& scheme.Mode != Model.Enums.PromotionMode.超市版 && scheme.Mode != Model.Enums.PromotionMode.文本版8000 && scheme.Mode != Model.Enums.PromotionMode.超市版8000)
            {
                applicableOrderItems.RemoveAll(o => o.Amount == decimal.Zero);
            }
            //满赠满返不适用于免单项
            applicableOrderItems.RemoveAll(o => (int)o.WholePromotionType != (int)PreferentialType.None);
            // Everything the filters removed, including conflicting, zero-amount and
            // already-promoted items, becomes a remaining item. Except compares items by their
            // equality, which is reference equality unless PosOrderItem overrides it.
            remainingOrderItems = orderItems.Except(applicableOrderItems).ToList();
        }

        /// <summary>
        /// 合并附送结果
        /// </summary>
        /// <param name="allPendingOrderItems"></param>
        /// <param name="toRemoveInAllPending"></param>
        /// <param name="toAddInAllPending"></param>
        /// <param name="appliedOrderItems"></param>
        /// <param name="attachedBuyItems"></param>
        /// <param name="thresholdOrderItems"></param>
        protected void MergeAttatchedResult(List<PosOrderItem> allPendingOrderItems, List<PosOrderItem> toRemoveInAllPending, List<PosOrderItem> toAddInAllPending, List<PosOrderItem> appliedOrderItems, List<PosOrderItem> attachedBuyItems, List<PosOrderItem> thresholdOrderItems)
        {
            // Every list passed in must be non-null, because List.AddRange throws on null; the
            // null outs from a false ExtractAffiliatedOrderItems must not reach here.
            appliedOrderItems.AddRange(thresholdOrderItems);
            appliedOrderItems.AddRange(attachedBuyItems);
            //因为满赠算法是采用引用类型计算，会直接修改到allPendingOrderItems，所以最终对allPending的处理可以搁浅,所以要立即删除
            OrderItemHelper.RemoveRangeById(allPendingOrderItems, toRemoveInAllPending);
            // Split leftovers rejoin the pending list so later promotion items can still use them.
            allPendingOrderItems.AddRange(toAddInAllPending);//当计算的时候没有直接修改订单项，那边会返回一个余下集合给allPendingOrderItems，所以使用的时候别搞两次
            // Attached and threshold items are removed by Id so that no later parent promotion
            // item can match them again.
            OrderItemHelper.RemoveRangeById(allPendingOrderItems, attachedBuyItems);
            OrderItemHelper.RemoveRangeById(allPendingOrderItems, thresholdOrderItems);
        }
        /// <summary>
        /// 设置一组对象的促销附属状态
        /// 所有的当前集合中，跟传入的集合有关的对象，他们的IsPreferentialAffiliated属性都要被设置为真
        /// </summary>
        /// <param name="attachedBuyItems"></param>
        protected void SetPreferentialAffiliated(List<PosOrderItem> attachedBuyItems)
        {
            // Only the items in the given list are flagged; no other collection is searched.
            attachedBuyItems.ForEach(o => o.IsPreferentialAffiliated = true);
        }
    }
}
