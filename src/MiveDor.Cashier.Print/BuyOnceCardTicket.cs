/*
 * Builds the print rows for a counted-use card purchase receipt. The layout is a title, then order
 * code, cashier and purchase time, then card type, card name, available uses, payment method and
 * amount, and finally member name and mobile, with divider lines between the groups. Every line is
 * a single labelled value taken from BuildSingleData by its TicketKeyType name, so unlike the
 * coupon-package ticket there is no table.
 */
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Print;
using System.Collections.Generic;

namespace MiveDor.Cashier.Print
{
    public class BuyOnceCardTicket : TicketBase
    {
        public BuyOnceCardTicket()
        {
            this.Title = "购买会员计次卡";
        }

        public override void BuildTemplateData()
        {
            // A new list replaces rows from any earlier call; the order of the Add calls below is
            // the printed order.
            RowTemplateDatas = new List<RowTemplate>();
            RowTemplate row = null;
            row = BuildTitleTemplate();
            RowTemplateDatas.Add(row);

            //分隔线
            row = BuildLine(AlignStyle.Left, LineStyle.Middle, "");
            RowTemplateDatas.Add(row);

            //单号
            row = BuildSingleData(TicketKeyType.OrderCode.ToString(), AlignStyle.Left, LineStyle.Nomal, FontStyle.Nomal, "单号");
            RowTemplateDatas.Add(row);

            //收银员
            row = BuildSingleData(TicketKeyType.ChargeBy.ToString(), AlignStyle.Left, LineStyle.Nomal, FontStyle.Nomal, "收银员");
            RowTemplateDatas.Add(row);

            //购买时间
            row = BuildSingleData(TicketKeyType.RechargeTime.ToString(), AlignStyle.Left, LineStyle.Nomal, FontStyle.Nomal, "购买时间");
            RowTemplateDatas.Add(row);


            //分隔线
            row = BuildLine(AlignStyle.Left, LineStyle.Middle, "");
            RowTemplateDatas.Add(row);

            //次卡类型
            row = BuildSingleData(TicketKeyType.ShopOnceCardTypeName.ToString(), AlignStyle.Left, LineStyle.Nomal, FontStyle.Nomal, "次卡类型");
            RowTemplateDatas.Add(row);
            //次卡名称
            row = BuildSingleData(TicketKeyType.ShopOnceCardName.ToString(), AlignStyle.Left, LineStyle.Nomal, FontStyle.Nomal, "次卡名称");
            RowTemplateDatas.Add(row);

            //可用次数
            row = BuildSingleData(TicketKeyType.ShopOnceCardTimes.ToString(), AlignStyle.Left, LineStyle.Nomal, FontStyle.Nomal, "可用次数");
            RowTemplateDatas.Add(row);

            //支付方式
            row = BuildSingleData(TicketKeyType.PayType.ToString(), AlignStyle.Left, LineStyle.Nomal, FontStyle.Nomal, "支付方式");
            RowTemplateDatas.Add(row);
            // 支付金额
            row = BuildSingleData(TicketKeyType.RechargeAmount.ToString(), AlignStyle.Left, LineStyle.Nomal, FontStyle.Nomal, "支付金额");
            RowTemplateDatas.Add(row);

            //分隔线
            row = BuildLine(AlignStyle.Left, LineStyle.Middle, "");
            RowTemplateDatas.Add(row);

            //会员姓名
            row = BuildSingleData(TicketKeyType.MemberName.ToString(), AlignStyle.Left, LineStyle.Nomal, FontStyle.Nomal, "会员姓名");
            RowTemplateDatas.Add(row);

            //会员手机号
            row = BuildSingleData(TicketKeyType.MemberMobile.ToString(), AlignStyle.Left, LineStyle.Nomal, FontStyle.Nomal, "会员手机号");
            RowTemplateDatas.Add(row);
        }
    }
}
