/*
 * Warms up the payment screens in the background once the UI is idle. PreLoadData only queues
 * PreLoadLogic on the WPF dispatcher at ApplicationIdle priority and returns at once. PreLoadLogic
 * resolves two views from the container. Then, if the main window is a MainView, it hides its mask
 * host, requests the pay main view for the main region and the scan and cash views for the pay
 * region. Finally it closes the main region's mask and shows the mask host again.
 */
using Prism.Ioc;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Client.Views.FreshWeight;
using MiveDor.Cashier.Client.Views.Goods;
using MiveDor.Cashier.Client.Views.Pay;
using MiveDor.Cashier.Client.Views.Pay.Cash;
using MiveDor.Cashier.Client.Views.Pay.Scan;
using MiveDor.Cashier.Infrastructure.Logging;
using MiveDor.Cashier.Interfaces;
using System;
using System.Windows;
using System.Windows.Threading;

namespace MiveDor.Cashier.Client.Business.LoadData
{
    public class LoadData : LogBase, ILoadData
    {
        private readonly IContainerProvider _container;
        private readonly IDispatcherService _dispatcherService;
        private readonly NavManager _navManager;
        public LoadData(IContainerProvider containerProvider, NavManager navManager, IDispatcherService dispatcherService)
        {
            _container = containerProvider;
            _dispatcherService = dispatcherService;
            _navManager = navManager;
        }
        public void PreLoadData()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(PreLoadLogic), DispatcherPriority.ApplicationIdle);
        }

        private async void PreLoadLogic()
        {
            _logger.Info("进入预加载数据");
            // The resolved instances are discarded; only their construction matters here.
            _container.Resolve<SelectGoodsView>();
            _container.Resolve<FW_MorePayView>();
            if (Application.Current.MainWindow is MainView view)
            {
                try
                {
                    view.MaskHost.Visibility = Visibility.Hidden;
                    _navManager.RequestNavigate<PayMainView>(NavRegion.MainViewRegion);//预加载
                    // Both views go into the same pay region, so CashMainView is the last one
                    // requested there.
                    _navManager.RequestNavigate<ScanMainView>(NavRegion.PayMainRegion);
                    _navManager.RequestNavigate<CashMainView>(NavRegion.PayMainRegion);
                }
                catch (Exception ex)
                {
                    _logger.Error("预加载失败", ex);
                }
                finally
                {
                    // Runs whether or not navigation threw, so the mask host never stays hidden
                    // after preloading.
                    _navManager.CloseMask(NavRegion.MainViewRegion);
                    view.MaskHost.Visibility = Visibility.Visible;
                }
            }
            _logger.Info("退出预加载数据");
        }
    }
}
