/*
 * Tests the settings password change against a local back-end server that each test instance
 * starts, with a login in the constructor. Two change requests go through the login service, built
 * the way the settings page builds them. A wrong old password must be refused with the endpoint's
 * wrong-old-password message. The real one must succeed, after which only the new password logs
 * in. Dispose ends the session before it stops the server.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Infrastructure.Http.Request;
using MiveDor.Cashier.Infrastructure.Security;
using MiveDor.Cashier.Model.RequestParam.Login;
using MiveDor.Cashier.Service.Interface;
using MiveDor.Cashier.Tests.Support;
using SaasBackEnd;
using Xunit;

namespace MiveDor.Cashier.Tests.Settings
{
    /// <summary>
    /// Job 16: the password change of the settings (SettingViewModel.SubmitNewPwd through the login
    /// service's LoginUpdatepwd) against the back-end stand-in, with the login's key setting.
    /// </summary>
    [Collection("Program")]
    public class PasswordChangeTests : IDisposable
    {
        private readonly BackEndServer _server = BackEnd.Start();

        public PasswordChangeTests()
        {
            // A constructor cannot await, so the login is blocked on here; Change needs a
            // logged-in session for the token it sends.
            BackEnd.Login(_server).GetAwaiter().GetResult();
        }

        public void Dispose()
        {
            // The session is ended before the server is disposed, so the next test starts logged
            // out.
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public async Task The_new_password_of_the_settings_replaces_the_old_one_only_when_the_old_one_is_right()
        {
            var wrongOld = await Change("000000", "654321");
            // The order matters: the wrong-old attempt must run while BackEnd.Password is still
            // the current password, since the second call replaces it with 654321.
            var changed = await Change(BackEnd.Password, "654321");

            Assert.Equal(LoginEndpoints.WrongOldPassword, wrongOld.ReturnMsg);
            Assert.True(changed.Success, changed.ReturnMsg);
            Assert.True((await BackEnd.RequestLogin(_server, BackEnd.UserName, "654321")).Success);
            // The original password must now fail, which shows the change replaced it rather than
            // adding a second one.
            Assert.False((await BackEnd.RequestLogin(_server, BackEnd.UserName, BackEnd.Password)).Success);
        }

        /// <summary>
        /// The change as SettingViewModel.SubmitNewPwd sends it (whose toasts need WPF).
        /// </summary>
        private static Task<SaasResponseBase> Change(string oldPassword, string newPassword)
        {
            // Each password is MD5-hashed, then RSA-encrypted with the login view model's public
            // key and sent as Base64; the login token goes in the Authorization header.
            return GlobalContainer.Resolve<ILoginService>().LoginUpdatepwd(new LoginUpdatepwdRequest
            {
                oldPassword = RsaUtil.EncryptBase64(Md5Util.Md5(oldPassword, false), NewLoginViewModel.RsaPublicKey),
                newPassword = RsaUtil.EncryptBase64(Md5Util.Md5(newPassword, false), NewLoginViewModel.RsaPublicKey)
            }, new Dictionary<string, string> { { "Authorization", Global.UserInfo.loginToken } });
        }
    }
}
