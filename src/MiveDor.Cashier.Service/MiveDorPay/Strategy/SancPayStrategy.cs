/*
 * Sends a barcode payment for SancPayParameters and queries its status, handing the raw reply
 * strings from the pay service back to PaymentService unchanged for parsing.
 */
using NLog;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Model.RequestParam.Pay;
using MiveDor.Cashier.Service.Interface;
using MiveDor.Cashier.Service.Interface.Strategy;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Service.MiveDorPay.Strategy
{
    public class SancPayStrategy : IPaymentStrategy
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly IMiveDorPayService _miveDorPayService;

        public SancPayStrategy(IMiveDorPayService miveDorPayService)
        {
            _miveDorPayService = miveDorPayService;
        }

        public async Task<string> ProcessPaymentAsync(PayParameters payParameters)
        {
            // Any other parameter type is rejected with a ServiceException, which the catch in
            // PaymentService handles.
            if (!(payParameters is SancPayParameters sancPayParameters)) throw new ServiceException("支付参数错误");

            // Trace and time come from the base fields, which PaymentService has already filled in
            // when blank, so they match the values its later queries send.
            RequestPay requestPay = new RequestPay()
            {
                auth_no = sancPayParameters.auth_no,
                terminal_trace = payParameters.terminal_trace,
                terminal_time = payParameters.terminal_time,
                total_fee = sancPayParameters.total_fee,
                order_body = sancPayParameters.order_body,
                attach = sancPayParameters.attach,
                Url = sancPayParameters.url,
                operator_id = sancPayParameters.operator_id,
            };

            return await _miveDorPayService.BarcodePaAsync(requestPay);
        }

        /// <summary>
        /// Called on each poll with the same request object that PaymentService keeps for the whole
        /// payment.
        /// </summary>
        public async Task<string> QueryPaymentStatusAsync(RequestQueryPay requestQueryPay)
        {
            return await _miveDorPayService.QueryAsync(requestQueryPay);
        }
    }




}
