/*
 * Holds the filters for a sale-order search and renders them as SQL condition text without the
 * WHERE keyword. ToSql always starts with the current store from ShareData. It adds one "and"
 * condition for each filter not left at All or empty, and always ends with paymentStatus = 1.
 */
using System;
using System.Text;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Data.Sql;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Model.SaleOrder.Search
{
    #region 搜索条件类
    public class OrderSearchOption
    {
        public SaleOrderType OrderType { get; set; } = SaleOrderType.All;       //单据类型
        public OrderSource Source { get; set; } = OrderSource.All;              //订单来源
        public OrderReceiveType ReceiveType { get; set; } = OrderReceiveType.All;  //领取方式；
        /// <summary>
        /// 销售员编号
        /// </summary>
        public string Uno { get; set; }  //销售员 全部为 -1
        /// <summary>
        /// 销售单号，支持单据号（反转单号）、会员编号、会员手机号的模糊查询
        /// </summary>
        public string OrderNo { get; set; }
        /// <summary>
        /// 订单开始时间
        /// </summary>
        public DateTime StartTime { get; set; }
        /// <summary>
        /// 订单结束时间 
        /// </summary>
        public DateTime EndTime { get; set; }
        /// <summary>
        /// 业务类型
        /// </summary>
        public TradeOrderType BusinessType { get; set; } = TradeOrderType.All;
        
        public string ToSql()
        {
            StringBuilder sb = new StringBuilder();

            // Each AppendLine ends with a newline, which keeps conditions apart even where the
            // next one starts without a space.
            sb.AppendLine($" storeId={ShareData.StoreId}");
            if (OrderType != SaleOrderType.All)
            {
                sb.AppendLine($" and orderType={(int) OrderType}");
            }

            if (Source != OrderSource.All)
            {
                // Source and ReceiveType are compared as quoted strings, while orderType and
                // businessType are compared as plain numbers.
                sb.AppendLine($" and orderSource='{(int) Source}'");
            }

            if (ReceiveType != OrderReceiveType.All)
            {
                sb.AppendLine($" and postWay='{(int) ReceiveType}'");
            }

            // A null or empty Uno, or "-1" (all salesmen), adds no salesman condition.
            if (!Uno.IsNullOrEmpty() && Uno != "-1")
            {
                sb.AppendLine(" and salesmanNo='" + Uno.Escape() + "'");
            }

            if (BusinessType!=TradeOrderType.All)
            {
                sb.AppendLine($" and businessType={(int) BusinessType}");
            }

            string escapedOrderNo = OrderNo.Escape();
            if (escapedOrderNo.IsNotNullAndEmpty())
            {
                // The same text is matched exactly against order number, member number and member
                // mobile. It is also matched as a LIKE prefix of reversedOrderNo, using Reverse()
                // of the escaped text.
                sb.AppendLine($"and (orderNo='{escapedOrderNo}' or memberNo='{escapedOrderNo}' or membermobileno='{escapedOrderNo}' or reversedOrderNo like '{escapedOrderNo.Reverse()}%')");
            }
            // DateTime.MinValue, the value of an unset property, means no bound. Both bounds are
            // inclusive.
            if (StartTime != DateTime.MinValue)
            {
                sb.AppendLine("and Saledate>='" + StartTime.ToDateTimeString() + "'");
            }

            if (EndTime != DateTime.MinValue)
            {
                sb.AppendLine("and Saledate<='" + EndTime.ToDateTimeString() + "'");
            }
            sb.AppendLine("and paymentStatus = 1");

            return sb.ToString();
        }
    }
    #endregion
}
