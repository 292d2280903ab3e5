using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Model.RequestParam.Login;
using MiveDor.Cashier.Service.Interface;
using MiveDor.Cashier.Tests.Support;
using SaasBackEnd;
using Xunit;

namespace MiveDor.Cashier.Tests.Login
{
    /// <summary>
    /// Job 3: the choice of account on the back-end stand-in's data file, whose phone 13800000001
    /// has two accounts. NewLoginViewModel.InitAccoutSelectWin puts a row (MultiAccountView, a WPF
    /// control that does not run here) into the choice list for each account of the login's
    /// userList, and MultiAccount_LoginEvent confirms the chosen row (LoginConfirm); the test takes
    /// that userList and that confirm through the program's ILoginService.
    /// </summary>
    [Collection("Program")]
    public class AccountChoiceTests : IDisposable
    {
        private const string Phone = "13800000001";

        private readonly BackEndServer _server = new BackEndServer(BackEndDataFile.Load());
        private readonly ILoginService _loginService = GlobalContainer.Resolve<ILoginService>();

        public AccountChoiceTests()
        {
            BackEnd.PointAt(_server);
            ProgramSettings.Set("LoginSignPrivateKey", _server.Data.SignPrivateKey);
        }

        public void Dispose()
        {
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public async Task Sms_login_with_a_phone_of_two_accounts_lists_both_and_confirms_the_chosen_one()
        {
            Assert.True((await _loginService.LoginSendSmsCode(new LoginSendSmsCodeRequest { phone = Phone })).Success);
            var login = await _loginService.Login(new LoginRequest { loginType = "2", userName = Phone, password = _server.Data.SmsCodes[Phone] });

            Assert.True(login.Success, login.ReturnMsg);
            Assert.Equal(new[] { "收银员一", "店长一" }, login.Data.userList.Select(u => u.accountName));

            var chosen = login.Data.userList[1];
            var confirm = await _loginService.LoginConfirm(new LoginConfirmRequest { userId = chosen.userId },
                new Dictionary<string, string> { { "Authorization", login.Data.loginToken } });

            Assert.True(confirm.Success, confirm.ReturnMsg);
            Assert.Equal("二号店", confirm.Data.storeName);
            Assert.Equal("TERM0002", confirm.Data.terminalNo);
        }
    }
}
