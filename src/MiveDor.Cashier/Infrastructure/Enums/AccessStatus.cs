namespace MiveDor.Cashier.Infrastructure.Enums;

/// <summary>
///     准入状态enum.
/// </summary>
public enum AccessStatus
{
    /// <summary>
    /// Zero means no access status has been set, and is also what an unset field holds.
    /// </summary>
    None = 0,

    /// <summary>
    ///     准入.
    /// </summary>
    Normal = 1,

    /// <summary>
    ///     审核中.
    /// </summary>
    Review = 2,

    /// <summary>
    ///     拒绝.
    /// </summary>
    Reject = 3,

    /// <summary>
    ///     协议需要重新签.
    /// </summary>
    NotSign = 4,

    /// <summary>
    ///     查询出错.
    /// </summary>
    Error = 5,

    /// <summary>
    ///     支付应用未连接.
    /// </summary>
    PaymentAppNotConnect = 6,

    /// <summary>
    ///     客户端.
    /// </summary>
    Client = 7,

    /// <summary>
    ///     信用开启.
    /// </summary>
    信用开启 = 8,

    /// <summary>
    ///     限制开单.
    /// </summary>
    限制开单 = 9,

    /// <summary>
    ///     合同过期.
    /// </summary>
    合同过期 = 10,

    /// <summary>
    ///     未开启信用.
    /// </summary>
    未开启信用 = 11,

    // 其它写法，与上面同值
    Success = Normal,
    AccessComplete = Normal,
    WaiteCheck = Review,
    AccessAudit = Review,
    合同审核中 = Review,
    AccessNo = Reject,
    Prohibit = Reject,
    DisAccess = Reject
}
