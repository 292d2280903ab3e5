/*
 * Lays out the stock-count sheet: the constructor fixes type and title, and BuildTemplateData
 * rebuilds RowTemplateDatas from base.values in print order. Header fields (order number, auditor,
 * store, POS number, count time) come first, then a two-column title row, the detail block and an
 * optional total. BuildCheckDetail packs every counted line into a single QuickCheck row whose
 * Content is a list of column triples. Every builder result is null-checked before it is added, so
 * a builder that returns null simply drops its row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Print;
using MiveDor.Cashier.Infrastructure.Extensions;

namespace MiveDor.Cashier.Print
{
    /// <summary>
    /// 商品盘点单
    /// </summary>
    public class QuickCheckTicket : TicketBase
    {
        public QuickCheckTicket() : base()
        {
            TicketType = PrintTicketEnum.QuickCheck;
            Title = "商品盘点单";
        }

        public override void BuildTemplateData()
        {
            // A fresh list on every call, so repeated builds start empty; rows print in the order
            // they are added.
            RowTemplateDatas = new List<RowTemplate>();
            RowTemplate template = null;

            //表头
            template = BuildTitleTemplate();
            if (template != null)
            {
                RowTemplateDatas.Add(template);
            }

            //空行1
            template = BuildEmpty1LineTemplate();
            if (template != null)
            {
                RowTemplateDatas.Add(template);
            }
            
            //分割线
            template = BuildLine();
            if (template != null)
            {
                RowTemplateDatas.Add(template);
            }

            //单号
            template = BuildSingleData(TicketKeyType.HeaderNo.ToString(), title: "单号");
            if (template != null)
            {
                RowTemplateDatas.Add(template);
            }

            //审核人
            template = BuildSingleData(TicketKeyType.AuditName.ToString(), title: "审核人");
            if (template != null)
            {
                RowTemplateDatas.Add(template);
            }

            //门店
            template = BuildSingleData(TicketKeyType.PrintouletName.ToString(), title: "门店");
            if (template != null)
            {
                RowTemplateDatas.Add(template);
            }
            
            //POS号
            template = BuildSingleData(TicketKeyType.OptDeviceKey.ToString(), title: "POS机号");
            if (template != null)
            {
                RowTemplateDatas.Add(template);
            }

            //盘点时间
            template = BuildSingleData(TicketKeyType.SummitTimeStr.ToString(), title: "盘点时间");
            if (template != null)
            {
                RowTemplateDatas.Add(template);
            }

            //表头
            template = BuildTwoColumnData(Tuple.Create<string, string>("品名", "盘点数量"), Tuple.Create<int, int>(80, 40));
            if (template != null)
            {
                RowTemplateDatas.Add(template);
            }
            
            //分割线
            template = BuildLine();
            if (template != null)
            {
                RowTemplateDatas.Add(template);
            }

            //详细
            template = BuildCheckDetail();
            if (template != null)
            {
                RowTemplateDatas.Add(template);
            }

            //分割线
            template = BuildLine();
            if (template != null)
            {
                RowTemplateDatas.Add(template);
            }

            //合计
            var value = base.values.FirstOrDefault(o => o.Key == TicketKeyType.CountQty.ToString());
            if (value != null)
            {
                template = BuildTwoColumnData(Tuple.Create<string, string>("合计", value.Value.ToString()), Tuple.Create<int, int>(80, 20));
                if (template != null)
                {
                    RowTemplateDatas.Add(template);
                }
            }
        }

        private RowTemplate BuildCheckDetail()
        {
            // Each source line becomes one triple of ColumnTemplates, and all triples share one
            // row rather than getting a row each.
            var detailList = new List<Tuple<ColumnTemplate, ColumnTemplate, ColumnTemplate>>();
            var detailValue = base.values.FirstOrDefault(o => o.Key == TicketKeyType.CheckDetailList.ToString());
            // This needs a CheckDetailList entry whose Value is a List of three-string Tuples. The
            // as-cast yields null for any other type.
            var detailListSource = detailValue.Value as List<Tuple<string, string, string>>;//品名、数量、实盘数量
            foreach (var detail in detailListSource)
            {
                ColumnTemplate template1 = new ColumnTemplate()
                {
                    AlignStyle = AlignStyle.Left,
                    Content = detail.Item1,
                    Percent = 60,
                    FontStyle = FontStyle.Normal
                };

                // The quantity is right-aligned at 40 percent, so together with the 60 percent
                // name column it fills the line.
                ColumnTemplate quantityTemplate = new ColumnTemplate()
                {
                    AlignStyle = AlignStyle.Right,
                    Content = detail.Item2,
                    Percent = 40,
                    FontStyle = FontStyle.Normal
                };

                ColumnTemplate checkQuantityTemplate = new ColumnTemplate()
                {
                    AlignStyle = AlignStyle.Left,
                    Content = detail.Item3,
                    Percent = 60,
                    FontStyle = FontStyle.Normal
                };
                detailList.Add(Tuple.Create(template1, quantityTemplate, checkQuantityTemplate));
            }
            // ControlType.QuickCheck marks this row as the multi-line detail block; AlignStyle and
            // FontStyle are left unset at row level.
            var template = new RowTemplate()
            {
                ControlType = ControlType.QuickCheck,
                LineStyle = LineStyle.Normal,
                Content = detailList,
            };
            return template;
        }
    }
}
