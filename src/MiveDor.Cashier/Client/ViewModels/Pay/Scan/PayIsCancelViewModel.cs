/*
 * Backs a dialog asking whether to abandon a scan payment. Going back returns to the pending view,
 * while confirming asks the payment service to close the trade and then cancels the payment. The
 * trade is identified by the RequestQueryPay passed as NavPayRequestInfo; without one, confirming
 * only cancels locally.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.Views.Pay.Scan;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Http;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Model.RequestParam.Pay;
using MiveDor.Cashier.Service.Interface;
using System;
using System.Windows.Input;
using Newtonsoft.Json;
using MiveDor.Cashier.Infrastructure.Http.Request;
using Config = MiveDor.Cashier.Common.Config;

namespace MiveDor.Cashier.Client.ViewModels.Pay.Scan
{
    public class PayIsCancelViewModel : MiveDorViewModelBase, INavigationAware
    {
        #region 构造函数

        public PayIsCancelViewModel(IEventAggregator eventAggregator,NavManager navManager,IMiveDorPayService miveDorPayService)
        {
            _eventAggregator = eventAggregator;
            _navManager = navManager;
            _miveDorPayService = miveDorPayService;
        }

        #endregion

        #region 私有变量

        private RequestQueryPay _requestInfo;
        private readonly NavManager _navManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly IMiveDorPayService _miveDorPayService;

        #endregion

        #region INavigationAware

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            _requestInfo = navigationContext.Parameters["NavPayRequestInfo"] as RequestQueryPay;
        }
        #endregion


        #region Commands

        private DelegateCommand cancelCmd;
        public ICommand CancelCmd =>
            cancelCmd ?? (cancelCmd = new DelegateCommand(PerformCancelCmd));

        /// <summary>
        /// Returns the PayMain region to PayPendingView with IsPay false; the mask stays open.
        /// </summary>
        private void PerformCancelCmd()
        {

            NavigationParameters navParam = new NavigationParameters();
            navParam.Add("IsPay", false);

            _navManager.RequestNavigate<PayPendingView>("PayMain",navParam);
        }


        private DelegateCommand confirmCancelCmd;
        public ICommand ConfirmCancelCmd =>
            confirmCancelCmd ?? (confirmCancelCmd = new DelegateCommand(PerformConfirmCancelCmd));

        private async void PerformConfirmCancelCmd()
        {
            if (_requestInfo != null)
            {
                // A new request carries the trace, time and trade number, with Url set to
                // ApplicationConfig.Pay, so the received request is left unchanged.
                var model = new RequestQueryPay
                {
                    terminal_trace = _requestInfo.terminal_trace,
                    terminal_time = _requestInfo.terminal_time,
                    out_trade_no = _requestInfo.out_trade_no,
                    Url = Config.ApplicationConfig.Pay
                };
                await CloseOrderAsync(model);
                // Cleared after the close so a second confirm during this visit sends no further
                // close request.
                this._requestInfo = null;
            }

            // The payment is cancelled and the mask closed whatever the close result, since
            // CloseOrderAsync only logs a failed or unknown close.
            _eventAggregator.GetEvent<CancelPayEvent>().Publish(false);
            _navManager.CloseMask("MaskHost");
        }

        /// <summary>
        /// Deserializes the service's JSON reply. A reply that fails to parse, or parses to null,
        /// is logged as an unknown result. The trade counts as closed only when ReturnCode and
        /// ResultCode are both "01".
        /// </summary>
        private async System.Threading.Tasks.Task CloseOrderAsync(RequestQueryPay requestQueryPay)
        {
            var result = await _miveDorPayService.Close(requestQueryPay);
            ResponsePay responsePay = null;
            try
            {
                responsePay = JsonConvert.DeserializeObject<ResponsePay>(result);
            }
            catch (Exception e)
            {
                _logger.Error(e, "获取关单响应数据失败");
            }

            if (responsePay == null)
            {
                _logger.Info("订单关闭结果未知");
                return;
            }

            if (responsePay.ReturnCode == "01" && responsePay.ResultCode == "01")
            {
                _logger.Info("订单已关闭");
            }
            else
            {
                _logger.Info("订单关闭失败：" + responsePay.ReturnMsg);
            }

        }
        #endregion
    }
}
