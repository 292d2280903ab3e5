/*
 * Runs the data download screen. On navigation it resets the progress fields, subscribes to the
 * product progress event and starts the base-data download. When that download's completion
 * callback fires, it starts the product download. Base-data progress arrives through the
 * OnProgress callback, while the product percentage arrives through DownLoadNotifyEvent, which is
 * unsubscribed when the screen is left. The product completion callback may reload cashier data
 * and then closes the screen on the UI thread.
 */
using Prism.Events;
using Prism.Regions;
using Product.Core.Events;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Service.DataSync;
using MiveDor.Cashier.Service.DataSync.Download;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 下载数据页（DownData.DownLoadData打开）：先下载全部基础数据，再下载商品，显示进度，完成后关闭
    /// </summary>
    public class DownDataViewModel : MiveDorViewModelBase, INavigationAware
    {
        private readonly NavManager _navManager;
        private readonly IEventAggregator _eventAggregator;

        public DownDataViewModel(NavManager navManager, IEventAggregator eventAggregator) : base(null)
        {
            _navManager = navManager;
            _eventAggregator = eventAggregator;
        }

        private string _dataName;

        /// <summary>
        /// 正在下载的数据
        /// </summary>
        public string DataName
        {
            get { return _dataName; }
            set { SetProperty(ref _dataName, value); }
        }

        private int _completedCount;

        /// <summary>
        /// 已下载完的数据种数
        /// </summary>
        public int CompletedCount
        {
            get { return _completedCount; }
            set { SetProperty(ref _completedCount, value); }
        }

        private int _totalCount;

        /// <summary>
        /// 要下载的数据种数
        /// </summary>
        public int TotalCount
        {
            get { return _totalCount; }
            set { SetProperty(ref _totalCount, value); }
        }

        private int _productPercent;

        /// <summary>
        /// 商品下载进度（百分比）
        /// </summary>
        public int ProductPercent
        {
            get { return _productPercent; }
            set { SetProperty(ref _productPercent, value); }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            _eventAggregator.GetEvent<DownLoadNotifyEvent>().Unsubscribe(OnProductProgress);
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            var parameters = navigationContext.Parameters;
            // reloadData and isFirstLogin together decide whether OnCompleted reloads cashier
            // data. fullSync and isTriggeredFromAppStartup are only passed on to StartDownloadAll.
            var reloadData = parameters.GetValue<bool>("_OpenFrom_DataUpdate");
            var fullSync = parameters.GetValue<bool>("_OpenFrom_DataFullUpdate");
            var isTriggeredFromAppStartup = parameters.GetValue<bool>("_StartupCheckUpdate");
            var isFirstLogin = parameters.GetValue<bool>("FirstLogin");

            // Reset on every navigation so a reopened screen does not start from the previous
            // run's counts and percentage.
            DataName = "";
            CompletedCount = 0;
            TotalCount = 0;
            ProductPercent = 0;
            // The subscription keeps a strong reference to the handler, so the Unsubscribe in
            // OnNavigatedFrom is what releases it. The handler runs on the publisher's thread.
            _eventAggregator.GetEvent<DownLoadNotifyEvent>().Subscribe(OnProductProgress, ThreadOption.PublisherThread, true);
            // The second callback runs once the base data is done, so products are always
            // downloaded after all base data. It switches the shown name before starting the
            // product download.
            DataDownloader.Instance.StartDownloadAll(OnProgress, tasks =>
            {
                DataName = "商品";
                // The flags are combined here, so a first login reloads data even when the
                // DataUpdate flag is absent or false.
                DataDownloader.Instance.StartDownloadProduct(() => OnCompleted(reloadData || isFirstLogin));
            }, fullSync, isTriggeredFromAppStartup);
        }

        private void OnProgress(DownloadCallbackArgs args)
        {
            DataName = args.DataName;
            CompletedCount = args.CompletedCount;
            TotalCount = args.TotalCount;
        }

        private void OnProductProgress((bool IsSuccessed, int DownloadType) progress)
        {
            // The tuple's DownloadType field is the value shown as the product percentage.
            ProductPercent = progress.DownloadType;
        }

        /// <summary>
        /// 下载完成：需要时重新加载收银用的数据，关闭下载页
        /// </summary>
        private void OnCompleted(bool reloadData)
        {
            // The reload runs before the close is dispatched, so the screen stays open until the
            // server-side data and pricer data are rebuilt.
            if (reloadData)
            {
                Pos.Instance.LoadServerSideData();
                OrderViewModel.Instance.ConfigPricerData();
            }

            // The close goes through the UI dispatcher because it changes a UI region.
            InvocationHelper.DispatchInUiThread(() => _navManager.CloseMask(RegionNames.DownData));
        }
    }
}
