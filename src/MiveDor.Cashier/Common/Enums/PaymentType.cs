/*
 * Payment types labelled by Description attributes; Default through YunPay take implicit values
 * 0–3, and the rest have explicit numbers.
 */
using System.ComponentModel;

namespace MiveDor.Cashier.Common.Enums;

public enum PaymentType
{
    #region 业务

    [Description("其他")] Default,

    [Description("支付宝")] Alipay,

    [Description("微信")] WeChat,

    [Description("云闪付")] YunPay,

    [Description("翼支付")] BestPay = 12,

    [Description("离线码支付")] QrCode = 13,

    [Description("其他")] Other = 14,

    [Description("碰一碰")] Scan_N7 = 15,

    [Description("京东支付")] JD = 16,

    // 其它写法，与上面同值
    UQrCode = YunPay,
    /// <summary>
    /// Alias of Scan_N7, so both names map to 15.
    /// </summary>
    碰一碰支付 = Scan_N7

    #endregion
}
