/*
 * Builds the row templates for a stock-waste receipt in the same shape as the stock-in ticket:
 * title, store name, keyed header fields, a three-column item table, left-right totals and the
 * print time. It reuses the INVIN_* keys with waste labels, so values must be filled under the
 * same keys as for stock-in. BuildTemplateData is the single entry point. StoreName and
 * WasteReason should be set before it runs, since WasteReason decides whether the remark row
 * appears.
 */
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Print;
using System;
using System.Collections.Generic;
using System.Linq;
 
namespace Product.Print
{

    /// <summary>
    /// 库存废弃单打印实现
    /// </summary>
    public class InvWasteTicket : TicketBase
    {
        /// <summary>
        /// 门店名称
        /// </summary>
        public string StoreName { get; set; }

        /// <summary>
        /// 废弃原因
        /// </summary>
        public string WasteReason { get; set; }

        /// <summary>
        /// Name, quantity and subtotal column widths, 45 + 20 + 35 = 100, shared by the caption row
        /// and every item row.
        /// </summary>
        private Tuple<int, int, int> percent = Tuple.Create(45, 20, 35);
        /// <summary>
        /// Sets the type and title. There is no name argument, so this ticket never prints an
        /// other-bill-number row.
        /// </summary>
        public InvWasteTicket()
        {
            this.TicketType = PrintTicketEnum.库存废弃;
            this.Title = "废弃损耗单";
        }

        /// <summary>
        /// Replaces RowTemplateDatas on each call and appends rows in the order below, dropping any
        /// builder result that is null.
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
            // The INVIN_* keys carry waste data here: INVIN_NO is labelled as the waste number and
            // INVIN_DATETIME as the waste time.
            row = BuildSingleData(TicketKeyType.INVIN_NO.ToString(), AlignStyle.LEFT, LineStyle.NONE, FontStyle.Default, "废弃单号");
            if (row != null)
            {
                RowTemplateDatas.Add(row);
            }
            row = BuildSingleData(TicketKeyType.INVIN_DATETIME.ToString(), AlignStyle.LEFT, LineStyle.NONE, FontStyle.Default, "废弃时间");
            if (row != null)
            {
                RowTemplateDatas.Add(row);
            }

            // INVIN_INVINTYPE is printed under the waste-reason label, while the free-text reason
            // below uses INVIN_REMARK.
            row = BuildSingleData(TicketKeyType.INVIN_INVINTYPE.ToString(), AlignStyle.LEFT, LineStyle.NONE, FontStyle.Default, "废弃原因");
            if (row != null)
            {
                RowTemplateDatas.Add(row);
            }
            // WasteReason only switches the INVIN_REMARK row on when non-empty; its text is never
            // passed to the builder.
            if (!string.IsNullOrEmpty(WasteReason))
            {
                row = BuildSingleData(TicketKeyType.INVIN_REMARK.ToString(), AlignStyle.LEFT, LineStyle.NONE, FontStyle.Default, "原因");
                if (row != null)
                {
                    RowTemplateDatas.Add(row);
                }
            }
            // No supplier row comes before this, so the operator follows straight after the reason
            // fields.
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
            // Item rows come from the ITEMTEMPLATE entry only when it is a List of three-string
            // tuples. Otherwise the as cast gives null and the table has a caption but no rows.
            var itemTemplate =
                    values.FirstOrDefault(o => o.Key == TicketKeyType.ITEMTEMPLATE.ToString())?.Value
                    as List<Tuple<string, string, string>>;
            if (itemTemplate != null)
            {
                foreach (var item in itemTemplate)
                {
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

            // Totals for kinds, quantity and amount, added directly by AppendLeftRightRow, with
            // decimal values formatted to two places.
            AppendLeftRightRow(TicketKeyType.INVIN_INVINCOUNT, "废弃种类");
            AppendLeftRightRow(TicketKeyType.INVIN_INVINQTY, "废弃数量");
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
        /// Caption row with left, left and right alignment at the percent widths. A null tuple
        /// throws inside the try and becomes a null return, which the caller skips.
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
        /// Item row in the caption's layout. A null tuple still returns a TABLE row with no
        /// columns; only an exception leads to null.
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
        /// Two half-width columns, the title plus a colon on the left and the value on the right,
        /// appended with no null check.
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
        /// A valueProvider, when given, decides the value, but no call here passes one. Otherwise
        /// the matching values entry is formatted: 3m becomes "3.00", while an int 3 stays "3". A
        /// missing key yields an empty string.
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
