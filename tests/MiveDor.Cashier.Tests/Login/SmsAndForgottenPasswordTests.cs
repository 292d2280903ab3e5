/*
 * Drives SMS login and password reset through the ILoginService the program's container resolves,
 * against a fresh BackEndServer that records the code it sends to each phone. The test reads each
 * code from _server.Data.SmsCodes, not from any reply. It checks that a code logs in once and that
 * a reset takes the code sent for it. Through BackEnd.RequestLogin it then checks that the new
 * password works and the old one no longer does.
 */
using System;
using System.Threading.Tasks;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Infrastructure.Security;
using MiveDor.Cashier.Model.RequestParam.Login;
using MiveDor.Cashier.Service.Interface;
using MiveDor.Cashier.Tests.Support;
using SaasBackEnd;
using Xunit;

namespace MiveDor.Cashier.Tests.Login
{
    /// <summary>
    /// Job 3: SMS login and the forgotten password, as the login window sends them
    /// (NewLoginViewModel.GetVerifyCodeCmdMethod, LoginOnline with loginType 2,
    /// ForgetGetVerifyCodeCmdMethod, UpdatePasswordCmdMethod), through the program's ILoginService.
    /// </summary>
    [Collection("Program")]
    public class SmsAndForgottenPasswordTests : IDisposable
    {
        private const string Phone = "13800000001";

        private readonly BackEndServer _server = BackEnd.Start();
        private readonly ILoginService _loginService = GlobalContainer.Resolve<ILoginService>();

        public void Dispose()
        {
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public async Task Sms_login_and_password_reset_take_the_code_sent_to_the_phone_once()
        {
            Assert.True((await _loginService.LoginSendSmsCode(new LoginSendSmsCodeRequest { phone = Phone })).Success);
            var code = _server.Data.SmsCodes[Phone];
            var login = await _loginService.Login(new LoginRequest { loginType = "2", userName = Phone, password = code });
            // Sending the same code a second time must be refused with WrongCode, so the first
            // successful login spends it.
            var again = await _loginService.Login(new LoginRequest { loginType = "2", userName = Phone, password = code });
            Assert.True(login.Success, login.ReturnMsg);
            Assert.Equal("5001", login.Data.userId);
            Assert.Equal(LoginEndpoints.WrongCode, again.ReturnMsg);

            var reset = await _loginService.LoginResetpwdAuthCode(new LoginResetpwdAuthCodeRequest { smsCodeInfo = Phone });
            // The new password is sent as the MD5 of 654321, encrypted with the login window's RSA
            // public key. The code is read after the reset-code request, so it is the one that
            // request left for the phone.
            var request = new LoginResetpwdRequest
            {
                token = reset.Data.token,
                authCode = "x" + _server.Data.SmsCodes[Phone],
                password = RsaUtil.EncryptBase64(Md5Util.Md5("654321", false), NewLoginViewModel.RsaPublicKey)
            };
            // The code with an x prefixed must be refused first; the same request is then sent
            // again with the real code.
            Assert.Equal(LoginEndpoints.WrongCode, (await _loginService.LoginResetpwd(request)).ReturnMsg);
            request.authCode = _server.Data.SmsCodes[Phone];
            Assert.True((await _loginService.LoginResetpwd(request)).Success);

            // The reset must reach the BackEnd.UserName account: 654321 now logs in and
            // BackEnd.Password is refused.
            Assert.True((await BackEnd.RequestLogin(_server, BackEnd.UserName, "654321")).Success);
            Assert.False((await BackEnd.RequestLogin(_server, BackEnd.UserName, BackEnd.Password)).Success);
        }
    }
}
