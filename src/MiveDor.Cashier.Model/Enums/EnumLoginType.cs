namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 登陆类型
    /// </summary>
    public enum EnumLoginType
    {
        /// <summary>
        /// 离线登陆
        /// </summary>
        Offline = 0,   
        /// <summary>
        /// 用户名密码登陆
        /// </summary>
        AccountPwd = 1,
        /// <summary>
        /// 手机号码登陆 废弃，不用了
        /// </summary>
        Phone=2,
        /// <summary>
        /// 微信登陆 登陆方式已更改为扫码登陆，废除
        /// </summary>
        WX=3,
         /// <summary>
         /// 免登陆方式，用于产品演示
         /// </summary>
        Silent = 4,

        // The login screen and the network-check relogin use the names below; their ToString()
        // is stored in pos_user_login_data.loginType (and JalravelPwd is sent to the server), so
        // they are separate values rather than aliases of the ones above.

        /// <summary>
        /// 账号登录
        /// </summary>
        Account = 5,
        /// <summary>
        /// 短信登录
        /// </summary>
        PhoneNumber = 6,
        /// <summary>
        /// 离线登录
        /// </summary>
        OffLine = 7,
        /// <summary>
        /// 用上次登录的凭据免输入登录
        /// </summary>
        LoginToken = 8,
        /// <summary>
        /// 账号密码（重新登录）
        /// </summary>
        JalravelPwd = 9,
        /// <summary>
        /// 扫码登录
        /// </summary>
        JalravelScan = 10,
    }
}
