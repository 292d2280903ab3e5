/*
 * Shows a short text line on the OSD device for each order, item, payment, login and shift event.
 * Each line starts with "*". Every handler formats a message from its argument and sends it
 * through ShowText to the shared OsdDeviceManager singleton. OnOrderFetched also lists the fetched
 * order's items as a four-column table. Product text is built by GetProductInfo, which gives the
 * barcode followed by the name, and GetProductName, which appends the spec in parentheses. The
 * handlers keep no state between calls.
 */
using System.Collections.Generic;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Common.Print;
using MiveDor.Cashier.Infrastructure.DesignPatterns;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Model.Promotion;
using MiveDor.Cashier.Service.Peripheral.OSD;
using MiveDor.Cashier.Infrastructure.Global;


namespace MiveDor.Cashier.Service.SaleOrder.Events
{
    /// <summary>
    /// OSD事件
    /// </summary>
    public class OsdOrderEvents : IOrderEvents
    {
        /// <summary>
        /// Every line that ShowText displays begins with this marker, including the table's
        /// separator and product-name lines.
        /// </summary>
        private const string Prefix = "*";

        #region Implementation of IOrderEvents

        /// <inheritdoc />
        public void OnCashBoxOpen()
        {
            ShowText($"{Prefix}开钱箱");
        }

        public void OnItemDelete(PosOrderItem orderItem)
        {
            // The quantity shown is TotalQuantity, not Quantity.
            ShowText($"{Prefix}删除商品-{GetProductInfo(orderItem)}，数量：{orderItem.TotalQuantity}");
        }

        /// <inheritdoc />
        public void OnItemDiscounted(PosOrderItem orderItem, decimal discountValue)
        {
            // The value goes to FormatHumanReadableDiscount unscaled, whereas OnOrderWholeDiscount
            // divides its percentage by 100 first.
            var humanReadableDiscount = PreferentialHelper.FormatHumanReadableDiscount(discountValue);
            ShowText($"{Prefix}商品打折：{GetProductInfo(orderItem)}打{humanReadableDiscount}折");
        }

        /// <inheritdoc />
        public void OnItemPresentedCancelled(PosOrderItem orderItem)
        {
            ShowText($"{Prefix}取消赠送：商品：{GetProductInfo(orderItem)}");
        }

        /// <inheritdoc />
        public void OnItemOrdered(PosOrderItem orderItem)
        {
            ShowText($"{Prefix}添加商品：{GetProductInfo(orderItem)}");
        }

        /// <inheritdoc />
        public void OnItemPresented(PosOrderItem orderItem)
        {
            ShowText($"{Prefix}赠送商品：{GetProductInfo(orderItem)}，数量：{orderItem.TotalQuantity}");
        }

        /// <inheritdoc />
        public void OnItemPriceChanged(PosOrderItem orderItem, ManualPriceChangeType changeType, decimal preValue)
        {
            // AlterPrice is shown as a unit-price change using Price. Every other change type is
            // shown as a subtotal change using Amount.
            var typeText = changeType == ManualPriceChangeType.AlterPrice ? "改单价" : "改小计";
            var changedValue = changeType == ManualPriceChangeType.AlterPrice ? orderItem.Price : orderItem.Amount;
            ShowText($"{Prefix}{typeText}：{GetProductInfo(orderItem)}，从{preValue}改为{changedValue}");
        }

        /// <inheritdoc />
        public void OnItemQuantityChanged(PosOrderItem orderItem, decimal preQuantity)
        {
            // preQuantity is the caller's old value, and the new value is read from the item after
            // the change.
            ShowText($"{Prefix}修改数量：{GetProductInfo(orderItem)}，从{preQuantity}改为{orderItem.Quantity}");
        }

        /// <inheritdoc />
        public void OnItemQuantityDecreased(PosOrderItem orderItem, decimal preQuantity)
        {
            ShowText($"{Prefix}减少数量：{GetProductInfo(orderItem)}，从{preQuantity}改为{orderItem.Quantity}");
        }

        /// <inheritdoc />
        public void OnItemQuantityIncreased(PosOrderItem orderItem, decimal preQuantity)
        {
            ShowText($"{Prefix}增加数量：{GetProductInfo(orderItem)}，从{preQuantity}改为{orderItem.Quantity}");
        }

        /// <inheritdoc />
        public void OnLogined(UserInfo loginResult)
        {
            // The null-conditional reads print blanks for the store code and name when user_info
            // is missing, instead of throwing.
            ShowText($"{Prefix}登录系统：员工：{loginResult.accountName}，门店：{loginResult.user_info?.storeCode} {loginResult.user_info?.storeName}");
        }

        /// <inheritdoc />
        public void OnOrderCanceled(EntireOrder entireOrder)
        {
            ShowText($"{Prefix}整单取消：单号：{entireOrder.OrderNo}，金额：{entireOrder.ReceivableAmount}");
        }

        /// <inheritdoc />
        public void OnOrderFetched(EntireOrder entireOrder)
        {
            ShowText($"{Prefix}取单：单号：{entireOrder.OrderNo}，金额：{entireOrder.ReceivableAmount}");
            // After the summary line, the fetched items are shown as a table so the screen matches
            // the restored order.
            ShowOrderItems(entireOrder.OrderItems);
        }

        /// <inheritdoc />
        public void OnOrderHold(EntireOrder entireOrder)
        {
            ShowText($"{Prefix}挂单：单号：{entireOrder.OrderNo}，金额：{entireOrder.ReceivableAmount}");
        }

        /// <inheritdoc />
        public void OnOrderWholeBargain(EntireOrder entireOrder, decimal preAmount)
        {
            ShowText($"{Prefix}整单议价：订单应收金额从{preAmount}变成{entireOrder.ReceivableAmount}");
        }

        /// <inheritdoc />
        public void OnOrderWholeDiscount(EntireOrder entireOrder, decimal discountValuePercentage)
        {
            // The whole-order discount arrives as a percentage and is divided by 100 before
            // formatting. For example, 85 is passed on as 0.85.
            ShowText($"{Prefix}整单折扣：{PreferentialHelper.FormatHumanReadableDiscount(discountValuePercentage / 100)}折");
        }

        /// <inheritdoc />
        public void OnPaid(PosOrderPay orderPay)
        {
            ShowText($"{Prefix}付款：{orderPay.Name}付款{orderPay.Amount}元");
        }

        /// <inheritdoc />
        public void OnPayDeleted(PosOrderPay orderPay)
        {
            ShowText($"{Prefix}删除付款：{orderPay.Name} {orderPay.Amount}元");
        }

        /// <inheritdoc />
        public void OnRefund(EntireOrder refundEntireOrder)
        {
            ShowText($"{Prefix}退货：单号：{refundEntireOrder.OrderNo}，金额：{refundEntireOrder.ReceivableAmount}");
        }



        /// <inheritdoc />
        public void OnRoundIntegral(PosOrderItem orderItem, decimal preAmount)
        {
            // The new amount is the item's Receivableamount after rounding.
            ShowText($"{Prefix}凑整：{GetProductInfo(orderItem)}，金额从{preAmount}变成{orderItem.Receivableamount}");
        }

        public void OnWholePreferentialCancelled(EntireOrder entireOrder)
        {
            ShowText($"{Prefix}取消整单优惠");
        }

        #endregion Implementation of IOrderEvents

        #region Implement

        /// <summary>
        /// 单据开始
        /// </summary>
        /// <param name="entireOrder"></param>
        public void OnOrderBegin(EntireOrder entireOrder)
        {
            ShowText($"{Prefix}开单：单号：{entireOrder.OrderNo}");
        }
        #endregion

        /// <summary>
        /// 交易完成
        /// 找零
        /// 并存入钱包
        /// </summary>
        /// <param name="entireOrder"></param>
        public void OnOrderSuccess(EntireOrder entireOrder)
        {
            // Up to three lines can appear: the checkout summary, the change if positive, and the
            // wallet deposit if positive.
            ShowText($"{Prefix}结账：单号：{entireOrder.OrderNo}，金额：{entireOrder.ReceivableAmount}");

            if (entireOrder.ChangeAmount > 0)
            {
                ShowText($"{Prefix}找零：{entireOrder.ChangeAmount}");
            }

            // Find returns only the first wallet payment, so a second wallet payment is never
            // shown. OrderPays must be non-null.
            var walletPays = entireOrder.OrderPays.Find(o => o.PaymentMethod == MiveDorPaymentMethod.Wallet);

            if (walletPays != null && walletPays.WalletAmount > 0)
            {
                ShowText($"{Prefix}存入零钱包：{walletPays.WalletAmount}");
            }
        }

        /// <summary>
        /// 交班之后OSD屏幕进行显示
        /// </summary>
        /// <param name="shift"></param>
        public void OnShifted(PosShiftLog shift)
        {
            ShowText($"{Prefix}交班：金额：{shift.ShiftAmount}");
        }

        #region Private method

        /// <summary>
        /// All output goes through the one OsdDeviceManager instance, so every handler writes to
        /// the same screen.
        /// </summary>
        private static void ShowText(string text)
        {
            Singleton<OsdDeviceManager>.Instance.ShowText(text);
        }

        /// <summary>
        /// 格式化商品产品名
        /// </summary>
        /// <param name="orderItem"></param>
        /// <returns></returns>
        private static string GetProductInfo(PosOrderItem orderItem)
        {
            // The barcode comes first, separated from the name by a single space.
            return orderItem.Barcode + " " + GetProductName(orderItem);
        }

        /// <summary>
        /// 获取商品名称
        /// </summary>
        /// <param name="orderItem"></param>
        /// <returns></returns>
        private static string GetProductName(PosOrderItem orderItem)
        {
            // The spec is added only when it is non-empty. For example, product "Cola" with spec
            // "500ml" gives "Cola(500ml)", and with no spec it gives just "Cola".
            string strSpecName = orderItem.Specname.IsNotNullAndEmpty() ? "(" + orderItem.Specname + ")" : "";
            return orderItem.Productname + strSpecName;
        }

        private static void ShowOrderItems(List<PosOrderItem> orderItems)
        {
            // A header row comes first, followed by a rule of 40 dashes.
            ShowColumns(BuildOrderItemLineColumns("品名/条码", "售价", "数量", "小计"));
            ShowText("".PadLeft(40, '-'));
            // Each item takes two screen lines: its name, then a row with its barcode, price,
            // total quantity and receivable amount.
            foreach (var orderItem in orderItems)
            {
                ShowText(GetProductName(orderItem));
                var barcode = orderItem.Barcode;
                var price = PriceHelper.FormatPrice(orderItem.Price);
                var quantity = PriceHelper.FormatQuantity(orderItem.TotalQuantity);
                var amount = PriceHelper.FormatAmount(orderItem.Receivableamount);
                ShowColumns(BuildOrderItemLineColumns(barcode, price, quantity, amount));
            }
        }

        private static void ShowColumns(List<ColumnTemplate> columns)
        {
            Singleton<OsdDeviceManager>.Instance.ShowMultiColumns(columns);
        }

        /// <summary>
        /// The column widths of 40, 20, 20 and 20 add up to 100. The text column is left-aligned
        /// and the three numeric columns are right-aligned.
        /// </summary>
        private static List<ColumnTemplate> BuildOrderItemLineColumns(string barcode, string price, string quantity,
            string amount)
        {
            return new List<ColumnTemplate>
            {
                new ColumnTemplate {Percent = 40, Content = barcode, AlignStyle = AlignStyle.Left},
                new ColumnTemplate {Percent = 20, Content = price, AlignStyle = AlignStyle.Right},
                new ColumnTemplate {Percent = 20, Content = quantity, AlignStyle = AlignStyle.Right},
                new ColumnTemplate {Percent = 20, Content = amount, AlignStyle = AlignStyle.Right}
            };
        }

        #endregion Private method
    }
}
