/*
 * Defines the layout of the receipt printed when a member exchanges points for stored value. The
 * constructor sets the ticket type and title, and BuildTemplateData rebuilds RowTemplateDatas as a
 * fixed sequence of rows: title, member details and balances, exchange details, then print time.
 * Data rows are keyed by a TicketKeyType name, so whatever supplies the print values must use the
 * same key strings for a row to be filled. There are no per-item rows.
 */
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Print;
using System.Collections.Generic;

namespace MiveDor.Cashier.Print
{
    public class PointExchangeAmountTicket : TicketBase
    {
        public PointExchangeAmountTicket()
        {
            // TicketType is what tells this ticket apart from the gift ticket, which shares the
            // same base class and most of the same rows.
            TicketType = PrintTicketEnum.PointExchangeAmountTicket;
            Title = "会员兑换储值";
        }

        public override void BuildTemplateData()
        {
            // A new list is made on every call, so building twice replaces the rows instead of
            // appending a second copy. The order of the Add calls below is the printed order.
            RowTemplateDatas = new List<RowTemplate>();
            RowTemplate templateData = null;
            templateData = BuildTitleTemplate();
            RowTemplateDatas.Add(templateData);

            templateData = BuildLine(AlignStyle.Center, LineStyle.Dotted, "");
            RowTemplateDatas.Add(templateData);

            // Each BuildSingleData row takes its key as the enum name string, for example
            // "Cashier", so the data supplied for printing must use exactly that string. The last
            // argument is the printed label.
            templateData = BuildSingleData(TicketKeyType.Cashier.ToString(), AlignStyle.Left, LineStyle.SingleRow, FontStyle.Normal, "收银员");
            RowTemplateDatas.Add(templateData);
            templateData = BuildSingleData(TicketKeyType.PosNo.ToString(), AlignStyle.Left, LineStyle.SingleRow, FontStyle.Normal, "POS机号");
            RowTemplateDatas.Add(templateData);
            templateData = BuildSingleData(TicketKeyType.MemberName.ToString(), AlignStyle.Left, LineStyle.SingleRow, FontStyle.Normal, "姓名");
            RowTemplateDatas.Add(templateData);
            templateData = BuildSingleData(TicketKeyType.MemberNo.ToString(), AlignStyle.Left, LineStyle.SingleRow, FontStyle.Normal, "会员号");
            RowTemplateDatas.Add(templateData);
            templateData = BuildSingleData(TicketKeyType.PrePoint.ToString(), AlignStyle.Left, LineStyle.SingleRow, FontStyle.Normal, "兑换前积分");
            RowTemplateDatas.Add(templateData);
            templateData = BuildSingleData(TicketKeyType.PostPoint.ToString(), AlignStyle.Left, LineStyle.SingleRow, FontStyle.Normal, "兑换后积分");
            RowTemplateDatas.Add(templateData);
            templateData = BuildSingleData(TicketKeyType.PreAmount.ToString(), AlignStyle.Left, LineStyle.SingleRow, FontStyle.Normal, "兑换前金额");
            RowTemplateDatas.Add(templateData);
            templateData = BuildSingleData(TicketKeyType.PostAmount.ToString(), AlignStyle.Left, LineStyle.SingleRow, FontStyle.Normal, "兑换后金额");
            RowTemplateDatas.Add(templateData);

            // This dotted separator carries a caption and splits the member balances above from
            // the exchange details below. The empty-caption lines elsewhere are plain separators.
            templateData = BuildLine(AlignStyle.Center, LineStyle.Dotted, "兑换信息");
            RowTemplateDatas.Add(templateData);

            // Unlike the data rows, this line is fixed text passed with the enum key itself, so it
            // prints the same for every exchange.
            templateData = BuildGeneralText(AlignStyle.Left, LineStyle.SingleRow, FontStyle.Normal, TicketKeyType.StrRemark, "兑换方式：使用固定积分");
            RowTemplateDatas.Add(templateData);

            templateData = BuildSingleData(TicketKeyType.PointSpent.ToString(), AlignStyle.Left, LineStyle.SingleRow, FontStyle.Normal, "使用积分");
            RowTemplateDatas.Add(templateData);
            templateData = BuildSingleData(TicketKeyType.AmountSpent.ToString(), AlignStyle.Left, LineStyle.SingleRow, FontStyle.Normal, "兑换金额");
            RowTemplateDatas.Add(templateData);

            templateData = BuildLine(AlignStyle.Center, LineStyle.Dotted, "");
            RowTemplateDatas.Add(templateData);

            templateData = BuildSingleData(TicketKeyType.PrintDate.ToString(), AlignStyle.Left, LineStyle.SingleRow, FontStyle.Normal, "打印时间");
            RowTemplateDatas.Add(templateData);
        }
    }
}
