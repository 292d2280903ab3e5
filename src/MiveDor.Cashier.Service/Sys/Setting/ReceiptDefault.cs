/*
 * Builds the standard list of receipt rows, one ContentTemplate per printable field, in a fixed
 * order whose Index values run from 0 to 28 and match their list positions. GetCloudReceiptSetting
 * turns rows on and off by position. GetLocalReceiptSetting uses this list as both the order and
 * the fallback for stored templates, so inserting, removing or reordering rows changes what those
 * callers touch. Rows 6 to 11 describe goods-table columns, row 17 draws on payment modes, and the
 * rest are header and footer lines. The ticket passed in affects only the remark row.
 */
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Print;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Print;
using System;
using System.Collections.Generic;

namespace MiveDor.Cashier.Service.Sys.Setting
{
    public static class ReceiptDefault
    {
        /// <summary>
        /// ticket is dereferenced for Memo, so it must not be null. Nothing else on it is read.
        /// </summary>
        public static List<ContentTemplate> Build(PayTicket ticket)
        {
            var list = new List<ContentTemplate>();

            // Most rows take Text from the TicketKeyType name, for example "StoreName". Rows 19,
            // 20, 22 and 24 set Text literally instead.
            var temp = new ContentTemplate { IsChecked = true, ShowText = "    ", TicketKeyType = TicketKeyType.StoreName, AlignStyle = AlignStyle.Center, Text = TicketKeyType.StoreName.ToString(), Index = 0, DataSource = DataSource.None };
            list.Add(temp);

            temp = new ContentTemplate { IsChecked = true, ShowText = "单据类型", TicketKeyType = TicketKeyType.TicketType, AlignStyle = AlignStyle.Center, Text = TicketKeyType.TicketType.ToString(), Index = 1, DataSource = DataSource.None };
            list.Add(temp);

            // Rows with a Prefix carry the label printed before the value. Rows 0, 1, 12 and 25
            // set no Prefix.
            temp = new ContentTemplate { IsChecked = true, ShowText = "流水号：", TicketKeyType = TicketKeyType.FlowNo, AlignStyle = AlignStyle.Left, Text = TicketKeyType.FlowNo.ToString(), Index = 2, DataSource = DataSource.None, Prefix = "流水号：" };
            list.Add(temp);

            temp = new ContentTemplate { IsChecked = true, ShowText = "单号：", TicketKeyType = TicketKeyType.OrderNo, AlignStyle = AlignStyle.Left, Text = TicketKeyType.OrderNo.ToString(), Index = 3, DataSource = DataSource.None, Prefix = "单号：" };
            list.Add(temp);

            temp = new ContentTemplate { IsChecked = true, ShowText = "收银员：", TicketKeyType = TicketKeyType.SaleName, AlignStyle = AlignStyle.Left, Text = TicketKeyType.SaleName.ToString(), Index = 4, DataSource = DataSource.None, Prefix = "收银员：" };
            list.Add(temp);

            temp = new ContentTemplate { IsChecked = true, ShowText = "销售时间：", TicketKeyType = TicketKeyType.SaleTime, AlignStyle = AlignStyle.Left, Text = TicketKeyType.SaleTime.ToString(), Index = 5, DataSource = DataSource.None, Prefix = "销售时间：" };
            list.Add(temp);

            // Only the six goods rows (DataSource.Goods) are given a Percent. With the default
            // checked set (name 20, quantity 25, sale price 25, subtotal 20), the checked columns
            // add up to 90. Barcode (40) and original price (20) are off by default.
            temp = new ContentTemplate { IsChecked = true, ShowText = "品名", TicketKeyType = TicketKeyType.Pname, AlignStyle = AlignStyle.Left, Text = TicketKeyType.Pname.ToString(), Index = 6, DataSource = DataSource.Goods, Percent = 20, Prefix = "品名" };
            list.Add(temp);
            temp = new ContentTemplate { IsChecked = false, ShowText = "条码", TicketKeyType = TicketKeyType.BarCode, AlignStyle = AlignStyle.Left, Text = TicketKeyType.BarCode.ToString(), Index = 7, DataSource = DataSource.Goods, Percent = 40, Prefix = "条码" };
            list.Add(temp);
            temp = new ContentTemplate { IsChecked = false, ShowText = "原价", TicketKeyType = TicketKeyType.Price, AlignStyle = AlignStyle.Left, Text = TicketKeyType.Price.ToString(), Index = 8, DataSource = DataSource.Goods, Percent = 20, Prefix = "原价" };
            list.Add(temp);
            // Quantity, sale price and subtotal align right, while name, barcode and original
            // price align left.
            temp = new ContentTemplate { IsChecked = true, ShowText = "数量", TicketKeyType = TicketKeyType.Quantity, AlignStyle = AlignStyle.Right, Text = TicketKeyType.Quantity.ToString(), Index = 9, DataSource = DataSource.Goods, Percent = 25, Prefix = "数量" };
            list.Add(temp);
            temp = new ContentTemplate { IsChecked = true, ShowText = "售价", TicketKeyType = TicketKeyType.SalePrice, AlignStyle = AlignStyle.Right, Text = TicketKeyType.SalePrice.ToString(), Index = 10, DataSource = DataSource.Goods, Percent = 25, Prefix = "售价" };
            list.Add(temp);
            temp = new ContentTemplate { IsChecked = true, ShowText = "小计", TicketKeyType = TicketKeyType.Amount, AlignStyle = AlignStyle.Right, Text = TicketKeyType.Amount.ToString(), Index = 11, DataSource = DataSource.Goods, Percent = 20, Prefix = "小计" };
            list.Add(temp);

            // From here on, the rows are footer lines with DataSource.None, except the payment
            // row.
            temp = new ContentTemplate { IsChecked = true, ShowText = "共1件商品", TicketKeyType = TicketKeyType.OrderQuantity, AlignStyle = AlignStyle.Left, Text = TicketKeyType.OrderQuantity.ToString(), Index = 12, DataSource = DataSource.None };
            list.Add(temp);
            temp = new ContentTemplate { IsChecked = true, ShowText = "原价金额：", TicketKeyType = TicketKeyType.ReceivableAmount, AlignStyle = AlignStyle.Left, Text = TicketKeyType.ReceivableAmount.ToString(), Index = 13, DataSource = DataSource.None, Prefix = "原价金额：" };
            list.Add(temp);
            temp = new ContentTemplate { IsChecked = true, ShowText = "优惠金额：", TicketKeyType = TicketKeyType.DisCountAmount, AlignStyle = AlignStyle.Left, Text = TicketKeyType.DisCountAmount.ToString(), Index = 14, DataSource = DataSource.None, Prefix = "优惠金额：" };
            list.Add(temp);
            temp = new ContentTemplate { IsChecked = true, ShowText = "实付金额：", TicketKeyType = TicketKeyType.ReceivedAmount, AlignStyle = AlignStyle.Left, Text = TicketKeyType.ReceivedAmount.ToString(), Index = 15, DataSource = DataSource.None, Prefix = "实付金额：" };
            list.Add(temp);
            temp = new ContentTemplate { IsChecked = true, ShowText = "抹零金额：", TicketKeyType = TicketKeyType.MalingAmount, AlignStyle = AlignStyle.Left, Text = TicketKeyType.MalingAmount.ToString(), Index = 16, DataSource = DataSource.None, Prefix = "抹零金额：" };
            list.Add(temp);
            // This is the only row fed from DataSource.Paymodes. It is right aligned, unlike the
            // other footer lines.
            temp = new ContentTemplate { IsChecked = true, ShowText = "付款方式", TicketKeyType = TicketKeyType.PayMode, AlignStyle = AlignStyle.Right, Text = TicketKeyType.PayMode.ToString(), Index = 17, DataSource = DataSource.Paymodes, Prefix = "付款方式：" };
            list.Add(temp);
            temp = new ContentTemplate { IsChecked = true, ShowText = "会员号：", TicketKeyType = TicketKeyType.MemberNo, AlignStyle = AlignStyle.Left, Text = TicketKeyType.MemberNo.ToString(), Index = 18, DataSource = DataSource.None, Prefix = "会员号：" };
            list.Add(temp);
            // The two points rows use literal Text instead of the key name.
            temp = new ContentTemplate { IsChecked = true, ShowText = "本次积分：", TicketKeyType = TicketKeyType.Addpoint, AlignStyle = AlignStyle.Left, Text = "本次积分", Index = 19, DataSource = DataSource.None, Prefix = "本次积分：" };
            list.Add(temp);
            temp = new ContentTemplate { IsChecked = true, ShowText = "剩余积分：", TicketKeyType = TicketKeyType.TotalPoint, AlignStyle = AlignStyle.Left, Text = "剩余积分", Index = 20, DataSource = DataSource.None, Prefix = "剩余积分：" };
            list.Add(temp);
            temp = new ContentTemplate { IsChecked = true, ShowText = "会员余额：", TicketKeyType = TicketKeyType.ExChangedAftAmount, AlignStyle = AlignStyle.Left, Text = TicketKeyType.ExChangedAftAmount.ToString(), Index = 21, DataSource = DataSource.None, Prefix = "会员余额：" };
            list.Add(temp);
            // Off by default, as are contact phone, queue number, salesman, remaining coupons and
            // normal-price amount.
            temp = new ContentTemplate { IsChecked = false, ShowText = "小票条码：小票条码", TicketKeyType = TicketKeyType.PrintBarCode, AlignStyle = AlignStyle.Left, Text = "小票条码号", Index = 22, DataSource = DataSource.None, Prefix = "" };
            list.Add(temp);
            temp = new ContentTemplate { IsChecked = false, ShowText = "联系电话：", TicketKeyType = TicketKeyType.ContactPhone, AlignStyle = AlignStyle.Left, Text = TicketKeyType.ContactPhone.ToString(), Index = 23, DataSource = DataSource.None, Prefix = "联系电话：" };
            list.Add(temp);
            // This is the only row that depends on ticket. It is checked when ticket.Memo passes
            // IsNotNullAndEmpty, and its Text is Memo, or an empty string when Memo is null.
            temp = new ContentTemplate { IsChecked = ticket.Memo.IsNotNullAndEmpty(), ShowText = "备注：", TicketKeyType = TicketKeyType.Remark, AlignStyle = AlignStyle.Left, Text = ticket.Memo ?? "", Index = 24, DataSource = DataSource.None, Prefix = "备注" };
            list.Add(temp);
            temp = new ContentTemplate { IsChecked = false, ShowText = "牌号：", TicketKeyType = TicketKeyType.QueueNumber, AlignStyle = AlignStyle.Center, Text = TicketKeyType.QueueNumber.ToString(), Index = 25, DataSource = DataSource.None };
            list.Add(temp);
            temp = new ContentTemplate { IsChecked = false, ShowText = "营业员：", TicketKeyType = TicketKeyType.SalesMan, AlignStyle = AlignStyle.Left, Text = TicketKeyType.SalesMan.ToString(), Index = 26, DataSource = DataSource.None, Prefix = "营业员：" };
            list.Add(temp);
            //----------------------------默认值-------------------------
            list.Add(new ContentTemplate { IsChecked = false, Text = TicketKeyType.MemberCoupons.ToString(), ShowText = "剩余优惠券：", Prefix = "剩余优惠券：", DataSource = DataSource.None, Index = 27, AlignStyle = AlignStyle.Left, TicketKeyType = TicketKeyType.MemberCoupons });
            // Rows 27 and 28 come last, and GetCloudReceiptSetting addresses them by these
            // positions.
            list.Add(new ContentTemplate { IsChecked = false, Text = TicketKeyType.NormalAmount.ToString(), ShowText = "正价金额：", Prefix = "正价金额：", DataSource = DataSource.None, Index = 28, AlignStyle = AlignStyle.Left, TicketKeyType = TicketKeyType.NormalAmount });

            // A new list of new row objects is made on each call, so callers may change IsChecked
            // without affecting other templates.
            return list;
        }
    }
}
