using System.Threading.Tasks;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Infrastructure.Http.Request;
using MiveDor.Cashier.Infrastructure.Security;
using MiveDor.Cashier.Model.RequestParam.Login;
using MiveDor.Cashier.Service.Interface;
using SaasBackEnd;

namespace MiveDor.Cashier.Tests.Support
{
    /// <summary>
    /// The back-end stand-in for tests of the "Program" collection: started on a free port of
    /// 127.0.0.1, with the program's settings pointed at it, and a login through the program's
    /// login service.
    /// </summary>
    public static class BackEnd
    {
        public const string UserName = "cashier01";
        public const string Password = "123456";
        public const long StoreId = 3001;

        /// <summary>
        /// A server holding one merchant store with its cash register and one account
        /// (UserName/Password) that may log in to it. The program's back-end settings
        /// (ApplicationConfig addresses, the file store's Goods_OSS_Address, LoginRsaPublicKey,
        /// LoginSignPrivateKey) point at it. Dispose it at the end of the test.
        /// </summary>
        public static BackEndServer Start()
        {
            var server = new BackEndServer();
            server.Data.Stores.Add(new BackEndData.Store
            {
                BrandId = "88",
                MerchantNo = "M100001",
                MerchantName = "测试商户",
                TenantId = 2001,
                TenantCode = "T2001",
                TenantName = "测试商户",
                StoreId = StoreId,
                StoreCode = "S3001",
                StoreName = "一号店",
                TerminalNo = "TERM0001",
                PosNo = "POS0001",
                MqttClientId = "pos-TERM0001",
                MqttUser = "mqtt-S3001",
                MqttPassword = "mqtt-secret"
            });
            server.Data.Accounts.Add(new BackEndData.Account
            {
                UserId = "5001",
                UserName = UserName,
                Phone = "13800000001",
                Password = Password,
                AccountName = "收银员一",
                StoreId = StoreId,
                Resources = { "sale", "member", "refund" }
            });

            PointAt(server);
            ProgramSettings.Set("LoginRsaPublicKey", server.Data.PasswordPublicKey);
            ProgramSettings.Set("LoginSignPrivateKey", server.Data.SignPrivateKey);
            return server;
        }

        /// <summary>
        /// Points the program's back-end addresses (ApplicationConfig) at the server.
        /// </summary>
        public static void PointAt(BackEndServer server)
        {
            foreach (var key in new[] { "ServerLoginAddress", "GoodsAddress", "Pay", "OrderAddress", "AdvertisingAddress", "VersionCheckAddress", "StatisticalAddress" })
            {
                ProgramSettings.Set(key, server.BaseAddress);
            }

            ProgramSettings.Set("Goods_OSS_Address", server.BaseAddress + DownloadEndpoints.FileStorePath + "/");
            GlobalData.Instance.IsOnline = true;
        }

        /// <summary>
        /// Account login as NewLoginViewModel.LoginOnline sends it (the password's MD5, encrypted
        /// with the key of its settings, NewLoginViewModel.RsaPublicKey), through the program's
        /// ILoginService.
        /// </summary>
        public static Task<SaasResponseBase<UserInfo>> RequestLogin(BackEndServer server, string userName, string password)
        {
            var request = new LoginRequest
            {
                userName = userName,
                loginType = "1",
                password = RsaUtil.EncryptBase64(Md5Util.Md5(password, false), NewLoginViewModel.RsaPublicKey)
            };
            return GlobalContainer.Resolve<ILoginService>().Login(request);
        }

        /// <summary>
        /// Logs in and keeps the session as NewLoginViewModel.InitUserContext does: Global.UserInfo,
        /// and the business address from the answer's apiUrl (Consts.ServerAddress). Calls the
        /// program makes afterwards carry the session's token.
        /// </summary>
        public static async Task<UserInfo> Login(BackEndServer server, string userName = UserName, string password = Password)
        {
            var result = await RequestLogin(server, userName, password);
            if (!result.Success)
            {
                throw new System.InvalidOperationException("login refused: " + result.ReturnMsg);
            }

            Global.UserInfo = result.Data;
            Consts.ServerAddress = result.Data.systemData.apiUrl + "/";
            return result.Data;
        }

        /// <summary>
        /// Ends the session the tests keep (Global.UserInfo, Consts.ServerAddress).
        /// </summary>
        public static void EndSession()
        {
            Global.UserInfo = null;
            Consts.ServerAddress = null;
            GlobalData.Instance.IsOnline = true;
        }
    }
}
