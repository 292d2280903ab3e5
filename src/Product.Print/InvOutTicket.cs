/*
 * Lays out a printable stock-out slip as an ordered list of row templates for the shared ticket
 * base. BuildTemplateData clears RowTemplateDatas and appends, in order, the title, the store
 * name, the bill header fields, an optional source-order row, a goods table of name, quantity and
 * purchase subtotal, three totals and the print time. Values are looked up in the inherited values
 * collection by the names of TicketKeyType members. The private helpers share the percent column
 * split and the same formatting rules, and rows whose builder returns null are skipped.
 */
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Print;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Product.Print
{
    public class InvOutTicket : TicketBase
    {
        public string StoreName { get; set; }

        /// <summary>
        /// Only its emptiness matters here: when it is null or empty the reason row is omitted, and
        /// when it is set the printed value is taken from the ReasonStr entry in values.
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// Optional label prefix for an extra order-number row. When it is set to "X", the row is
        /// labelled "X单号" and takes its value from the RawOrderId entry; when it is null or empty,
        /// that row is not printed.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The constructor fixes the ticket type and title so that the base class knows which kind
        /// of ticket it is printing; name may be omitted, which leaves the source-order row out.
        /// </summary>
        public InvOutTicket(string name = null)
        {
            TicketType = PrintTicketEnum.InvOut;
            Title = "出库单";
            Name = name;
        }

        /// <summary>
        /// Goods column widths in percent: name 45, quantity 20, purchase subtotal 35, summing to
        /// 100. The header and the body rows both read this tuple, so changing it moves both
        /// together.
        /// </summary>
        private Tuple<int, int, int> percent = Tuple.Create(45, 20, 35);

        public override void BuildTemplateData()
        {
            // A new list is created on every call so that a rebuild replaces earlier rows;
            // AppendLeftRightRow adds to this same list and therefore needs it to exist first.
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
            rowTemplate = BuildSingleData(TicketKeyType.BillNum.ToString(), AlignStyle.Left, LineStyle.Left, FontStyle.Normal, "出库单号");
            if (rowTemplate != null)
                RowTemplateDatas.Add(rowTemplate);
            rowTemplate = BuildSingleData(TicketKeyType.OperTime.ToString(), AlignStyle.Left, LineStyle.Left, FontStyle.Normal, "出库时间");
            if (rowTemplate != null)
                RowTemplateDatas.Add(rowTemplate);
            rowTemplate = BuildSingleData(TicketKeyType.RawType.ToString(), AlignStyle.Left, LineStyle.Left, FontStyle.Normal, "出库类型");
            if (rowTemplate != null)
                RowTemplateDatas.Add(rowTemplate);
            if (!string.IsNullOrEmpty(Remark))
            {
                rowTemplate = BuildSingleData(TicketKeyType.ReasonStr.ToString(), AlignStyle.Left, LineStyle.Left, FontStyle.Normal, "原因");
                if (rowTemplate != null)
                    RowTemplateDatas.Add(rowTemplate);
            }
            // This row sits between the reason row and the operator row, and it appears only when
            // a Name was given to the constructor or set later.
            if (!string.IsNullOrEmpty(Name))
            {
                rowTemplate = BuildSingleData(TicketKeyType.RawOrderId.ToString(), AlignStyle.Left, LineStyle.Left, FontStyle.Normal, Name + "单号");
                if (rowTemplate != null)
                    RowTemplateDatas.Add(rowTemplate);
            }
            rowTemplate = BuildSingleData(TicketKeyType.Operator.ToString(), AlignStyle.Left, LineStyle.Left, FontStyle.Normal, "操作人");
            if (rowTemplate != null)
                RowTemplateDatas.Add(rowTemplate);
            rowTemplate = BuildLine(AlignStyle.Center, LineStyle.Plecenter, "");
            if (rowTemplate != null)
                RowTemplateDatas.Add(rowTemplate);
            rowTemplate = BuildPayModeHeader(Tuple.Create<string, string, string>("商品名称", "数量", "进货价小计"));
            if (rowTemplate != null)
                RowTemplateDatas.Add(rowTemplate);
            // The goods rows are read from the GoodInfo entry only when its value is exactly a
            // List of three-string tuples; any other value type, or no entry at all, leaves just
            // the header under the separator line.
            var template = values.FirstOrDefault(o => o.Key == TicketKeyType.GoodInfo.ToString());
            var list = template != null ? template.Value as List<Tuple<string, string, string>> : null;
            if (list != null)
                foreach (var item in list)
                {
                    // Tuple items map in order to name, quantity and purchase subtotal, the same
                    // order as the header.
                    rowTemplate = BuildPayModeList(item);
                    if (rowTemplate != null)
                        RowTemplateDatas.Add(rowTemplate);
                }

            rowTemplate = BuildLine(AlignStyle.Center, LineStyle.Plecenter, "");
            if (rowTemplate != null)
                RowTemplateDatas.Add(rowTemplate);
            // The three totals print as 50/50 label-and-value rows; a decimal 120m prints
            // "120.00", while a non-decimal such as an int 3 prints "3" through its own ToString.
            AppendLeftRightRow(TicketKeyType.DetailCount, "出库种类");
            AppendLeftRightRow(TicketKeyType.TotalProNum, "出库数量");
            AppendLeftRightRow(TicketKeyType.TotalAmount, "合计");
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
            // Dereferencing a null tuple throws inside this try, so the method returns null and
            // the caller adds no header row.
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
                // A null item still yields a row with no columns, which keeps one row per list
                // entry.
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

            // Formats the value, then pairs the title plus a colon with it in two equal halves.
            // The row is appended directly to RowTemplateDatas, so this is only valid after
            // BuildTemplateData has created the list.
            string strValue = GetFormattedValue(itemKey, valueProvider);
            var rowTemplate = BuildRowLeftRight(new ColumnTemplate { Percent = 50, Content = title + ":" }, new ColumnTemplate { Percent = 50, Content = strValue });
            RowTemplateDatas.Add(rowTemplate);
        }

        /// <summary>
        /// A non-null valueProvider decides the text on its own. Otherwise the first values entry
        /// whose Key equals the enum name is used: a decimal is fixed at two places (7m gives
        /// "7.00"), any other type uses its ToString, and a key that is not found yields an empty
        /// string.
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
