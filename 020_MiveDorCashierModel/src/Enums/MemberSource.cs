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
        FreshLogin = 5
    }
}
