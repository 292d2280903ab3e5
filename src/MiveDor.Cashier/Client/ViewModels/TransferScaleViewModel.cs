/*
 * Backs a page that moves the product list of one barcode scale onto another scale of the store.
 * OnNavigatedTo reads the source scale from the "Scale" navigation parameter, loads that scale's
 * products, lists every other scale as a possible target, and clears any earlier target choice.
 * TransferCommand runs Transfer and then navigates back in the MaskHost region. Transfer copies
 * each source product the target does not yet hold, moving it under the target's balanceId, and
 * then deletes the source scale's products. BackCommand only navigates back.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Prism.Commands;
using Prism.Regions;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Service.Peripheral.BarcodeScales;
using MiveDor.Cashier.Service.Product;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 条码秤转移页的视图模型：把一台条码秤的商品转移到另一台条码秤
    /// </summary>
    public class TransferScaleViewModel : MiveDorViewModelBase, INavigationAware
    {
        /// <summary>
        /// Each instance creates its own services with new instead of resolving them from the
        /// container.
        /// </summary>
        private readonly BarcodeScaleService _barcodeScaleService = new BarcodeScaleService();
        private readonly ProductService _productService = new ProductService();
        private readonly NavManager _navManager;

        public TransferScaleViewModel(NavManager navManager)
        {
            _navManager = navManager;
            // Navigation back happens only after Transfer has returned.
            TransferCommand = new DelegateCommand(() =>
            {
                Transfer();
                _navManager.NavigateGoBack(NavNames.MaskHost);
            });
            BackCommand = new DelegateCommand(() => _navManager.NavigateGoBack(NavNames.MaskHost));
        }

        private BarCodeBalanceModel _scale;

        /// <summary>
        /// 转出的条码秤
        /// </summary>
        public BarCodeBalanceModel Scale
        {
            get { return _scale; }
            set { SetProperty(ref _scale, value); }
        }

        private ObservableCollection<PosProductInBalanceDto> _products = new ObservableCollection<PosProductInBalanceDto>();

        /// <summary>
        /// 转出条码秤的商品
        /// </summary>
        public ObservableCollection<PosProductInBalanceDto> Products
        {
            get { return _products; }
            set { SetProperty(ref _products, value); }
        }

        private ObservableCollection<BarCodeBalanceModel> _targetScales = new ObservableCollection<BarCodeBalanceModel>();

        /// <summary>
        /// 可转入的条码秤（门店的其他条码秤）
        /// </summary>
        public ObservableCollection<BarCodeBalanceModel> TargetScales
        {
            get { return _targetScales; }
            set { SetProperty(ref _targetScales, value); }
        }

        private BarCodeBalanceModel _targetScale;

        /// <summary>
        /// 转入的条码秤
        /// </summary>
        public BarCodeBalanceModel TargetScale
        {
            get { return _targetScale; }
            set { SetProperty(ref _targetScale, value); }
        }

        public DelegateCommand TransferCommand { get; }

        public DelegateCommand BackCommand { get; }

        /// <summary>
        /// 把转出条码秤的商品移到转入条码秤：转入秤已有的商品不重复添加，转出秤的商品清空
        /// </summary>
        public void Transfer()
        {
            Assert.NotNull(TargetScale, "请选择转入的条码秤");

            // These are the product ids already on the target scale, and a source product with one
            // of them is skipped. For example, if the source holds products 1, 2 and 3 and the
            // target holds 2, only 1 and 3 are inserted.
            var targetProductIds = _productService.GetBarcodeScaleProdutsByBalanceId(TargetScale.balanceId).Select(o => o.productId).ToList();
            foreach (var product in Products.Where(o => !targetProductIds.Contains(o.productId)))
            {
                // Before insertion, the id of the source row is cleared to 0 and its balanceId is
                // switched to the target's. Both changes are made on the same objects held in
                // Products.
                product.id = 0;
                product.balanceId = TargetScale.balanceId;
                _productService.InsertScaleProducts(product);
            }
            // Every source product is deleted, including those skipped because the target already
            // had them, so the source scale ends up empty.
            _productService.DeleteScaleProducts(Scale.balanceId);
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            Scale = navigationContext.Parameters.GetValue<BarCodeBalanceModel>("Scale");
            Products = new ObservableCollection<PosProductInBalanceDto>(_productService.GetBarcodeScaleProdutsByBalanceId(Scale.balanceId));
            // The source scale is filtered out by balanceId, so it can never be chosen as its own
            // target.
            TargetScales = new ObservableCollection<BarCodeBalanceModel>(_barcodeScaleService.GetBarcodeScaleGroups().Where(o => o.balanceId != Scale.balanceId));
            // The target is cleared on every arrival, so the choice from an earlier visit is never
            // reused.
            TargetScale = null;
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true lets the region reuse this instance, which is why OnNavigatedTo
            // reloads all of its state each time.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
    }
}
