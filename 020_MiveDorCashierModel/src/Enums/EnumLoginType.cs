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
    }
}
