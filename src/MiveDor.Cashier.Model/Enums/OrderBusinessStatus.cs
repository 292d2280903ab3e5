using MiveDor.Cashier.Common.Enums;

namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 业务状态（这里，预留业务状态扩展）
    /// </summary>
    public enum OrderBusinessStatus
    {
        /// <summary>
        /// Created is 0, so new orders start in this state by default.
        /// </summary>
        Created=0,//已创建 默认
        Success=1,//成功
        Cancelled=2,//已取消

        // Other names the service code (022) uses for the members above.
        Completed = Success,
        Unfinished = Created,

        // Names the service code (022) uses that match no member above; next free values.
        ToWaitingPay = 3,
    }

    /// <summary>
    /// 订单核销状态
    /// </summary>
    public enum OrderVerificationStatus
    {
        /// <summary>
        /// 全部核销状态
        /// </summary>
        [EnumMeta(Description = "全部核销状态", Order = -1)]
        None =-1,
        /// <summary>
        /// 正常实物商品，不会参与核销
        /// </summary>
        [EnumMeta(Description = "不需核销", Order = 0)]
        Normal=0,
        /// <summary>
        /// 待核销
        /// </summary>
        [EnumMeta(Description = "待核销", Order = 1)]
        Pending=1,
        /// <summary>
        /// 已核销
        /// </summary>
        [EnumMeta(Description = "已核销", Order = 2)]
        Verified=2,

        // Other names the pay and verification screens use for the same states. They carry no
        // EnumMeta, so the status lists built from the metas are unchanged.
        不需要 = Normal,
        Unverified = Pending,
        未核实 = Pending,
        未核销 = Pending,
        Verificationed = Verified,
        CheckPassed = Verified,
        Validated = Verified,
        已核实 = Verified,

        // Other names the service code (022) uses for the members above.
        Abnormal = Pending,
        NoNeedVerify = Normal,

        // Names the service code (022) uses that match no member above; next free values.
        AllVerified = 3,
    }
}
