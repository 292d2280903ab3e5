/*
 * Routes a payment result to the views that show it. SetPayResult passes the result as the
 * PayResultObj navigation parameter. A success shows PayResultView in the PayResult region and,
 * when the vice screen is enabled, a clone on that screen. A failure shows PayFailView only on the
 * vice screen.
 */
using Prism.Regions;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Client.Views.Pay.PayResult;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Model.Pay;

namespace MiveDor.Cashier.Client.Business.PayResult
{
    public class PayResultManager : IPayResult
    {
        private readonly NavManager _navManager;
        private readonly IRegionManager _regionManager;

        public PayResultManager(IRegionManager regionManager, NavManager navManager)
        {
            _regionManager = regionManager;
            _navManager = navManager;
        }

        public void SetPayResult(PayResultObject @object)
        {
            var parameters = new NavigationParameters { { "PayResultObj", @object } };
            if (@object.Result)
            {
                PaySuccess(@object, parameters);
            }
            else
            {
                PayFail(@object, parameters);
            }
        }

        private void PaySuccess(PayResultObject pay, NavigationParameters parameters)
        {
            // IsPrimary is true for the object shown on the main screen; the vice-screen clone
            // sets it to false.
            pay.IsPrimary = true;

            _navManager.RequestNavigate<PayResultView>(Consts.PayResult, parameters, true);

            if (ViceScreenViewModel.Instance.IsEnableViceScreen)
            {
                ResultSuccessDisplayViceScreen(pay, parameters);
            }
        }

        private void PayFail(PayResultObject pay, NavigationParameters parameters)
        {
            // With the vice screen disabled, a failed result leads to no navigation from this
            // class.
            if (ViceScreenViewModel.Instance.IsEnableViceScreen)
            {
                _navManager.RequestNavigate<PayFailView>(Consts.SubRegionResult, parameters);
            }
        }

        private void ResultSuccessDisplayViceScreen(PayResultObject pay, NavigationParameters parameters)
        {
            var viceParameters = new NavigationParameters();
            // The vice screen gets the clone with IsPrimary false in its own parameter set.
            var viceScreenPay = pay.AdaptClone();
            viceScreenPay.IsPrimary = false;
            viceParameters.Add("PayResultObj", viceScreenPay);
            _navManager.RequestNavigate<PayResultView>(Consts.SubRegionResult, viceParameters);
        }
    }
}
