/*
 * Lays out a printable inventory-check slip as an ordered list of row templates. BuildTemplateData
 * clears RowTemplateDatas and appends rows from top to bottom: the title, the store name, the bill
 * header fields, a three-column goods table, the totals and the print time. Field values are
 * looked up in the inherited values collection by the names of TicketKeyType members. The goods
 * header and goods rows both read the shared percent split, so their columns line up. Any builder
 * that returns null is skipped, so one failed row drops out without stopping the rest of the
 * layout.
 */
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Print;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Product.Print
{
    public class InvCheckTicket : TicketBase
    {
        public string StoreName { get; set; }

        /// <summary>
        /// This property is only tested for emptiness; when it is null or empty the reason row is
        /// left out, and when it is set the printed text still comes from the ReasonStr entry in
        /// values, not from this property.
        /// </summary>
        public string Reason { get; set; }

        public InvCheckTicket()
        {
            TicketType = PrintTicketEnum.InvCheck;
            Title = "盘点单";
        }

        /// <summary>
        /// Column widths in percent for the goods table: name 45, profit/loss quantity 20,
        /// profit/loss amount 35, which sum to 100. The header and the body rows both read this
        /// tuple, so a change here moves both together.
        /// </summary>
        private Tuple<int, int, int> percent = Tuple.Create(45, 20, 35);

        public override void BuildTemplateData()
        {
            // A fresh list is created first so that calling this method again rebuilds the ticket
            // instead of appending a second copy; AppendLeftRightRow relies on this list already
            // existing.
            RowTemplateDatas = new List<RowTemplate>();
            RowTemplate rowTemplate = null;
            rowTemplate = BuildTitleTemplate();
            if (rowTemplate != null)
                RowTemplateDatas.Add(rowTemplate);
            rowTemplate = BuildEmpty1LineTemplate();
            if (rowTemplate != null)
                RowTemplateDatas.Add(rowTemplate);
            rowTemplate = BuildSingleCenter(StoreName);
            if (rowTemplate != null)
                RowTemplateDatas.Add(rowTemplate);
            rowTemplate = BuildEmpty1LineTemplate();
            if (rowTemplate != null)
                RowTemplateDatas.Add(rowTemplate);
            rowTemplate = BuildLine(AlignStyle.Center, LineStyle.Plecenter, "");
            if (rowTemplate != null)
                RowTemplateDatas.Add(rowTemplate);
            // Each header field names its key by the enum member's string form, so the key strings
            // stored in values must match those names exactly.
            rowTemplate = BuildSingleData(TicketKeyType.BillNum.ToString(), AlignStyle.Left, LineStyle.Left, FontStyle.Normal, "盘点单号");
            if (rowTemplate != null)
                RowTemplateDatas.Add(rowTemplate);
            rowTemplate = BuildSingleData(TicketKeyType.OperTime.ToString(), AlignStyle.Left, LineStyle.Left, FontStyle.Normal, "盘点时间");
            if (rowTemplate != null)
                RowTemplateDatas.Add(rowTemplate);
            rowTemplate = BuildSingleData(TicketKeyType.RawType.ToString(), AlignStyle.Left, LineStyle.Left, FontStyle.Normal, "盘点类型");
            if (rowTemplate != null)
                RowTemplateDatas.Add(rowTemplate);
            if (!string.IsNullOrEmpty(Reason))
            {
                rowTemplate = BuildSingleData(TicketKeyType.ReasonStr.ToString(), AlignStyle.Left, LineStyle.Left, FontStyle.Normal, "原因");
                if (rowTemplate != null)
                    RowTemplateDatas.Add(rowTemplate);
            }
            rowTemplate = BuildSingleData(TicketKeyType.Operator.ToString(), AlignStyle.Left, LineStyle.Left, FontStyle.Normal, "操作人");
            if (rowTemplate != null)
                RowTemplateDatas.Add(rowTemplate);
            rowTemplate = BuildLine(AlignStyle.Center, LineStyle.Plecenter, "");
            if (rowTemplate != null)
                RowTemplateDatas.Add(rowTemplate);
            rowTemplate = BuildPayModeHeader(Tuple.Create<string, string, string>("商品名称", "盈亏数", "盈亏额"));
            if (rowTemplate != null)
                RowTemplateDatas.Add(rowTemplate);
            // The goods table is used only when the GoodInfo entry's value is exactly a List of
            // three-string tuples; a missing entry or any other type makes the as-cast yield null,
            // and the ticket then prints the header with no goods rows.
            var template = values.FirstOrDefault(o => o.Key == TicketKeyType.GoodInfo.ToString());
            var list = template != null ? template.Value as List<Tuple<string, string, string>> : null;
            if (list != null)
                foreach (var item in list)
                {
                    // Each tuple fills the name, profit/loss quantity and profit/loss amount
                    // columns in that order, matching the header built just above.
                    rowTemplate = BuildPayModeList(item);
                    if (rowTemplate != null)
                        RowTemplateDatas.Add(rowTemplate);
                }

            rowTemplate = BuildLine(AlignStyle.Center, LineStyle.Plecenter, "");
            if (rowTemplate != null)
                RowTemplateDatas.Add(rowTemplate);
            // Totals print as 50/50 label-and-value rows; a decimal total such as -3m becomes
            // "-3.00" through GetFormattedValue.
            AppendLeftRightRow(TicketKeyType.TotalProNum, "总盈亏数");
            AppendLeftRightRow(TicketKeyType.TotalAmount, "总盈亏额");
            if (rowTemplate != null)
                RowTemplateDatas.Add(rowTemplate);
            rowTemplate = BuildSingleData(TicketKeyType.PrintTime.ToString(), AlignStyle.Left, LineStyle.Left, FontStyle.Normal, "打印时间");
            if (rowTemplate != null)
                RowTemplateDatas.Add(rowTemplate);
            rowTemplate = BuildEmpty1LineTemplate();
            if (rowTemplate != null)
                RowTemplateDatas.Add(rowTemplate);
        }

        /// <summary>
        /// 创建支付方式左右底的数据
        /// </summary>
        /// <param name="tuple"></param>
        /// <returns></returns>
        private RowTemplate BuildPayModeHeader(Tuple<string, string, string> tuple)
        {
            // A null tuple throws on Item1 inside this try, so the method returns null and the
            // caller leaves the header row out.
            try
            {
                var values = new List<ColumnTemplate>();
                ColumnTemplate left = new ColumnTemplate { AlignStyle = AlignStyle.Left, Content = tuple.Item1, Percent = percent.Item1 };
                values.Add(left);
                left = new ColumnTemplate { AlignStyle = AlignStyle.Left, Content = tuple.Item2, Percent = percent.Item2 };
                values.Add(left);
                left = new ColumnTemplate { AlignStyle = AlignStyle.Right, Content = tuple.Item3, Percent = percent.Item3 };
                values.Add(left);
                return new RowTemplate
                {
                    ControlType = ControlType.LeftRightColumn,
                    AlignStyle = AlignStyle.Right,
                    FontStyle = FontStyle.Normal,
                    LineStyle = LineStyle.Left,
                    Content = values
                };
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 创建支付方式左右底的数据
        /// </summary>
        /// <param name="tuple"></param>
        /// <returns></returns>
        private RowTemplate BuildPayModeList(Tuple<string, string, string> tuple)
        {
            try
            {
                var values = new List<ColumnTemplate>();
                // A null item still produces a row, only with an empty column list, so the number
                // of rows matches the length of the goods list.
                if (tuple != null)
                {
                    ColumnTemplate left = new ColumnTemplate { AlignStyle = AlignStyle.Left, Content = tuple.Item1, Percent = percent.Item1 };
                    values.Add(left);
                    left = new ColumnTemplate { AlignStyle = AlignStyle.Left, Content = tuple.Item2, Percent = percent.Item2 };
                    values.Add(left);
                    left = new ColumnTemplate { AlignStyle = AlignStyle.Right, Content = tuple.Item3, Percent = percent.Item3 };
                    values.Add(left);
                }
                return new RowTemplate
                {
                    ControlType = ControlType.LeftRightColumn,
                    LineStyle = LineStyle.Left,
                    Content = values
                };
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 构建左右打印
        /// </summary>
        /// <param name="itemKey"></param>
        /// <param name="title"></param>
        /// <param name="valueProvider"></param>
        private void AppendLeftRightRow(TicketKeyType itemKey, string title, Func<string> valueProvider = null)
        {

            // Builds the value text first, then a row with the title plus a colon on the left and
            // the value on the right. The result is added straight to RowTemplateDatas, so this
            // must run after BuildTemplateData has created that list.
            string strValue = GetFormattedValue(itemKey, valueProvider);
            var rowTemplate = BuildRowLeftRight(new ColumnTemplate { Percent = 50, Content = title + ":" }, new ColumnTemplate { Percent = 50, Content = strValue });
            RowTemplateDatas.Add(rowTemplate);
        }

        /// <summary>
        /// Resolves the text for one key. A supplied valueProvider wins and values is not read at
        /// all. Otherwise the first entry whose Key equals the enum name is used: a decimal prints
        /// with exactly two decimals (12.5m gives "12.50"), any other value uses its own ToString,
        /// and a missing key gives an empty string.
        /// </summary>
        private string GetFormattedValue(TicketKeyType itemKey, Func<string> valueProvider)
        {
            if (valueProvider != null)
                return valueProvider();
            var obj = values.Find(o => o.Key == itemKey.ToString());
            if (obj != null)
            {
                if (obj.Value is decimal)
                {
                    var decimalValue = (decimal)obj.Value;
                    return decimalValue.ToString("0.00");
                }
                else
                {
                    return obj.Value.ToString();
                }
            }
            return string.Empty;
        }
    }
}
