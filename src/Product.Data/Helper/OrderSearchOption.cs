/*
 * Collects order search filters and turns them into the body of a SQL WHERE clause, without the
 * where keyword. ToSql always starts with the current store's id and always ends with
 * paymentStatus = 1. Every other filter is added only when it differs from its default: All for
 * the enums, null or empty for strings, and DateTime.MinValue for times. Each condition goes on
 * its own line. User text is passed through SqlHelper.Escape before it is quoted.
 */
using System;
using System.Linq;
using System.Text;
using Product.Infrastructure.Extensions;
using Product.Data.Sql;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Common.Model;

namespace Product.Data.Helper
{
    public class OrderSearchOption
    {
        /// <summary>
        /// The defaults mean "no filter", so a new instance filters only by store and payment
        /// status.
        /// </summary>
        public SaleOrderType OrderType { get; set; } = SaleOrderType.All;
        public OrderSource Source { get; set; } = OrderSource.All;
        public OrderReceiveType ReceiveType { get; set; } = OrderReceiveType.All;
        public string OrderNo { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string Uno { get; set; }
        public string ToSql()
        {
            StringBuilder sb = new StringBuilder();
            // The store filter comes first so every later line can start with "and".
            sb.AppendLine(" storeId=" + Global.UserInfo.storeId);
            if (OrderType != SaleOrderType.All)
            {
                sb.AppendLine(string.Format(" and orderType={0}", (int)OrderType));
            }
            if (Source != OrderSource.All)
            {
                // orderSource and postWay are compared against quoted numbers, whereas orderType
                // is compared unquoted.
                sb.AppendLine(string.Format(" and orderSource='{0}'", (int)Source));
            }
            if (ReceiveType != OrderReceiveType.All)
            {
                sb.AppendLine(string.Format(" and postWay='{0}'", (int)ReceiveType));
            }
            // "-1" is treated like an empty value and adds no salesman filter.
            if (!string.IsNullOrEmpty(Uno)&&Uno!="-1")
            {
                sb.AppendLine(" and salesmanNo='" + SqlHelper.Escape(Uno) + "'");
            }
            
            // The single search text is tried against the order number, member number and member
            // mobile, and as a prefix of reversedOrderNo. For example, "A123" yields
            // reversedOrderNo like '321A%'.
            var orderNo = SqlHelper.Escape(OrderNo);
            if (orderNo.IsNotNullAndEmpty())
            {
                sb.AppendLine(string.Format("and (orderNo='{0}' or memberNo='{1}' or membermobileno='{2}' or reversedOrderNo like '{3}%')"
                    , orderNo, orderNo, orderNo, new string(orderNo.Reverse().ToArray())));
            }

            // DateTime.MinValue means unset. Both bounds are inclusive.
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
}
