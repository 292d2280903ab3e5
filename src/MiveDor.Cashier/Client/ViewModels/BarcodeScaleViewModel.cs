/*
 * Backs the main barcode scale page. Each navigation to it reloads the store's scales from
 * BarcodeScaleService and keeps the current Title unless a new one is passed. Product and
 * promotion sync commands go straight to the BarcodeScaleSyncManager singleton, with no scale
 * choice or progress shown here. Add, Issue and Transfer navigate within the mask host; Issue and
 * Transfer pass the clicked scale under the "Scale" key.
 */
using System.Collections.ObjectModel;
using Prism.Commands;
using Prism.Regions;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Service.Peripheral.BarcodeScales;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 条码秤：列出门店的条码秤及其连接与传秤状态，新增条码秤、给条码秤下发商品、转移条码秤的商品，
    /// 把商品与促销同步到条码秤
    /// </summary>
    public class BarcodeScaleViewModel : MiveDorViewModelBase, INavigationAware
    {
        private readonly BarcodeScaleService _barcodeScaleService = new BarcodeScaleService();
        private readonly NavManager _navManager;

        public BarcodeScaleViewModel(NavManager navManager)
        {
            _navManager = navManager;
            // Unlike the issue page's upload, these triggers take no scale selection and report no
            // progress to this view model.
            SyncProductsCommand = new DelegateCommand(() => BarcodeScaleSyncManager.Instance.TriggerProductSync());
            SyncPromotionsCommand = new DelegateCommand(() => BarcodeScaleSyncManager.Instance.TriggerPromotionSync());
            CloseCommand = new DelegateCommand(() => _navManager.CloseMask(NavNames.MaskHost));
            AddCommand = new DelegateCommand(() => _navManager.RequestNavigate<SelectBarCodeScaleAddTypeView>(NavNames.MaskHost, null, false));
            // The scale is the row's command parameter. The target pages read it under the "Scale"
            // key in their OnNavigatedTo.
            IssueCommand = new DelegateCommand<BarCodeBalanceModel>(scale => NavigateWithScale<BarCodeIssuedProductView>(scale));
            TransferCommand = new DelegateCommand<BarCodeBalanceModel>(scale => NavigateWithScale<TransferScalePage>(scale));
        }

        private string _title;

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        private ObservableCollection<BarCodeBalanceModel> _scales = new ObservableCollection<BarCodeBalanceModel>();

        /// <summary>
        /// 门店的条码秤
        /// </summary>
        public ObservableCollection<BarCodeBalanceModel> Scales
        {
            get { return _scales; }
            set { SetProperty(ref _scales, value); }
        }

        public DelegateCommand SyncProductsCommand { get; }

        public DelegateCommand SyncPromotionsCommand { get; }

        public DelegateCommand CloseCommand { get; }

        /// <summary>
        /// 新增条码秤
        /// </summary>
        public DelegateCommand AddCommand { get; }

        /// <summary>
        /// 查看并选择条码秤下发的商品
        /// </summary>
        public DelegateCommand<BarCodeBalanceModel> IssueCommand { get; }

        /// <summary>
        /// 把条码秤的商品转移到另一台条码秤
        /// </summary>
        public DelegateCommand<BarCodeBalanceModel> TransferCommand { get; }

        /// <summary>
        /// T is the view type to open. Every scale page gets its scale under the same key, so pages
        /// added later must read "Scale".
        /// </summary>
        private void NavigateWithScale<T>(BarCodeBalanceModel scale)
        {
            var parameters = new NavigationParameters();
            parameters.Add("Scale", scale);
            _navManager.RequestNavigate<T>(NavNames.MaskHost, parameters, false);
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Coming back from the scale's own pages brings no title; the one given on opening stays.
            if (navigationContext.Parameters.ContainsKey("Title"))
            {
                Title = navigationContext.Parameters.GetValue<string>("Title");
            }
            // Reloaded on every visit, so a scale saved on the manual-add page appears once that
            // page navigates back here.
            Scales = new ObservableCollection<BarCodeBalanceModel>(_barcodeScaleService.GetBarcodeScaleGroups());
        }

        /// <summary>
        /// Returning true reuses this instance, which is what lets Title survive returns that carry
        /// no title.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
    }
}
