/*
 * Builds the print layout for a shift-handover reconciliation ticket as an ordered list of row
 * templates. The constructor sets the ticket type and title. BuildTemplateData then resets
 * RowTemplateDatas and appends rows section by section, reading lists and single values from the
 * inherited values collection by matching each entry's Key against a TicketKeyType name. Three
 * public flags switch whole sections on: product sales, the small-shop block and the blind-shift
 * payment block. Three private helpers turn tuples into multi-column rows, and the three-column
 * ones share a 45/20/35 width split held in the percent field.
 */
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Print;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MiveDor.Cashier.Print
{
    /// <summary>
    /// Besides the inherited state, the class holds only the three flags and the column split. The
    /// flags are read only inside BuildTemplateData, so they must be set before it runs to have any
    /// effect.
    /// </summary>
    public class ShiftTicket : TicketBase
    {
        /// <summary>
        /// 计算每行的列布局
        /// </summary>
        private Tuple<int, int, int> percent = Tuple.Create(45, 20, 35);

        /// <summary>
        /// 是否是盲盘交班
        /// </summary>
        public bool BlindPersonShift
        {
            get;
            set;
        }

        /// <summary>
        /// 是否打印微商店交班数据
        /// </summary>
        public bool PrintSmallOrderShift
        {
            get;
            set;
        }

        /// <summary>
        /// 是否打印商品销售数据
        /// </summary>
        public bool PrintProductOrderShift { get; set; }

        /// <summary>
        /// TicketType and Title are set on the base here. The title is a fixed label and is not
        /// taken from values.
        /// </summary>
        public ShiftTicket()
        {
            TicketType = PrintTicketEnum.ShiftTicket;
            Title = "交班对账";
        }


        /// <summary>
        /// 构造固定模板的数据
        /// </summary>
        override public void BuildTemplateData()
        {
            // A fresh list is created on every call, so calling BuildTemplateData again rebuilds
            // the rows instead of appending a second copy after the first.
            RowTemplateDatas = new List<RowTemplate>();
            RowTemplate rowTemplate = null;

            //创建表头
            rowTemplate = base.BuildTitleTemplate();
            // The base builders can return null, so rows are added only after a null check. A
            // failed builder then leaves its row out instead of putting null into the list.
            if (null != rowTemplate)
            {
                RowTemplateDatas.Add(rowTemplate);
            }

            //一行空白行
            rowTemplate = base.BuildEmpty1LineTemplate();
            if (null != rowTemplate)
            {
                RowTemplateDatas.Add(rowTemplate);
            }

            //一条分割线
            rowTemplate = base.BuildLine(AlignStyle.Center, LineStyle.Solid, "");
            if (null != rowTemplate)
            {
                RowTemplateDatas.Add(rowTemplate);
            }

            // BuildSingleData receives the key as a string together with its label. Interpolating
            // an enum and calling ToString() give the same name, such as "ShortName", so the rows
            // below that interpolate without ToString() pass keys of the same form.
            rowTemplate = base.BuildSingleData($"{TicketKeyType.ShortName.ToString()}", AlignStyle.Left, LineStyle.Normal, FontStyle.Normal, "门店");
            if (null != rowTemplate)
            {
                RowTemplateDatas.Add(rowTemplate);
            }

            rowTemplate = base.BuildSingleData($"{TicketKeyType.UserCode.ToString()}", AlignStyle.Left, LineStyle.Normal, FontStyle.Normal, "收银终端");
            if (null != rowTemplate)
            {
                RowTemplateDatas.Add(rowTemplate);
            }


            rowTemplate = base.BuildSingleData($"{TicketKeyType.UserName.ToString()}", AlignStyle.Left, LineStyle.Normal, FontStyle.Normal, "收银员");
            if (null != rowTemplate)
            {
                RowTemplateDatas.Add(rowTemplate);
            }

            rowTemplate = base.BuildSingleData($"{TicketKeyType.ShiftDate}", AlignStyle.Left, LineStyle.Normal, FontStyle.Normal, "交班日期");
            if (null != rowTemplate)
            {
                RowTemplateDatas.Add(rowTemplate);
            }

            rowTemplate = base.BuildSingleData($"{TicketKeyType.FirstShiftTime}", AlignStyle.Left, LineStyle.Normal, FontStyle.Normal, "首笔");
            if (null != rowTemplate)
            {
                RowTemplateDatas.Add(rowTemplate);
            }

            rowTemplate = base.BuildSingleData($"{TicketKeyType.LastShiftTime}", AlignStyle.Left, LineStyle.Normal, FontStyle.Normal, "末笔");
            RowTemplateDatas.Add(rowTemplate);

            rowTemplate = base.BuildLine(AlignStyle.Center, LineStyle.Solid, "");
            if (null != rowTemplate)
            {
                RowTemplateDatas.Add(rowTemplate);
            }

            //交易汇总
            rowTemplate = base.BuildGeneralText(AlignStyle.Left, LineStyle.Normal, FontStyle.Normal, TicketKeyType.Meno3, "交易汇总");
            if (null != rowTemplate)
            {
                RowTemplateDatas.Add(rowTemplate);
            }

            rowTemplate = base.BuildSingleData($"{TicketKeyType.OrderCount}", AlignStyle.Left, LineStyle.Normal, FontStyle.Normal, "交易笔数");
            if (null != rowTemplate)
            {
                RowTemplateDatas.Add(rowTemplate);
            }

            rowTemplate = base.BuildSingleData($"{TicketKeyType.SuccOrderCount}", AlignStyle.Left, LineStyle.Normal, FontStyle.Normal, "收款笔数");
            if (null != rowTemplate)
            {
                RowTemplateDatas.Add(rowTemplate);
            }

            rowTemplate = base.BuildSingleData($"{TicketKeyType.FailOrderCount}", AlignStyle.Left, LineStyle.Normal, FontStyle.Normal, "退款笔数");
            RowTemplateDatas.Add(rowTemplate);

            rowTemplate = base.BuildLine(AlignStyle.Center, LineStyle.Solid, "");
            if (null != rowTemplate)
            {
                RowTemplateDatas.Add(rowTemplate);
            }

            //交易明细
            rowTemplate = base.BuildGeneralText(AlignStyle.Left, LineStyle.Normal, FontStyle.Normal, TicketKeyType.Meno3, "交易明细");
            if (null != rowTemplate)
            {
                RowTemplateDatas.Add(rowTemplate);
            }

            // The column header and every data row below it go through the same 45/20/35 split, so
            // the method, count and amount columns line up vertically.
            rowTemplate = BuildPayModeHeader(Tuple.Create("收款方式", "笔数", "金额"));
            if (null != rowTemplate)
            {
                RowTemplateDatas.Add(rowTemplate);
            }

            // Lists are found by comparing the entry key to the enum name and are cast with as. A
            // value of any other type, for example a list of two-string tuples, becomes null, and
            // then no data rows are added.
            var list = values.FirstOrDefault(o => o.Key == TicketKeyType.OrderList.ToString()).Value as List<Tuple<string, string, string>>;
            if (null != list)
            {
                // Each tuple becomes one row, in list order. A null item still produces a row, but
                // one with no columns (see BuildPayModeList).
                foreach (var item in list)
                {
                    rowTemplate = BuildPayModeList(item);
                    if (null != rowTemplate)
                    {
                        RowTemplateDatas.Add(rowTemplate);
                    }
                }
            }
            // This closing line is added even when the list is null, so the section still prints
            // as heading, column header and line.
            rowTemplate = base.BuildLine(AlignStyle.Center, LineStyle.Solid, "");
            if (null != rowTemplate)
            {
                RowTemplateDatas.Add(rowTemplate);
            }


            //充值明细
            var quickOrder = values.FirstOrDefault(o => o.Key == TicketKeyType.QuickOrderList.ToString()).Value as List<Tuple<string, string, string>>;
            // The recharge section, header and all, is skipped when the list is missing or empty.
            if (quickOrder != null && quickOrder.Count > 0)
            {
                rowTemplate = base.BuildGeneralText(AlignStyle.Left, LineStyle.Normal, FontStyle.Normal, TicketKeyType.Meno3, "充值明细");
                if (null != rowTemplate)
                {
                    RowTemplateDatas.Add(rowTemplate);
                }
                rowTemplate = BuildPayModeHeader(Tuple.Create("充值交易", "笔数", "金额"));
                if (null != rowTemplate)
                {
                    RowTemplateDatas.Add(rowTemplate);
                }

                if (quickOrder != null)
                {
                    foreach (var item in quickOrder)
                    {
                        rowTemplate = BuildPayModeList(item);
                        if (null != rowTemplate)
                        {
                            RowTemplateDatas.Add(rowTemplate);
                        }
                    }
                }
                rowTemplate = base.BuildLine(AlignStyle.Center, LineStyle.Solid, "");
                if (null != rowTemplate)
                {
                    RowTemplateDatas.Add(rowTemplate);
                }
            }

            //商品对账
            if (PrintProductOrderShift)
            {
                // Product rows need both the flag and a non-empty list. With the flag off, the
                // ProductOrderList entry is not even looked up.
                var productOrder = values.FirstOrDefault(o => o.Key == TicketKeyType.ProductOrderList.ToString()).Value as List<Tuple<string, string, string>>;
                if (productOrder != null && productOrder.Count > 0)
                {
                    rowTemplate = base.BuildGeneralText(AlignStyle.Left, LineStyle.Normal, FontStyle.Normal, TicketKeyType.Meno3, "商品对账");
                    if (null != rowTemplate)
                    {
                        RowTemplateDatas.Add(rowTemplate);
                    }
                    rowTemplate = BuildPayModeHeader(Tuple.Create("商品名称", "销售数量", "金额"));
                    if (null != rowTemplate)
                    {
                        RowTemplateDatas.Add(rowTemplate);
                    }

                    if (productOrder != null)
                    {
                        foreach (var item in productOrder)
                        {
                            rowTemplate = BuildPayModeList(item);
                            if (null != rowTemplate)
                            {
                                RowTemplateDatas.Add(rowTemplate);
                            }
                        }
                    }
                    rowTemplate = base.BuildLine(AlignStyle.Center, LineStyle.Solid, "");
                    if (null != rowTemplate)
                    {
                        RowTemplateDatas.Add(rowTemplate);
                    }
                }
            }

            //现金收支明细
            rowTemplate = base.BuildGeneralText(AlignStyle.Left, LineStyle.Normal, FontStyle.Normal, TicketKeyType.Meno3, "现金收支明细");
            // The cash heading is added whether or not any cash entries exist, so an empty section
            // prints as a heading followed by a line.
            if (null != rowTemplate)
            {
                RowTemplateDatas.Add(rowTemplate);
            }
            // Cash entries are label/amount pairs, so they go through BuildMultiData with a 60/40
            // split instead of the shared three-column layout.
            var jours = values.FirstOrDefault(o => o.Key == TicketKeyType.CashJOList.ToString()).Value as List<Tuple<string, string>>;
            if (null != jours)
            {
                foreach (var item in jours)
                {
                    rowTemplate = BuildMultiData(item, Tuple.Create(60, 40));
                    if (null != rowTemplate)
                    {
                        RowTemplateDatas.Add(rowTemplate);
                    }
                }
            }
            rowTemplate = base.BuildLine(AlignStyle.Center, LineStyle.Solid, "");
            if (null != rowTemplate)
            {
                RowTemplateDatas.Add(rowTemplate);
            }

            //微商店交班
            if (PrintSmallOrderShift)
            {
                // With the flag on, the heading, count rows and column header are always printed.
                // Only the per-payment rows and their closing line depend on SmallOrderList
                // holding at least one item.
                rowTemplate = base.BuildGeneralText(AlignStyle.Left, LineStyle.Normal, FontStyle.Normal, TicketKeyType.Meno3, "微商店交班");
                if (null != rowTemplate)
                {
                    RowTemplateDatas.Add(rowTemplate);
                }

                // This sub-heading goes through the general text builder, so it prints as plain
                // text with no value beside it, unlike the three count rows after it.
                rowTemplate = base.BuildGeneralText(AlignStyle.Left, LineStyle.Normal, FontStyle.Normal, TicketKeyType.Meno3, "交易笔数");
                if (null != rowTemplate)
                {
                    RowTemplateDatas.Add(rowTemplate);
                }

                rowTemplate = base.BuildSingleData($"{TicketKeyType.SmallOrderTotalCount}", AlignStyle.Left, LineStyle.Normal, FontStyle.Normal, "总笔数");
                if (null != rowTemplate)
                {
                    RowTemplateDatas.Add(rowTemplate);
                }

                rowTemplate = base.BuildSingleData($"{TicketKeyType.SmallOrderSaleCount}", AlignStyle.Left, LineStyle.Normal, FontStyle.Normal, "销售笔数");
                if (null != rowTemplate)
                {
                    RowTemplateDatas.Add(rowTemplate);
                }

                rowTemplate = base.BuildSingleData($"{TicketKeyType.SmallOrderRefundCount}", AlignStyle.Left, LineStyle.Normal, FontStyle.Normal, "退货笔数");
                if (null != rowTemplate)
                {
                    RowTemplateDatas.Add(rowTemplate);
                }

                // Lines are placed both above and below the column header here, which differs from
                // the other sections, where data rows follow the header directly.
                rowTemplate = base.BuildLine(AlignStyle.Center, LineStyle.Solid, "");
                if (null != rowTemplate)
                {
                    RowTemplateDatas.Add(rowTemplate);
                }

                rowTemplate = BuildPayModeHeader(Tuple.Create("收款方式", "笔数", "金额"));
                if (null != rowTemplate)
                {
                    RowTemplateDatas.Add(rowTemplate);
                }

                rowTemplate = base.BuildLine(AlignStyle.Center, LineStyle.Solid, "");
                if (null != rowTemplate)
                {
                    RowTemplateDatas.Add(rowTemplate);
                }

                var smallList = values.FirstOrDefault(o => o.Key == TicketKeyType.SmallOrderList.ToString()).Value as List<Tuple<string, string, string>>;
                if (null != smallList && smallList.Count > 0)
                {

                    foreach (var item in smallList)
                    {
                        rowTemplate = BuildPayModeList(item);
                        if (null != rowTemplate)
                        {
                            RowTemplateDatas.Add(rowTemplate);
                        }
                    }

                    // This closing line sits inside the non-empty check. With no small-shop
                    // payment rows, the block ends at the line under the column header.
                    rowTemplate = base.BuildLine(AlignStyle.Center, LineStyle.Solid, "");
                    if (null != rowTemplate)
                    {
                        RowTemplateDatas.Add(rowTemplate);
                    }
                }
            }


            //缴款信息
            if (BlindPersonShift)
            {
                // The paid-in and difference amounts are stored as objects and turned to text with
                // ToString, so they print in whatever string form the stored type gives. Both rows
                // use a 40/60 label/value split.
                String money = values.FirstOrDefault(o => o.Key == TicketKeyType.Amount.ToString()).Value.ToString();
                rowTemplate = BuildMultiData(Tuple.Create("缴款金额：", money), Tuple.Create(40, 60));
                if (null != rowTemplate)
                {
                    RowTemplateDatas.Add(rowTemplate);
                }

                String diffMoney = values.FirstOrDefault(o => o.Key == TicketKeyType.DiffAmountBlind.ToString()).Value.ToString();
                rowTemplate = BuildMultiData(Tuple.Create("差异金额：", diffMoney), Tuple.Create(40, 60));
                if (null != rowTemplate)
                {
                    RowTemplateDatas.Add(rowTemplate);
                }

                rowTemplate = base.BuildLine(AlignStyle.Center, LineStyle.Solid, "");
                if (null != rowTemplate)
                {
                    RowTemplateDatas.Add(rowTemplate);
                }
            }

            //备注
            var meno1 = values.FirstOrDefault(o => o.Key == TicketKeyType.Memo1.ToString());
            // The memo row is added whenever a Memo1 entry is found. Its Value is interpolated
            // after the prefix, and a null Value interpolates as an empty string, leaving just the
            // prefix.
            if (null != meno1)
            {
                String memStr = $"交班备注：{meno1.Value}";
                rowTemplate = base.BuildGeneralText(AlignStyle.Left, LineStyle.Normal, FontStyle.Normal, TicketKeyType.Meno3, memStr);
                if (null != rowTemplate)
                {
                    RowTemplateDatas.Add(rowTemplate);
                }
            }

            //空1个空格
            rowTemplate = base.BuildEmpty1LineTemplate();
            // A trailing blank row closes the ticket after every optional section, whichever of
            // them were printed.
            if (null != rowTemplate)
            {
                RowTemplateDatas.Add(rowTemplate);
            }
        }

        /// <summary>
        /// Builds a three-column row from the column titles. The first two columns are left-aligned
        /// and the third right-aligned, with widths 45, 20 and 35 taken from the percent field,
        /// which sum to 100. A null tuple throws on Item1, the catch turns that into a null return,
        /// and the caller then leaves the header out.
        /// </summary>
        private RowTemplate BuildPayModeHeader(Tuple<string, string, string> tuple)
        {
            try
            {
                var columns = new List<ColumnTemplate>();
                ColumnTemplate columnTemplate = new ColumnTemplate
                {
                    AlignStyle = AlignStyle.Left,
                    Content = tuple.Item1,
                    Percent = percent.Item1,
                };
                columns.Add(columnTemplate);

                columnTemplate = new ColumnTemplate
                {
                    AlignStyle = AlignStyle.Left,
                    Content = tuple.Item2,
                    Percent = percent.Item2,
                };
                columns.Add(columnTemplate);

                columnTemplate = new ColumnTemplate
                {
                    AlignStyle = AlignStyle.Right,
                    Content = tuple.Item3,
                    Percent = percent.Item3,
                };
                columns.Add(columnTemplate);

                // Unlike the data rows, the header also sets row-level AlignStyle and FontStyle.
                // Rows from BuildPayModeList leave those at their defaults.
                return new RowTemplate
                {
                    ControlType = ControlType.MultiText,
                    AlignStyle = AlignStyle.Right,
                    FontStyle = FontStyle.Normal,
                    LineStyle = LineStyle.Normal,
                    Content = columns
                };
            }
            catch (Exception)
            {
                return null;
            }

        }


        /// <summary>
        /// Uses the same three alignments and widths as BuildPayModeHeader, so data rows line up
        /// under the titles. A null tuple does not return null: it yields a MultiText row with an
        /// empty column list, and the caller adds that row.
        /// </summary>
        private RowTemplate BuildPayModeList(Tuple<string, string, string> tuple)
        {
            try
            {

                var columns = new List<ColumnTemplate>();
                if (null != tuple)
                {
                    var columnTemplate = new ColumnTemplate
                    {
                        AlignStyle = AlignStyle.Left,
                        Content = tuple.Item1,
                        Percent = percent.Item1
                    };
                    columns.Add(columnTemplate);

                    columnTemplate = new ColumnTemplate
                    {
                        AlignStyle = AlignStyle.Left,
                        Content = tuple.Item2,
                        Percent = percent.Item2
                    };
                    columns.Add(columnTemplate);

                    columnTemplate = new ColumnTemplate
                    {
                        AlignStyle = AlignStyle.Right,
                        Content = tuple.Item3,
                        Percent = percent.Item3
                    };
                    columns.Add(columnTemplate);
                }


                return new RowTemplate
                {
                    ControlType = ControlType.MultiText,
                    LineStyle = LineStyle.Normal,
                    Content = columns
                };
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds a two-column DoubleText row with a left-aligned label and a right-aligned value.
        /// The percent parameter hides the field of the same name, so the widths here come from the
        /// caller: (60, 40) for cash entries and (40, 60) for the blind-shift amounts.
        /// </summary>
        private RowTemplate BuildMultiData(Tuple<string, string> tuple, Tuple<int, int> percent)
        {
            try
            {
                var columns = new List<ColumnTemplate>();
                if (null != tuple)
                {
                    // The label column stores its text both as Content and as Prefix. A null label
                    // becomes an empty string in both.
                    var columnTemplate = new ColumnTemplate
                    {
                        AlignStyle = AlignStyle.Left,
                        LineStyle = LineStyle.Normal,
                        FontStyle = FontStyle.Normal,
                        Content = (tuple.Item1 ?? ""),
                        Prefix = (tuple.Item1 ?? ""),
                        Percent = percent.Item1
                    };
                    columns.Add(columnTemplate);

                    // The value column stores its text as Content, with null becoming an empty
                    // string, and also as Suffix, where a null Item2 stays null. Its Prefix is set
                    // empty.
                    columnTemplate = new ColumnTemplate
                    {
                        AlignStyle = AlignStyle.Right,
                        LineStyle = LineStyle.Normal,
                        FontStyle = FontStyle.Normal,
                        Content = (tuple.Item2 ?? ""),
                        Percent = percent.Item2,
                        Prefix = "",
                        Suffix = tuple.Item2
                    };
                    columns.Add(columnTemplate);
                }


                // For a null tuple the column list is empty, so columns[0] throws
                // ArgumentOutOfRangeException. That is caught below and the method returns null,
                // which the callers check before adding a row.
                return new RowTemplate
                {
                    ControlType = ControlType.DoubleText,
                    AlignStyle = AlignStyle.Right,
                    FontStyle = FontStyle.Normal,
                    LineStyle = LineStyle.Normal,
                    Content = Tuple.Create(columns[0], columns[1])
                };
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
