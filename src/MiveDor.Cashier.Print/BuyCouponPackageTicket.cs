/*
 * Builds the ordered print rows for a coupon-package purchase receipt. The layout is a title, then
 * order code, purchase time, cashier, terminal and member lines, then a two-column table of
 * package names and prices, and finally payment method and amount, with divider lines between the
 * groups. BuildTemplateData fills RowTemplateDatas through the base-class helpers and turns each
 * PresentInfo entry in values into one table row via BuildCouponPackageInfo. BuildHeader and
 * BuildCouponPackageInfo share a 60/40 column split so the header lines up over the data rows.
 */
using System.Collections.Generic;

using System.Linq;


using Newtonsoft.Json;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Print;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model;
using System;

namespace MiveDor.Cashier.Print
{
    public class BuyCouponPackageTicket : TicketBase
    {
        public BuyCouponPackageTicket()
        {
            this.Title = "购买券包";
        }
        public override void BuildTemplateData()
        {
            // A new list replaces rows from any earlier call, so calling BuildTemplateData again
            // does not duplicate them; the order of the Add calls below is the printed order, top
            // to bottom.
            RowTemplateDatas = new List<RowTemplate>();
            RowTemplate row = null;
            row = BuildTitleTemplate();
            RowTemplateDatas.Add(row);

            //分隔线
            row = BuildLine(AlignStyle.Left, LineStyle.Middle, "");
            RowTemplateDatas.Add(row);

            //单号
            row = BuildSingleData(TicketKeyType.OrderCode.ToString(), AlignStyle.Left, LineStyle.Nomal, FontStyle.Nomal, "单号");
            RowTemplateDatas.Add(row);
            //购买时间
            row = BuildSingleData(TicketKeyType.RechargeTime.ToString(), AlignStyle.Left, LineStyle.Nomal, FontStyle.Nomal, "购买时间");
            RowTemplateDatas.Add(row);
            //收银员
            row = BuildSingleData(TicketKeyType.ChargeBy.ToString(), AlignStyle.Left, LineStyle.Nomal, FontStyle.Nomal, "收银员");
            RowTemplateDatas.Add(row);
            //收银机
            row = BuildSingleData(TicketKeyType.SignId.ToString(), AlignStyle.Left, LineStyle.Nomal, FontStyle.Nomal, "收银机");
            RowTemplateDatas.Add(row);

            //会员姓名
            row = BuildSingleData(TicketKeyType.MemberName.ToString(), AlignStyle.Left, LineStyle.Nomal, FontStyle.Nomal, "会员姓名");
            RowTemplateDatas.Add(row);
            //手机号
            row = BuildSingleData(TicketKeyType.MemberMobile.ToString(), AlignStyle.Left, LineStyle.Nomal, FontStyle.Nomal, "手机号");
            RowTemplateDatas.Add(row);
            //分隔线
            row = BuildLine(AlignStyle.Left, LineStyle.Middle, "");
            RowTemplateDatas.Add(row);

            //表头
            row = BuildHeader();
            // BuildHeader as written always returns a row, so the header is always added here.
            if (row != null)
            {
                RowTemplateDatas.Add(row);
            }

            //券包信息
            foreach (VariableValueTemplate variableValue in values.Where(o => o.Key == TicketKeyType.PresentInfo.ToString()))
            {
                row = BuildCouponPackageInfo(variableValue);
                if (row != null)
                {
                    RowTemplateDatas.Add(row);
                }
            }
            //分隔线
            row = BuildLine(AlignStyle.Left, LineStyle.Middle, "");
            RowTemplateDatas.Add(row);


            //支付方式
            row = BuildSingleData(TicketKeyType.PayType.ToString(), AlignStyle.Left, LineStyle.Nomal, FontStyle.Nomal, "支付方式");
            RowTemplateDatas.Add(row);
            // 支付金额
            row = BuildSingleData(TicketKeyType.RechargeAmount.ToString(), AlignStyle.Left, LineStyle.Nomal, FontStyle.Nomal, "支付金额");
            RowTemplateDatas.Add(row);
        }

        RowTemplate BuildHeader()
        {
            //标题
            List<ColumnTemplate> columns = new List<ColumnTemplate>();
            // The widths 60 + 40 make up the full row; BuildCouponPackageInfo must keep the same
            // split or its cells will not line up under these headings.
            ColumnTemplate column = new ColumnTemplate
            {
                AlignStyle = AlignStyle.Left,
                Content = "券包名称",
                Percent = 60
            };
            columns.Add(column);
            column = new ColumnTemplate
            {
                AlignStyle = AlignStyle.Right,
                Content = "售价",
                Percent = 40
            };
            columns.Add(column);

            // ControlType.Table tells the row to lay out the ColumnTemplate list in Content as
            // side-by-side cells instead of a single text value.
            RowTemplate row = new RowTemplate
            {
                ControlType = ControlType.Table,
                AlignStyle = AlignStyle.Left,
                FontStyle = FontStyle.Nomal,
                Key = TicketKeyType.PayType,
                LineStyle = LineStyle.Nomal,
                Content = columns
            };

            return row;
        }
        RowTemplate BuildCouponPackageInfo(VariableValueTemplate variableValue)
        {
            List<ColumnTemplate> columns = new List<ColumnTemplate>();
            // Value must be a Tuple<string, decimal> holding a name and a price; any other type
            // makes this cast throw InvalidCastException, and a null Value throws
            // NullReferenceException on Item1 below. For example, ("Package A", 19.90m) gives a
            // left cell "Package A" and a right cell with 19.90 formatted by ToStringEx.
            var couponPackage =  (Tuple<string, decimal>)variableValue.Value;

            ColumnTemplate column = new ColumnTemplate
            {
                AlignStyle = AlignStyle.Left,
                Content = couponPackage.Item1,
                Percent = 60
            };
            columns.Add(column);
            column = new ColumnTemplate
            {
                AlignStyle = AlignStyle.Right,
                Content = (couponPackage.Item2).ToStringEx(),
                Percent = 40
            };
            columns.Add(column);

            RowTemplate row = new RowTemplate
            {
                ControlType = ControlType.Table,
                AlignStyle = AlignStyle.Left,
                FontStyle = FontStyle.Nomal,
                Key = TicketKeyType.PayType,
                LineStyle = LineStyle.Nomal,
                Content = columns
            };

            return row;
        }
    }
}
