/*
 * Records one discount applied to an order, linked either by OrderID or by OrderNo, with its
 * PreferentialType, name, amount and the terminal trace and time strings. SpecID names the product
 * spec that produced the discount and, per its comment, is not persisted.
 */
namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// 订单折扣（pos_order_discount），按订单ID（orderId）或订单号对应订单
    /// </summary>
    public class PosOrderDiscount
    {
        public long Id { get; set; }

        //订单ID
        public long OrderID { get; set; }

        //订单号
        public string OrderNo { get; set; }

        //优惠类型
        public PreferentialType PreferentialType { get; set; }

        //优惠名称
        public string DiscountName { get; set; }

        //优惠金额
        public decimal DiscountAmount { get; set; }

        //终端流水号
        public string TerminalTrace { get; set; }

        //终端交易时间
        public string TerminalTime { get; set; }

        /// <summary>
        /// 产生优惠的商品规格ID（不存库）
        /// </summary>
        public long SpecID { get; set; }
    }
}
