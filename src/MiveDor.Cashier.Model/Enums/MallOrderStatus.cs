namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// The values start at 1; 0 is no status, and order does not follow the lifecycle once 7
    /// (cancel) is reached.
    /// </summary>
    public enum MallOrderStatus
    {
        /// <summary>
        /// 已下单
        /// </summary>
        ORDERED =1,
        /// <summary>
        /// 待发货
        /// </summary>
        WAIT_SHIP =2,
        /// <summary>
        /// 已送出
        /// </summary>
        SHIPPED =3,
        /// <summary>
        /// 已签收
        /// </summary>
        CONFIRMED =4,
        /// <summary>
        /// 待取件
        /// </summary>
        WAIT_TAKE =5,
        /// <summary>
        /// 已提取
        /// </summary>
        TAKEN =6,
        /// <summary>
        /// 已取消
        /// </summary>
        CANCELED =7,
        /// <summary>
        /// 已退回
        /// </summary>
        REJECTED =8,
        /// <summary>
        /// 已退货
        /// </summary>
        RETURNED =9,

        // Other names the service code (022) uses for the members above.
        Created = ORDERED,
        Delivering = SHIPPED,

        // Names the service code (022) uses that match no member above; next free values.
        Accepted = 10,
        Exported = 11,
        Delivered = 12,
        Received = 13,
        Evaluated = 14,
    }
}
