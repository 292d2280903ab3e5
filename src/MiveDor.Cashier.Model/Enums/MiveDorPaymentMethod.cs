using MiveDor.Cashier.Common.Enums;

namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 晨曦支付方式
    /// </summary>
    public enum MiveDorPaymentMethod
    {
        /// <summary>
        /// 默认
        /// </summary>
        None = -1,

        /// <summary>
        /// 其他
        /// </summary>
        [EnumMeta(Name = "其他", Code = "00")]
        Other = 0,

        /// <summary>
        /// 扫码支付
        /// </summary>
        [EnumMeta(Name = "扫码支付", Code = "01")]
        Scan = 1,

        /// <summary>
        /// 现金支付
        /// </summary>
        [EnumMeta(Name = "现金支付", Code = "02")]
        Cash = 2,

        /// <summary>
        /// 会员支付
        /// </summary>
        [EnumMeta(Name = "会员支付", Code = "03")]
        Member = 3,

        /// <summary>
        /// 离线码
        /// </summary>
        [EnumMeta(Name = "离线码支付", Code = "04")]
        QrCode = 4,

        /// <summary>
        /// 组合支付
        /// </summary>
        [EnumMeta(Name = "组合支付", Code = "05")]
        Merge = 5,

        /// <summary>
        /// 校园通支付
        /// </summary>
        [EnumMeta(Name = "晨曦校园通", Code = "10")]
        SchoolPay = 10,

        /// <summary>
        /// N7
        /// </summary>
        [EnumMeta(Name = "N7支付", Code = "N7")]
        N7 = 11,

        // Pay tags of the payment-option icons that have no method (and no sign code) above.

        /// <summary>
        /// 快捷支付
        /// </summary>
        [EnumMeta(Name = "快捷支付")]
        Card = 12,

        /// <summary>
        /// 信用卡支付
        /// </summary>
        [EnumMeta(Name = "信用卡支付")]
        CrCard = 13,

        /// <summary>
        /// 快捷支付后花
        /// </summary>
        [EnumMeta(Name = "快捷支付后花")]
        回车 = 14,

        /// <summary>
        /// 零钱支付
        /// </summary>
        [EnumMeta(Name = "零钱支付")]
        CoinPurse = 15,

        /// <summary>
        /// NFC
        /// </summary>
        [EnumMeta(Name = "NFC")]
        NFC_minapp = 16,

        /// <summary>
        /// 付款码支付
        /// </summary>
        [EnumMeta(Name = "付款码支付")]
        付款码支付 = 17,

        // Names the pay screens, statistics and handlers use for the methods above. A pay mode's
        // method comes from its sign code, so these stay on the coded values. No EnumMeta: the
        // sign lookup and the display names read the first declared member.

        // 其他（扩展支付方式）
        OtherPay = Other,
        General = Other,
        Unionpay = Other,
        Boss = Other,
        生通快餐支付 = Other,

        // 扫码支付
        ScanCodePay = Scan,
        SancPay = Scan,
        scanpay = Scan,
        扫码枪支付 = Scan,
        Alipay = Scan,
        AliPay = Scan,
        WxPay = Scan,
        PayOnline = Scan,

        // 现金支付
        CashPay = Cash,
        现金收款 = Cash,

        // 会员（储值卡）支付
        MemberPay = Member,
        MemberPayment = Member,
        MemberCard = Member,

        // 离线码支付
        QRCode = QrCode,
        QRCodeShow = QrCode,
        TwoTree = QrCode,
        OnLine = QrCode,
        AliFacePay = QrCode,

        // 组合支付
        Combination = Merge,
        Combine = Merge,
        Float = Merge,

        // 校园通
        School = SchoolPay,
        schoolPay = SchoolPay,
        Herany = SchoolPay,
        ErpSchool = SchoolPay,
        校园卡支付 = SchoolPay,
        校易通 = SchoolPay,
        吉贝尔支付 = SchoolPay,

        // N7（碰一碰）
        N1 = N7,
        N7HD = N7,
        N7碰一碰支付 = N7,
        N7_HBFQ = N7,
        UseBluetooth = N7,
        花呗分期 = N7,

        // Other names the service code (022) uses for the members above.
        Wechat = Scan,
        Douyin = Scan,
        Mobilepayment = Scan,
        Balance = Member,
        MemberWallet = Member,
        MiveDorMemberCard = Member,
        Wallet = Member,
    }
}
