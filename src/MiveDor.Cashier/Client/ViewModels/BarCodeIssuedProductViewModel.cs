/*
 * Lists the products already issued to one scale, which arrives as the "Scale" navigation
 * parameter. LoadProducts queries them by balanceId. It runs on each navigation to this page and
 * whenever AddScaleViewCloseEvent is published. ChooseProductsCommand opens ProductIssuedView for
 * the same scale. UploadCommand shows the scale-selection view in Element; once confirmed, it
 * calls Upload on the shared Pos.Instance.BarCodeBalanceViewModel and swaps in the status view.
 */
using System.Collections.ObjectModel;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Service.Product;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 条码秤已下发的商品页的视图模型：列出下发到条码秤的商品，选择下发的商品，把商品传到条码秤
    /// （选择条码秤、显示下发状态两个页面由共用的BarCodeBalanceViewModel执行）
    /// </summary>
    public class BarCodeIssuedProductViewModel : MiveDorViewModelBase, INavigationAware
    {
        private readonly ProductService _productService = new ProductService();
        private readonly NavManager _navManager;

        public BarCodeIssuedProductViewModel(NavManager navManager, IEventAggregator eventAggregator)
        {
            _navManager = navManager;
            // Subscribed in the constructor, before any navigation has set Scale, which is why
            // LoadProducts checks Scale for null.
            eventAggregator.GetEvent<AddScaleViewCloseEvent>().Subscribe(LoadProducts);
            ChooseProductsCommand = new DelegateCommand(() =>
            {
                var parameters = new NavigationParameters();
                parameters.Add("Scale", Scale);
                _navManager.RequestNavigate<ProductIssuedView>(NavNames.MaskHost, parameters, false);
            });
            UploadCommand = new DelegateCommand(SelectScalesToUpload);
            BackCommand = new DelegateCommand(() => _navManager.NavigateGoBack(NavNames.MaskHost));
        }

        private BarCodeBalanceModel _scale;

        /// <summary>
        /// 当前条码秤
        /// </summary>
        public BarCodeBalanceModel Scale
        {
            get { return _scale; }
            set { SetProperty(ref _scale, value); }
        }

        private ObservableCollection<PosProductInBalanceDto> _products = new ObservableCollection<PosProductInBalanceDto>();

        /// <summary>
        /// 已下发到该秤的商品
        /// </summary>
        public ObservableCollection<PosProductInBalanceDto> Products
        {
            get { return _products; }
            set { SetProperty(ref _products, value); }
        }

        /// <summary>
        /// 选择下发的商品
        /// </summary>
        public DelegateCommand ChooseProductsCommand { get; }

        /// <summary>
        /// 传秤：选择条码秤后把商品下发到条码秤，显示下发状态
        /// </summary>
        public DelegateCommand UploadCommand { get; }

        public DelegateCommand BackCommand { get; }

        private void LoadProducts()
        {
            if (Scale != null)
            {
                // Replaces the whole collection with a fresh query instead of merging into the old
                // one.
                Products = new ObservableCollection<PosProductInBalanceDto>(_productService.GetBarcodeScaleProdutsByBalanceId(Scale.balanceId));
            }
        }

        private void SelectScalesToUpload()
        {
            var selectView = new SelectBalanceProductView();
            // There are three outcomes. Confirmed and Upload returns true shows the status view.
            // Confirmed but Upload returns false (already uploading, or no scale checked, with a
            // toast) leaves the select view open so the choice can be changed. Cancelled closes
            // the view.
            selectView.SelectedResultAction = sure =>
            {
                if (sure && Pos.Instance.BarCodeBalanceViewModel.Upload())
                {
                    var statusView = new DoUploadStatusView();
                    // Closing the status view only clears Element, and the background sync keeps
                    // running. Reopening the upload while it runs is refused by IsUploading.
                    statusView.CloseResultAction = _ => Element = null;
                    Element = statusView;
                }
                else if (!sure)
                {
                    Element = null;
                }
            };
            Element = selectView;
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            Scale = navigationContext.Parameters.GetValue<BarCodeBalanceModel>("Scale");
            LoadProducts();
        }

        /// <summary>
        /// Returning true reuses this instance, so OnNavigatedTo must reload Scale and Products
        /// each time.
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
