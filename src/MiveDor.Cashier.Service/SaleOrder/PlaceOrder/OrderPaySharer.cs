/*
 * Splits each order item's receivable amount across the order's successful payments, producing one
 * OrderItemPay row for each item and payment pair whose share is nonzero. Share walks the items in
 * order and splits every item except the last in proportion to each payment's amount. Meanwhile a
 * running total per payment records how much of that payment has been handed out. The last item
 * takes each payment's unshared remainder, so rounding leftovers land there. ShareOneItemPay
 * builds each row and AddOneItemShare filters out zero shares. ErrorMail reports any mismatch
 * found by the per-item and whole-order sum checks.
 */
using NLog;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Infrastructure.Logging;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using System;
using System.Collections.Generic;
using System.Linq;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Infrastructure.Algorithm;
using MiveDor.Cashier.Infrastructure.Model.Algorithm;
using MiveDor.Cashier.Infrastructure.Extensions;
using Global = MiveDor.Cashier.Common.Global.Global;
using MiveDor.Cashier.Model.Product;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    public class OrderPaySharer
    {
        private static readonly Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Returns the share rows for all items. Mismatches are reported through ErrorMail but do
        /// not stop the method, so callers still receive the list.
        /// </summary>
        public List<OrderItemPay> Share(EntireOrder entireOrder)
        {
            List<OrderItemPay> itemPayShareds = new List<OrderItemPay>();

            var posOrderItems = entireOrder.OrderItems;
            InitPayShare(posOrderItems);
            // Shallow copy of the item list. The last-item test below runs against this list, so
            // its order decides which item absorbs the payment remainders.
            var noBuyGiveItems = posOrderItems.Select(o => o).ToList();
            var posOrderPays = entireOrder.SuccessfulOrderPays;
            // Running total, keyed by payment Id, of the amount already shared to earlier items.
            // Every successful payment is seeded with zero so the indexers below always find a
            // key.
            Dictionary<long, decimal> orderPaySharedDictionary = new Dictionary<long, decimal>();
            posOrderPays.ForEach(o => { orderPaySharedDictionary[o.Id] = 0M; });
            decimal giftTotalPoint = 0;

            foreach (var posOrderItem in noBuyGiveItems)
            {
                // Items with nothing receivable produce no rows and add nothing to the running
                // totals.
                if (posOrderItem.Receivableamount == 0)
                {
                    continue;
                }

                // Decided by list position alone: only the item at the final index takes the
                // remainder path, even when earlier items were skipped.
                var isLastOne = noBuyGiveItems.IndexOf(posOrderItem) == noBuyGiveItems.Count - 1;
                var count = OrderItemHelper.GetIntegralCount(posOrderItem);
                var itemPayShares = new List<OrderItemPay>();
                if (!isLastOne)
                {
                    var itemReceivable = posOrderItem.Receivableamount;
                    // Each payment's amount is its weight, so a payment twice as large receives
                    // about twice the share of this item.
                    List<WeightedItem> weightedItems = posOrderPays.Select(o => new WeightedItem()
                    {
                        Id = o.Id.ToString(),
                        WeightedValue = o.Amount
                    }).ToList();
                    var assignedList = WeightedSharer.Share(itemReceivable, weightedItems, 2);

                    foreach (var assignedItem in assignedList)
                    {
                        // Maps the string Id from the sharer back to its payment. The percent is
                        // this share measured against that payment's full amount.
                        var posOrderPay = posOrderPays.Find(o =>
                            o.Id == assignedItem.Id.ToLong());
                        var sharedAmount =
                            assignedItem.AssignedValue;
                        var sharedPercent = NumberUtil.ComputePercent(sharedAmount,
                            posOrderPay?.Amount ?? 0);
                        var itemSharedPoint = 0;
                               
                        var itemPayShared =
                            ShareOneItemPay(posOrderItem, posOrderPay, sharedAmount, sharedPercent,
                                itemSharedPoint, count);
                        AddOneItemShare(entireOrder, itemPayShares, itemPayShared);
                        // Feeds the running total that the last item later subtracts from.
                        orderPaySharedDictionary[posOrderPay.Id] += sharedAmount;
                        giftTotalPoint += itemSharedPoint;
                    }
                }
                else
                {
                    foreach (var posOrderPay in posOrderPays)
                    {
                        // Example: payments A=60 and B=40, where earlier items took 20.00 from A
                        // and 13.33 from B. The last item then gets 40.00 from A and 26.67 from B,
                        // so each payment ends fully shared.
                        var sharedAmount =
                            posOrderPay.Amount - orderPaySharedDictionary[posOrderPay.Id];

                        var sharedPercent = NumberUtil.ComputePercent(sharedAmount,
                            posOrderPay?.Amount ?? 0);
                        var itemSharedPoint = 0;
                        
                        var itemPayShared =
                            ShareOneItemPay(posOrderItem, posOrderPay, sharedAmount, sharedPercent,
                                itemSharedPoint, count);
                        AddOneItemShare(entireOrder, itemPayShares, itemPayShared);
                    }
                }

                itemPayShareds.AddRange(itemPayShares);
                // Per-item check: the kept shares must add up exactly to this item's receivable
                // amount.
                if (itemPayShares.Sum(o => o.SharedAmount) != posOrderItem.Receivableamount)
                {
                    var userData = Global.UserInfo != null
                        ? Global.UserInfo.ToJson()
                        : "";
                    ErrorMail(userData +" 支付方式分摊错误，所有分摊的累计金额与订单条目的应收金额不等，当前orderItem： " +
                              posOrderItem.ToJson() + "，当前entireOrder:" + entireOrder.ToJson());
                }
            }

            // Whole-order check: all rows together must equal the order's receivable amount.
            if (itemPayShareds.Sum(o => o.SharedAmount) != entireOrder.OrderInfo.Receivableamount)
            {
                var userData = Global.UserInfo != null
                    ? Global.UserInfo.ToJson()
                    : "";
                ErrorMail(userData + " 支付方式分摊错误，分摊后的总金额与应付金额不等，当前整单数据：" + entireOrder.ToJson() + "，分摊列表：" +
                          itemPayShareds.ToJson());
            }

            return itemPayShareds;
        }

        private static void AddOneItemShare(EntireOrder entireOrder, List<OrderItemPay> itemPayShareds,
            OrderItemPay orderItemPay)
        {
            // Zero shares are dropped, so a payment already used up by earlier items adds no row
            // to the last item.
            if (orderItemPay.SharedAmount != 0)
            {
                itemPayShareds.Add(orderItemPay);
            }
        }

        /// <summary>
        /// Builds one share row with a fresh Id from IdWorker, copying identity fields from the
        /// item and from the payment. SharedPrice is derived from the shared amount and the item's
        /// integral count, and the refund fields start at zero.
        /// </summary>
        private OrderItemPay ShareOneItemPay(PosOrderItem orderItem, PosOrderPay orderPay, decimal sharedAmount,
            decimal sharePercent,
            int itemSharedPoint, decimal productCount)
        {
            OrderItemPay orderItemPayShared = new OrderItemPay()
            {
                Id = IdWorker.Instance.nextId(),
                TenantId = orderItem.TenantID,
                StoreId = orderItem.StoreId,
                CreateUserId = 0,
                CreateUser = orderItem.Createuser,
                CreateDate = DateTime.Now,

                OrderId = orderItem.OrderID,
                OrderNo = orderItem.Orderno,
                OrderType = orderItem.OrderType,

                OrderItemId = orderItem.Id,
                ProductId = orderItem.ProductID,
                SpecId = orderItem.SpecID,
                CategoryId = orderItem.CategoryID,
                CategoryPath = orderItem.CategoryPath,
                Finishdate = orderItem.Finishdate.ToDateTime(),

                OrderPayId = orderPay.Id,
                PaymentMethodId = orderPay.PaymentMethodId,
                PaymentMethodName = orderPay.Name,
                PaymentMethodSign = orderPay.PayNo,

                SharedAmount = sharedAmount,
                SharedPercent = sharePercent,
                SharedPrice = PriceHelper.ComputePriceByAmount(sharedAmount, productCount),

                RefundedAmount = 0,
                RefundedPoint = 0,
            };
            return orderItemPayShared;
        }

        /// <summary>
        /// Sends a sharing mismatch both to the log and through ErrorUpload. It does not throw, so
        /// sharing carries on.
        /// </summary>
        private static void ErrorMail(string message)
        {
            _logger.Error(message);
            ErrorUpload.Upload(message);
        }

        /// <summary>
        /// Sets each item's RemainingPayShareAmount to its full Amount before sharing starts.
        /// </summary>
        private static void InitPayShare(List<PosOrderItem> orderItems)
        {
            orderItems.ForEach(o =>
            {
                o.RemainingPayShareAmount = o.Amount;
            });
        }
    }
}
