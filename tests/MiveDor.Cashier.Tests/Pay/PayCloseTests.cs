using System;
using System.Threading.Tasks;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Model.RequestParam.Pay;
using MiveDor.Cashier.Service;
using MiveDor.Cashier.Tests.Support;
using Newtonsoft.Json;
using SaasBackEnd;
using Xunit;

namespace MiveDor.Cashier.Tests.Pay
{
    /// <summary>
    /// Job 6: a scan pay the cashier cancels (PayIsCancelViewModel.CloseOrderAsync) closes its
    /// trade at the pay gateway of the back-end stand-in, through the program's MiveDorPayService.
    /// </summary>
    [Collection("Program")]
    public class PayCloseTests : IDisposable
    {
        private readonly BackEndServer _server = BackEnd.Start();

        public PayCloseTests()
        {
            BackEnd.Login(_server).GetAwaiter().GetResult();
            PosInfo.Token = _server.Data.Sale.PayToken;
        }

        public void Dispose()
        {
            PosInfo.Token = null;
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public async Task Cancelling_a_scan_pay_closes_the_trade_not_paid_yet_and_leaves_a_paid_one()
        {
            // Only this trade is put in the NOTPAY state. The other trade keeps PutTrade's default
            // state, which the last assert reads as SUCCESS.
            var waiting = _server.Data.Sale.PutTrade("T2001", 5m, "NOTPAY");
            var paid = _server.Data.Sale.PutTrade("T2002", 5m);

            var closed = await Close("OTT2001");
            var refused = await Close("OTT2002");

            // Return and result codes of 01 mean the close succeeded. For the paid trade the
            // result code is 02, and its state stays SUCCESS.
            Assert.Equal(("01", "01"), (closed.ReturnCode, closed.ResultCode));
            Assert.Equal("CLOSED", (string)waiting["trade_state"]);
            Assert.Equal("02", refused.ResultCode);
            Assert.Equal("SUCCESS", (string)paid["trade_state"]);
        }

        /// <summary>
        /// MiveDorPayService.Close answers with JSON text, so the helper deserialises it into
        /// ResponsePay before the codes can be read.
        /// </summary>
        private static async Task<ResponsePay> Close(string outTradeNo)
        {
            var answer = await new MiveDorPayService().Close(new RequestQueryPay { out_trade_no = outTradeNo, Url = ApplicationConfig.Pay });
            return JsonConvert.DeserializeObject<ResponsePay>(answer);
        }
    }
}
