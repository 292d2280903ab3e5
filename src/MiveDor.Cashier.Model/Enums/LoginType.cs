namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 登录类型
    /// </summary>
    public enum LoginType
    {
        /// <summary>
        /// Positional values; not the same numbering as EnumLoginType.
        /// </summary>
        AccountPwd, //账户+密码
        QRCode,     //二维码
        Captcha,    //手机号验证码
        Phone = QRCode //手机扫码登录（同二维码）
    }
}
