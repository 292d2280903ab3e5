namespace MiveDor.Cashier.Infrastructure.Model.Login
{
    /// <summary>
    /// 重设密码验证验证码回应数据
    /// </summary>
    public class LoginResetpwdAuthCodeData
    {
        /// <summary>
        /// 验证验证码成功 smsCodeInfo: {id:xx,phone:xxx,verificationStatus:1};
        /// </summary>
        public string smsCodeInfo { get; set; }

        /// <summary>
        /// 修改密码的token
        /// </summary>
        public string token { get; set; }
    }
}
