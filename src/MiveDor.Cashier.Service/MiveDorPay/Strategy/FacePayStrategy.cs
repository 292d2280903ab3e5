/*
 * Strategy object that the PaymentService factory creates for FacePayParameters, holding the pay
 * service given at construction. PaymentService calls ProcessPaymentAsync once per payment and
 * QueryPaymentStatusAsync while polling.
 */
using NLog;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Model.RequestParam.Pay;
using MiveDor.Cashier.Service.Interface;
using MiveDor.Cashier.Service.Interface.Strategy;
using System;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Service.MiveDorPay.Strategy
{
    internal class FacePayStrategy : IPaymentStrategy
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Injected by PaymentService, which creates a new strategy for each payment.
        /// </summary>
        private readonly IMiveDorPayService _miveDorPayService;

        public FacePayStrategy(IMiveDorPayService miveDorPayService)
        {
            _miveDorPayService = miveDorPayService;
        }

        public Task<string> ProcessPaymentAsync(PayParameters payParameters)
        {
            throw new NotImplementedException();
        }

        public Task<string> QueryPaymentStatusAsync(RequestQueryPay requestQueryPay)
        {
            throw new NotImplementedException();
        }
    }
}
