/*
 * Finishes a sale order once its payment result is final. Success passes the query result to a new
 * manual-verification view model and then marks the order verified; failure deletes the failed
 * mobile payment by merchant trade number.
 */
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Service;
using MiveDor.Cashier.Service.Hub.PayProvider.Model;
using MiveDor.Cashier.Service.PayService;
using MiveDor.Cashier.Service.SaleOrder;

namespace MiveDor.Cashier.Business.Pay.BusinessHandlers
{
    public class SaleOrderPostPayHandler : PostPayHandlerBase
    {
        private readonly SaleOrderService orderService = new SaleOrderService();
        protected override void OnSuccessCore(PostPayEventArgs args)
        {
            // 收银机支付核销 Verification by POS

            new ManualVeritifacteViewModel().OnVerifiedPaySuccess(args.Verification.OrderId, args.QueryResult);

            // Runs after the view model step, so an exception there leaves the order not marked
            // verified.
            this.orderService.SetOrderVerified(args.Verification.OrderId);
        }

        protected override void OnFailedCore(PostPayEventArgs args)
        {
            OrderViewModel.Instance.DeleteFailedMobilePay(args.QueryResult.MerchantTradeNo, args.IsFromVerification);
        }
    }
}
