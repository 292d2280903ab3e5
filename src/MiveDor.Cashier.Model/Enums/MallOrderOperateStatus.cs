namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// Value 6 is skipped: WaitReceiving is 7, so the values are not a dense range.
    /// </summary>
    public enum MallOrderOperateStatus
    {
        /// <summary>
        /// 待确认
        /// </summary>
        WaitConfirm=0,
        /// <summary>
        /// 待发货
        /// </summary>
        WaitShip=1,
        /// <summary>
        /// 待核销
        /// </summary>
        WaitTake=2,
        /// <summary>
        /// 已完成
        /// </summary>
        Completed=3,
        /// <summary>
        /// 已退款
        /// </summary>
        Refunded=4,
        /// <summary>
        /// 已拒绝
        /// </summary>
        Rejected=5,
        /// <summary>
        /// 待取件
        /// </summary>
        WaitReceiving = 7,

        // Other names the service code (022) uses for the members above.
        WaitForReceive = WaitConfirm,
        Received = Completed,

        // Names the service code (022) uses that match no member above; next free values.
        Delivered = 8,
        Cancelled = 9,
    }
}
