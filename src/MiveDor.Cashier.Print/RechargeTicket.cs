/*
 * Lays out the member-card top-up receipt: BuildTemplateData rebuilds RowTemplateDatas from
 * base.values in print order. It adds cashier, POS number, member mobile, card number and remark,
 * then a recharge section with pay type, top-up and bonus amounts, balances before and after, gift
 * lines, the order number and the print time. BuildRechargeAmount returns null when there is
 * nothing to show or anything fails, and that row is then skipped. BuildGiveInfo appends its rows
 * straight to RowTemplateDatas instead of returning one, so it must run after the list is created
 * and at the point where the gift lines should print.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Print;
using MiveDor.Cashier.Infrastructure.Extensions;

namespace MiveDor.Cashier.Print
{
    public class RechargeTicket : TicketBase
    {
        /// <summary>
        /// Only the title is set here; TicketType keeps whatever the base constructor leaves.
        /// </summary>
        public RechargeTicket() : base()
        {
            Title = "会员卡充值";
        }

        public override void BuildTemplateData()
        {
            // A new list on each call; the sequence of Add calls below is the printed order.
            RowTemplateDatas = new List<RowTemplate>();
            RowTemplate template = null;

            //表头
            template = BuildTitleTemplate();
            RowTemplateDatas.Add(template);

            //空行1
            template = BuildEmpty1LineTemplate();
            RowTemplateDatas.Add(template);

            //分割线
            template = BuildLine();
            RowTemplateDatas.Add(template);

            //收银员
            template = BuildSingleData(TicketKeyType.OptUserName.ToString(), title: "收银员");
            RowTemplateDatas.Add(template);

            //POS号
            template = BuildSingleData(TicketKeyType.OptDeviceKey.ToString(), title: "POS机号");
            RowTemplateDatas.Add(template);

            //会员手机号
            template = BuildSingleData(TicketKeyType.MemberMobile.ToString(), title: "手机号");
            RowTemplateDatas.Add(template);

            //会员卡卡号
            template = BuildSingleData(TicketKeyType.MemberCardNo.ToString(), title: "卡号");
            RowTemplateDatas.Add(template);

            //备注
            template = BuildSingleData(TicketKeyType.Remark.ToString(), title: "备注");
            RowTemplateDatas.Add(template);

            //充值详情
            template = BuildGeneralText(content: "充值信息");
            RowTemplateDatas.Add(template);
            
            //充值方式
            template = BuildSingleData($"{TicketKeyType.PayTypeName}", title: "充值方式");
            RowTemplateDatas.Add(template);
            
            //充值、赠送金额
            template = BuildRechargeAmount();
            if(template != null)
            {
                RowTemplateDatas.Add(template);
            }

            // The balance rows read their values as they are stored and do no arithmetic on the
            // amounts.
            template = BuildSingleData(TicketKeyType.RechargeBeforeAmount.ToString(), title: "充值前余额");
            RowTemplateDatas.Add(template);

            template = BuildSingleData(TicketKeyType.RechargeAfterAmount.ToString(), title: "充值后余额");
            RowTemplateDatas.Add(template);

            //赠品明细
            //赠品明细单独打印一行
            BuildGiveInfo();

            //分割线
            template = BuildLine();
            RowTemplateDatas.Add(template);

            //充值单号
            template = BuildSingleData(TicketKeyType.HeaderNo.ToString(), title: "充值单号");
            RowTemplateDatas.Add(template);

            //打印时间
            template = BuildSingleData(TicketKeyType.PrintTime.ToString(), title: "打印时间");
            RowTemplateDatas.Add(template);
        }

        /// <summary>
        /// 充值赠送金额
        /// </summary>
        /// <returns></returns>
        private RowTemplate BuildRechargeAmount()
        {
            try
            {
                // If no RechargeAmountGive entry exists, value is null and reading value.Value
                // throws. The catch turns that into null, which is the same result as an entry
                // with a null Value.
                var value = base.values.FirstOrDefault(o => o.Key == TicketKeyType.RechargeAmountGive.ToString());
                if (value.Value == null)
                {
                    return null;
                }

                // Value is expected as Tuple<decimal, decimal> holding the top-up and the bonus.
                // With any other type the as-cast gives null, the next property read throws, and
                // the catch returns null.
                var tupleValue = value.Value as Tuple<decimal, decimal>;
                List<ColumnTemplate> templates = new List<ColumnTemplate>();
                // The two halves take 50 percent each. For example, a tuple of (100, 20) gives
                // "充值金额：100" on the left and "赠送金额：20" on the right, and the bonus column also
                // carries 20 as its Suffix.
                ColumnTemplate template = new ColumnTemplate()
                {
                    AlignStyle = AlignStyle.Left,
                    LineStyle = LineStyle.Normal,
                    FontStyle = FontStyle.Normal,
                    Content = $"充值金额：{tupleValue.Item1}",
                    Prefix = "",
                    Percent=50
                };
                templates.Add(template);
                template = new ColumnTemplate()
                {
                    AlignStyle = AlignStyle.Right,
                    LineStyle = LineStyle.Normal,
                    FontStyle = FontStyle.Normal,
                    Content = $"赠送金额：{tupleValue.Item2}",
                    Percent = 50,
                    Prefix = "",
                    Suffix=$"{tupleValue.Item2}"
                };
                templates.Add(template);

                return new RowTemplate()
                {
                    ControlType = ControlType.NTuple,
                    AlignStyle = AlignStyle.Right,
                    FontStyle = FontStyle.Normal,
                    LineStyle = LineStyle.Normal,
                    Content = templates
                };
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 赠品明细
        /// </summary>
        private void BuildGiveInfo()
        {
            // Only the first GiveGoodsRemark entry is used; with no entry nothing is added.
            var value = base.values.FirstOrDefault(o => o.Key == TicketKeyType.GiveGoodsRemark.ToString());
            if (value != null)
            {
                // The Value must be a List<string>, otherwise the as-cast gives null and no gift
                // rows print. The list must also pass IsNotNullAndEmpty before the heading row is
                // written.
                var typeList = value.Value as List<string>;

                if ( typeList != null && typeList.IsNotNullAndEmpty())
                {
                    RowTemplate template = BuildGeneralText(content: $"赠品明细", fontStyle: FontStyle.Normal);
                    RowTemplateDatas.Add(template);

                    foreach (var item in typeList)
                    {
                        // A null item prints as an empty left-aligned line, so each list item
                        // still gets its own row.
                        string valueStr = item ?? "";
                        template = BuildGeneralText(alignStyle: AlignStyle.Left, lineStyle: LineStyle.Normal, content: valueStr);
                        RowTemplateDatas.Add(template);
                    }
                }
            }
        }
    }
}
