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
    }
}
