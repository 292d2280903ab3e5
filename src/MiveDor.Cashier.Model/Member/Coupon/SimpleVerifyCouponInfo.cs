using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Model.Member.Coupon
{
    /// <summary>
    /// 待核销的第三方券（简要信息），Tag携带核销时要用的平台数据
    /// </summary>
    public class SimpleVerifyCouponInfo
    {
        /// <summary>
        /// 券码
        /// </summary>
        public string CouponCode { get; set; }

        /// <summary>
        /// 券名称
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 券类型
        /// </summary>
        public CouponMode Mode { get; set; }

        /// <summary>
        /// 券面额
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// 有效期
        /// </summary>
        public string ValidDates { get; set; }

        /// <summary>
        /// 使用说明
        /// </summary>
        public string UseNotes { get; set; }

        /// <summary>
        /// 核销时使用的平台数据
        /// </summary>
        public object Tag { get; set; }
    }
}
