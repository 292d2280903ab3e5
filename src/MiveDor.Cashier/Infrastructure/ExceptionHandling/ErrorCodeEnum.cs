using System.ComponentModel;
using MiveDor.Cashier.Common.Enums;

namespace MiveDor.Cashier.Infrastructure.ExceptionHandling;

/// <summary>
/// Codes 200 and 401 use the HTTP status numbers; system errors start at 1000 and business errors
/// at 2000.
/// </summary>
public enum ErrorCode
{
    /// <summary>
    ///     请求处理成功.
    /// </summary>
    [EnumMeta(Description = "成功")] Success = 200,

    /// <summary>
    ///     登录状态失效.
    /// </summary>
    [EnumMeta(Description = "登录过期")]
    Unauthorized = 401,

    #region 系统错误

    /// <summary>
    ///     系统错误.
    /// </summary>
    [EnumMeta(Description = "系统错误")]
    SystemError = 1000,

    /// <summary>
    ///     网络错误.
    /// </summary>
    [EnumMeta(Description = "网络错误")]
    NetworkError = 1001,

    /// <summary>
    ///     打印机不存在.
    /// </summary>
    [EnumMeta(Description = "未能找到打印机，请确保设备已正确连接并打开了电源")]
    PrinterNotFound = 1002,

    /// <summary>
    ///     操作超时.
    /// </summary>
    [EnumMeta(Description = "操作超时")]
    OperationTimeout = 1003,

    #endregion

    #region 业务

    /// <summary>
    ///     未配置支付参数.
    /// </summary>
    [EnumMeta(Description = "未配置移动支付参数，请前往后台【系统--移动支付】完善")]
    OnlinePayConfigMissing = 2001,

    /// <summary>
    ///     不是线上登录模式
    /// </summary>
    [EnumMeta(Description = "当前为离线登录模式，不支持此操作，请重新在线登录后再执行此操作")]
    NotOnlineLoginMode = 2002,

    /// <summary>
    ///     总部禁用某个功能
    /// </summary>
    [EnumMeta(Description = "总部不支持此功能，若要使用，请切换为门店账号登录")]
    HeadquarterNotAllowed = 2003,

    /// <summary>
    /// Codes from 2001 to 2005 carry their user message in EnumMeta.Description.
    /// </summary>
    [EnumMeta(Description = "调用支付接口返回失败")]
    PayApiFailed = 2004,

    /// <summary>
    ///     支付订单不存在
    /// </summary>
    [EnumMeta(Description = "支付订单不存在")]
    PayApiOrderNotExists = 2005,

    /// <summary>
    ///     Ai未激活
    /// </summary>
    [EnumMeta(Description = "AI未激活")]
    AiNotActivated = 3001,

    /// <summary>
    ///     练习模式只支持现金付款.
    /// </summary>
    [Description("练习模式只支持现金付款")]
    PayRequireNotPractiseMode = 3002,

    /// <summary>
    ///     未找到无码商品或当前不可售.
    /// </summary>
    [Description("未找到无码商品或当前不可售，请前往商户后台添加条码为[999999]的无码商品或上架")]
    NoneBarcodeProductMissingOrUnsaleable = 3003,

    /// <summary>
    ///     支付方式不存在.
    /// </summary>
    [Description("该付款方式不存在，建议重新下载数据后再试")]
    PaymentMethodMissing = 3004,

    /// <summary>
    ///     未添加商品
    /// </summary>
    [Description("当前未录入商品，请先扫描或选择商品")]
    OrderProductsRequire = 3005,

    /// <summary>
    /// Raised when the amount still due is 0 and mobile pay is chosen.
    /// </summary>
    [Description("当前订单待收金额为0，无法使用移动支付付款")]
    OrderMobilePayAmountShouldGreatorThanZero = 3006,

    /// <summary>
    ///     无商品
    /// </summary>
    [Description("无商品")]
    NoProducts = 3007,

    /// <summary>
    ///     余额不足.
    /// </summary>
    MemberBalanceNotEnough = 99800,

    #endregion

    // 其它写法，与上面同值
    PrinterLabelConnectError = PrinterNotFound,
    TransportLabelPrinterError = PrinterNotFound,
    PayMode_PaymentMethodNprint = PaymentMethodMissing,

    // Other names the service code (022) uses for the members above.
    OpMustOnlineModel = NotOnlineLoginMode,

    // Names the service code (022) uses that match no member above; next free values.
    ERROR_LOGIN = 99801,
    Failed = 99802,
    UnknownError = 99803,
}

/// <summary>
/// Zero means no error, so a default value reads as no error.
/// </summary>
public enum MiveDorErrorCode
{
    None = 0,

    /// <summary>
    ///     操作取消.
    /// </summary>
    [EnumMeta(Description = "取消操作")] OperationCancel = 1,

    USER_CANCEL = OperationCancel
}
