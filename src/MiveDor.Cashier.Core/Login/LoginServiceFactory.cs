/*
 * Maps a LoginType to a new ILogin implementation on every call, so callers never share a login
 * service instance.
 */
using MiveDor.Cashier.Core.Interface;
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Core.Login
{
    public class LoginServiceFactory
    {
        public static ILogin CreateLoginService(LoginType type)
        {
            switch (type)
            {
                case LoginType.AccountPwd:
                    return new AccountPwdLoginService();
                // Phone login is served by the QR code login service.
                case LoginType.Phone:
                    return new QRCodeLoginService();
                case LoginType.Captcha:
                    return new CaptchaLoginService();
                // Any unlisted LoginType value falls back to account-and-password login.
                default:
                    return new AccountPwdLoginService();
            }
        }
    }
}
