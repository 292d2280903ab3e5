/*
 * Describes the receipt for buying a PLUS membership. InitData must run first: it turns a
 * PlusPurchaseOrder into key/value entries in values. BuildTemplateData then lays out rows that
 * name those keys, in this order: title, cashier and member details, a three-column table with one
 * row per purchase entry, payment, and order number and time. The table's header row and item rows
 * share the same three column widths, so their cells line up. ConvertMemberType maps the
 * membership period enum to its printed label.
 */
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Print;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Infrastructure.Helper;
using System.Collections.Generic;
using System.Linq;

namespace MiveDor.Cashier.Print.TicketTemplate
{
    public class PlusPurchaseTicket : TicketBase
    {
        /// <summary>
        /// These values are passed as Percent to the columns of both BuildHeader and
        /// BuildPlusPurchaseInfo. Changing one keeps the header and the item rows in step only if
        /// both methods keep using these fields.
        /// </summary>
        private int ItemNameWidth = 34;
        private int ItemPointWidth = 22;
        private int ItemAmountWidth = 22;
        public PlusPurchaseTicket()
        {
            this.TicketType = PrintTicketEnum.Other;
            this.Title = "购买PLUS会员";
        }


        /// <summary>
        /// Reads this.values, so InitData has to have been called before this. The rows are
        /// appended to RowTemplateDatas in printing order, and the list is recreated on every call.
        /// </summary>
        public override void BuildTemplateData()
        {
            this.RowTemplateDatas = new List<RowTemplate>();
            RowTemplate rowTemplate = null;
            rowTemplate = this.BuildTitleTemplate();
            this.RowTemplateDatas.Add(rowTemplate);
            rowTemplate = this.BuildLine();
            this.RowTemplateDatas.Add(rowTemplate);
            //收银员
            rowTemplate = this.BuildSingleData(TicketKeyType.CreateUser.ToString(), content: "收银员");
            this.RowTemplateDatas.Add(rowTemplate);
            //收银机
            rowTemplate = this.BuildSingleData(TicketKeyType.PosNo.ToString(), content: "收银机");
            this.RowTemplateDatas.Add(rowTemplate);
            //会员姓名
            rowTemplate = this.BuildSingleData(TicketKeyType.MemberMobile.ToString(), content: "会员姓名");
            this.RowTemplateDatas.Add(rowTemplate);
            //手机号
            rowTemplate = this.BuildSingleData(TicketKeyType.MemberNo.ToString(), content: "手机号");
            this.RowTemplateDatas.Add(rowTemplate);
            //分割线
            rowTemplate = this.BuildLine();
            this.RowTemplateDatas.Add(rowTemplate);
            rowTemplate = BuildHeader();
            if (rowTemplate != null)
                this.RowTemplateDatas.Add(rowTemplate);
            // InitData adds a single entry under PlusPurchaseOrder through BuildItems, so this
            // loop normally produces one table row. If there is no such entry, the table has only
            // its header.
            var productsObj = this.values.Where(o => o.Key == TicketKeyType.PlusPurchaseOrder.ToString());
            foreach (var itemProduct in productsObj)
            {
                rowTemplate = this.BuildPlusPurchaseInfo(itemProduct);
                if (rowTemplate != null)
                    this.RowTemplateDatas.Add(rowTemplate);
            }
            //支付方式
            rowTemplate = this.BuildSingleData(TicketKeyType.payments.ToString(), content: "支付方式");
            this.RowTemplateDatas.Add(rowTemplate);
            //支付金额
            rowTemplate = this.BuildSingleData(TicketKeyType.PayAmount.ToString(), content: "支付金额");
            this.RowTemplateDatas.Add(rowTemplate);
            //分割线
            rowTemplate = this.BuildLine();
            this.RowTemplateDatas.Add(rowTemplate);
            //单号
            rowTemplate = this.BuildSingleData(TicketKeyType.OrderNo.ToString(), content: "单号");
            this.RowTemplateDatas.Add(rowTemplate);
            //购买时间
            rowTemplate = this.BuildSingleData(TicketKeyType.OrderSaleTime.ToString(), content: "购买时间");
            this.RowTemplateDatas.Add(rowTemplate);
        }

        /// <summary>
        /// Header cells reuse the item columns' widths and alignments: the name is left-aligned,
        /// and validity and price are right-aligned.
        /// </summary>
        private RowTemplate BuildHeader()
        {
            List<ColumnTemplate> columns = new List<ColumnTemplate>();
            ColumnTemplate column = new ColumnTemplate()
            {
                AlignStyle = AlignStyle.Left,
                Content = "会员类型",
                Percent = ItemNameWidth
            };
            columns.Add(column);
            column = new ColumnTemplate()
            {
                AlignStyle = AlignStyle.Right,
                Content = "有效期",
                Percent = ItemPointWidth
            };
            columns.Add(column);
            column = new ColumnTemplate()
            {
                AlignStyle = AlignStyle.Right,
                Content = "售价",
                Percent = ItemAmountWidth
            };
            columns.Add(column);
            return new RowTemplate()
            {
                ControlType = ControlType.Table,
                AlignStyle = AlignStyle.Left,
                FontStyle = FontStyle.Normal,
                Key = TicketKeyType.payments,
                LineStyle = LineStyle.None,
                Content = columns
            };
        } 
       
        /// <summary>
        /// Any PlusMemberType value not listed here prints as an empty string.
        /// </summary>
        public static string ConvertMemberType(PlusMemberType MemberType)
        {
            switch (MemberType)
            {
                case PlusMemberType.Day: return "日卡";
                case PlusMemberType.Week: return "周卡";
                case PlusMemberType.Month: return "月度卡";
                case PlusMemberType.Quarter: return "季度卡";
                case PlusMemberType.HalfYear: return "半年卡";
                case PlusMemberType.Year: return "一年卡";
                case PlusMemberType.TwoYear: return "两年卡";
                case PlusMemberType.ThreeYear: return "三年卡";
                case PlusMemberType.FiftyYear: return "五十年卡";
                        
            }
            return "";
        }
        /// <summary>
        /// Casts the entry's Value to PlusPurchaseOrder. Any other type stored under this key
        /// throws InvalidCastException. With a ValidDay of 30 the middle cell reads "30天", and the
        /// price is Amount.ToString().
        /// </summary>
        private RowTemplate BuildPlusPurchaseInfo(VariableValueTemplate variableValue)
        {
            List<ColumnTemplate> columns = new List<ColumnTemplate>();
            var product = (PlusPurchaseOrder)variableValue.Value;
            ColumnTemplate column = new ColumnTemplate()
            {
                AlignStyle = AlignStyle.Left,
                Content = ConvertMemberType(product.MemberType),
                Percent = ItemNameWidth
            };
            columns.Add(column);

            column = new ColumnTemplate()
            {
                AlignStyle = AlignStyle.Right,
                Content = product.ValidDay + "天",
                Percent = ItemPointWidth
            };
            columns.Add(column);
            column = new ColumnTemplate()
            {
                AlignStyle = AlignStyle.Right,
                Content = product.Amount.ToString(),
                Percent = ItemAmountWidth
            };
            columns.Add(column);


            return new RowTemplate()
            {
                ControlType = ControlType.Table,
                AlignStyle = AlignStyle.Left,
                FontStyle = FontStyle.Normal,
                Key = TicketKeyType.payments,
                LineStyle = LineStyle.None,
                Content = columns
            };
        }


        /// <summary>
        /// Fills values from the order and replaces any list set earlier. Call it before
        /// BuildTemplateData.
        /// </summary>
        public void InitData(PlusPurchaseOrder plusOrder)
        {
            List<VariableValueTemplate> variables = new List<VariableValueTemplate>();
            var sosVar = new VariableValueTemplate()
            {
                DataType = DataType.String,
                Key = TicketKeyType.CreateUser.ToString(),
                Value = "[" + plusOrder.CreateUserNo + "]"
            };
            variables.Add(sosVar);
            sosVar = new VariableValueTemplate()
            {
                DataType = DataType.String,
                Key = TicketKeyType.PosNo.ToString(),
                Value = plusOrder.PosNo
            };
            variables.Add(sosVar);
            sosVar = new VariableValueTemplate()
            {
                DataType = DataType.String,
                Key = TicketKeyType.MemberMobile.ToString(),
                Value = plusOrder.MemberName
            };
            variables.Add(sosVar);
            sosVar = new VariableValueTemplate()
            {
                DataType = DataType.String,
                Key = TicketKeyType.MemberNo.ToString(),
                Value = string.IsNullOrEmpty(plusOrder.MemberMobile) ? CommonMethods.MobileReplace(plusOrder.MemberNo) : CommonMethods.MobileReplace(plusOrder.MemberMobile)
            };
            variables.Add(sosVar);
            
            // Inserts the whole order object rather than a string, under the key that
            // BuildTemplateData filters on for table rows.
            BuildItems(variables,plusOrder);
            sosVar = new VariableValueTemplate()
            {
                DataType = DataType.String,
                Key = TicketKeyType.OrderNo.ToString(),
                Value = plusOrder.OrderNo
            };
            variables.Add(sosVar);
            sosVar = new VariableValueTemplate()
            {
                DataType = DataType.String,
                Key = TicketKeyType.OrderSaleTime.ToString(),
                Value = plusOrder.SaleTime
            };
            variables.Add(sosVar);
            sosVar = new VariableValueTemplate()
            {
                DataType = DataType.String,
                Key = TicketKeyType.PayAmount.ToString(),
                Value = plusOrder.Amount
            };
            variables.Add(sosVar);
            sosVar = new VariableValueTemplate()
            {
                DataType = DataType.String,
                Key = TicketKeyType.payments.ToString(),
                Value = plusOrder.PayMethodName
            };
            variables.Add(sosVar);

            this.values = variables;
        }

        /// <summary>
        /// Adds exactly one entry for the order, typed UnDefine because its Value is an object that
        /// BuildPlusPurchaseInfo unpacks.
        /// </summary>
        private void BuildItems(List<VariableValueTemplate> variableValues, PlusPurchaseOrder plusOrder)
        {
            
                VariableValueTemplate vaval = new VariableValueTemplate()
                {
                    Key = TicketKeyType.PlusPurchaseOrder.ToString(),
                    DataType = DataType.UnDefine,
                    Value = plusOrder
                };
                variableValues.Add(vaval);
            
            
        }

        
    }
}
