/*
 * Lists the products the server marks as new for the current store, one page at a time, and lets
 * the user tick items or take every new product through IEssentialProductSelector. Each loaded
 * page arrives fully ticked. The header check box mirrors the items as true, false or mixed
 * (null), and OnItemCheckedChanged is the hook that keeps that header and SelectedCount in step
 * after an item toggles. IsGlobalAllSelected switches selection to the whole server result: it
 * disables per-item ticking and makes GetSelectedProdcts refetch every new product instead of
 * reading the loaded page.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Prism.Commands;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Product.Item;
using MiveDor.Cashier.Pages.PriceTag.SchemePrint.Schemes;
using MiveDor.Cashier.Service.ServerApi.Model.Product;
using MiveDor.Cashier.Service.ServerApi.Model.Product.Item;
using MiveDor.Cashier.Service.ServerApi.Product;
using MiveDor.Cashier.UI.Manage.Processing;


namespace MiveDor.Cashier.Client.ViewModels
{
    public class NewProductSelectViewModel : MiveDorViewModelBase, IEssentialProductSelector
    {
        #region Model

        private int _totalCount;

        private int _selectedCount;

        private readonly ProductApi _productApi = new ProductApi();
        private readonly LoadingShowExecutor _loadingShowExecutor = new LoadingShowExecutor();
        private ObservableCollection<ClientGetProductInfoModel> _products;
        /// <summary>
        /// Starts as false; SetOrders sets it to true once a non-empty page is loaded.
        /// </summary>
        private bool? _isAllProductsChecked = false;

        private bool _isGlobalAllSelected;

        /// <summary>
        /// Changed only as the inverse of IsGlobalAllSelected, so item ticking is enabled exactly
        /// while global selection is off.
        /// </summary>
        private bool _isItemSelectEnabled = true;

        /// <summary>
        /// 创建我的模型实例，初始化必要数据。
        /// </summary>
        public NewProductSelectViewModel()
            : base()
        {
            Products = new ObservableCollection<ClientGetProductInfoModel>();
        }


        public int PageSize
        {
            get { return 200; }
        }

        public int TotalCount
        {
            get { return _totalCount; }
            set
            {
                if (_totalCount == value)
                {
                    return;
                }
                _totalCount = value;
                OnPropertyChanged("TotalCount");
            }
        }

        public int SelectedCount
        {
            get { return _selectedCount; }
            set
            {
                if (_selectedCount == value)
                {
                    return;
                }

                _selectedCount = value;
                OnPropertyChanged("SelectedCount");
            }
        }

        public ICommand PageChangedCommand
        {
            get
            {
                return
                    new DelegateCommand<string>(
                        (pageIndex) => { LoadProductsPagedAsync(pageIndex, PageSize); });
            }
        }

        public ObservableCollection<ClientGetProductInfoModel> Products
        {
            get { return _products; }
            set
            {
                if (Equals(_products, value))
                {
                    return;
                }
                _products = value;
                OnPropertyChanged("Products");
            }

        }

        public bool? IsAllProductsChecked
        {
            get { return _isAllProductsChecked; }
            set
            {
                if (Equals(_isAllProductsChecked, value))
                {
                    return;
                }
                // Only a definite true or false is pushed onto every item. Null is the mixed state
                // that OnItemCheckedChanged produces, and it must leave the individual ticks
                // untouched. Items are changed before the field, so the header notification
                // follows the item updates.
                if (value != null)
                {
                    SelectAllOrNot(value.Value);
                }
                _isAllProductsChecked = value;
                OnPropertyChanged("IsAllProductsChecked");
            }
        }

        public bool IsGlobalAllSelected
        {
            get { return _isGlobalAllSelected; }
            set
            {
                if (_isGlobalAllSelected == value) return;
                _isGlobalAllSelected = value;
                OnPropertyChanged("IsGlobalAllSelected");
                // Turning global selection on (true) disables item ticking (false), and turning it
                // off re-enables ticking.
                IsItemSelectEnabled = !value;
            }
        }

        public bool IsItemSelectEnabled
        {
            get { return _isItemSelectEnabled; }
            set
            {
                if (_isItemSelectEnabled == value) return;
                _isItemSelectEnabled = value;
                OnPropertyChanged("IsItemSelectEnabled");
            }
        }

        private void SelectAllOrNot(bool isChecked)
        {
            foreach (var productState in Products)
            {
                productState.IsChecked = isChecked;
            }
        }
        #endregion

        #region Request

        public List<EssentialPricedProduct> GetSelectedProdcts()
        {
            // In global mode the page's ticks are ignored and the full new-product list is fetched
            // from the server.
            if (IsGlobalAllSelected)
            {
                return GetAllNewProducts();
            }

            // Otherwise only ticked items in the currently loaded page are returned, in page
            // order.
            return
                Products.FindAll(o => o.IsChecked)
                    .Select(o => ConvertToEssentialProduct(o))
                    .ToList();
        }

        private List<EssentialPricedProduct> GetAllNewProducts()
        {
            // Page 1 with int.MaxValue as the page size asks the server for every new product in
            // one response.
            var httpReturnData = GetProducts(1, int.MaxValue);
            // Null or empty data yields an empty list rather than a null.
            if (!httpReturnData.data.IsNotNullAndEmpty())
            {
                return new List<EssentialPricedProduct>();
            }
            return
                httpReturnData
                    .data
                    .Select(ConvertToEssentialProduct)
                    .ToList();
        }

        /// <summary>
        /// The server product id becomes SpecId. ProductId and Quantity keep their defaults, unlike
        /// the label-order selector, which fills both.
        /// </summary>
        private static EssentialPricedProduct ConvertToEssentialProduct(ClientGetProductInfoModel clientProduct)
        {
            return new EssentialPricedProduct()
            {
                SpecId = clientProduct.id,
                BarCode = clientProduct.barCode,
                ProductName = clientProduct.pname,
            };
        }
        #endregion

        public override void InitData()
        {
            LoadProductsPagedAsync("0", PageSize);
        }

        public void OnItemCheckedChanged()
        {
            // With 3 items and 2 ticked, neither All test holds, so the header becomes null and
            // SelectedCount becomes 2. An empty page satisfies the first All test, which gives
            // true and a count of 0. Setting true here also re-ticks every item through
            // SelectAllOrNot, and every item is already ticked in that case.
            if (Products.All(o => o.IsChecked))
            {
                IsAllProductsChecked = true;
            }
            else if (Products.All(o => !o.IsChecked))
            {
                IsAllProductsChecked = false;
            }
            else
            {
                IsAllProductsChecked = null;
            }

            // Counts only items on the loaded page, which replaces the whole-result total that
            // SetOrders writes.
            SelectedCount = Products.Count(o => o.IsChecked);
        }

        #region Private
        private void LoadProductsPagedAsync(string pageIndex, int pageSize)
        {
            _loadingShowExecutor.ExecuteActionAsync(() =>
            {
                // The page index string is converted with ToInt before the server call; InitData
                // passes "0".
                LoadOrdersPagedInternal(pageIndex.ToInt(), pageSize);
            }, null);
        }

        private void LoadOrdersPagedInternal(int pageIndex, int pageSize)
        {
            var result = GetProducts(pageIndex, pageSize);
            SetOrders(result.data);
            TotalCount = result.total;
        }

        private ApiPagedResponse<ClientGetProductInfoModel> GetProducts(int pageIndex, int pageSize)
        {
            // selectNew restricts the query to new products, and storeId scopes it to the current
            // store.
            var filterParam = new UnifiedProductListApiParam
            {
                pageSize = pageSize,
                pageNum = pageIndex,
                selectNew = true,
                storeId = ShareData.StoreId,
            };

            return _productApi.GetUnifiedProducts(filterParam);
        }

        private void SetOrders(List<ClientGetProductInfoModel> products)
        {
            InvocationHelper.DispatchInUiThreadAsync(() =>
            {
                Products.Clear();
                // Items are ticked before being wrapped in the new collection, so every row
                // appears selected as soon as it is bound.
                products.ForEach(o => o.IsChecked = true);
                Products = new ObservableCollection<ClientGetProductInfoModel>(products);
                if (Products.Any())
                {
                    IsAllProductsChecked = true;
                    // SelectedCount takes TotalCount, the server's total for the whole query, as
                    // it stands when this dispatched action runs. If the header is already true,
                    // its setter returns early, which is harmless because the items were ticked
                    // above.
                    SelectedCount = TotalCount;
                }
            });
        }
        #endregion Private
    }

}
