/*
 * Lets the user choose which weighed products are assigned to a barcode scale. On navigation the
 * scale comes from the "Scale" parameter, the store's weighed products are listed, and those
 * already stored for that scale are pre-checked by product id. Saving deletes all of the scale's
 * stored rows, inserts one row per checked product, then publishes AddScaleViewCloseEvent; both
 * the save and back commands then go back in the mask host.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Service.Product;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 商品下发页的视图模型：列出门店的称重商品，勾选的即为下发到条码秤的商品
    /// </summary>
    public class ProductIssuedViewModel : MiveDorViewModelBase, INavigationAware
    {
        private readonly ProductService _productService = new ProductService();
        private readonly NavManager _navManager;
        private readonly IEventAggregator _eventAggregator;

        public ProductIssuedViewModel(NavManager navManager, IEventAggregator eventAggregator)
        {
            _navManager = navManager;
            _eventAggregator = eventAggregator;
            SaveCommand = new DelegateCommand(() =>
            {
                Save();
                _navManager.NavigateGoBack(NavNames.MaskHost);
            });
            BackCommand = new DelegateCommand(() => _navManager.NavigateGoBack(NavNames.MaskHost));
        }

        private BarCodeBalanceModel _scale;

        /// <summary>
        /// 下发到的条码秤
        /// </summary>
        public BarCodeBalanceModel Scale
        {
            get { return _scale; }
            set { SetProperty(ref _scale, value); }
        }

        private ObservableCollection<SelectProductModel> _products = new ObservableCollection<SelectProductModel>();

        /// <summary>
        /// 门店的称重商品，已下发到该秤的为勾选
        /// </summary>
        public ObservableCollection<SelectProductModel> Products
        {
            get { return _products; }
            set { SetProperty(ref _products, value); }
        }

        public DelegateCommand SaveCommand { get; }

        public DelegateCommand BackCommand { get; }

        /// <summary>
        /// 以勾选的商品替换该秤的商品：仍在秤上的商品保留原有的PLU码和热键，新勾选的以商品的电子秤码为PLU码。
        /// 保存后通知已下发商品页刷新
        /// </summary>
        public void Save()
        {
            // Existing rows are read before the delete below because they are the source of the
            // kept PLU codes and hot keys; reading them after the delete would find nothing.
            var issued = _productService.GetBarcodeScaleProdutsByBalanceId(Scale.balanceId);
            var chosen = Products.Where(o => o.IsChecked).ToList();
            // Every row for the scale is removed, so unchecked products drop off the scale without
            // a separate delete for them.
            _productService.DeleteScaleProducts(Scale.balanceId);
            foreach (var product in chosen)
            {
                // An existing row is reused whole, so its price, name and other stored fields are
                // written back as they were rather than taken from the current product list.
                // Example: a scale holding A and B, with B unchecked and C checked, ends with A's
                // old row and a new row for C whose inBalanceCode is C's steelyardCode; B is gone.
                var row = issued.Find(o => o.productId == product.productId.ToString()) ?? new PosProductInBalanceDto
                {
                    balanceId = Scale.balanceId,
                    productId = product.productId.ToString(),
                    productBarCode = product.productBarCode,
                    inBalanceCode = product.steelyardCode,
                    prodtceName = product.prodtceName,
                    productUnit = product.productUnit,
                    productUnitId = product.productUnitId,
                    salePrice = product.salePrice,
                    vipPrice = product.vipPrice,
                    productCatorgryId = product.productCatorgryId,
                    validDays = product.expireDays,
                    weightWay = product.weightWay,
                    labelNo = product.labelNo,
                    SpecId = product.specId,
                    coverImageAddress = product.coverImageAddress
                };
                _productService.InsertScaleProducts(row);
            }
            _eventAggregator.GetEvent<AddScaleViewCloseEvent>().Publish();
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Scale must be supplied under "Scale", since its balanceId is used for the lookup on
            // the next line.
            Scale = navigationContext.Parameters.GetValue<BarCodeBalanceModel>("Scale");
            // Ids are compared as strings, matching how productId is stored on scale rows.
            var issued = _productService.GetBarcodeScaleProdutsByBalanceId(Scale.balanceId).Select(o => o.productId).ToList();
            Products = new ObservableCollection<SelectProductModel>(_productService.GetProductInfosByWeightWayCategory().Select(o => new SelectProductModel
            {
                id = o.SpecId.ToString(),
                specId = o.SpecId,
                productId = o.Id,
                productBarCode = o.BarCode,
                steelyardCode = o.SteelyardCode,
                prodtceName = o.pName,
                mnemonicCode = o.MnemonicCode,
                productUnit = o.puName,
                productUnitId = o.UnitId,
                salePrice = o.SalePrice,
                vipPrice = o.VipPrice,
                productCatorgryId = o.CategoryId.ToString(),
                weightWay = (int)o.WeightWay,
                expireDays = o.ExpireDays,
                labelNo = o.BarcodeLabel,
                coverImageAddress = o.CoverImageAddress,
                IsChecked = issued.Contains(o.Id.ToString())
            }));
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true tells Prism to reuse this instance; OnNavigatedTo reloads the scale
            // and product list on each visit.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
    }
}
