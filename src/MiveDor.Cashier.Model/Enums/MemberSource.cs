namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 会员来源
    /// </summary>
    public enum MemberSource
    {
        /// <summary>
        /// 未知
        /// </summary>
        None = 0,
        /// <summary>
        /// 由imember合并而来
        /// </summary>
        Merge = 1,
        /// <summary>
        /// 快捷办理
        /// </summary>
        Quick = 2,
        /// <summary>
        /// 会员登录支付
        /// </summary>
        MemberPay = 3,
        /// <summary>
        /// 门店注册
        /// </summary>
        Register = 4,
        /// <summary>
        /// 收银登录时
        /// </summary>
        FreshLogin = 5,

        // Where the member screen was opened from (the "MemberOriginal" navigation parameter).
        // The member views compare against these; 0 (None) is what a missing parameter gives.
        收银台登录 = 6,
        扫码枪输入 = 7,
        /// <summary>
        /// 注册会员快捷键：the member screen opens on registration.
        /// </summary>
        注册会员快捷键 = 8,
        MemberReg = 注册会员快捷键,
        /// <summary>
        /// Member login from the quick-pay screen; after login the view returns to quick pay.
        /// </summary>
        FreshPay = 9,
        QuickPayBack = FreshPay,
        FreshMember = 10,
        FaceMemberQuery = 11,
        ContinueMemberPay = 12
    }
}
