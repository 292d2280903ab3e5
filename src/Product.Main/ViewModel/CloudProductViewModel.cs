/*
 * Backs a Prism dialog in the "MaskHost" region that shows either one cloud library product's
 * details or a pageable list of cloud products found by name. OnNavigatedTo picks the mode from
 * the navigation parameters. In list mode it takes the caller's list, paging cursor and search
 * text, so LoadMoreCommand can keep fetching pages by name from the product service. Choosing a
 * product hands it to the static FillingCallback and closes the dialog; CloseCommand closes it
 * without the callback. Each listed name is split into three display parts around the characters
 * it shares with the search text.
 */
using Prism.Commands;
using Prism.Regions;
using Product.Core.Interfaces;
using Product.Model;
using Product.Model.Request;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using MiveDor.Cashier.Infrastructure.Extensions;

namespace Product.Main.ViewModel
{
    /// <summary>
    /// INavigationAware makes Prism call OnNavigatedTo with the parameters each time the view is
    /// shown. IsNavigationTarget returns true, so an existing instance can be reused for a new
    /// navigation.
    /// </summary>
    public class CloudProductViewModel: ProductBaseViewModel, INavigationAware
    {
        private readonly INavRegionManager _navRegionManager;
        /// <summary>
        /// Source of the by-name cloud goods queries, used for both the first page and every later
        /// page.
        /// </summary>
        private readonly IProductService _productService;
        /// <summary>
        /// 填充回调
        /// </summary>
        public static Action<CloudProductModel> FillingCallback { get; set; }

        /// <summary>
        /// 关闭页面回调
        /// </summary>
        public static Action CloseCallback { get; set; }

        /// <summary>
        /// 填充按钮命令
        /// </summary>
        public DelegateCommand<object> FillingCommand
        {
            get => _fillingCommand;
            set
            {
                if (Equals(_fillingCommand, value))
                {
                    return;
                }

                _fillingCommand = value;
                OnPropertyChanged(() => FillingCommand);
            }
        }

        /// <summary>
        /// 商品详情命令
        /// </summary>
        public DelegateCommand<object> DetailCommand
        {
            get => _detailCommand;
            set
            {
                if (Equals(_detailCommand, value))
                {
                    return;
                }

                _detailCommand = value;
                OnPropertyChanged(() => DetailCommand);
            }
        }
        /// <summary>
        /// 名字直接填充命令
        /// </summary>
        public DelegateCommand FillingSingleCommand
        {
            get => _fillingSingleCommand;
            set
            {
                if (Equals(_fillingSingleCommand, value))
                {
                    return;
                }

                _fillingSingleCommand = value;
                OnPropertyChanged(() => FillingSingleCommand);
            }
        }


        public MiveDor.Cashier.Common.CommandBase.DelegateCommandAsync LoadMoreCommand
        {
            get => _loadMoreCommand;
            set
            {
                if (Equals(_loadMoreCommand, value))
                {
                    return;
                }

                _loadMoreCommand = value;
                OnPropertyChanged(() => LoadMoreCommand);
            }
        }

        private DelegateCommand<object> _fillingCommand;
        /// <summary>
        /// Page size sent with every query, both by QueryCloudGoodsList and by LoadMoreMethod.
        /// </summary>
        private int pagesize = 15; //默认数量
        private DelegateCommand<object> _detailCommand;
        private DelegateCommand _fillingSingleCommand;
        private MiveDor.Cashier.Common.CommandBase.DelegateCommandAsync _loadMoreCommand;

        /// <summary>
        /// False means detail mode and true means list mode; only OnNavigatedTo sets it.
        /// </summary>
        private bool _showList;

        public bool ShowList
        {
            get => _showList;
            set
            {
                if (_showList == value)
                {
                    return;
                }

                _showList = value;
                OnPropertyChanged(() => ShowList);
            }
        }


        private ProductDetailInfo _productDetail;
        public ProductDetailInfo ProductDetail
        {
            get => _productDetail;
            set
            {
                if (Equals(_productDetail, value))
                {
                    return;
                }

                SetProperty(ref _productDetail, value);
            }
        }

        private CloudProductModel _selectedProduct;
        public CloudProductModel SelectedProduct
        {
            get => _selectedProduct;
            set
            {
                if (Equals(_selectedProduct, value))
                {
                    return;
                }

                // Every item's Border is cleared, then the item just before the selection gets it.
                // Selecting index 3 marks index 2. A selection at index 0, or one not in the list
                // (IndexOf gives -1), leaves no item marked.
                var index = ProductList.IndexOf(value);
                foreach (var item in ProductList)
                {
                    item.Border = false;
                }

                if (index > 0)
                {
                    ProductList[index - 1].Border = true;
                }

                _selectedProduct = value;
                OnPropertyChanged(() => SelectedProduct);
            }
        }

        /// <summary>
        /// True while the last fetched page was reported as not the last one (IsLastPage is 0).
        /// When false, startId is left as it was.
        /// </summary>
        private bool _hasMoreItems;

        public bool HasMoreItems
        {
            get => _hasMoreItems;
            set
            {
                if (_hasMoreItems == value)
                {
                    return;
                }

                _hasMoreItems = value;
                OnPropertyChanged(() => HasMoreItems);
            }
        }

        /// <summary>
        /// Starts as an empty collection, so the SelectedProduct setter and LoadMoreMethod have a
        /// list to work on before any navigation fills it.
        /// </summary>
        private ObservableCollection<CloudProductModel> _productList = new ObservableCollection<CloudProductModel>();

        public ObservableCollection<CloudProductModel> ProductList
        {
            get => _productList;
            set
            {
                if (Equals(_productList, value))
                {
                    return;
                }
                _productList = value;
                OnPropertyChanged(() => ProductList);
            }
        }

        private string _goodsBitmapImage;

        /// <summary>
        /// 选中云商品图片
        /// </summary>
        public string GoodsBitmapImage
        {
            get => _goodsBitmapImage;
            set
            {
                if (string.Equals(_goodsBitmapImage, value, StringComparison.Ordinal))
                {
                    return;
                }

                _goodsBitmapImage = value;
                OnPropertyChanged(() => GoodsBitmapImage);
            }
        }

        private ICommand _closeCommand;

        /// <summary>
        /// 关闭
        /// </summary>
        public ICommand CloseCommand
        {
            get => _closeCommand;
            set
            {
                if (Equals(_closeCommand, value))
                {
                    return;
                }

                _closeCommand = value;
                OnPropertyChanged(() => CloseCommand);
            }
        }

        public CloudProductViewModel(INavRegionManager navRegionManager,
            IProductService productService)
        {
            _navRegionManager = navRegionManager;
            _productService = productService;
            // Each command is created once here. DelegateCommandAsync wraps the async
            // LoadMoreMethod.
            CloseCommand = new DelegateCommand(CloseMethod);
            FillingCommand = new DelegateCommand<object>(FillingMethod);
            FillingSingleCommand = new DelegateCommand(FillingSingleMethod);
            LoadMoreCommand = new MiveDor.Cashier.Common.CommandBase.DelegateCommandAsync(LoadMoreMethod);
        }

        private void CloseMethod()
        {
            // Uses the same region and view names as both filling paths, so all three close this
            // one dialog.
            _navRegionManager.CloseNavMaskHostRegion("MaskHost", "CloudProductView", true);
        }

        private void FillingMethod(object obj)
        {
            // FillingCallback is static, so the handler last assigned receives the product for
            // every instance. A null parameter passes null on, and any other non-CloudProductModel
            // parameter makes the cast throw before the dialog closes.
            FillingCallback?.Invoke((CloudProductModel)obj);
            _navRegionManager.CloseNavMaskHostRegion("MaskHost", "CloudProductView", true);
        }

        /// <summary>
        /// 名字填充单个
        /// </summary>
        private void FillingSingleMethod()
        {
            // Uses the current SelectedProduct rather than a command parameter, so the callback
            // gets null if nothing is selected.
            FillingCallback?.Invoke(SelectedProduct);
            _navRegionManager.CloseNavMaskHostRegion("MaskHost", "CloudProductView", true);
        }

        /// <summary>
        /// Fetches the page after startId with the same SearchName and appends it to ProductList,
        /// whereas QueryCloudGoodsList starts over and replaces the list.
        /// </summary>
        private async Task LoadMoreMethod()
        {
            var request = new Product.Model.Request.OpenCloudGoodsLibraryByNameReq()
            {
                StartId = startId,
                Size = pagesize,
                GoodsName = SearchName
            };
            var result = await _productService.QueryCloudGoodsInfoByName(request);
            // A missing result or page leaves ProductList, HasMoreItems and startId unchanged, so
            // running the command again asks for the same page.
            if (result?.SlideList == null)
            {
                return;
            }
            var productList = new System.Collections.ObjectModel.ObservableCollection<Model.CloudProductModel>();
            foreach (var item in result.SlideList)
            {
                // Price is formatted with two decimals, so 12.5 becomes "12.50". The three name
                // parts come from SqlitString and depend on the current SearchName.
                productList.Add(new Model.CloudProductModel
                {
                    Barcode = item.Barcode,
                    BrandId = item.BrandId,
                    BrandName = item.BrandName,
                    Price = item.Price.ToString("F2"),
                    Spec = item.Spec,
                    UnitId = item.UnitId,
                    UnitName = item.UnitName,
                    Name = item.Name,
                    MadeIn = item.MadeIn,
                    FirstName = SqlitString(item.Name, 0),
                    MidName = SqlitString(item.Name, 1),
                    LastName = SqlitString(item.Name, 2),
                    GoodsBitmapImage = MiveDor.Cashier.Common.Util.ResourceUtil.BuildOssmapImageUrl(""),

                });
            }
            // An IsLastPage of 0 means more pages exist. The cursor then moves to the StartId of
            // the last returned item, and the next request sends that value.
            HasMoreItems = result?.IsLastPage == 0 ? true : false;
            if (HasMoreItems)
            {
                startId = result.SlideList.LastOrDefault().StartId;
            }
            ProductList.AddRange(productList);
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Search text used in every query and in splitting names. It is set only from the
        /// navigation parameters.
        /// </summary>
        string SearchName;
        /// <summary>
        /// Paging cursor. Null requests the first page; otherwise it holds the StartId of the last
        /// item already loaded.
        /// </summary>
        long? startId;
        /// <summary>
        /// Reloads from the first page: it resets the cursor, queries with the current SearchName
        /// and replaces ProductList. As async void it returns to the caller at the first await, and
        /// the list changes later when the query completes.
        /// </summary>
        public async void QueryCloudGoodsList()
        {
            startId = null;
            var request = new Product.Model.Request.OpenCloudGoodsLibraryByNameReq()
            {
                StartId = startId,
                Size = pagesize,
                GoodsName = SearchName
            };
            var result = await _productService.QueryCloudGoodsInfoByName(request);
            if (result.SlideList != null)
            {
                var productList = new System.Collections.ObjectModel.ObservableCollection<Model.CloudProductModel>();
                foreach (var item in result.SlideList)
                {
                    productList.Add(new Model.CloudProductModel
                    {
                        Barcode = item.Barcode,
                        BrandId = item.BrandId,
                        BrandName = item.BrandName,
                        Price = item.Price.ToString("F2"),
                        Spec = item.Spec,
                        UnitId = item.UnitId,
                        UnitName = item.UnitName,
                        Name = item.Name,
                        MadeIn = item.MadeIn,
                        FirstName = SqlitString(item.Name, 0),
                        MidName = SqlitString(item.Name, 1),
                        LastName = SqlitString(item.Name, 2),
                        GoodsBitmapImage = MiveDor.Cashier.Common.Util.ResourceUtil.BuildOssmapImageUrl(""),
                        Category=item.Category
                    });
                }
                HasMoreItems = result?.IsLastPage == 0 ? true : false;
                if (HasMoreItems)
                {
                    startId = result.SlideList.LastOrDefault().StartId;
                }
                // Assigning a new collection raises the ProductList change notification, so a
                // bound view rebinds to the new list instead of receiving appended items.
                ProductList = productList;
            }
        }

        /// <summary>
        /// Returns one display part of name: 0 is the text before the shared text, 1 is the shared
        /// text and 2 is the text after it. For name "Cola" and SearchName "co", GetIntersection
        /// gives "o", because "C" and "c" differ there. The split then gives "C", "o" and "la".
        /// </summary>
        private string SqlitString(string name, int type)
        {
            string result = null;
            var intersection = GetIntersection(name, SearchName);//求交集
            // With no shared characters the whole name becomes the first part. If the shared
            // characters don't appear together in name, the split also returns one element. For
            // name "Apple Juice" and search "juice" the shared text is "euic", which is not found.
            var strList = intersection.Length == 0
                ? new[] { name }
                : Regex.Split(name, Regex.Escape(intersection), RegexOptions.IgnoreCase);
            switch (type)
            {
                case 0:
                    result = strList[0];
                    break;
                case 1:
                    // The middle part is the shared text cut out of the name, and empty when the
                    // split finds no match.
                    result = strList.Length > 1 ? intersection : string.Empty;
                    break;
                case 2:
                    // Only the text between the first and second match is used, so a name
                    // containing the shared text twice loses what follows the second match. With
                    // no match, or for a type other than 0, 1 or 2, result stays null.
                    if (strList.Length > 1)
                        result = strList[1];
                    break;
            }
            return result;
        }

        /// <summary>
        /// 两个字符串的交集
        /// </summary>
        private string GetIntersection(string name, string searchName)
        {
            // Keeps each shared character once, in the order it first appears in name. For "ABAC"
            // and "CA" the result is "AC".
            HashSet<char> sharedChars = new HashSet<char>(name);
            HashSet<char> searchChars = new HashSet<char>(searchName);
            // HashSet<char> compares characters exactly, so this intersection is case-sensitive,
            // while the split in SqlitString ignores case.
            sharedChars.IntersectWith(searchChars);
            string result = "";
            foreach (char c in name)
            {
                if (sharedChars.Contains(c))
                {
                    result += c;
                    sharedChars.Remove(c);
                }
            }
            return result;
        }

        /// <summary>
        /// Detail mode takes priority: when "LibraryProductInfo" is present, the list parameters
        /// are not read. SalePrice stays null when the DTO has no price.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            var navigationParameter = navigationContext.Parameters;
            if (navigationParameter.TryGetValue("LibraryProductInfo", out MiveDor.Cashier.Dtos.Product.QueryCloudGoodsLibDto dto))
            {
                ShowList = false;
                ProductDetail = new ProductDetailInfo()
                {
                    PName = dto.Name,
                    BarCode = dto.Barcode,
                    SalePrice = dto.Price?.ToString("F2"),
                    ProductArea = dto.MadeIn,
                    GoodsSpec = dto.Spec,
                    PuName = dto.Unit
                };
                // The image URL is built from the new detail's CoverImageAddress, which the
                // initializer above does not set.
                GoodsBitmapImage = MiveDor.Cashier.Common.Util.ResourceUtil.BuildOssmapImageUrl(ProductDetail.CoverImageAddress);
                return;
            }
            if (navigationParameter.TryGetValue("ProductList", out ObservableCollection<CloudProductModel> list))
            {
                ProductList = list;
                // Restores the caller's paging state, so LoadMoreCommand continues after the
                // caller's last page instead of starting over.
                HasMoreItems = navigationParameter.GetValue<bool>("HasMoreItems");
                startId = navigationParameter.GetValue<long>("startId");
                SearchName = navigationParameter.GetValue<string>("SearchName");
                ShowList = true;
            }
        }
    }
}
