using System.ComponentModel;

namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 用户状态
    /// </summary>
    public enum UserStatus
    {
        /// <summary>
        /// 离职（不能登录，不能收银）
        /// </summary>
        [Description("离职")]
        Off = 0,

        /// <summary>
        /// 在职（可以登录和收银）
        /// </summary>
        [Description("在职")]
        InService = 1
    }
}
