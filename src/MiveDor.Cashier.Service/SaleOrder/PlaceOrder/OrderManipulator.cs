/*
 * Takes a cashier sale order through payment, completion, cancellation and full refund, and writes
 * it to the local database. Settle runs second-phase payments, awards member points in the
 * background, stamps completion data, rolls item-level preferentials up to order level, shares
 * payments across items and queues abnormal-order checks, then hands everything to Save.
 * FinishRefund refunds each payment, returns any coupon, reverses points, builds a mirrored return
 * order with ChangeToReturnOrder, and saves it together with updates to the source order. In both
 * paths SetOrderCompletedInfo must run before RollUpOrderPreferentials, because the rollup copies
 * the finish date that SetOrderCompletedInfo sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Core;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Common.Converter;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Enums.Member;
using MiveDor.Cashier.Model.SaleOrder;
using MiveDor.Cashier.Service.Product;
using MiveDor.Cashier.Service.ServerApi.Member;
using MiveDor.Cashier.ViewModel;
using MiveDor.Cashier.Data.Provider;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    /// <summary>
    /// Collaborators are created as instance fields, so each OrderManipulator owns its own service
    /// and API objects; only the logger is static and shared.
    /// </summary>
    public class OrderManipulator : IOrderManipulator
    {
        #region ====
        private readonly SaleOrderService _saleOrderService = new SaleOrderService();
        private readonly MemberApi _memberApi = new MemberApi();
        private readonly CouponApi _couponApi = new CouponApi();
        private readonly ChildProductDecomposer _childProductDecomposer = new ChildProductDecomposer();
        private readonly OrderPaySharer _orderPaySharer = new OrderPaySharer();
        private readonly AbnormalOrderService _abnormalOrderService = new AbnormalOrderService();
        private readonly GiftCardApi _giftCardApi = new GiftCardApi();
        private readonly ProductStockService _productStockService = new ProductStockService();
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();
        #endregion

        #region 实现接口
        /// <summary>
        /// Saves an order with its items, pays, discounts, item preferentials, pay shares and order
        /// preferentials, and returns the object that was actually saved. For a Return-type order
        /// that object is the mirrored copy built by ChangeToReturnOrder, not the argument, so
        /// callers must use the return value.
        /// </summary>
        public EntireOrder Save(EntireOrder entireOrder, List<OrderPreferential> orderPreferentials = null, List<OrderItemPay> orderItemPays = null)
        {
            var entireOrderToSave = entireOrder;
            var orderPreferentialsToSave = orderPreferentials;
            var orderItemPaysToSave = orderItemPays;

            if (entireOrder.OrderInfo.OrderType == SaleOrderType.Return)
            {
                // Null lists are replaced with empty ones because ChangeToReturnOrder calls Select
                // on them directly. Select would throw on a null list. The out parameters then
                // carry the cloned lists that are saved below.
                entireOrderToSave = ChangeToReturnOrder(entireOrder, orderPreferentials ?? new List<OrderPreferential>(), orderItemPays ?? new List<OrderItemPay>(), out orderPreferentialsToSave, out orderItemPaysToSave);
            }

            //计算货称处理
            if (entireOrderToSave.OrderInfo.Receivableamount == entireOrderToSave.OrderPays.GetAllSuccessfulAmount())
            {
                // This step runs only when the successful pays add up exactly to the receivable
                // amount. An item with Weightway equal to 1 that is not yet flagged isHalfKilogram
                // is converted from jin to kilo pricing when the show-info setting asks for it.
                // Setting the flag afterwards stops a second conversion if the same order is saved
                // again.
                entireOrderToSave.OrderItems.ForEach(o =>
                {
                    if (o.Weightway == 1 &&
                        ShareData.ProductShowInfo != null &&
                        ShareData.ProductShowInfo.IsCheckShowWeightUnit &&
                        !o.isHalfKilogram)
                    {
                        OrderItemHelper.ConvertPricingUnitJinToKilo(o);
                        o.isHalfKilogram = true;

                    }
                });
            }
            // The weight unit name is stamped on every save, whether or not the conversion above
            // ran.
            entireOrderToSave.OrderInfo.WeightUnitName = GlobalObject.SaleConfig.WeighUnitType;

            // All inserts below are grouped in one DbHelper.ExecuteTransaction call so they are
            // committed together.
            DbHelper.ExecuteTransaction(() =>
            {
                _saleOrderService.SaveOrder(entireOrderToSave.OrderInfo);
                //保存订单明细
                _saleOrderService.SaveOrderItems(entireOrderToSave.OrderItems);
                //订单支付
                _saleOrderService.SaveOrderPays(entireOrderToSave.OrderPays);
                //订单折扣
                _saleOrderService.SaveOrderDiscounts(entireOrderToSave.OrderDiscount);

                // Item preferentials live on each item's PreferentialShareds. They are flattened
                // into one list so they can be saved in a single call keyed by the order ID.
                var itemPreferentials = new List<OrderItemPreferential>();
                entireOrderToSave.OrderItems.ForEach(o => { itemPreferentials.AddRange(o.PreferentialShareds); });

                itemPreferentials.ForEach(x =>
                {
                    // A null CategoryPath is replaced with an empty string before saving; pay
                    // shares get the same treatment below.
                    if (x.CategoryPath == null) x.CategoryPath = string.Empty;
                });

                _saleOrderService.SavePreferentialShareds(entireOrderToSave.OrderID, itemPreferentials);

                //保存支付优惠分摊
                if (orderItemPaysToSave.IsNotNullAndEmpty())
                {
                    orderItemPaysToSave.ForEach(x =>
                    {
                        if (x.CategoryPath == null) x.CategoryPath = string.Empty;
                    });
                    _saleOrderService.SavePayShareds(entireOrderToSave.OrderID, orderItemPaysToSave);
                }

                if (orderPreferentialsToSave.IsNotNullAndEmpty())
                {
                    _saleOrderService.SaveOrderPreferentials(entireOrderToSave.OrderID, orderPreferentialsToSave);
                }
            });

            // For a Return-type order this is the duplicate, not the entireOrder that was passed
            // in.
            return entireOrderToSave;
        }

        /// <summary>
        /// Completes a sale, and the order of steps matters. Payments that need a second phase run
        /// first, so any exception from them stops Settle before points, completion data or saving.
        /// SetOrderCompletedInfo must come before RollUpOrderPreferentials, which copies the finish
        /// date onto the item preferentials.
        /// </summary>
        public EntireOrder Settle(EntireOrder entireOrder, PayingContext payingContext)
        {
            ExecuteActualPay(entireOrder, payingContext);

            if (entireOrder.IsMember)
            {
                // Point computation is wrapped by ExecuteSuppressing with an error message, so an
                // error while computing points does not abort settlement. A zero or negative
                // result leaves Addpoint untouched and sends nothing.
                InvocationHelper.ExecuteSuppressing(() =>
                {
                    var rewardPoint = PointManager.Instance.ComputeOrderPoint(entireOrder);
                    if (rewardPoint <= 0) return;

                    entireOrder.OrderInfo.Addpoint = 
                        rewardPoint;

                    // The member API call runs on a background task that is not awaited, so Settle
                    // goes on to save while the point change may still be in flight. Its result is
                    // never checked.
                    Task.Factory.StartNew(() =>
                    {
                        _memberApi.ChangePoint(MemberPointChangeSource.OrderReward, entireOrder.MemberInfo.id,
                            rewardPoint, entireOrder.OrderID, entireOrder.OrderNo, entireOrder.ReceivableAmount);
                    });
                }, errorMessage: "结账计算积分出错");

            }

            SetOrderCompletedInfo(entireOrder);

            // The rollup runs after Finishdate has been set, so every rolled-up item preferential
            // carries the completion time.
            var orderPreferentials = RollUpOrderPreferentials(entireOrder);
            var itemPreferentials = new List<OrderItemPreferential>();
            entireOrder.OrderItems.ForEach(o => { itemPreferentials.AddRange(o.PreferentialShareds); });
            //计算异常单
            var preferentials = itemPreferentials.Where(o =>
                o.PreferentialType == PreferentialType.ManualDiscount ||
                o.PreferentialType == PreferentialType.ManualPlus ||
                o.PreferentialType == PreferentialType.ManualCurrentPriceAdjust ||
                o.PreferentialType == PreferentialType.ManualWholeDiscount ||
                o.PreferentialType == PreferentialType.ManualItemDiscount).ToList();
            //手动抹零 手动整单折
            var wholeOrderPreferential = orderPreferentials.FirstOrDefault(o =>
                o.PreferentialType == PreferentialType.ManualWipeOff ||
                o.PreferentialType == PreferentialType.ManualOrderDiscount);
            #region  支付分摊

            // Splits the order's payments across its items; the result is passed to Save as the
            // pay shares.
            var orderItemPays = _orderPaySharer.Share(entireOrder);
            #endregion
            //记录订单折扣总优惠
            if (entireOrder.OrderDiscount.IsNotNullAndEmpty())
            {
                    // Discountamount becomes the sum of the OrderDiscount rows. For example, rows
                    // of 2.00 and 3.50 give 5.50. With no rows, the existing value stays.
                    entireOrder.OrderInfo.Discountamount = entireOrder.OrderDiscount.Sum(t => t.DiscountAmount);
            }

            // Abnormal-order records are built on a background task that is not awaited, and only
            // for Common orders. One record covers the manual item-level preferentials; another
            // covers the first manual wipe-off or manual order discount found.
            Task.Run(() =>
            {
                if (entireOrder.OrderInfo.OrderType == SaleOrderType.Common)
                {
                    if (preferentials != null && preferentials.Count > 0)
                    {
                        //手动折扣异常
                        _abnormalOrderService.BuildCheckOutPosOrderAbnormal(entireOrder, preferentials);
                    }
                    if (wholeOrderPreferential != null)
                    {
                        _abnormalOrderService.BuildPosOrderAbnormal(entireOrder, wholeOrderPreferential.PreferentialType);
                    }

                }

            });
            // Save runs after all fields are set; for a Return-type order it saves the mirrored
            // duplicate.
            return Save(entireOrder, orderPreferentials, orderItemPays);
        }

        /// <summary>
        /// Marks the passed order as cancelled in memory when an order with its ID exists in the
        /// database; nothing is written here. An order whose Paymentstatus is Success is rejected
        /// with a ServiceException. When no stored order is found, nothing changes.
        /// </summary>
        public void Cancel(EntireOrder entireOrder)
        {
            var orderToCancel = entireOrder.OrderInfo;
            var existsOrder = _saleOrderService.GetOrderById(orderToCancel.Id);
            if (existsOrder != null)
            {
                if (orderToCancel.Paymentstatus == TradeStatus.Success)
                {
                    throw new ServiceException("订单已支付，不支持取消");
                }
                orderToCancel.BusinessStatus = OrderBusinessStatus.Cancelled;
                orderToCancel.CancelTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                orderToCancel.CancelReason = "整单取消";
            }
        }

        /// <summary>
        /// 完成整单退
        /// </summary>
        /// <param name="refundEntireOrder"></param>
        /// <param name="originalToUpdate"></param>
        /// <returns></returns>
        public EntireOrder FinishRefund(SharedEntireOrder refundEntireOrder, SharedEntireOrder originalToUpdate)
        {
            // Refunds run first, so an exception from a payment type stops the method before
            // completion fields are set or anything is saved.
            ExecuteActualRefund(refundEntireOrder, originalToUpdate);
            SetOrderCompletedInfo(refundEntireOrder);
            //退款退积分
            if (refundEntireOrder.OrderInfo.Addpoint != 0)
            {
                // Abs makes the amount sent positive whatever the stored sign; for example, an
                // Addpoint of -12 or 12 both send 12 with source OrderRefund. The call runs on a
                // background task that is not awaited.
                var absPoint = Math.Abs(refundEntireOrder.OrderInfo.Addpoint);
                Task.Factory.StartNew(() =>
                {
                    _memberApi.ChangePoint(MemberPointChangeSource.OrderRefund, refundEntireOrder.OrderInfo.MemberID,
                        absPoint, refundEntireOrder.OrderID, refundEntireOrder.OrderNo, refundEntireOrder.ReceivableAmount);
                });
            }

            var orderPreferentials = RollUpOrderPreferentials(refundEntireOrder);
            // Builds the return order from the DuplicateEntireOrder and AdaptClone results. The
            // next four lines copy its pays and discounts, and the converted preferential and
            // pay-share lists, back onto refundEntireOrder.
            var returnOrder = ChangeToReturnOrder(refundEntireOrder,
                orderPreferentials,
                refundEntireOrder.OrderItemPays,
                out var refundedOrderPreferentials,
                out var refundedOrderItemPays);

            refundEntireOrder.OrderPays = returnOrder.OrderPays;
            refundEntireOrder.OrderDiscount = returnOrder.OrderDiscount;
            refundEntireOrder.OrderItemPays = refundedOrderItemPays;
            refundEntireOrder.OrderPreferentials = refundedOrderPreferentials;

            // refundEntireOrder's own Addpoint is also passed through Opposite(), matching what
            // ChangeToReturnOrder did to the duplicate's Addpoint.
            refundEntireOrder.OrderInfo.Addpoint = refundEntireOrder.OrderInfo.Addpoint.Opposite();

            SaveRefundEntireOrder(returnOrder, originalToUpdate, refundedOrderPreferentials, refundedOrderItemPays);

            // The caller gets the return order, not refundEntireOrder.
            return returnOrder;
        }
        #endregion

        /// <summary>
        /// Inserts the return order with its items, pays, item preferentials, pay shares and order
        /// preferentials. It then updates the source order's header, items, pays, item
        /// preferentials and pay shares, all in one transaction. Stock is adjusted afterwards,
        /// outside that transaction.
        /// </summary>
        private void SaveRefundEntireOrder(EntireOrder refundEntireOrder,
            SharedEntireOrder originalToUpdate,
            List<OrderPreferential> refundOrderPreferentials,
            List<OrderItemPay> orderItemPays)
        {
            DbHelper.ExecuteTransaction(() =>
            {
                //保存退货单
                _saleOrderService.SaveOrder(refundEntireOrder.OrderInfo);
                //保存退货单明细
                _saleOrderService.SaveOrderItems(refundEntireOrder.OrderItems);
                //订单支付
                _saleOrderService.SaveOrderPays(refundEntireOrder.OrderPays);

                var itemPreferentials = MergeOrderItemPreferentials(refundEntireOrder);

                _saleOrderService.SavePreferentialShareds(refundEntireOrder.OrderID, itemPreferentials);

                if (orderItemPays.IsNotNullAndEmpty())
                {
                    _saleOrderService.SavePayShareds(refundEntireOrder.OrderID, orderItemPays);
                }

                if (refundOrderPreferentials.IsNotNullAndEmpty())
                {
                    _saleOrderService.SaveOrderPreferentials(refundEntireOrder.OrderID, refundOrderPreferentials);
                }

                //更新源单
                _saleOrderService.UpdateOrder(originalToUpdate.OrderInfo);

                // Source rows are updated with one call per row, using the values the caller
                // already changed on originalToUpdate.
                originalToUpdate.OrderItems.ForEach(o => { _saleOrderService.UpdateOrderItem(o); });

                originalToUpdate.OrderPays.ForEach(o => { _saleOrderService.UpdateOrderPay(o); });

                var sourceItemPreferentials = MergeOrderItemPreferentials(originalToUpdate);
                sourceItemPreferentials.ForEach(o =>
                {
                    _saleOrderService.UpdateOrderItemPreferential(o);
                });

                originalToUpdate.OrderItemPays.ForEach(o => { _saleOrderService.UpdateOrderItemPay(o); });
            });

            // Stock goes down for a Common order and up for a Return order, with 100 as the second
            // argument in both cases. Any other order type leaves stock unchanged.
            if (refundEntireOrder.OrderInfo.OrderType == SaleOrderType.Common)
            {
                _productStockService.UpdateReduceBatchSync(refundEntireOrder.SaleOrderProductCount, 100);
            }
            else if (refundEntireOrder.OrderInfo.OrderType == SaleOrderType.Return)
            {
                _productStockService.UpdateAddBatchSync(refundEntireOrder.SaleOrderProductCount, 100);
            }
        }

        /// <summary>
        /// Flattens every item's PreferentialShareds into a new list; the item objects themselves
        /// are not changed.
        /// </summary>
        private static List<OrderItemPreferential> MergeOrderItemPreferentials(EntireOrder entireOrder)
        {
            var itemPreferentials = new List<OrderItemPreferential>();
            entireOrder.OrderItems.ForEach(o => { itemPreferentials.AddRange(o.PreferentialShareds); });
            return itemPreferentials;
        }

        /// <summary>
        /// Builds a return order from a duplicate of the source order and clones of the given
        /// preferential and pay-share lists. Amounts on the header, items, item preferentials,
        /// pays, order preferentials and pay shares are replaced by their Opposite() values. Both
        /// lists must be non-null because Select is called on them directly.
        /// </summary>
        private static EntireOrder ChangeToReturnOrder(EntireOrder sourceEntireOrder,
            List<OrderPreferential> sourceOrderPreferentials,
            List<OrderItemPay> sourceOrderItemPays,
            out List<OrderPreferential> orderPreferentials,
            out List<OrderItemPay> orderItemPays)
        {
            var returnOrder = OrderItemHelper.DuplicateEntireOrder(sourceEntireOrder);

            orderPreferentials = sourceOrderPreferentials
                .Select(o => o.AdaptClone<OrderPreferential>()).ToList();

            orderItemPays = sourceOrderItemPays
                .Select(o => o.AdaptClone<OrderItemPay>()).ToList();

            var orderInfo = returnOrder.OrderInfo;
            orderInfo.Totalquantity = orderInfo.Totalquantity;
            orderInfo.Amount = orderInfo.Amount.Opposite();
            orderInfo.CouponAmount = orderInfo.CouponAmount.Opposite();
            orderInfo.FreightAmountOff = orderInfo.FreightAmountOff.Opposite();
            orderInfo.OriginalFreightAmount = orderInfo.OriginalFreightAmount.Opposite();
            orderInfo.PaidCardAmount = orderInfo.PaidCardAmount.Opposite();
            orderInfo.PlusDiscountAmount = orderInfo.PlusDiscountAmount.Opposite();
            orderInfo.TotalAmount = orderInfo.TotalAmount.Opposite();


            // Change on the return header is set to 0 rather than passed through Opposite(), as
            // are ChangeAmount and WalletAmount on each pay below.
            orderInfo.Changeamount = 0.0M;
            orderInfo.Discountamount = orderInfo.Discountamount.Opposite();
            orderInfo.Freightamount = orderInfo.Freightamount.Opposite();
            orderInfo.Invoicedamount = orderInfo.Invoicedamount.Opposite();
            orderInfo.Malingamount = orderInfo.Malingamount.Opposite();
            orderInfo.Paidamount = orderInfo.Paidamount.Opposite();
            orderInfo.Receivableamount = orderInfo.Receivableamount.Opposite();
            orderInfo.Receivedamount = orderInfo.Receivedamount.Opposite();
            orderInfo.Addpoint = orderInfo.Addpoint.Opposite();


            foreach (var orderItem in returnOrder.OrderItems)
            {
                orderItem.Quantity = orderItem.Quantity;
                orderItem.TotalQuantity = orderItem.TotalQuantity.Opposite();
                orderItem.Giftquantity = orderItem.Giftquantity.Opposite();
                orderItem.Totalamount = orderItem.Totalamount.Opposite();
                orderItem.Amount = orderItem.Amount.Opposite();
                orderItem.Receivableamount = orderItem.Receivableamount.Opposite();
                orderItem.Discountamount = orderItem.Discountamount.Opposite();
                orderItem.CouponAmount = orderItem.CouponAmount.Opposite();
                orderItem.PlusDiscountAmount = orderItem.PlusDiscountAmount.Opposite();
                orderItem.Giftamount = orderItem.Giftamount.Opposite();
                orderItem.Malingamount = orderItem.Malingamount.Opposite();
                orderItem.Addpoint = orderItem.Addpoint.Opposite();


                // Item preferentials are reached through each duplicated item, so their amounts
                // change together with the item amounts.
                foreach (var itemPreferential in orderItem.PreferentialShareds)
                {
                    itemPreferential.PreferentialAmount = itemPreferential.PreferentialAmount.Opposite();
                    itemPreferential.PreAmount = itemPreferential.PreAmount.Opposite();
                    itemPreferential.PostAmount = itemPreferential.PostAmount.Opposite();
                }
            }

            // Each pay takes its refund terminal trace and refund terminal time in place of the
            // sale values, so the saved return pays point at the refund transaction.
            foreach (var orderPay in returnOrder.OrderPays)
            {
                orderPay.Amount = orderPay.Amount.Opposite();
                orderPay.ChangeAmount = 0.0M;
                orderPay.FaceAmount = orderPay.FaceAmount.Opposite();
                orderPay.PaidAmount = orderPay.PaidAmount.Opposite();
                orderPay.WalletAmount = 0.0M;
                orderPay.CardChangePoint = orderPay.CardChangePoint.Opposite();
                orderPay.TerminalTrace = orderPay.RefundTerminalTrace;
                orderPay.TerminalTime = orderPay.RefundTerminalTime;
            }

            // These guards only skip empty lists; the lists cannot be null here because Select
            // produced them.
            if (orderPreferentials.IsNotNullAndEmpty())
            {
                foreach (var preferential in orderPreferentials)
                {
                    preferential.PreferentialAmount = preferential.PreferentialAmount.Opposite();
                }
            }

            if (orderItemPays.IsNotNullAndEmpty())
            {
                foreach (var itemPay in orderItemPays)
                {
                    itemPay.SharedAmount = itemPay.SharedAmount.Opposite();
                }
            }


            return returnOrder;
        }

        /// <summary>
        /// 把商品级订单优惠上浮为单据级优惠
        /// </summary>
        /// <param name="entireOrder"></param>
        /// <returns></returns>
        private List<OrderPreferential> RollUpOrderPreferentials(EntireOrder entireOrder)
        {
            // Gives every item preferential the order's Finishdate, converted with ToDateTime, and
            // then converts the whole set with EntityConverter.ToOrderPreferentials. Items with
            // null or empty PreferentialShareds are skipped. The date is written onto the item
            // preferential objects themselves, and Save later stores those objects.
            var allItemPreferentials = new List<OrderItemPreferential>();

            entireOrder.OrderItems.ForEach(o =>
            {
                if (o.PreferentialShareds.IsNotNullAndEmpty())
                {
                    o.PreferentialShareds.ForEach(p =>
                    {
                        p.Finishdate = entireOrder.OrderInfo.Finishdate.ToDateTime();
                    });

                    allItemPreferentials.AddRange(o.PreferentialShareds);
                }
            });

            return EntityConverter.ToOrderPreferentials(allItemPreferentials);
        }

        /// <summary>
        /// Stamps completion status, finish date, the daily serial number and received amounts on
        /// the order. For member orders it also records snapshots of points and stored-value
        /// balance.
        /// </summary>
        private void SetOrderCompletedInfo(EntireOrder entireOrder)
        {
            var order = entireOrder.OrderInfo;

            order.BusinessStatus = OrderBusinessStatus.Completed;
            order.Paymentstatus = TradeStatus.Success;
            order.Finishdate = DateTime.Now.ToDateTimeString();
            order.VerificationStatus = entireOrder.OrderInfo.IsExceptionOrder ? OrderVerificationStatus.Abnormal : OrderVerificationStatus.Normal;
            // Malingamount is the sum of Amount over pays whose PayNo is "06". For example, two
            // such pays of 0.30 and 0.20 give 0.50; with no such pay the result is 0.
            order.Malingamount = entireOrder.OrderPays.FindAll(o => o.PayNo == "06").Sum(o => o.Amount);
            // ActualReceivable takes Receivedamount as it stood on entry, because Receivedamount
            // is recomputed from successful pays only at the end of this method.
            order.ActualReceivable = order.Receivedamount;
            entireOrder.OrderItems.ForEach(o => { o.Finishdate = order.Finishdate; });
            //这个方法只处理order , 订单表的 终端序号 一天内从1开始加
            entireOrder.OrderInfo.SerialNo = _saleOrderService.GetTodayNextSerialNo();
            if (entireOrder.IsMember)
            {
                var memberInfo = entireOrder.MemberInfo;
                //订单积分
                var point = 0.0M;
                // point is fixed at 0.0, so orderRewardPoint is 0 for either order type and
                // Prepoint equals memberInfo.totalPoint.
                var orderRewardPoint =
                    entireOrder.OrderInfo.OrderType == SaleOrderType.Common
                        ? point
                        : -point;//要加负号

                // 订单前积分
                order.Prepoint = memberInfo.totalPoint + orderRewardPoint;

                // 订单后积分
                if (order.UsePoint > 0)
                {
                    // Aftpoint is reduced by UsePoint only when points were used; it is not
                    // derived from Prepoint.
                    order.Aftpoint -= order.UsePoint;
                }

                #region 处理储值支付

                var paidCardAmount = 0.0M;//该笔订单使用会员卡储值支付抵现金额
                var orderCardAmount = 0.0M;//用于消费的会员卡金额
                // Only the first member-wallet pay whose MemberId matches this member is used;
                // pays from other members' wallets are ignored.
                var memberPayModel = entireOrder.OrderPays.Find(o => o.PaymentMethod == MiveDorPaymentMethod.MemberWallet && o.MemberId == memberInfo.id);
                if (memberPayModel != null)
                {
                    paidCardAmount = memberPayModel.Amount;
                    orderCardAmount = entireOrder.OrderInfo.OrderType == SaleOrderType.Common
                        ? memberPayModel.Amount
                        : -memberPayModel.Amount;//负单变为负数储值支付
                }
                // Example: a Common order paid 30 from the wallet with totalBalanceAmount 70 gives
                // PreCardAmount 100, PaidCardAmount 30 and Aftamount 70. As a Return order, the
                // same pay gives PreCardAmount 40.
                order.PreCardAmount = memberInfo.totalBalanceAmount + orderCardAmount;//储值前余额：当前会员储值余额+储值支付抵现金额
                order.PaidCardAmount = paidCardAmount;
                order.Aftamount = memberInfo.totalBalanceAmount; //储值后余额：前端结算余额为储值后余额（未计算该笔储值）
                #endregion
            }

            entireOrder.OrderInfo.Receivedamount = entireOrder.OrderPays.GetAllSuccessfulAmount();
        }

        /// <summary>
        /// Only payment types that report RequireTowPhasePay are charged here; pays of other types
        /// are left as they are.
        /// </summary>
        private void ExecuteActualPay(EntireOrder entireOrder, PayingContext payingContext)
        {
            foreach (var orderPay in entireOrder.OrderPays)
            {
                var payment = PaymentFactory.CreatePayment(orderPay.PaymentMethod);
                if (payment.RequireTowPhasePay)
                {
                    payment.ActualPay(orderPay, entireOrder, payingContext);
                }
            }
        }

        /// <summary>
        /// Every pay on the refund order is refunded through its own payment type, each with a
        /// fresh PayingContext. A coupon is returned only when the source order's CouponItem has a
        /// couponId above 0. A null CouponItem skips the coupon return.
        /// </summary>
        private void ExecuteActualRefund(SharedEntireOrder refundEntireOrder, SharedEntireOrder originalToUpdate)
        {
            foreach (var orderPay in refundEntireOrder.OrderPays)
            {
                var payment = PaymentFactory.CreatePayment(orderPay.PaymentMethod);
                payment.Refund(orderPay, refundEntireOrder, new PayingContext());
            }

            if (originalToUpdate.CouponItem?.couponId > 0)
            {
                _couponApi.ReturnCoupon(new List<long> { originalToUpdate.CouponItem.couponId });
            }
        }
    }
}
