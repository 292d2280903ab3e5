/*
 * Lays out and fills the receipt for a member exchanging points for gifts. InitData turns an
 * exchange order and its items into a keyed list stored in the base field values: header fields as
 * text, each item as an ItemInfo object, and one ItemSummaryInfo object holding the totals.
 * BuildTemplateData then builds the rows in print order and pulls the item and summary objects
 * back out of values to render them as four-column rows under a matching header. InitData must
 * therefore run before BuildTemplateData.
 */
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Print;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Model.DbEntity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MiveDor.Cashier.Print
{
    public class PointExchangeGiftTicket : TicketBase
    {
        /// <summary>
        /// These column widths are shared by the header, every item row and the totals row, so the
        /// columns line up. They add up to 34 + 22 + 22 + 22 = 100, so changing one without the
        /// others shifts the split of the row.
        /// </summary>
        private int ItemNameWidth = 34;
        private int ItemPointWidth = 22;
        private int ItemAmountWidth = 22;
        private int ItemQuantityWidth = 22;


        public PointExchangeGiftTicket()
        {
            TicketType = PrintTicketEnum.PointExchangeGiftTicket;
            Title = "会员兑换礼品";
        }

        public override void BuildTemplateData()
        {
            // Each call starts a fresh row list, and the Add order below is the printed order.
            RowTemplateDatas = new List<RowTemplate>();
            RowTemplate templateData = null;
            templateData = BuildTitleTemplate();
            RowTemplateDatas.Add(templateData);

            templateData = BuildLine(AlignStyle.Center, LineStyle.Dotted, "");
            RowTemplateDatas.Add(templateData);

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

            // This captioned separator divides the member balances from the gift table.
            templateData = BuildLine(AlignStyle.Center, LineStyle.Dotted, "兑换信息");
            RowTemplateDatas.Add(templateData);

            //打印头
            templateData = BuildHeader();
            if (templateData != null)
                RowTemplateDatas.Add(templateData);

            templateData = BuildLine(AlignStyle.Center, LineStyle.Dotted, "");
            RowTemplateDatas.Add(templateData);

            //打印项目
            // Each ItemInfo entry prints as one row, in the same order as the list passed to
            // InitData.
            foreach (var item in values.Where(o => o.Key == TicketKeyType.ItemInfo.ToString()).ToList())
            {
                // BuildTemplateData reads values directly. If InitData has not run, values is
                // never set and the Where call above throws.
                templateData = BuildGiftInfo(item);
                if (templateData != null)
                    RowTemplateDatas.Add(templateData);
            }

            templateData = BuildLine(AlignStyle.Center, LineStyle.Dotted, "");
            RowTemplateDatas.Add(templateData);

            //打印合计
            var summartItem = values.FirstOrDefault(o => o.Key == TicketKeyType.ItemSummaryInfo.ToString());
            // The totals are found by key. InitData always adds exactly one ItemSummaryInfo entry,
            // and values must contain it: if it is missing, FirstOrDefault yields null and
            // BuildGiftInfo throws when it reads the entry's Value.
            templateData = BuildGiftInfo(summartItem);
            if (templateData != null)
                RowTemplateDatas.Add(templateData);

            templateData = BuildLine(AlignStyle.Center, LineStyle.Dotted, "");
            RowTemplateDatas.Add(templateData);

            templateData = BuildSingleData(TicketKeyType.PrintDate.ToString(), AlignStyle.Left, LineStyle.SingleRow, FontStyle.Normal, "打印时间");
            RowTemplateDatas.Add(templateData);
        }

        /// <summary>
        /// Builds the column-heading row using the same widths and alignments as BuildGiftInfo. The
        /// name column is left-aligned and the points, amount and quantity columns are
        /// right-aligned, so the numbers sit under their headings. The row is a Group control keyed
        /// StrGrouping, with the columns as its Content.
        /// </summary>
        private RowTemplate BuildHeader()
        {
            List<ColumnTemplate> columnTemplates = new List<ColumnTemplate>();
            ColumnTemplate column = new ColumnTemplate
            {
                AlignStyle = AlignStyle.Left,
                Content = "商品名称",
                Percent = ItemNameWidth,
            };
            columnTemplates.Add(column);
            column = new ColumnTemplate
            {
                AlignStyle = AlignStyle.Right,
                Content = "积分",
                Percent = ItemPointWidth,
            };
            columnTemplates.Add(column);
            column = new ColumnTemplate
            {
                AlignStyle = AlignStyle.Right,
                Content = "金额",
                Percent = ItemAmountWidth,
            };
            columnTemplates.Add(column);
            column = new ColumnTemplate
            {
                AlignStyle = AlignStyle.Right,
                Content = "数量",
                Percent = ItemQuantityWidth,
            };
            columnTemplates.Add(column);
            return new RowTemplate
            {
                ControlType = ControlType.Group,
                AlignStyle = AlignStyle.Left,
                FontStyle = FontStyle.Normal,
                Key = TicketKeyType.StrGrouping,
                LineStyle = LineStyle.SingleRow,
                Content = columnTemplates,
            };
        }

        /// <summary>
        /// Renders one PointExchangeOrderItem, either a real item or the synthetic total, as a
        /// four-column row. The entry and its Value must both be present, and Value must be a
        /// PointExchangeOrderItem: otherwise the as-cast yields null and the first property read
        /// throws. Numbers are printed with plain ToString and no fixed number of decimal places.
        /// </summary>
        private RowTemplate BuildGiftInfo(VariableValueTemplate variableValue)
        {
            List<ColumnTemplate> columnTemplates = new List<ColumnTemplate>();
            PointExchangeOrderItem item = variableValue.Value as PointExchangeOrderItem;
            ColumnTemplate column = new ColumnTemplate
            {
                AlignStyle = AlignStyle.Left,
                Content = item.ProductName,
                Percent = ItemNameWidth,
            };
            columnTemplates.Add(column);
            column = new ColumnTemplate
            {
                AlignStyle = AlignStyle.Right,
                Content = item.PointSpent.ToString(),
                Percent = ItemPointWidth,
            };
            columnTemplates.Add(column);
            column = new ColumnTemplate
            {
                AlignStyle = AlignStyle.Right,
                Content = item.AmountSpent.ToString(),
                Percent = ItemAmountWidth,
            };
            columnTemplates.Add(column);
            column = new ColumnTemplate
            {
                AlignStyle = AlignStyle.Right,
                Content = item.ExchangeQuantity.ToString(),
                Percent = ItemQuantityWidth,
            };
            columnTemplates.Add(column);

            return new RowTemplate
            {
                ControlType = ControlType.Group,
                AlignStyle = AlignStyle.Left,
                FontStyle = FontStyle.Normal,
                Key = TicketKeyType.StrGrouping,
                LineStyle = LineStyle.SingleRow,
                Content = columnTemplates,
            };
        }

        /// <summary>
        /// Collects the print values for one exchange and stores them in values, replacing any
        /// earlier set. Entries go in this order: header fields, one entry per item, the summary,
        /// then the print time. Only the order of the items matters, because BuildTemplateData
        /// prints them in list order.
        /// </summary>
        public void InitData(PointExchangeOrder exchangeOrder, List<PointExchangeOrderItem> exchangeOrderItems)
        {
            List<VariableValueTemplate> variableValues = new List<VariableValueTemplate>();

            VariableValueTemplate variableValue = new VariableValueTemplate
            {
                DataType = DataType.Text,
                Key = TicketKeyType.Cashier.ToString(),
                Value = "[" + exchangeOrder.CreateUserNo + "]",
            };
            variableValues.Add(variableValue);

            variableValue = new VariableValueTemplate
            {
                DataType = DataType.Text,
                Key = TicketKeyType.PosNo.ToString(),
                Value = exchangeOrder.PosNo,
            };
            variableValues.Add(variableValue);

            variableValue = new VariableValueTemplate
            {
                DataType = DataType.Text,
                Key = TicketKeyType.MemberName.ToString(),
                Value = exchangeOrder.MemberName,
            };
            variableValues.Add(variableValue);

            variableValue = new VariableValueTemplate
            {
                DataType = DataType.Text,
                Key = TicketKeyType.MemberNo.ToString(),
                Value = string.IsNullOrEmpty(exchangeOrder.MemberMobile) ? CommonMethods.MobileReplace(exchangeOrder.MemberNo) : CommonMethods.MobileReplace(exchangeOrder.MemberMobile),
            };
            variableValues.Add(variableValue);

            variableValue = new VariableValueTemplate
            {
                DataType = DataType.Text,
                Key = TicketKeyType.PrePoint.ToString(),
                Value = exchangeOrder.PrePoint,
            };
            variableValues.Add(variableValue);

            variableValue = new VariableValueTemplate
            {
                DataType = DataType.Text,
                Key = TicketKeyType.PostPoint.ToString(),
                Value = exchangeOrder.PostPoint,
            };
            variableValues.Add(variableValue);

            // Items must be added before the summary, and both read the same list. A null list
            // throws in BuildItems.
            BuildItems(variableValues, exchangeOrderItems);
            BuildItemsSummary(variableValues, exchangeOrderItems);

            variableValue = new VariableValueTemplate
            {
                DataType = DataType.Text,
                Key = TicketKeyType.PrintDate.ToString(),
                Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
            };
            variableValues.Add(variableValue);
            this.values = variableValues;
        }

        private void BuildItems(List<VariableValueTemplate> variableValues, List<PointExchangeOrderItem> exchangeOrderItems)
        {
            // Adds one ItemInfo entry per item, with the item itself as the Value. An empty list
            // adds none, and the ticket then prints only the header row and a totals row of zeros.
            foreach (PointExchangeOrderItem orderItem in exchangeOrderItems)
            {
                VariableValueTemplate variableValue = new VariableValueTemplate
                {
                    Key = TicketKeyType.ItemInfo.ToString(),
                    DataType = DataType.Object,
                    Value = orderItem,
                };
                variableValues.Add(variableValue);
            }
        }

        private void BuildItemsSummary(List<VariableValueTemplate> variableValues, List<PointExchangeOrderItem> exchangeOrderItems)
        {
            // Each total is a plain sum of the stored per-line values. For example, lines of 100
            // points with quantity 1 and 50 points with quantity 2 give 150 points and quantity 3,
            // because points are summed as stored, not multiplied by quantity. LINQ's int Sum is
            // checked, so an overflowing total throws OverflowException instead of wrapping.
            int totalPoints = exchangeOrderItems.Sum(o => o.PointSpent);
            int totalQuantity = exchangeOrderItems.Sum(o => o.ExchangeQuantity);
            decimal totalAmount = exchangeOrderItems.Sum(o => o.AmountSpent);

            VariableValueTemplate variableValue = new VariableValueTemplate
            {
                Key = TicketKeyType.ItemSummaryInfo.ToString(),
                DataType = DataType.Object,
                Value = new PointExchangeOrderItem
                {
                    ProductName = "合计",
                    PointSpent = totalPoints,
                    AmountSpent = totalAmount,
                    ExchangeQuantity = totalQuantity,
                },
            };
            variableValues.Add(variableValue);
        }
    }
}
