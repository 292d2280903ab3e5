/*
 * Drives the customer-facing window on a second monitor, which shows the current order lines, the
 * receivable amount and ads. A single lazily created instance subscribes to
 * OrderViewModel.OnOrderDataChanged and queues each change onto the UI dispatcher, where it
 * rebuilds Orders and ReceivableAmount. StartViceScreen looks for a non-primary monitor and
 * reloads the ads when the sale config enables broadcasting. It then creates the window if none
 * exists, sizes it to cover that monitor and shows the current order. Closing the window drops the
 * reference and clears IsEnableViceScreen, so the next start builds a fresh window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Prism.Mvvm;
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Service.Sys.Setting;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 顾客副屏：在第二块屏幕上显示当前订单、应收金额和广告
    /// </summary>
    public class ViceScreenViewModel : BindableBase
    {
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Lazy&lt;T&gt; builds the single instance on the first read of Instance, and the private
        /// constructor keeps any other instance from being created.
        /// </summary>
        private static readonly Lazy<ViceScreenViewModel> _instance = new Lazy<ViceScreenViewModel>(() => new ViceScreenViewModel());

        public static ViceScreenViewModel Instance => _instance.Value;

        private readonly ViceScreenService _viceScreenService = new ViceScreenService();

        private ViceScreenView _view;

        private ViceScreenViewModel()
        {
            // The subscription is made once, in the singleton's constructor. BeginInvoke queues
            // the refresh so the ObservableCollections are changed on the UI thread, and the
            // null-conditional skips the refresh when there is no Application.
            OrderViewModel.OnOrderDataChanged += order => Application.Current?.Dispatcher.BeginInvoke(new Action(() => RefreshOrder(order)));
        }

        /// <summary>
        /// 当前订单
        /// </summary>
        public OrderViewModel OrderViewModel => OrderViewModel.Instance;

        /// <summary>
        /// 副屏显示的商品行
        /// </summary>
        public ObservableCollection<PosOrderItem> Orders { get; } = new ObservableCollection<PosOrderItem>();

        /// <summary>
        /// 副屏广告
        /// </summary>
        public ObservableCollection<PosViceScreenAd> Advertisements { get; } = new ObservableCollection<PosViceScreenAd>();

        private bool _isEnableViceScreen;

        /// <summary>
        /// 副屏是否已打开
        /// </summary>
        public bool IsEnableViceScreen
        {
            get { return _isEnableViceScreen; }
            private set { SetProperty(ref _isEnableViceScreen, value); }
        }

        private string _receivableAmount = "0.00";

        /// <summary>
        /// 应收金额
        /// </summary>
        public string ReceivableAmount
        {
            get { return _receivableAmount; }
            set { SetProperty(ref _receivableAmount, value); }
        }

        /// <summary>
        /// 打开副屏并加载广告；没有第二块屏幕时不打开
        /// </summary>
        public void StartViceScreen()
        {
            var screens = System.Windows.Forms.Screen.AllScreens;
            // Only the first non-primary screen is used; any further monitors are ignored.
            var viceScreen = screens.FirstOrDefault(o => !o.Primary);
            if (viceScreen == null)
            {
                _logger.Info("没有检测到副屏");
                IsEnableViceScreen = false;
                return;
            }

            // The ads are cleared on every start, so with broadcasting off the list stays empty. A
            // null result from the local ad store counts as no ads.
            Advertisements.Clear();
            if (GlobalObject.SaleConfig.IsViceBroadCast)
            {
                foreach (var ad in _viceScreenService.GetViceAdvertisingLocal() ?? new List<PosViceScreenAd>())
                {
                    Advertisements.Add(ad);
                }
            }

            // An open window is reused across starts. The Closed handler nulls the field because a
            // closed WPF window cannot be shown again.
            if (_view == null)
            {
                _view = new ViceScreenView { DataContext = this, WindowStartupLocation = WindowStartupLocation.Manual };
                _view.Closed += (s, e) =>
                {
                    _view = null;
                    IsEnableViceScreen = false;
                };
            }

            // WindowStartupLocation.Manual was set on creation, so these bounds place the window
            // over the secondary monitor.
            var bounds = viceScreen.Bounds;
            _view.Left = bounds.Left;
            _view.Top = bounds.Top;
            _view.Width = bounds.Width;
            _view.Height = bounds.Height;
            _view.Show();
            IsEnableViceScreen = true;
            // This fills the lines right away instead of waiting for the next order-change event.
            RefreshOrder(OrderViewModel.CurrentEntireOrder);
        }

        /// <summary>
        /// 刷新应收金额
        /// </summary>
        public void RefreshReceivable(string receivableAmount)
        {
            ReceivableAmount = receivableAmount;
        }

        private void RefreshOrder(EntireOrder order)
        {
            Orders.Clear();
            foreach (var item in order?.OrderItems ?? new List<PosOrderItem>())
            {
                Orders.Add(item);
            }

            // A null order shows 0.00, and amounts are formatted to two decimals, so 12.5 becomes
            // 12.50.
            ReceivableAmount = (order?.ReceivableAmount ?? 0).ToString("0.00");
        }
    }
}
