/*
 * Builds the ordered list of row templates for a stock-in receipt. The rows are a title and store
 * name, header fields named by TicketKeyType keys, a three-column item table, left-right summary
 * rows and the print time. BuildTemplateData drives the whole build: it calls base-class row
 * builders and the private table and summary helpers, and appends each row to RowTemplateDatas.
 * StoreName, Remark and Name must be set before BuildTemplateData runs. Remark and Name decide
 * whether two optional header rows appear, and Name also forms one label.
 */
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Print;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Product.Print
{

    /// <summary>
    /// 库存入库小票
    /// </summary>
    public class InvInTicket : TicketBase
    {
        /// <summary>
        /// 门店名称
        /// </summary>
        public string StoreName { get; set; }

        /// <summary>
        /// Only tested for emptiness. A non-empty value adds the INVIN_REMARK row, but the text
        /// itself is never passed to a row builder.
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// When non-empty, this turns on the INVIN_OTHER_BILLNO row and becomes its label prefix;
        /// for example "X" gives the label "X单号". The constructor leaves it null by default.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Column widths for the item table's name, quantity and subtotal columns, 45 + 20 + 35 =
        /// 100. The caption row and every item row use them, so the columns line up.
        /// </summary>
        private Tuple<int, int, int> percent = Tuple.Create(45, 20, 35);

        public InvInTicket(string name = null)
        {
            this.TicketType = PrintTicketEnum.库存入库;
            this.Title = "入库单";
            Name = name;
        }

        /// <summary>
        /// Replaces RowTemplateDatas with a new list on each call, so repeated calls do not
        /// accumulate rows. Rows are appended in exactly the sequence below, and a builder that
        /// returns null just leaves its row out.
        /// </summary>
        public override void BuildTemplateData()
        {
            RowTemplateDatas = new List<RowTemplate>();

            RowTemplate row = null;

            row = BuildTitleTemplate();
            if (row != null)
            {
                RowTemplateDatas.Add(row);
            }
            row = BuildEmpty1LineTemplate();
            if (row != null)
            {
                RowTemplateDatas.Add(row);
            }
            row = BuildSingleCenter(StoreName, FontStyle.Default);
            if (row != null)
            {
                RowTemplateDatas.Add(row);
            }
            row = BuildEmpty1LineTemplate();
            if (row != null)
            {
                RowTemplateDatas.Add(row);
            }
            row = BuildLine(AlignStyle.LEFT, LineStyle.SOLID, "");
            if (row != null)
            {
                RowTemplateDatas.Add(row);
            }
            // Each header field is named by the enum member's name as a string and paired with a
            // display label.
            row = BuildSingleData(TicketKeyType.INVIN_NO.ToString(), AlignStyle.LEFT, LineStyle.NONE, FontStyle.Default, "入库单号");
            if (row != null)
            {
                RowTemplateDatas.Add(row);
            }
            row = BuildSingleData(TicketKeyType.INVIN_DATETIME.ToString(), AlignStyle.LEFT, LineStyle.NONE, FontStyle.Default, "入库时间");
            if (row != null)
            {
                RowTemplateDatas.Add(row);
            }

            row = BuildSingleData(TicketKeyType.INVIN_INVINTYPE.ToString(), AlignStyle.LEFT, LineStyle.NONE, FontStyle.Default, "入库类型");
            if (row != null)
            {
                RowTemplateDatas.Add(row);
            }
            // The remark row depends on the Remark property, not on whether values holds an
            // INVIN_REMARK entry.
            if (!string.IsNullOrEmpty(Remark))
            {
                row = BuildSingleData(TicketKeyType.INVIN_REMARK.ToString(), AlignStyle.LEFT, LineStyle.NONE, FontStyle.Default, "原因");
                if (row != null)
                {
                    RowTemplateDatas.Add(row);
                }
            }
            row = BuildSingleData(TicketKeyType.INVIN_SUPPLIER.ToString(), AlignStyle.LEFT, LineStyle.NONE, FontStyle.Default, "供应商");
            if (row != null)
            {
                RowTemplateDatas.Add(row);
            }

            // Without a Name there is no label prefix, so the other-bill-number row is left out
            // entirely.
            if (!string.IsNullOrEmpty(Name))
            {
                row = BuildSingleData(TicketKeyType.INVIN_OTHER_BILLNO.ToString(), AlignStyle.LEFT, LineStyle.NONE, FontStyle.Default, $"{Name}单号");
                if (row != null)
                {
                    RowTemplateDatas.Add(row);
                }
            }
            row = BuildSingleData(TicketKeyType.CASHIER.ToString(), AlignStyle.LEFT, LineStyle.NONE, FontStyle.Default, "操作人");
            if (row != null)
            {
                RowTemplateDatas.Add(row);
            }
            row = BuildLine(AlignStyle.LEFT, LineStyle.SOLID, "");
            if (row != null)
            {
                RowTemplateDatas.Add(row);
            }

            row = BuildPayModeHeader(Tuple.Create("商品名称", "数量", "进货价小计"));
            if (row != null)
            {
                RowTemplateDatas.Add(row);
            }
            // Items come from the values entry keyed ITEMTEMPLATE. The as cast yields null if that
            // entry is missing or is not a List of three-string tuples, and then only the caption
            // is printed.
            var itemTemplate =
                   values.FirstOrDefault(o => o.Key == TicketKeyType.ITEMTEMPLATE.ToString())?.Value
                   as List<Tuple<string, string, string>>;
            if (itemTemplate != null)
            {
                foreach (var item in itemTemplate)
                {
                    // Each tuple fills the name, quantity and purchase-price subtotal columns in
                    // that order.
                    row = BuildPayModeList(item);
                    if (row != null)
                    {
                        RowTemplateDatas.Add(row);
                    }
                }
            }
            row = BuildLine(AlignStyle.LEFT, LineStyle.SOLID, "");
            if (row != null)
            {
                RowTemplateDatas.Add(row);
            }

            // AppendLeftRightRow adds these summary rows to RowTemplateDatas itself. No value
            // provider is passed, so each value comes from values, with decimals shown to two
            // places.
            AppendLeftRightRow(TicketKeyType.INVIN_INVINCOUNT, "入库种类");
            AppendLeftRightRow(TicketKeyType.INVIN_INVINQTY, "入库数量");
            AppendLeftRightRow(TicketKeyType.TOTAL, "合计");
            if (row != null)
            {
                RowTemplateDatas.Add(row);
            }

            row = BuildSingleData(TicketKeyType.PRINTDATETIME.ToString(), AlignStyle.LEFT, LineStyle.NONE, FontStyle.Default, "打印时间");

            if (row != null)
            {
                RowTemplateDatas.Add(row);
            }

            row = BuildEmpty1LineTemplate();
            if (row != null)
            {
                RowTemplateDatas.Add(row);
            }
        }

        /// <summary>
        /// Builds the table caption: three columns at the percent widths, the first two
        /// left-aligned and the last right-aligned. A null tuple throws when Item1 is read, the
        /// catch returns null, and BuildTemplateData then skips the caption.
        /// </summary>
        private RowTemplate BuildPayModeHeader(Tuple<string, string, string> tuple)
        {
            try
            {
                List<ColumnTemplate> list = new List<ColumnTemplate>();
                var column = new ColumnTemplate
                {
                    AlignStyle = AlignStyle.LEFT,
                    Content = tuple.Item1,
                    Percent = percent.Item1
                };
                list.Add(column);
                column = new ColumnTemplate
                {
                    AlignStyle = AlignStyle.LEFT,
                    Content = tuple.Item2,
                    Percent = percent.Item2
                };
                list.Add(column);
                column = new ColumnTemplate
                {
                    AlignStyle = AlignStyle.RIGTH,
                    Content = tuple.Item3,
                    Percent = percent.Item3
                };
                list.Add(column);
                return new RowTemplate
                {
                    ControlType = ControlType.TABLE,
                    AlignStyle = AlignStyle.RIGTH,
                    FontStyle = FontStyle.Default,
                    LineStyle = LineStyle.NONE,
                    Content = list
                };

            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds one item row in the caption's column layout. A null tuple is guarded and gives a
        /// TABLE row with an empty column list rather than null. Row-level alignment and font are
        /// not set here.
        /// </summary>
        private RowTemplate BuildPayModeList(Tuple<string, string, string> tuple)
        {
            try
            {
                List<ColumnTemplate> list = new List<ColumnTemplate>();
                if (tuple != null)
                {
                    var column = new ColumnTemplate
                    {
                        AlignStyle = AlignStyle.LEFT,
                        Content = tuple.Item1,
                        Percent = percent.Item1
                    };
                    list.Add(column);

                    column = new ColumnTemplate
                    {
                        AlignStyle = AlignStyle.LEFT,
                        Content = tuple.Item2,
                        Percent = percent.Item2
                    };
                    list.Add(column);

                    column = new ColumnTemplate
                    {
                        AlignStyle = AlignStyle.RIGTH,
                        Content = tuple.Item3,
                        Percent = percent.Item3
                    };
                    list.Add(column);
                }
                return new RowTemplate
                {
                    ControlType = ControlType.TABLE,
                    LineStyle = LineStyle.NONE,
                    Content = list
                };
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Makes two half-width columns: the title with a colon on the left and the formatted value
        /// on the right. For example, "合计" with 12.5m gives "合计:" and "12.50". The row is appended
        /// with no null check.
        /// </summary>
        private void AppendLeftRightRow(TicketKeyType itemKey, string title, Func<string> valueProvider = null)
        {
            // 获取值
            string value = GetFormattedValue(itemKey, valueProvider);

            // 构建并添加行
            var row = BuildRowLeftRight(
                new ColumnTemplate { Percent = 50, Content = $"{title}:" },
                new ColumnTemplate { Percent = 50, Content = value });
            RowTemplateDatas.Add(row);
        }

        /// <summary>
        /// A supplied valueProvider wins outright. Otherwise the first values entry whose Key
        /// equals the enum name is used: a decimal is formatted with "0.00" and anything else with
        /// ToString. If no entry matches, the result is an empty string and the right column stays
        /// blank.
        /// </summary>
        private string GetFormattedValue(TicketKeyType itemKey, Func<string> valueProvider)
        {
            // 优先使用自定义值提供器
            if (valueProvider != null)
                return valueProvider();

            // 从values集合获取值
            var item = values.Find(o => o.Key == itemKey.ToString());
            if (item != null)
            {
                return item.Value is decimal decimalValue
                    ? decimalValue.ToString("0.00")
                    : item.Value.ToString();
            }

            return "";
        }
    }
}
