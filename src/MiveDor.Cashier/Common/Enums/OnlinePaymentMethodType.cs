namespace MiveDor.Cashier.Common.Enums;

/// <summary>
/// Numbers are not in sequence; 12 to 15 match PaymentType, but Alipay (4) and Wechat (5) do not.
/// </summary>
public enum OnlinePaymentMethodType
{
    None = 0,

    Alipay = 4,

    Wechat = 5,

    YunShanFu = 11,

    BestPay = 12,

    QrCode = 13,

    Other = 14,

    Scan_N7 = 15,

    // Other names the service code (022) uses for the members above.
    Douyin = BestPay,
    MobilePay = YunShanFu,
}
