/*
 * Completes member recharges once their payment result is known. Both steps look up the recharge
 * record and fail through Assert if none exists. Success hands the record to the recharge view
 * model; failure marks the record's payment as failed.
 */
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model.MemberModel;
using MiveDor.Cashier.Service.Member;

namespace MiveDor.Cashier.Business.Pay.BusinessHandlers
{
    /// <summary>
    /// 会员储值业务处理类
    /// </summary>
    public class RechargePostPayHandler : PostPayHandlerBase
    {
        private readonly MemberRechargeService service = new MemberRechargeService();

        protected override void OnSuccessCore(PostPayEventArgs args)
        {
            RechargeModel recharge = GetRechargeModel(args);
            // Directly call the ViewModel to handle all success logic
            MemberRechargeViewModel viewModel = GlobalContainer.Resolve<MemberRechargeViewModel>();
            viewModel.OnInitialized(null); // Refresh member state
            viewModel.HandleRechargeSuccess(recharge, args.QueryResult.ChannelTradeNo, args.IsFromVerification);
        }

        private RechargeModel GetRechargeModel(PostPayEventArgs a)
        {
            // Looked up by the merchant trade number from the query result, not by the
            // verification record's order id.
            RechargeModel rechargeModel = service.GetRechargeModelByOrderPayNo(a.QueryResult.MerchantTradeNo);
            Assert.NotNull(rechargeModel, $"not found the recharge record, order pay no:{a.QueryResult.MerchantTradeNo}");
            return rechargeModel;
        }

        protected override void OnFailedCore(PostPayEventArgs args)
        {
            RechargeModel rechargeModel = GetRechargeModel(args);
            service.SetRechargePayFailed(rechargeModel.id);
        }
    }
}
