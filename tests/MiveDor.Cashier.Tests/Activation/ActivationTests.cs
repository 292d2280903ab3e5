/*
 * Checks that terminal activation, device registration and merchant access requests reach the test
 * back end and come back refused. It also checks that the program's activation flag and stored
 * status stay negative. UserService and ILoginService come from GlobalContainer after a login.
 * Dispose resets the static ShareData.IsActivation so that later tests in the collection start
 * from "not activated".
 */
using System;
using System.Threading.Tasks;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Model.Login;
using MiveDor.Cashier.Model.RequestParam.Login;
using MiveDor.Cashier.Service.Interface;
using MiveDor.Cashier.Tests.Support;
using SaasBackEnd;
using Xunit;
using UserService = MiveDor.Cashier.Model.Context.UserService;

namespace MiveDor.Cashier.Tests.Activation
{
    /// <summary>
    /// Job 2: activation and merchant access stay in force. The back-end stand-in refuses every
    /// activation; the program's state stays "not activated".
    /// </summary>
    [Collection("Program")]
    public class ActivationTests : IDisposable
    {
        private readonly BackEndServer _server = BackEnd.Start();

        public void Dispose()
        {
            ShareData.IsActivation = false;
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public async Task Terminal_activation_is_refused_and_the_terminal_stays_not_activated()
        {
            var session = await BackEnd.Login(_server);
            var userService = GlobalContainer.Resolve<UserService>();
            // NewLoginViewModel.SaveActiveStatus keeps the status the login answer gives
            userService.SaveActiveStatus(new DeviceActiveInfo
            {
                activeStatus = session.activationStatus == 1,
                deviceExpireDate = session.deviceExpireDate
            });

            // ActivatMainViewModel.ActivationInternal
            var refused = Assert.Throws<ServiceException>(() => userService.MivedorTerminalActivate("ABCD EFGH 1234".Replace(" ", "")));

            // The server's refusal text comes through unchanged as the exception message.
            Assert.Equal(ActivationEndpoints.Refused, refused.Message);
            // LoadingShowExecutor hands ActivationSuccess this text; the view model shows it as ErrText
            Assert.Equal(ActivationEndpoints.Refused, ExceptionHandler.GetFriendlyMessage(refused));
            // Exactly one apply request: the spaces are stripped before sending, and the refusal
            // is not retried.
            Assert.Single(_server.ReceivedAt("device/code/apply"));
            Assert.False(ShareData.IsActivation);
            // what InitUserContext reads at the next start
            Assert.False(userService.GetActiveStatus().activeStatus);
        }

        [Fact]
        public async Task Device_registration_with_a_licence_code_is_refused_and_an_empty_code_is_not_sent()
        {
            await BackEnd.Login(_server);
            var userService = GlobalContainer.Resolve<UserService>();

            var refused = Assert.Throws<ServiceException>(() => userService.ActivateJalvoToDevice(1, ShareData.DeviceInfo.DeviceId, "LICENCE-0001"));
            Assert.Equal(ActivationEndpoints.Refused, refused.Message);

            // An empty code fails before any request is made, so no call reaches
            // device/code/apply.
            Assert.ThrowsAny<Exception>(() => userService.MivedorTerminalActivate(""));
            Assert.Empty(_server.ReceivedAt("device/code/apply"));
        }

        [Fact]
        public async Task Merchant_access_query_and_binding_are_refused()
        {
            await BackEnd.Login(_server);
            var loginService = GlobalContainer.Resolve<ILoginService>();

            // Called with null, the query still goes out and returns a refusal rather than
            // throwing.
            var query = await loginService.MerchantAccessQuery(null);
            var bound = await loginService.BindMerchant(new BindingMerchant { Id = 1, AuthCode = "123456" });

            Assert.False(query.Success);
            // the refusal toast of ChangePriceOperationCheck.AccessCheck, MerchantAccessView,
            // MerchantAccessQrcodeView and AccessStatusViewModel
            Assert.Equal(ActivationEndpoints.AccessRefused, query.ReturnMsg);
            // BindMerchant answers null on refusal, although its request was sent once.
            Assert.Null(bound);
            Assert.Single(_server.ReceivedAt("open/merchant/bind"));
        }

        [Fact]
        public async Task A_stored_status_of_another_device_does_not_count_here()
        {
            await BackEnd.Login(_server);
            var userService = GlobalContainer.Resolve<UserService>();
            // The real device id is kept and put back in finally, so later steps and tests see it.
            var deviceId = ShareData.DeviceInfo.DeviceId;
            try
            {
                // a status saved on another machine, its database copied here
                ShareData.DeviceInfo.DeviceId = "OTHER-DEVICE";
                userService.SaveActiveStatus(new DeviceActiveInfo { activeStatus = true });
            }
            finally
            {
                ShareData.DeviceInfo.DeviceId = deviceId;
            }

            // Read back under the real id, the status saved under another id is not found, so the
            // result is null rather than true.
            Assert.Null(userService.GetActiveStatus());
        }
    }
}
