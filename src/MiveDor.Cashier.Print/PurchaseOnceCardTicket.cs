/*
 * Lays out the receipt for a member spending counts from a once-card: the constructor fixes the
 * ticket type and title, and BuildTemplateData rebuilds RowTemplateDatas from the keyed entries in
 * base.values. Rows go in a fixed order: title, store, cashier, device, member name and mobile, a
 * titled divider, a four-column header, one row per OnceCarts entry, a total row from
 * OnceCartsTotal, and the print time. Each private builder turns one entry's tuple into an NTuple
 * row of ColumnTemplates whose Percent values set the column widths. BuildTemplateData has to run
 * after base.values is filled, because every data row reads from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Print;
using MiveDor.Cashier.Infrastructure.Extensions;

namespace MiveDor.Cashier.Print
{
    public class PurchaseOnceCardTicket : TicketBase
    {
        /// <summary>
        /// Runs the base constructor first, then overrides the ticket type and sets the title text
        /// for this receipt.
        /// </summary>
        public PurchaseOnceCardTicket() : base()
        {
            TicketType = PrintTicketEnum.PurchaseOnceCard;
            Title = "会员计次消费";
        }

        public override void BuildTemplateData()
        {
            // A new list is made on each call, so calling BuildTemplateData twice does not
            // duplicate rows; the order of the Add calls below is the print order.
            RowTemplateDatas = new List<RowTemplate>();
            RowTemplate template = null;

            //表头
            template = BuildTitleTemplate();
            RowTemplateDatas.Add(template);

            //分割线
            template = BuildLine();
            RowTemplateDatas.Add(template);

            //门店名称
            template = BuildSingleData(TicketKeyType.PrintouletName.ToString(), title: "门店名称");
            RowTemplateDatas.Add(template);
            //收银员
            template = BuildSingleData(TicketKeyType.OptUserName.ToString(), title: "收银员");
            RowTemplateDatas.Add(template);
            //收银机
            template = BuildSingleData(TicketKeyType.OptDeviceKey.ToString(), title: "收银机");
            RowTemplateDatas.Add(template);

            //会员
            template = BuildSingleData(TicketKeyType.MemberName.ToString(), title: "会员姓名");
            RowTemplateDatas.Add(template);
            template = BuildSingleData(TicketKeyType.MemberMobile.ToString(), title: "手机号");
            RowTemplateDatas.Add(template);

            //分割线
            template = BuildLine(title: "消费信息");
            RowTemplateDatas.Add(template);

            //计次表头
            template = BuildHeader();
            if (template != null)
            {
                RowTemplateDatas.Add(template);
            }

            //分割线
            template = BuildLine();
            RowTemplateDatas.Add(template);

            //计次信息
            foreach (var value in base.values.Where(o => o.Key == TicketKeyType.OnceCarts.ToString()).ToList())
            {
                template = BuildOnceCardInfo(value);
                if (template != null)
                {
                    RowTemplateDatas.Add(template);
                }
            }

            //分割线
            template = BuildLine();
            RowTemplateDatas.Add(template);

            //计次合计
            var totalValue = base.values.FirstOrDefault(o => o.Key == TicketKeyType.OnceCartsTotal.ToString());
            template = BuildTotalOnceCardInfo(totalValue);
            if (template != null)
            {
                RowTemplateDatas.Add(template);
            }

            //分割线
            template = BuildLine();
            RowTemplateDatas.Add(template);

            template = BuildSingleData(TicketKeyType.PrintTime.ToString(), title: "打印时间");
            RowTemplateDatas.Add(template);
        }

        /// <summary>
        /// 计次表头
        /// </summary>
        /// <returns></returns>
        private RowTemplate BuildHeader()
        {
            // The four column titles take 20, 30, 30 and 20 percent, which sums to 100. The last
            // title is right-aligned so the remaining count sits at the right edge.
            List<ColumnTemplate> columnTemplates = new List<ColumnTemplate>();
            ColumnTemplate columndTemplate = new ColumnTemplate() { AlignStyle = AlignStyle.Left, Content = "编号", Percent = 20 };
            columnTemplates.Add(columndTemplate);
            columndTemplate = new ColumnTemplate() { AlignStyle = AlignStyle.Left, Content = "项目", Percent = 30 };
            columnTemplates.Add(columndTemplate);
            columndTemplate = new ColumnTemplate() { AlignStyle = AlignStyle.Left, Content = "本次消费", Percent = 30 };
            columnTemplates.Add(columndTemplate);
            columndTemplate = new ColumnTemplate() { AlignStyle = AlignStyle.Right, Content = "剩余次数", Percent = 20 };
            columnTemplates.Add(columndTemplate);

            var template = new RowTemplate()
            {
                ControlType = ControlType.NTuple,
                AlignStyle = AlignStyle.Left,
                FontStyle = FontStyle.Normal,
                Key = TicketKeyType.PayTypeName,
                LineStyle = LineStyle.Normal,
                Content = columnTemplates,
            };
            return template;
        }

        /// <summary>
        /// 计次消费
        /// </summary>
        /// <param name="variableValue"></param>
        /// <returns></returns>
        private RowTemplate BuildOnceCardInfo(VariableValueTemplate variableValue)
        {
            List<ColumnTemplate> columnTemplates = new List<ColumnTemplate>();
            // The entry's Value must be a Tuple of exactly four strings. Any other type makes this
            // cast throw InvalidCastException.
            var tuple = (Tuple<string, string, string, string>)variableValue.Value; //编号 项目 本次消费 剩余次数
            // Each column sets an explicit empty Prefix. The widths are 20, 40, 10 and 30 percent,
            // which also sum to 100.
            ColumnTemplate columndTemplate = new ColumnTemplate() { AlignStyle = AlignStyle.Left, Content = tuple.Item1, Percent = 20, Prefix = "" };
            columnTemplates.Add(columndTemplate);
            columndTemplate = new ColumnTemplate() { AlignStyle = AlignStyle.Left, Content = tuple.Item2, Percent = 40, Prefix = "" };
            columnTemplates.Add(columndTemplate);
            columndTemplate = new ColumnTemplate() { AlignStyle = AlignStyle.Left, Content = tuple.Item3, Percent = 10, Prefix = "", Suffix = "" };
            columnTemplates.Add(columndTemplate);
            columndTemplate = new ColumnTemplate() { AlignStyle = AlignStyle.Right, Content = tuple.Item4, Percent = 30, Prefix = "", Suffix = "" };
            columnTemplates.Add(columndTemplate);

            var template = new RowTemplate()
            {
                ControlType = ControlType.NTuple,
                AlignStyle = AlignStyle.Left,
                FontStyle = FontStyle.Normal,
                Key = TicketKeyType.PayTypeName,
                LineStyle = LineStyle.Normal,
                Content = columnTemplates
            };
            return template;
        }

        /// <summary>
        /// 计次合计
        /// </summary>
        /// <param name="variableValue"></param>
        /// <returns></returns>
        private RowTemplate BuildTotalOnceCardInfo(VariableValueTemplate variableValue)
        {
            List<ColumnTemplate> columnTemplates = new List<ColumnTemplate>();
            // Value must be a Tuple of three strings. The columns take 60, 10 and 30 percent, and
            // the final amount is right-aligned.
            var tuple = (Tuple<string, string, string>)variableValue.Value;//项目 次数 总价
            ColumnTemplate columndTemplate = new ColumnTemplate() { AlignStyle = AlignStyle.Left, Content = tuple.Item1, Percent = 60 };
            columnTemplates.Add(columndTemplate);
            columndTemplate = new ColumnTemplate() { AlignStyle = AlignStyle.Left, Content = tuple.Item2, Percent = 10 };
            columnTemplates.Add(columndTemplate);
            columndTemplate = new ColumnTemplate() { AlignStyle = AlignStyle.Right, Content = tuple.Item3, Percent = 30 };
            columnTemplates.Add(columndTemplate);
            var template = new RowTemplate()
            {
                ControlType = ControlType.NTuple,
                AlignStyle = AlignStyle.Left,
                FontStyle = FontStyle.Normal,
                Key = TicketKeyType.PayTypeName,
                LineStyle = LineStyle.Normal,
                Content = columnTemplates
            };
            return template;
        }
    }
}
