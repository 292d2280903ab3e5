namespace MiveDor.Cashier.Business.Model.Enums
{
    /// <summary>
    /// 会员卡识别方式
    /// </summary>
    public enum MemberCardIdentifyType
    {
        /// <summary>
        /// 登录
        /// </summary>
        Login = 1,

        /// <summary>
        /// 输入密码
        /// </summary>
        PasswordInput = 2,

        /// <summary>
        /// 支付
        /// </summary>
        Pay = 3,
    }
}
