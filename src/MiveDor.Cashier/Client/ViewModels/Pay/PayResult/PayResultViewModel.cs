/*
 * Shows the payment result page. On navigation it takes the result items from a PayResultObject,
 * derives the amount actually received, and starts a countdown that closes the page after the
 * configured number of seconds. The timer, the close command and ClosePayResultEvent all end in
 * Stop. Stop cancels the countdown, resets the customer display to its initial state with "0.00",
 * closes the result sub-navigation and its mask, and publishes an order refresh when there is no
 * main title. LoadData, Stop and OnNavigatedFrom share one cancellation source, and each clears it
 * so a later call has nothing left to cancel.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Regions;
using MiveDor.Cashier.Device.CustomerShow;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Model.Pay.Item;
using MiveDor.Cashier.Core.Event;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Prism.Logging;
using MiveDor.Cashier.Model.Enum;
using System.Threading;
using MiveDor.Cashier.Infrastructure.Global;

namespace MiveDor.Cashier.Client.ViewModels.Pay.PayResult
{
    /// <summary>
    /// 支付结果显示
    /// </summary>
    public class PayResultViewModel : MiveDorViewModelBase,INavigationAware
    {
        private readonly IEventAggregator _ea;
        private readonly IContainerProvider _provider;

        /// <summary>
        /// Non-null only while a countdown started by LoadData has not been stopped.
        /// </summary>
        private CancellationTokenSource _cts;
        private decimal _actualAmount;//实收金额
        private bool _isPrimary; //是否显示数据
        private string _mainTitle;  // 主界面 标题
        private ObservableCollection<PayResultItem> _paytypeItem;

        /// <summary>
        /// 实收金额
        /// </summary>
        public decimal ActualAmount
        {
            get { return _actualAmount; }
            set
            {
                if (decimal.Equals(_actualAmount, value))
                    return;
                SetProperty(ref _actualAmount, value);
            }
        }
        /// <summary>
        /// 是否显示数据
        /// </summary>
        public bool IsPrimary
        {
            get { return _isPrimary; }
            set
            {
                if (_isPrimary == value)
                    return;

                SetProperty(ref _isPrimary, value);
            }
        }
        /// <summary>
        ///  主界面 标题
        /// </summary>
        public string MainTitle
        {
            get { return _mainTitle; }
            set
            {
                if (string.Equals(_mainTitle, value, StringComparison.Ordinal))
                    return;

                SetProperty(ref _mainTitle, value);
                // Also raises a change notification under the name OpenTillSubmit, so bindings on
                // that name re-read whenever the title changes.
                OnPropertyChanged("OpenTillSubmit");
            }
        }
        /// <summary>
        /// 支付方式列表
        /// </summary>
        public ObservableCollection<PayResultItem> PayTypeItem
        {
            get { return _paytypeItem; }
            set
            {
                if (Equals(_paytypeItem, value))
                    return;

                SetProperty(ref _paytypeItem, value);
            }
        }

        /// <summary>
        /// 关闭命令
        /// </summary>
        public DelegateCommand CloseCommand
        {
            get
            {
                // A new command instance is created on every read of this property.
                return new DelegateCommand(Close);
            }
        }

        public PayResultViewModel(IContainerProvider containerProvider,IRegionManager regionManager,IEventAggregator eventAggregator)
            : base(regionManager)
        {
            _provider = containerProvider;
            _ea = eventAggregator;
            // Subscribed per instance and removed in OnNavigatedFrom; navigating back to a
            // reused instance subscribes again in OnNavigatedTo.
            _ea.GetEvent<ClosePayResultEvent>().Subscribe(Close);
        }

        async void LoadData()
        {
            // Kept in the field so Stop or OnNavigatedFrom can cut the pending delay short.
            _cts = new CancellationTokenSource();

            try
            {
                // 超时，则关闭
                await Task.Delay(TimeSpan.FromSeconds(GlobalObject.SaleConfig.PaySuccessSecond), _cts.Token);
                // Stop is invoked through the dispatcher so it runs on the UI thread after the
                // delay finishes.
                await System.Windows.Application.Current.Dispatcher.InvokeAsync(Stop);
            }
            catch (TaskCanceledException)
            {
            }
        }

        private void Close()
        {
            Stop();
        }

        /// <summary>
        /// 处理关闭
        /// </summary>
        public void Stop()
        {
            // Cancelling wakes the delay in LoadData. Clearing the field makes repeated calls skip
            // these three steps while still running the UI close below.
            _cts?.Cancel();
            _cts?.Dispose();
            _cts = null;

            //应用关闭客显
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                CustomerShowUtils.Instance.DisplayDataAsync(CustomerDisplayType.Initial, "0.00");
                _provider.Resolve<NavManager>().CloseSubNavigate(Consts.PayResult);
                _provider.Resolve<NavManager>().CloseMask(Consts.SubRegionResult);
            });
            // A page with a non-empty main title closes without publishing a RefreshOrder message
            // to the main view.
            if (string.IsNullOrEmpty(MainTitle))
            {
                _ea.GetEvent<MainMessageEvent>().Publish(new MessageBase(MessageOpType.RefreshOrder));
            }
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Removing the handler before adding it keeps a single subscription on a reused
            // instance, so one event does not call Close twice.
            _ea.GetEvent<ClosePayResultEvent>().Unsubscribe(Close);
            _ea.GetEvent<ClosePayResultEvent>().Subscribe(Close);
            var resultObject = navigationContext.Parameters["PayResultObj"] as PayResultObject;
            if (resultObject == null) return;

            PayTypeItem = resultObject.PayResultItems;

            // Change lines are subtracted from what was paid. For example, cash 100 and card 20
            // with change 15 give 120 - 15 = 105.
            var paidAmount = PayTypeItem.Where(o => !o.IsChangeAmount).Sum(x => x.Amount);
            var changeAmount = PayTypeItem.Where(o => o.IsChangeAmount).Sum(x => x.Amount);
            ActualAmount = paidAmount - changeAmount;
            IsPrimary = resultObject.IsPrimary;
            MainTitle = resultObject.MainTitle;


            // Starts the auto-close countdown without awaiting it, so navigation completes at
            // once.
            LoadData();
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            _ea.GetEvent<ClosePayResultEvent>().Unsubscribe(Close);
            // Leaving the page stops the countdown but does not run Stop's display reset,
            // navigation close or refresh.
            _cts?.Cancel();
            _cts?.Dispose();
            _cts = null;
        }
    }
}
