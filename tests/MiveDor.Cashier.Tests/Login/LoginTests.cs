/*
 * Tests the cashier's login against a local back-end server that each test starts. Account login
 * goes through BackEnd.RequestLogin. The permission list, token refresh and store confirmation go
 * through the ILoginService resolved from the program's container, with the session's loginToken
 * sent as the Authorization header. Some tests change program-wide state (a login setting, the
 * online flag, stored login history), and the class sits in the xUnit "Program" collection so it
 * never runs in parallel with other tests of that collection. Dispose ends the session and stops
 * the server after every test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Security;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.RequestParam.Login;
using MiveDor.Cashier.Service.Interface;
using MiveDor.Cashier.Tests.Support;
using SaasBackEnd;
using Xunit;
using UserService = MiveDor.Cashier.Model.Context.UserService;

namespace MiveDor.Cashier.Tests.Login
{
    /// <summary>
    /// Job 3: login through the program's login service (ILoginService) against the back-end
    /// stand-in, the session it keeps, offline login from what it stored, and change of store.
    /// </summary>
    [Collection("Program")]
    public class LoginTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own server and starts
        /// from its data.
        /// </summary>
        private readonly BackEndServer _server = BackEnd.Start();
        private readonly ILoginService _loginService = GlobalContainer.Resolve<ILoginService>();

        public void Dispose()
        {
            // Also runs after Without_network_login_fails_as_a_network_error, which already
            // disposed _server, so there _server.Dispose is reached a second time.
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public async Task Account_login_gives_the_signed_store_session_whose_token_the_back_end_accepts()
        {
            var result = await BackEnd.RequestLogin(_server, BackEnd.UserName, BackEnd.Password);

            // ReturnMsg is given as the assertion message, so a failure shows the back end's own
            // text.
            Assert.True(result.Success, result.ReturnMsg);
            var session = result.Data;
            Assert.Equal("M100001", session.merchantNo);
            Assert.Equal(BackEnd.StoreId, session.user_info.storeId);
            Assert.Equal("TERM0001", session.terminalNo);
            Assert.Equal("POS0001", session.user_info.posNo);
            // The session must carry this server's address without a trailing slash, so later
            // calls reach the same server.
            Assert.Equal(_server.BaseAddress.TrimEnd('/'), session.systemData.apiUrl);

            // after login the program asks for the account's permissions and refreshes its token
            var header = new Dictionary<string, string> { { "Authorization", session.loginToken } };
            // The Authorization header is just the login token, with nothing added in front of it.
            var auth = await _loginService.LoginFindAuthList(header);
            Assert.True(auth.Success, auth.ReturnMsg);
            Assert.Equal(new[] { "sale", "member", "refund" }, auth.Data.resource_list);
            var refreshed = await _loginService.LoginRefreshJwt(header);
            Assert.True(refreshed.Success, refreshed.ReturnMsg);
            // A refresh must hand out a different token than the one sent.
            Assert.NotEqual(session.loginToken, refreshed.Data);
        }

        [Fact]
        public async Task Wrong_password_and_unknown_account_are_refused_with_the_back_ends_message()
        {
            var wrongPassword = await BackEnd.RequestLogin(_server, BackEnd.UserName, "654321");
            var unknown = await BackEnd.RequestLogin(_server, "nobody", BackEnd.Password);

            Assert.False(wrongPassword.Success);
            Assert.Equal(LoginEndpoints.WrongPassword, wrongPassword.ReturnMsg);
            Assert.Null(wrongPassword.Data);
            Assert.False(unknown.Success);
            // Both failures must carry the same WrongPassword text, and only the wrong-password
            // case is also checked for null Data.
            Assert.Equal(LoginEndpoints.WrongPassword, unknown.ReturnMsg);
        }

        [Fact]
        public async Task An_answer_not_signed_with_the_programs_key_is_refused()
        {
            // the program verifies login answers with its own key (LoginSignPrivateKey); an answer
            // signed for another key must not log in
            ProgramSettings.Set("LoginSignPrivateKey", new BackEndData().SignPrivateKey);

            var result = await BackEnd.RequestLogin(_server, BackEnd.UserName, BackEnd.Password);

            Assert.False(result.Success);
            // A signature that fails to verify comes back as a failed result with this message,
            // not as an exception.
            Assert.Equal("返回数据验签失败", result.ReturnMsg);
        }

        [Fact]
        public async Task Without_network_login_fails_as_a_network_error()
        {
            // the back end is not reachable
            _server.Dispose();
            // The request still goes to the address of the disposed server, so the connection
            // itself fails.
            var unreachable = await BackEnd.RequestLogin(_server, BackEnd.UserName, BackEnd.Password);

            // the program knows it is offline: nothing is sent
            using var server = BackEnd.Start();
            // The server is live here, so any request the program sent would show up in
            // server.Received.
            GlobalData.Instance.IsOnline = false;
            var offline = await BackEnd.RequestLogin(server, BackEnd.UserName, BackEnd.Password);

            Assert.False(unreachable.Success);
            // An unreachable server and a known offline state both end in the same network-error
            // message.
            Assert.Equal("网络异常", unreachable.ReturnMsg);
            Assert.False(offline.Success);
            Assert.Equal("网络异常", offline.ReturnMsg);
            // An empty Received shows that the offline check happens before any request is made.
            Assert.Empty(server.Received);
        }

        [Fact]
        public async Task A_permissions_answer_whose_data_does_not_fit_is_not_taken_as_success()
        {
            var session = await BackEnd.Login(_server);
            // The permissions endpoint now answers success with a plain string where a permission
            // list is expected.
            _server.Map("saas/findAuthList", r => BackEndResponse.Ok("maintenance"));

            var auth = await _loginService.LoginFindAuthList(new Dictionary<string, string> { { "Authorization", session.loginToken } });

            // Data that cannot be read into the permissions model yields Success false, even
            // though the back end said OK.
            Assert.False(auth.Success);
        }

        [Fact]
        public async Task Offline_login_checks_the_password_against_what_the_last_online_login_stored()
        {
            // Clears all stored history, so Single below finds only the record this test adds.
            var userService = new UserService();
            foreach (var old in userService.GetAllLoginHistory())
            {
                userService.DeleteLoginHistory(old);
            }

            // The stored record is built from a real online session, as the login screen saves it
            // after going online.
            var session = await BackEnd.Login(_server);
            // NewLoginViewModel.SaveCurrentUserAccount
            userService.AddLoginHistory(new pos_user_login_data
            {
                userid = BackEnd.UserName,
                update_date = DateTimeHelper.GetDateTimeNowf(),
                apiver = 133,
                system_data = session.systemData.ToJson(),
                user_data = session.ToJson(),
                username = session.accountName,
                terminalNo = session.terminalNo,
                merchantNo = session.merchantNo,
                storeNo = session.storeCode,
                verifyTxt = Md5Util.Md5ForPassword(BackEnd.Password, false),
                rememberAccount = 1,
                loginType = "Account"
            });

            // NewLoginViewModel.LoginOffline, on the account listed for offline login
            var stored = userService.GetAllLoginHistory().Single();
            // The offline check compares the password's MD5 with verifyTxt, ignoring case, and a
            // different password must not match.
            Assert.True(string.Equals(Md5Util.Md5ForPassword(BackEnd.Password, false), stored.verifyTxt, StringComparison.OrdinalIgnoreCase));
            Assert.False(string.Equals(Md5Util.Md5ForPassword("654321", false), stored.verifyTxt, StringComparison.OrdinalIgnoreCase));
            // The whole session, token included, is restored from the user_data JSON without
            // contacting the server.
            var offlineSession = stored.user_data.ToObject<UserInfo>();
            Assert.Equal(session.userId, offlineSession.userId);
            Assert.Equal(session.user_info.storeId, offlineSession.user_info.storeId);
            Assert.Equal(session.loginToken, offlineSession.loginToken);
        }

        [Fact]
        public async Task An_account_in_two_stores_confirms_the_chosen_one_and_gets_that_stores_session()
        {
            _server.Data.Stores.Add(new BackEndData.Store
            {
                MerchantNo = "M100002",
                MerchantName = "第二商户",
                TenantId = 2002,
                StoreId = 3002,
                StoreCode = "S3002",
                StoreName = "二号店",
                TerminalNo = "TERM0002",
                PosNo = "POS0002"
            });
            // Same user name and password as the default account but at store 3002, so one login
            // matches two accounts.
            _server.Data.Accounts.Add(new BackEndData.Account
            {
                UserId = "5002",
                UserName = BackEnd.UserName,
                Password = BackEnd.Password,
                AccountName = "收银员一(二号店)",
                StoreId = 3002
            });

            var login = await BackEnd.RequestLogin(_server, BackEnd.UserName, BackEnd.Password);
            Assert.True(login.Success, login.ReturnMsg);
            // The login answer lists one entry per matching account, the default store's first,
            // then the added one.
            Assert.Equal(new[] { "M100001", "M100002" }, login.Data.userList.Select(u => u.merchantNo));

            // NewLoginViewModel.LoginConfirm with the account chosen from the list
            var chosen = login.Data.userList.Single(u => u.merchantNo == "M100002");
            // The confirm is sent with the first login's token and returns the chosen store's
            // session in place of the default one.
            var confirm = await _loginService.LoginConfirm(new LoginConfirmRequest { userId = chosen.userId },
                new Dictionary<string, string> { { "Authorization", login.Data.loginToken } });

            Assert.True(confirm.Success, confirm.ReturnMsg);
            Assert.Equal("M100002", confirm.Data.merchantNo);
            Assert.Equal(3002, confirm.Data.user_info.storeId);
            Assert.Equal("TERM0002", confirm.Data.terminalNo);
        }
    }
}
