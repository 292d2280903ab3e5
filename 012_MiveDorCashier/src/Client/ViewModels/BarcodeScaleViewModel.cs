using System.Collections.ObjectModel;
using Prism.Commands;
using Prism.Regions;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Service.Peripheral.BarcodeScales;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 条码秤：列出门店的条码秤，把商品与促销同步到条码秤
    /// </summary>
    public class BarcodeScaleViewModel : MiveDorViewModelBase, INavigationAware
    {
        private readonly BarcodeScaleService _barcodeScaleService = new BarcodeScaleService();
        private readonly NavManager _navManager;

        public BarcodeScaleViewModel(NavManager navManager)
        {
            _navManager = navManager;
            SyncProductsCommand = new DelegateCommand(() => BarcodeScaleSyncManager.Instance.TriggerProductSync());
            SyncPromotionsCommand = new DelegateCommand(() => BarcodeScaleSyncManager.Instance.TriggerPromotionSync());
            CloseCommand = new DelegateCommand(() => _navManager.CloseMask(NavNames.MaskHost));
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

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            Title = navigationContext.Parameters.GetValue<string>("Title");
            Scales = new ObservableCollection<BarCodeBalanceModel>(_barcodeScaleService.GetBarcodeScaleGroups());
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
    }
}
