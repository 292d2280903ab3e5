/*
 * Builds a refund order for an existing sale, item by item. It checks each requested quantity,
 * clones the original items into refund items with recomputed amounts, and splits their discounts,
 * payment shares and points by the refunded proportion. As it goes, it adds the running refunded
 * totals onto the original item copies, item payments and payments. When the refunded items have
 * item-level payment shares, those shares are grouped into refund payments by AggregateRefundPays.
 * Otherwise the refund amount is split across the original payments by ratio. The new refund order
 * and the touched original records go to FinishRefund together in one call.
 */
using NLog;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Infrastructure.Algorithm;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Interop.SysHosting;
using MiveDor.Cashier.Infrastructure.Logging;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Infrastructure.Model.Algorithm;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Common;
using MiveDor.Cashier.Model.Common.Converter;
using MiveDor.Cashier.Model.Common.Extensions;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Order;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Model.Promotion;
using MiveDor.Cashier.Model.SaleOrder;
using MiveDor.Cashier.Service.PayService;
using MiveDor.Cashier.Service.SaleOrder.PlaceOrder;
using MiveDor.Cashier.Service.ServerApi.Member;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MiveDor.Cashier.Service.SaleOrder
{
    /// <summary>
    /// Each instance creates its own service, manipulator, member API and decomposer objects. The
    /// logger is shared by all instances.
    /// </summary>
    public class OrderRefunder
    {
        private static readonly Logger _logger = NLog.LogManager.GetCurrentClassLogger();
        private readonly SaleOrderService _saleOrderService = new SaleOrderService();
        private readonly IOrderManipulator _orderManipulator = new OrderManipulator();
        private readonly MemberApi _memberApi = new MemberApi();
        private readonly ChildProductDecomposer _childProductDecomposer = new ChildProductDecomposer();
        /// <summary>
        /// 退货，也叫按单退货
        /// </summary>
        /// <param name="warehouse"></param>
        /// <param name="localInfo"></param>
        /// <param name="shift"></param>
        /// <param name="originalEntireOrder"></param>
        /// <param name="refundItems"></param>
        /// <param name="refundAuthId"></param>
        /// <param name="refundCause">退款原因</param>
        /// <returns></returns>
        public EntireOrder Refund(SharedEntireOrder originalEntireOrder, List<ImpactRefundItem> refundItems, PosWarehouseList warehouse, LocalInfo localInfo, PosShiftLog shift, string refundCause, string refundAuthId = null, string refundVeriyCode = null)
        {
            // refundOrderItems holds the updated copies of the original items, carrying their new
            // refunded totals. orderItemPays holds the original item payments whose refunded
            // amount or points were raised. Both go back to FinishRefund as the original-side
            // updates.
            List<PosOrderItem> refundOrderItems = new List<PosOrderItem>();
            List<OrderItemPay> orderItemPays = new();
            var originalOrder = originalEntireOrder.OrderInfo;
            var originalOrderItems = originalEntireOrder.OrderItems;
            var originalOrderPays = originalEntireOrder.OrderPays;

            EntireOrder refundEntireOrder;
            // Creates the refund order with its links to the original sale and looks up the
            // member. It must run before the loop, because every refund item, discount share and
            // payment share copies the refund order's id, number and type.
            BuildRefundOrder(originalOrder, warehouse, localInfo, shift, refundCause, out refundEntireOrder,refundAuthId, refundVeriyCode);

            var refundOrder = refundEntireOrder.OrderInfo;
            // Keeps only the item payment shares that belong to items being refunded. If none are
            // found, isItemPayEmpty selects the ratio-by-payment path after the loop.
            var relatedOriginalItemPays = originalEntireOrder?.OrderItemPays.FindAll(o => refundItems.Exists(p => p.OriginalOrderItemId == o.OrderItemId)) ?? new();
            bool isItemPayEmpty = relatedOriginalItemPays.IsNullOrEmpty();

            decimal refundAmount = 0;
            List<OrderItemPay> refundItemPays = [];
            // Maps each spec id to its total refunded quantity. For an item with child items, the
            // children's quantities are counted instead of the parent's.
            Dictionary<long, decimal> SaleOrderProductCount = new Dictionary<long, decimal> { };
            // 按单-逐项退款
            foreach (var refundItem in refundItems)
            {
                decimal currentRefundQuantity = refundItem.RefundQuantity;
                Assert.GreaterThanZero(refundItem.OriginalOrderItemId, "参数错误，原明细ID必须大于0");
                Assert.GreaterThanZero(currentRefundQuantity, "退货数量必须大于0");
                var originalOrderItem = originalOrderItems.Find(p => p.Id == refundItem.OriginalOrderItemId);
                Assert.NotNull(originalOrderItem, "原退货商品记录不存在");

                // The work is done on a duplicate of the original item. Its Rquantity is the
                // quantity refunded before this call, and refundedQuantity keeps that value for
                // later steps even after Rquantity is raised.
                var orderItemHistory = OrderItemHelper.DuplicateOrderItem(originalOrderItem);
                decimal refundedQuantity = orderItemHistory.Rquantity;
                // Example: total 5, already refunded 2, requested 4. Since 6 > 5, this throws and
                // reports that 3 more can be refunded.
                if (refundedQuantity + currentRefundQuantity > orderItemHistory.TotalQuantity)
                {
                    decimal maxQuantity = orderItemHistory.TotalQuantity - refundedQuantity;
                    throw new ServiceException($"[{orderItemHistory.Barcode} {orderItemHistory.Productname}]可退数量不足，还可退{maxQuantity}，但本次却退了{currentRefundQuantity}");
                }

                decimal originalTotalQuantity = orderItemHistory.TotalQuantity;
                decimal originalItemAmount = orderItemHistory.Totalamount; // 原当前条目总金额
                // The clone gets a new id and an empty discount list, so
                // ShareRefundItemPreferential adds only this refund's discount shares.
                var refundOrderItem = orderItemHistory.AdaptClone();
                refundOrderItem.Id = IdWorker.Instance.nextId();
                refundOrderItem.PreferentialShareds = new List<OrderItemPreferential>();
                OrderItemHelper.FillOrderInfoToItem(refundOrderItem, refundOrder);
                refundOrderItem.OrgitemID = orderItemHistory.Id;
                // 设置本次退货数量（保证赠品数量与非赠品数量总和=本次退款总数量）
                OrderItemHelper.SetRightQuantity(refundOrderItem, orderItemHistory.IsGive, currentRefundQuantity);

                decimal oriSalePrice = orderItemHistory.Saleprice;
                decimal oriPrice = orderItemHistory.Price;

                // 本次是否退完该条目的全部数量
                bool isItemAllRefund = refundedQuantity + currentRefundQuantity == originalTotalQuantity;
                // When this refund takes the last units, the total becomes the original total
                // minus what earlier refunds took, so rounding leftovers land here. Example: an
                // item total of 10.00 with one unit at 3.33 refunded earlier gives 6.67 here, not
                // 2 × 3.33 = 6.66.
                if (isItemAllRefund)
                {
                    // 减去已退数量的总金额，是因为考虑到有部分退+最后全退的情况
                    decimal refundedAmount = PriceHelper.RoundAmount(oriSalePrice * refundedQuantity);
                    refundOrderItem.Totalamount = originalItemAmount - refundedAmount;
                    //应收金额
                    var rAmount = orderItemHistory.Amount - orderItemHistory.Ramount;//减去已退的 应收金额
                    // The receivable amount is the original Amount minus the receivable already
                    // refunded (Ramount).
                    OrderItemHelper.ChangeOrderItemReceivableAmount(refundOrderItem, rAmount, true);
                }
                else
                {
                    // A partial refund prices the refunded quantity at the sale price. The
                    // receivable is then re-derived from the original unit price.
                    refundOrderItem.Totalamount = PriceHelper.ComputeAmount(oriSalePrice, currentRefundQuantity);
                    // 按原单价重算金额
                    OrderItemHelper.ChangeOrderItemPrice(refundOrderItem, oriPrice, false);

                }
                // These totals are raised only after the amounts above are set, so the checks and
                // shares in this pass use the values from before this refund.
                orderItemHistory.Rquantity += refundOrderItem.TotalQuantity;
                orderItemHistory.Ramount += refundOrderItem.Amount;
                // This sums the receivable amounts of the refunded parent items. The ratio path
                // uses it to set the refund rate.
                refundAmount += refundOrderItem.Amount;

                // 退优惠分摊
                ShareRefundItemPreferential(refundOrder, orderItemHistory, refundOrderItem); // 应退总金额

                // 退 itempay分摊
                if (relatedOriginalItemPays.IsNotNullAndEmpty())
                {
                    //获取退货商品item支付(创建退货商品支付，退货商品支付会依次对应原单的OrderPay，用于聚合退款支付方式做准备）
                    List<OrderItemPay> orderItemPayList = ShareRefundItemPay(refundOrderItem, refundOrder, orderItemHistory, relatedOriginalItemPays, isItemAllRefund, orderItemPays);
                    // The cloned shares have OrderPayId 0 until AggregateRefundPays links them to
                    // the refund payments it creates.
                    refundItemPays.AddRange(orderItemPayList);
                }
                // 退商品积分
                if (orderItemHistory.Addpoint > 0)
                {
                    // This local function captures this item's current and earlier quantities, so
                    // only the point totals need to be passed in.
                    decimal ShareByRefundQuantity(decimal shareAmount, decimal refundedShareAmount, bool roundingIntegral = false)
                    {
                        return ShareAmountByQuantity(currentRefundQuantity, shareAmount, refundedShareAmount, originalTotalQuantity, refundedQuantity, roundingIntegral);
                    }

                    // 按退货数量比例分摊应退积分（向下取整）
                    int rePoint = ShareByRefundQuantity(orderItemHistory.Addpoint, orderItemHistory.Refundpoint, true).ToInt();
                    refundOrderItem.Addpoint = rePoint;
                    if (_logger.IsDebugEnabled)
                    {
                        _logger.Debug($"订单明细[{OrderItemHelper.GetLogTag(refundOrderItem)} id={refundOrderItem.Id}]应退积分：{rePoint}");
                    }
                    orderItemHistory.Refundpoint += rePoint;
                }

                refundEntireOrder.OrderItems.Add(refundOrderItem);
                refundOrderItems.Add(orderItemHistory); // 已退商品更新

                // Child items are found in the original order by parent id. They are refunded in
                // proportion to the parent, and only items with a positive total quantity are
                // split this way, which avoids dividing by zero.
                var childItems = OrderItemHelper.FindChildOrderItems(originalOrderItems, originalOrderItem.Id);
                if (childItems.IsNotNullAndEmpty() && originalOrderItem.TotalQuantity > 0)
                {
                    // 子商品数量根据主商品的退货比例计算
                    foreach (var childItem in childItems)
                    {
                        // Example: a parent with 2 units and a child line of 4. Refunding 1 parent
                        // gives 4 × 1 / 2 = 2 child units.
                        decimal refundChildQuantity = PriceHelper.RoundQuantity(childItem.TotalQuantity * currentRefundQuantity / originalOrderItem.TotalQuantity); // 退1个 == 退2个小组件

                        PosOrderItem refundChildOrderItem = OrderItemHelper.CloneNewOrderItemByQuantity(childItem, refundChildQuantity);
                        // The refund child points to the new refund parent, and OrgitemID points
                        // to the original child line.
                        refundChildOrderItem.ParentID = refundOrderItem.Id;
                        refundChildOrderItem.OrgitemID = childItem.Id;
                        OrderItemHelper.FillOrderInfoToItem(refundChildOrderItem, refundOrder);
                        refundEntireOrder.OrderItems.Add(refundChildOrderItem);
                        AddDicData(SaleOrderProductCount, refundChildOrderItem.SpecID, refundChildOrderItem.Quantity);
                        if (_logger.IsDebugEnabled)
                        {
                            _logger.Debug($"按单退货--{OrderItemHelper.GetLogTag(childItem)}为子商品，其主商品类型为：{((ProductType)originalOrderItem.Producttype).GetDescription()}，本次退货数量/原总数量：{currentRefundQuantity}/{originalOrderItem.TotalQuantity}，本次退货子商品数/原子商品总数：{refundChildQuantity}/{childItem.TotalQuantity}");
                        }
                    }
                }
                else
                {
                    // Without children, the requested quantity is counted under the request's own
                    // spec id.
                    AddDicData(SaleOrderProductCount, refundItem.SpecId, refundItem.RefundQuantity);
                }
                
            }
            // Collects the original payments whose Ramount was raised by this refund.
            List<PosOrderPay> orderPaysToUpdate = new();

            decimal refundPayAmount = 0;
            // The ratio path is used only when no item payment shares exist for the refunded
            // items.
            bool isPartialRefundByAmount = isItemPayEmpty;
            if (isPartialRefundByAmount)
            {
                decimal refundedAmount = originalOrderItems.Sum(o => o.Ramount);
                // 如果退款金额 + 已退金额 >= 订单应收, 需要进行特殊处理-直接计算出剩余应退款的金额
                bool takeRest = refundAmount + refundedAmount >= originalOrder.Receivableamount;
                // 退款金额按退款支付比例分摊
                decimal refundRate = originalOrder.Receivableamount > 0 ? refundAmount / originalOrder.Receivableamount : 0;
                foreach (var originalOrderPay in originalOrderPays)
                {
                    decimal currentPayRefundAmount;
                    if (takeRest)
                    {
                        // Clamped at zero, so a payment that is already fully refunded adds
                        // nothing.
                        currentPayRefundAmount = Math.Max(originalOrderPay.Amount - originalOrderPay.Ramount, 0);
                    }
                    else
                    {
                        currentPayRefundAmount = PriceHelper.RoundAmount(originalOrderPay.Amount * refundRate);
                    }

                    PosOrderPay refundPay = BuildRefundOrderPay(originalOrderPay, refundOrder, currentPayRefundAmount, 0);
                    // The payment method is mapped from the payment's No sign.
                    refundPay.PaymentMethod = PayHelper.MapPaymentSignToPaymentType(refundPay.No);
                    // Each original payment produces exactly one refund payment and is listed once
                    // for update.
                    AddToRefundOrderPays(orderPaysToUpdate, originalOrderPay, refundEntireOrder, refundPay);
                }
                if (takeRest)
                {
                    // 【为保证总金额完全一致，先取订单应收，再取四舍五入后的剩余应退金额】
                    decimal refundTotalAmountRemainValue = PriceHelper.RoundAmount(originalOrder.Amount * (1 - refundRate));
                    refundPayAmount = Math.Max(originalOrder.Amount - refundTotalAmountRemainValue, 0);
                }
                else
                {
                    refundPayAmount = PriceHelper.RoundAmount(originalOrder.Amount * refundRate);
                }
            }
            else
            {
                // On the item-share path, refund payments are built from the grouped item payment
                // shares.
                orderPaysToUpdate = AggregateRefundPays(originalOrderPays, refundEntireOrder, refundOrder, refundItemPays);
            }
            // 重新汇总可能退款条目的积分
            List<PosOrderItem> orderItems = OrderItemHelper.FindRootOrderItems(refundEntireOrder.OrderItems);
            decimal cardChangePoint = orderItems.Sum(o => o.Addpoint); //退款应计算退款条目的积分总和
            if (cardChangePoint > 0)
            {
                refundOrder.Addpoint = cardChangePoint;
                // The refunded points are also added to the original order's running total.
                originalOrder.Refundpoint += cardChangePoint;
                _logger.Info($"本单应撤销奖励的积分：{cardChangePoint}");
            }

            //如果会员卡支付，需要补充会员余额支付
            var memberInfo = refundEntireOrder.MemberInfo;
            // The member's balance is raised by the item payment shares whose original payment was
            // a member-card payment by this same member. Points are raised by the shares signed
            // "08". Both sums read refundItemPays, which has entries only on the item-share path.
            if (memberInfo != null)
            {
                decimal balanceRefund = refundItemPays.FindAll(o =>
                {
                    var originalOrderPay = originalOrderPays.Find(p => p.Id == o.OriginalOrderPayId);
                    return originalOrderPay != null && originalOrderPay.PaymentMethod == MiveDorPaymentMethod.MiveDorMemberCard && originalOrderPay.MemberId == memberInfo.id;
                }).Sum(o => o.SharedAmount);
                //退款后，会员卡余额要增加
                memberInfo.balanceAmount += balanceRefund;
                // 计算退款后，会员支付的积分
                int rePoint = refundItemPays.FindAll(o => o.PaymentMethodSign == "08").Sum(o => o.SharedPoint);
                memberInfo.point += rePoint;
            }

            // 汇总退款单金额
            refundOrder = OrderItemHelper.SummarizeOrderAmounts(refundOrder, orderItems);
            if (isPartialRefundByAmount)
            {
                refundOrder.Amount = refundPayAmount;
                refundOrder.Discountamount = refundOrder.Amount - refundOrder.Receivableamount;
            }

            // The refund is recorded as fully received, equal to its receivable.
            refundOrder.Receivedamount = refundOrder.Receivableamount;

            refundEntireOrder.OrderInfo = refundOrder;

            // The first argument is the new refund order. The second carries only the original
            // records this call changed: the order, the touched payments, the item payments and
            // the updated item copies.
            return _orderManipulator.FinishRefund(new SharedEntireOrder()
            {
                OrderInfo = refundOrder,
                OrderItems = refundEntireOrder.OrderItems,
                OrderPays = refundEntireOrder.OrderPays,
                OrderDiscount = refundEntireOrder.OrderDiscount,
                OrderItemPays = refundItemPays,
                MemberInfo = memberInfo,
                SaleOrderProductCount = SaleOrderProductCount
            }, new SharedEntireOrder
            {
                OrderInfo = originalOrder,
                OrderPays = orderPaysToUpdate,
                OrderItemPays = orderItemPays,
                OrderItems = refundOrderItems
            });
        }

        /// <summary>
        /// For each original payment share of this item that has a nonzero amount, a linked clone
        /// is made with its share of the refund. Afterwards, the total of all shares is compared
        /// with the refund item's Amount. A mismatch is logged and uploaded but does not stop the
        /// refund.
        /// </summary>
        private List<OrderItemPay> ShareRefundItemPay(PosOrderItem refundOrderItem, PosOrder refundOrder,
           PosOrderItem originalOrderItem, List<OrderItemPay> relatedOriginalItemPays, bool isItemAllRefund, List<OrderItemPay> originalItemPaysToUpdate)
        {
            // An item with no positive quantity produces no shares, which also avoids dividing by
            // zero below.
            if (originalOrderItem.TotalQuantity <= decimal.Zero)
            {
                return new List<OrderItemPay>();
            }
            // The rate is rounded to 4 decimals. For example, 1 of 3 units gives 0.3333.
            decimal rate = NumberUtil.RoundFixed((refundOrderItem.TotalQuantity / originalOrderItem.TotalQuantity), 4);
            List<OrderItemPay> refundItemPayList = new List<OrderItemPay>();

            decimal assignedTotal = 0;
            decimal refundTotalAmount = refundOrderItem.Amount;

            foreach (var itemPay in relatedOriginalItemPays.FindAll(o => o.OrderItemId == originalOrderItem.Id))
            {
                if (itemPay.SharedAmount == 0)
                {
                    continue;
                }
                OrderItemPay refundItemPay = itemPay.AdaptClone();
                refundItemPay.Id = IdWorker.Instance.nextId();
                refundItemPay.OrderId = refundOrder.Id;
                refundItemPay.OrderNo = refundOrder.Orderno;
                refundItemPay.OrderType = refundOrder.OrderType;
                refundItemPay.Finishdate = refundOrder.Finishdate.ToDateTime();
                refundItemPay.OrderItemId = refundOrderItem.Id;
                refundItemPay.OriginalOrderPayId = itemPay.OrderPayId; // 关联的是被退款的支付方式记录
                // This stays 0 until AggregateRefundPays sets it to the refund payment's id.
                refundItemPay.OrderPayId = 0;// 退款条目支付分摊，不记录对应的流水ID，后续聚合时更新
                refundItemPay.CreateDate = DateTime.Now;

                decimal shareAmount;// 退款的应退金额
                int sharePoint = 0; // 退款的应退积分

                // 非拆单退款，已在之前退过一部分了，需要分摊剩余的
                if (isItemAllRefund)
                {
                    // On a final refund with a quantity history, the earlier shares are recomputed
                    // from each returned quantity, and this refund takes the rest. Math.Abs treats
                    // negative stored quantities as positive. Example: a share of 10.00 over 3
                    // units with one earlier return of 1 gives 10.00 × 0.3333 after ToAmount, and
                    // the remainder goes here.
                    if (originalOrderItem.ReturnedQuantities.IsNotNullAndEmpty()) // 有退货记录，按退货数量分摊
                    {
                        decimal previousShared = 0;
                        int previousSharePoint = 0;
                        foreach (var qty in originalOrderItem.ReturnedQuantities)
                        {
                            var qtyRate = NumberUtil.RoundFixed(Math.Abs(qty) / originalOrderItem.TotalQuantity, 4);
                            var shared = (itemPay.SharedAmount * qtyRate).ToAmount();
                            previousShared += shared;

                            // 积分需要先aggregate算出已退的再剩余
                            if (itemPay.PaymentMethodSign == "08")
                            {
                                // 会员支付的积分,注意向下取整
                                int pointShared = (itemPay.SharedPoint * qtyRate).ToInt();
                                previousSharePoint += pointShared;
                            }
                        }
                        shareAmount = itemPay.SharedAmount - previousShared;
                        if (itemPay.PaymentMethodSign == "08")
                        {
                            sharePoint = itemPay.SharedPoint - previousSharePoint;
                        }
                    }
                    else
                    {
                        // Without a history, the remainder is taken from the RefundedAmount and
                        // RefundedPoint already recorded on the share.
                        shareAmount = itemPay.SharedAmount - itemPay.RefundedAmount;
                        if (itemPay.PaymentMethodSign == "08")
                        {
                            sharePoint = itemPay.SharedPoint - itemPay.RefundedPoint;
                        }
                    }
                }
                else
                {
                    // A partial refund takes rate × share. Points are floored, only for shares
                    // signed "08".
                    shareAmount = (itemPay.SharedAmount * rate).ToAmount();
                    if (itemPay.PaymentMethodSign == "08")
                    {
                        // 会员支付的积分,注意向下取整
                        sharePoint = (decimal.Floor(rate * itemPay.SharedPoint)).ToInt();
                    }
                }

                refundItemPay.SharedAmount = shareAmount;
                refundItemPay.SharedPoint = sharePoint;
                refundItemPayList.Add(refundItemPay);

                assignedTotal += refundItemPay.SharedAmount;

                // These change the original share in place. It is then listed for saving through
                // orderItemPays.
                itemPay.RefundedAmount += shareAmount; // 追加记录这个支付流水项的已退金额
                itemPay.RefundedPoint += sharePoint; // 追加记录这个支付流水项的已退积分
                originalItemPaysToUpdate.Add(itemPay);
            }

            if (assignedTotal != refundTotalAmount)
            {
                var user = Global.UserInfo != null ? Global.UserInfo.ToJson() : "";
                var errMsg = $"{user}退款支付方式分摊错误，总应收不等于所有支付方式分摊之和，当前条目应退金额={refundTotalAmount}，分摊合计：{assignedTotal}, 当前refundOrderItem: {refundOrderItem.ToJson()}, 当前分摊明细：{refundItemPayList.ToJson()}";
                _logger.Error(errMsg);
                ErrorUpload.Upload(errMsg);
            }
            return refundItemPayList;
        }

        /// <summary>
        /// Splits the refund item's Discountamount across the original discount records, weighted
        /// by their amounts, to 2 decimals. Each nonzero part becomes a cloned record linked to the
        /// refund item, and the promotion text is rebuilt from those parts. The parts must add up
        /// to the discount exactly, or the assertion throws.
        /// </summary>
        private void ShareRefundItemPreferential(PosOrder refundOrder, PosOrderItem originalOrderItem, PosOrderItem refundOrderItem)
        {
            if (originalOrderItem.PreferentialShareds.IsNullOrEmpty())
            {
                return;
            }
            decimal currentDiscountAmount = refundOrderItem.Discountamount;
            // The clone copied the original item's promotion text. It is cleared so that only the
            // refunded parts are appended.
            refundOrderItem.Promotioninfo = "";
            refundOrderItem.Ext1 = "";
            var weightedItems = originalOrderItem.PreferentialShareds.Select(o => new WeightedItem
            {
                Id = o.Id.ToString(),
                WeightedValue = o.PreferentialAmount
            }).ToList();

            // Each weighted item is matched back by the record id as a string.
            List<WeightedItem> sharedItems = WeightedSharer.Share(currentDiscountAmount, weightedItems, 2);

            foreach (var originalItemPreferential in originalOrderItem.PreferentialShareds)
            {
                string reason = originalItemPreferential.GiveReason;
                OrderItemPreferential refundItemPreferential = originalItemPreferential.AdaptClone();
                refundItemPreferential.Id = IdWorker.Instance.nextId();
                refundItemPreferential.OrderId = refundOrder.Id;
                refundItemPreferential.OrderNo = refundOrder.Orderno;
                refundItemPreferential.OrderType = refundOrder.OrderType;
                refundItemPreferential.OrderItemId = refundOrderItem.Id;
                refundItemPreferential.Finishdate = refundOrderItem.Finishdate.ToDateTime();
                refundItemPreferential.CreateUser = refundOrder.Createuser;
                refundItemPreferential.CreateDate = refundOrder.Createdate.ToDateTime();
                refundItemPreferential.CreateUserId = refundOrder.WorkerId;

                // 查找当前分摊的优惠折扣项
                var assignedItem = sharedItems.Find(o => o.Id == originalItemPreferential.Id.ToString());
                // Records assigned zero are skipped, so they do not appear on the refund item.
                Assert.NotNull(assignedItem, "数据错误，退优惠分摊后找不到分摊项，请检查算法逻辑");
                if (assignedItem.AssignedValue == 0)
                {
                    continue;
                }

                refundItemPreferential.PreferentialAmount = assignedItem.AssignedValue;
                refundItemPreferential.PromotionInfo = PreferentialHelper.BuildQuantizedPromotionInfo(refundItemPreferential.PreferentialType, refundItemPreferential.PreferentialAmount, refundItemPreferential.DiscountValue);
                refundOrderItem.PreferentialShareds.Add(refundItemPreferential);
                refundOrderItem.Ext1 = PreferentialHelper.AppenddTypedPromotionInfo(refundOrderItem.Ext1, refundItemPreferential.PreferentialType, refundItemPreferential.DiscountValue, reason);
                refundOrderItem.Promotioninfo = PreferentialHelper.AppendQuantizedPromotionInfo(refundOrderItem.Promotioninfo, refundItemPreferential.PreferentialType, refundItemPreferential.PreferentialAmount, refundItemPreferential.DiscountValue, reason);
            }

            //分摊总和检查
            Assert.True(currentDiscountAmount == refundOrderItem.PreferentialShareds.Sum(o => o.PreferentialAmount), () => $"退款优惠分摊错误，应分摊优惠总金额={currentDiscountAmount}，与条目分摊总和不等，当前所有分摊条目为：{refundOrderItem.PreferentialShareds.ToJson()}");
        }

        /// <summary>
        /// 聚合退款支付方式
        /// </summary>
        /// <param name="originalOrderPays"></param>
        /// <param name="refundEntireOrder"></param>
        /// <param name="refundOrder"></param>
        /// <param name="refundOrderItemPays"></param>
        /// <returns></returns>
        private List<PosOrderPay> AggregateRefundPays(List<PosOrderPay> originalOrderPays, EntireOrder refundEntireOrder, PosOrder refundOrder, List<OrderItemPay> refundOrderItemPays)
        {
            // Groups the refund shares by original payment and builds one refund payment per
            // group, carrying the summed amount and points. It then links each share to its new
            // payment. Every group key must match an original payment, or the assertion throws.
            List<PosOrderPay> originalOrderPaysToUpdated = new List<PosOrderPay>();

            var payGroups = refundOrderItemPays.GroupBy(o => o.OriginalOrderPayId);

            foreach (var itemPayGroup in payGroups)
            {
                var originalOrderPay = originalOrderPays.Find(o => o.Id == itemPayGroup.Key);
                Assert.NotNull(originalOrderPay, () => $"数据错误，原付款流水不存在，原付款流水ID={itemPayGroup.Key}"); // 不可能为空
                var refundPayAmount = itemPayGroup.Sum(o => o.SharedAmount);
                var refundPayPoint = itemPayGroup.Sum(o => o.SharedPoint);

                var refundOrderPay = BuildRefundOrderPay(originalOrderPay, refundOrder, refundPayAmount, refundPayPoint);

                // 关系映射
                foreach (var itemPay in itemPayGroup)
                {
                    // This fills in the OrderPayId that ShareRefundItemPay left at 0.
                    itemPay.OrderPayId = refundOrderPay.Id; //关联到退款流水
                }

                AddToRefundOrderPays(originalOrderPaysToUpdated, originalOrderPay, refundEntireOrder, refundOrderPay);
            }

            return originalOrderPaysToUpdated;
        }

        /// <summary>
        /// Adds the refund payment to the refund order and raises the original payment's refunded
        /// amount by it. The original payment is listed once per call.
        /// </summary>
        private static void AddToRefundOrderPays(List<PosOrderPay> originalOrderPaysToUpdate, PosOrderPay originalOrderPay, EntireOrder refundEntireOrder, PosOrderPay refundOrderPay)
        {
            refundEntireOrder.OrderPays.Add(refundOrderPay); // 退款支付列表

            originalOrderPay.Ramount += refundOrderPay.Amount; // 追加统计原付款流水退款金额
            originalOrderPaysToUpdate.Add(originalOrderPay);// 被影响的原付款流水列表
        }

        /// <summary>
        /// Clones the original payment and gives it a new id plus the refund order's identity,
        /// dates, users and shift. Amount, face amount and paid amount all equal the refund amount,
        /// and OrgpayID points back to the original payment.
        /// </summary>
        private static PosOrderPay BuildRefundOrderPay(PosOrderPay originalOrderPay, PosOrder refundOrder, decimal refundAmount, int cardChangePoint)
        {
            var refundOrderPay = originalOrderPay.AdaptClone();
            refundOrderPay.Id = IdWorker.Instance.nextId();
            refundOrderPay.OrderID = refundOrder.Id;
            refundOrderPay.OrderNo = refundOrder.Orderno;
            refundOrderPay.OrderType = refundOrder.OrderType;
            refundOrderPay.FinishDate = refundOrder.Finishdate;
            refundOrderPay.Createuser = refundOrder.Createuser;
            refundOrderPay.Createdate = refundOrder.Createdate;
            refundOrderPay.Modifydate = refundOrder.Modifydate;
            refundOrderPay.Modifyuser = refundOrder.Modifyuser;
            refundOrderPay.ShiftId = refundOrder.ShiftID;
            refundOrderPay.ShiftNo = refundOrder.Shiftno;
            refundOrderPay.ShiftName = refundOrder.Shiftname;
            refundOrderPay.OrgpayID = originalOrderPay.Id;
            refundOrderPay.Amount = refundAmount;
            refundOrderPay.FaceAmount = refundOrderPay.Amount;
            refundOrderPay.PaidAmount = refundOrderPay.Amount;
            refundOrderPay.CardChangePoint = cardChangePoint;
            refundOrderPay.PaymentTypeCode = originalOrderPay.PaymentTypeCode;
            refundOrderPay.PaymentType = originalOrderPay.PaymentType;
            refundOrderPay.No = originalOrderPay.No;
            refundOrderPay.Name = originalOrderPay.Name;
            return refundOrderPay;
        }

        /// <summary>
        /// 构建退款单，记录与原单的关联信息
        /// </summary>
        /// <param name="originalOrder"></param>
        /// <param name="warehouse"></param>
        /// <param name="localInfo"></param>
        /// <param name="shift"></param>
        /// <param name="refundCause"></param>
        /// <param name="refundEntireOrder"></param>
        /// <param name="refundAuthId"></param>
        /// <param name="refundVeriyCode"></param>
        private void BuildRefundOrder(PosOrder originalOrder, PosWarehouseList warehouse, LocalInfo localInfo, PosShiftLog shift, string refundCause, out EntireOrder refundEntireOrder, string refundAuthId = null, string refundVeriyCode = null)
        {
            // A member is looked up only when the original sale had one. If the lookup finds
            // nothing, a warning is logged and the refund is built without a member.
            QueryMemberModel memberInfo = null;
            if (originalOrder.MemberID > 0)
            {
                memberInfo = _memberApi.SearchMemberByKeyword(originalOrder.MemberID.ToString());
                if (memberInfo == null)
                {
                    _logger.Warn($"退款原单为会员消费，但此时却找不到该会员。原单会员[id={originalOrder.MemberID}]");
                }
            }
            // The refund order is built as a refund type and keeps the original queue number.
            refundEntireOrder = OrderBuilder.BuildEntireOrder(warehouse, localInfo, shift,
                memberInfo, SaleOrderType.TypeRefund, originalOrder.QueueNumber, originalOrder);
            var refundOrder = refundEntireOrder.OrderInfo;

            refundOrder = refundEntireOrder.OrderInfo;
            refundOrder.Saledate = DateTime.Now.ToDateTimeString();
            refundOrder.Finishdate = DateTime.Now.ToDateTimeString();
            refundOrder.Paymentstatus = TradeStatus.Success;
            // Payment is marked successful while the business status waits for payment.
            refundOrder.BusinessStatus = OrderBusinessStatus.ToWaitingPay;
            refundOrder.OrgtradeID = originalOrder.Id;
            refundOrder.Orgtradeno = originalOrder.Orderno;
            refundOrder.OrgSaleDate = originalOrder.Saledate;
            refundOrder.Refundcause = refundCause ?? "";
            refundOrder.ChannelPayNo = originalOrder.ChannelPayNo;
            refundOrder.OrderPayNo = originalOrder.OrderPayNo;
            refundOrder.RefundAuthId = refundAuthId;
            refundOrder.RefundAuthCode = refundVeriyCode;
            // The plus-price flags are copied only when the member was found.
            if (memberInfo != null)
            {
                refundOrder.IsPlusPrice = originalOrder.IsPlusPrice;
                refundOrder.PlusDiscount = originalOrder.PlusDiscount;
            }
            refundEntireOrder.OrderInfo = refundOrder;
        }

        /// <summary>
        /// 按数量比例从总额中分配应退金额（部分退款功能后，需要按退货数量出退款金额）
        /// </summary>
        /// <param name="currentQuantity">当前退货数量</param>
        /// <param name="totalAmountToShare">总额度（如积分、优惠总额）</param>
        /// <param name="refundedAmount">已退金额</param>
        /// <param name="totalQuantity">原订单总数量</param>
        /// <param name="refundedQuantity">已退数量</param>
        /// <returns>当前应退金额</returns>
        private decimal ShareAmountByQuantity(
            decimal currentQuantity,
            decimal totalAmountToShare,
            decimal refundedAmount,
            decimal totalQuantity,
            decimal refundedQuantity,
            bool roundingIntegral = false) // 积分无小数，向下取整
        {
            // 若当前批次是全退
            bool isFullRefund = (currentQuantity + refundedQuantity) == totalQuantity;

            decimal currentAmount;
            // 折扣金额按总数量比例计算平均到每个数量，然后按当前退货数量算出分摊的折扣金额（也叫退款）
            var refundPricePerUnit = PriceHelper.ComputePriceByAmount(totalAmountToShare, totalQuantity);// 平均每个数量分摊的折扣（也叫退款）积分或折扣
            // The final batch takes the remainder, so the splits add up to the total. Example: 10
            // points over 3 units with 3 already refunded for 1 unit gives 7 for the last 2.
            if (isFullRefund)
            {	// 全退时用剩余积分
                currentAmount = totalAmountToShare - refundedAmount;
            }
            else
            {
                currentAmount = PriceHelper.ComputeAmount(refundPricePerUnit, currentQuantity);
                // Flooring keeps the point parts from adding up to more than the total before the
                // final remainder.
                if (roundingIntegral)
                {
                    // 向下取整（用于积分）避免退货积分 < 已退积分
                    currentAmount = Math.Floor(currentAmount);
                }
            }
            return currentAmount;
        }

        /// <summary>
        /// Removes every child-type item and regenerates children from the parent-type items
        /// through the decomposer, replacing the stored children.
        /// </summary>
        private void DecomposeChildItemsOnDemand(SharedEntireOrder entireOrder)
        {
            entireOrder.OrderItems.RemoveAll(o => ProductHelper.IsChildType((ProductType)o.Producttype));
            var parentItems = entireOrder.OrderItems.FindAll(o => ProductHelper.IsParentType((ProductType)o.Producttype));
            if (parentItems.Any())
            {
                List<PosOrderItem> childItems = _childProductDecomposer.DecomposeParentToChildren(entireOrder.OrderInfo, parentItems);
                entireOrder.OrderItems.AddRange(childItems);
            }
        }

        /// <summary>
        /// Adds the quantity to an existing spec id, or inserts a new entry.
        /// </summary>
        public void AddDicData(Dictionary<long, decimal> dic, long specId, decimal quantity)
        {
            if (dic.Keys.Contains(specId))
            {
                dic[specId] += quantity;
                return;
            }
            dic.Add(specId, quantity);
        }
    }
}
