using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Model.BusinessOrder
{
    /// <summary>
    ///     订单变量
    /// </summary>
    public class OrderVariant
    {
        /// <summary>
        /// 业务类型
        /// </summary>
        public TradeOrderType BusinessType { get; set; }

        /// <summary>
        /// 方向是否相反
        /// </summary>
        public SaleOrderType DirectionType { get; set; }

        /// <summary>
        /// 原始交易总金额
        /// </summary>
        public decimal OriginalAmount { get; set; }

        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal DiscountAmount { get; set; }

        /// <summary>
        /// 实际应收金额
        /// </summary>
        public decimal ReceivableAmount { get; set; }

        /// <summary>
        /// Member on the order; with no initializer it is null until set. Nothing here derives
        /// ReceivableAmount from OriginalAmount and DiscountAmount, so callers must keep them
        /// consistent.
        /// </summary>
        public QueryMemberModel Member { get; set; }

        /// <summary>
        /// 导购工号
        /// </summary>
        public PosWorker Salesman { get; set; }
    }
}
