/*
 * Runs the add-and-edit product form as a Prism view model. It holds the bound fields, validates
 * them, uploads a pending local cover image, posts the product through
 * IProductAdd.AddOrEditProduct and then writes it to the local store with SaveDb. On each
 * navigation it resets the form (InitUI), loads units (InitData), reads the ProductInfo,
 * ProductCode and Title parameters, and fills every field from the stored detail when an existing
 * product was passed (LoadData). Typing a name or entering a barcode queries the cloud goods
 * library and opens CloudProductView in the MaskHost region; a pick comes back through
 * FillProductInfo. For combination (MakeUp) products it also keeps a child product list, edited on
 * the main panel or on a category-filtered selection page that works on separate S_ lists until
 * confirmed.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Regions;
using Product.Controls.Controls;
using Product.Core.Events;
using Product.Core.Interfaces;
using Product.Detail.Model;
using Product.Infrastructure.Enums;
using Product.Infrastructure.Extensions;
using Product.Infrastructure.Utils;
using Product.Main.Behavior;
using Product.Main.CommonHelper;
using Product.Main.Views;
using Product.Main.Views.MakeUp;
using Product.Model;
using Product.Model.Product;
using Product.Model.Request;
using Product.Model.Response;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Common.Event;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Dtos.Param;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Product.Main.ViewModel
{
    /// <summary>
    /// INavigationAware lets Prism call OnNavigatedTo with the navigation parameters each time the
    /// view is shown. Because the instance is reused, OnNavigatedTo resets every field before
    /// loading. Several results come back through callbacks set on other view-model types (unit,
    /// category, tag, image, upload and cloud pickers), so the most recent assignment decides which
    /// method receives them.
    /// </summary>
    public class AddProductViewModel : ProductBaseViewModel, INavigationAware
    {
        private readonly INavRegionManager _navRegionManager;
        private readonly IContainerProvider _containerProvider;
        private readonly IProductAdd _productAddService;
        private readonly IProductDetailInfoService _productDetailInfoService;
        private readonly IProductService _productService;
        private readonly IProductCategoryService _productCategoryService;
        private readonly IEventAggregator _eventAggregator;
        private readonly IRegionManager _regionManager;
        /// <summary>
        /// The name text sent to the cloud name search. EnterMethod and ShowCloudProductList copy
        /// it from PName before calling QueryCloudGoodsList, and SqlitString splits each result
        /// name against it, so it must be non-null by then.
        /// </summary>
        private string SearchName;
        /// <summary>
        /// Paging cursor for the cloud name search. QueryCloudGoodsList resets it to null and sets
        /// it to the last result's StartId when more pages exist. It is then passed on to
        /// CloudProductView together with the list.
        /// </summary>
        private long? startId;
        /// <summary>
        /// Set true only around LoadData's assignment of PName, so that filling in an existing
        /// product's name does not start a cloud search.
        /// </summary>
        private bool isEditPage = false;
        private readonly AddTypeHelper _addTypeHelper;
        /// <summary>
        /// True for the whole of OnNavigatedTo. ClearChildProducts and MakeUpRegionManger check it
        /// to skip the weighed-child prompt, focus moves and the CanOverInventory default while the
        /// form is being populated.
        /// </summary>
        private bool isloading = false;

        private TagLableViewModel _tagLableVm;
        private MivedorProductType _productType;
        /// <summary>
        /// The product being edited, taken from the ProductInfo navigation parameter. Null or an Id
        /// of 0 means add mode. InitData and OnNavigatedFrom clear it, and Save reads its Id and
        /// SpecId when IsEdit is true.
        /// </summary>
        private ProductInfo _productInfo;
        private ObservableCollection<TagModelExtend> _tagModels;
        private ObservableCollection<ComboBoxInfo> _labelList;
        private ProductDetailInfo _productDetail;
        private UserControl _makeUpContent;
        private UserControl _aiImageContent;
        private UserControl _selectProductContent;
        private ProductWeightWay _weightWay;
        private bool _isWeight;
        private bool _isWeightMakeUp;
        private bool _hasMoreItems;
        private bool _onlyMustFill;
        private string _pName;
        private string _price;
        private bool _isRealPrice;
        private string _barCode;
        private ProductUnitModel _unit;
        /// <summary>
        /// Every unit loaded by InitData. FilterUnits derives Units from it, so it stays null until
        /// the first InitData, and FilterUnits returns early before then.
        /// </summary>
        private List<ProductUnitModel> allUnits;
        private List<ProductUnitModel> _units;
        private CoolType _category;
        private string _pLUCode;
        private decimal? _purchasePrice;
        private string _purchasePriceDisplay;
        private string _initInventory;
        private bool _canOverInventory;
        private string _grossProfit;
        private string _memberPrice;
        private string _numHelper;
        private bool _isEdit;
        private bool _canEdit;
        private bool _isBrandUser;
        private bool _canEditPrice;
        private string _productImage;
        private string _goodsBitmapImage;
        private bool isLocalImage;
        private string _imageUri;
        private ObservableCollection<BarCodeModel> _barCodeItems;
        private string _title;
        private ICommand _categoryClickCmd;
        private ICommand _productTypeClickCmd;
        private ICommand _cancelCmd;
        private ICommand _saveCmd;
        private ICommand _saveContinueAddCmd;
        private ICommand _editCmd;
        private ICommand _addBarCodeCmd;
        private ICommand _createBarCookeCmd;
        private ICommand _addTagCommand;
        private ICommand _deleteTagCommand;
        private ICommand _addLocalImageCommand;
        private ICommand _addAiImageCommand;
        private ICommand _enterCommand;
        private ICommand _cancelCommand;
        private bool isSearching;
        /// <summary>
        /// Page index passed to SearchProductsPaging. ShowFirstPage resets it to 0, and
        /// EnterClickMethod uses its current value.
        /// </summary>
        private int pagenumb;
        private Visibility _searchVisibility;
        private string _productCode;
        private List<ProductInfo> searchPosProductItems;
        private ObservableCollection<ProductInfo> detailPosProductItems;
        private int _selectedItemIndex;
        private int _itemHeight;
        private int _columns;
        private ICommand _clearSearchTextCommand;
        private ICommand _selectProductCommand;
        private ICommand _enterClickCommand;
        private ICommand _addProductCommand;
        private ICommand _deleCurrOrderItemCommand;
        private ICommand _jumpToSelectProductCommand;
        private ICommand _addNumCommand;
        private ICommand _subNumCommand;
        private ICommand _goodsItemsLoadedCmd;
        private bool showPictureMode;
        private FontWeight fontWeight;
        private int goodsCount;
        private Visibility goodsVisibility;
        private CategoryNode selectOneLevelCategory;
        private CategoryNode selectSecondLevelCategory;
        private List<CategoryNode> oneLevelCategroy;
        private ObservableCollection<CategoryNode> secondLevelCategroy;
        private bool _s_OnlyCommon;
        private bool _s_OnlyUnCommon;
        /// <summary>
        /// True while the child-product selection page is open. AddProductMethod,
        /// DeleCurrOrderItemMethod, SelectProductMethod and ShowFirstPage use it to choose between
        /// the S_ working lists and the main child list.
        /// </summary>
        private bool isSelectedPage;
        /// <summary>
        /// Working copies used only by the selection page. AddMakeUpProductMethod copies
        /// S_DetailPosProductItems back into DetailPosProductItems on confirm, and
        /// ExitSelectProductMethod leaves them unused.
        /// </summary>
        private List<ProductInfo> s_searchPosProductItems;
        private ObservableCollection<ProductInfo> s_detailPosProductItems;
        private int s_itemHeight;
        private int s_columns;
        private int s_goodsCount;
        private ICommand _exitSelectProductCommand;
        private ICommand _addMakeUpProductCmd;
        private ICommand s_goodsItemsLoadedCmd;

        /// <summary>
        /// One-shot suppression flag. It is set to false just before PName is assigned from cloud
        /// data, so the ShowCloudProductList call triggered by that assignment skips the search and
        /// sets it back to true.
        /// </summary>
        private bool NeedSearchProductByName = true;
        /// <summary>
        /// Page size for the cloud name search. pageSize, two fields below, is the page size for
        /// the local product search.
        /// </summary>
        private int pagesize = 15;
        private ObservableCollection<CloudProductModel> _productList = new ObservableCollection<CloudProductModel>();
        private int pageSize = 50;
        /// <summary>
        /// Shared by the name-search wait and InitProduct. InitProduct cancels and replaces it,
        /// which also cancels a name-search wait that started with the old source.
        /// </summary>
        private CancellationTokenSource _cts = new CancellationTokenSource();
        private bool showBarCode = true;
        private bool showPrice = true;
        private bool showUnit = true;

        /// <summary>
        /// Current page of cloud matches. QueryCloudGoodsList replaces it rather than appending,
        /// and the same collection is handed to CloudProductView.
        /// </summary>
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

                OnPropertyChanged(nameof(ProductList));
            }
        }
        public IRegionManager TRegionManager => _regionManager;


        /// <summary>
        /// The tag picker view model last reported through TagCallBack. DeleteTagMethod uses it to
        /// keep the picker's selection in step with TagModels.
        /// </summary>
        private TagLableViewModel TagLableVm
        {
            get => _tagLableVm;
            set
            {
                if (Equals(_tagLableVm, value))
                {
                    return;
                }

                _tagLableVm = value;

                OnPropertyChanged(nameof(TagLableVm));
            }
        }

        /// <summary>
        /// Tags shown on the form, with the add button (IsAddBtn) kept as the last element. New
        /// tags are inserted at Count - 1, and the button is filtered out before the tags are saved
        /// or handed to the picker.
        /// </summary>
        public ObservableCollection<TagModelExtend> TagModels
        {
            get => _tagModels;
            set
            {
                if (Equals(_tagModels, value))
                {
                    return;
                }

                _tagModels = value;

                OnPropertyChanged(nameof(TagModels));
            }
        }


        /// <summary>
        /// Read-only label chips for an existing product, rebuilt by InitLabelData.
        /// </summary>
        public ObservableCollection<ComboBoxInfo> LabelList
        {
            get => _labelList;
            set
            {
                if (Equals(_labelList, value))
                {
                    return;
                }

                _labelList = value;

                OnPropertyChanged(nameof(LabelList));
            }
        }

        /// <summary>
        /// Stored detail of the product under edit, loaded by LoadData. Save reads its SpStatus
        /// when IsEdit is true.
        /// </summary>
        public ProductDetailInfo ProductDetail
        {
            get => _productDetail;
            set
            {
                if (Equals(_productDetail, value))
                {
                    return;
                }

                _productDetail = value;
                OnPropertyChanged(nameof(ProductDetail));
            }
        }
        /// <summary>
        /// Changing the type re-filters the units and, for MakeUp, creates or focuses the
        /// combination panel. SetProperty runs first so that FilterUnits and MakeUpRegionManger see
        /// the new value.
        /// </summary>
        public MivedorProductType ProductType
        {
            get => _productType;
            set
            {
                if (_productType == value)
                {
                    return;
                }

                SetProperty<MivedorProductType>(ref _productType, value);
                FilterUnits();

                MakeUpRegionManger();
            }
        }

        /// <summary>
        /// Combination-product panel. MakeUpRegionManger creates it once and keeps it afterwards,
        /// with this view model as its DataContext.
        /// </summary>
        public UserControl MakeUpContent
        {
            get => _makeUpContent;
            set
            {
                if (Equals(_makeUpContent, value))
                {
                    return;
                }

                _makeUpContent = value;

                OnPropertyChanged(nameof(MakeUpContent));
            }
        }

        /// <summary>
        /// A shared side-panel slot that holds either the image search view or the tag picker. Each
        /// opener checks which view is there, and setting it to null closes whichever is shown.
        /// </summary>
        public UserControl AiImageContent
        {
            get => _aiImageContent;
            set
            {
                if (Equals(_aiImageContent, value))
                {
                    return;
                }

                SetProperty(ref _aiImageContent, value);
            }
        }

        /// <summary>
        /// Child-product selection page. It is non-null while open; JumpToSelectProductMethod
        /// creates it and ExitSelectProductMethod clears it.
        /// </summary>
        public UserControl SelectProductContent
        {
            get => _selectProductContent;
            set
            {
                if (Equals(_selectProductContent, value))
                {
                    return;
                }

                SetProperty(ref _selectProductContent, value);
            }
        }
        public ProductWeightWay WeightWay
        {
            get => _weightWay;
            set
            {
                if (_weightWay == value)
                {
                    return;
                }

                _weightWay = value;

                OnPropertyChanged(nameof(WeightWay));
            }
        }
        /// <summary>
        /// For Weigh products: true means sold by weight and false means sold by count, which Save
        /// sends as WEIGHING or COUNT. Each change re-filters the units.
        /// </summary>
        public bool IsWeigh
        {
            get => _isWeight;
            set
            {
                if (_isWeight == value)
                {
                    return;
                }

                SetProperty<bool>(ref _isWeight, value);
                FilterUnits();
            }
        }
        /// <summary>
        /// For MakeUp products: true means a weighed combination. Each change re-filters the units
        /// and runs ClearChildProducts, which may ask the user and reset the flag back through this
        /// same setter.
        /// </summary>
        public bool IsWeighMakeUp
        {
            get => _isWeightMakeUp;
            set
            {
                if (_isWeightMakeUp == value)
                {
                    return;
                }

                SetProperty<bool>(ref _isWeightMakeUp, value);
                FilterUnits();

                ClearChildProducts();
            }
        }
        /// <summary>
        /// Set by QueryCloudGoodsList and passed on to CloudProductView so that it can request
        /// further pages.
        /// </summary>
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

                OnPropertyChanged(nameof(HasMoreItems));
            }
        }
        public bool OnlyMustFill
        {
            get => _onlyMustFill;
            set
            {
                if (_onlyMustFill == value)
                {
                    return;
                }

                SetProperty<bool>(ref _onlyMustFill, value);
            }
        }
        /// <summary>
        /// Each change to the name starts a cloud search unless LoadData is filling an edit form.
        /// The returned task is not awaited, so the setter returns at once and the search runs
        /// after its 2-second wait.
        /// </summary>
        public string PName
        {
            get => _pName;
            set
            {
                if (string.Equals(_pName, value, StringComparison.Ordinal))
                {
                    return;
                }
                if (_pName != null)
                {
                    encoding.GetBytes(_pName);
                    encoding.GetByteCount(_pName);
                }

                SetProperty<string>(ref _pName, value);

                if (!isEditPage)
                {
                    // ShowCloudProductList also checks NeedSearchProductByName, so a name assigned
                    // from cloud data skips one search.
                    ShowCloudProductList();
                }
            }
        }
        /// <summary>
        /// Sale price kept as the entered text. Every change recomputes GrossProfit from it and
        /// PurchasePrice.
        /// </summary>
        public string Price
        {
            get => _price;
            set
            {
                if (string.Equals(_price, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty<string>(ref _price, value);

                ComputeGrossProfit();
            }
        }
        /// <summary>
        /// Sent to the server as timePriceFlag (1 or 0).
        /// </summary>
        public bool IsRealPrice
        {
            get => _isRealPrice;
            set
            {
                if (_isRealPrice == value)
                {
                    return;
                }

                SetProperty<bool>(ref _isRealPrice, value);
            }
        }
        /// <summary>
        /// Filled by LoadData from the stored detail. Save reads barcodes from BarCodeItems, not
        /// from this property.
        /// </summary>
        public string BarCode
        {
            get => _barCode;
            set
            {
                if (string.Equals(_barCode, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty<string>(ref _barCode, value);
            }
        }
        public ProductUnitModel Unit
        {
            get => _unit;
            set
            {
                if (Equals(_unit, value))
                {
                    return;
                }

                SetProperty<ProductUnitModel>(ref _unit, value);
            }
        }
        public List<ProductUnitModel> Units
        {
            get => _units;
            set
            {
                if (Equals(_units, value))
                {
                    return;
                }

                SetProperty<List<ProductUnitModel>>(ref _units, value);
            }
        }
        /// <summary>
        /// Chosen category. Save sends Category.Id converted to long.
        /// </summary>
        public CoolType Category
        {
            get => _category;
            set
            {
                if (Equals(_category, value))
                {
                    return;
                }

                SetProperty<CoolType>(ref _category, value);
            }
        }
        /// <summary>
        /// Sent to the server as steelyardCode.
        /// </summary>
        public string PLUCode
        {
            get => _pLUCode;
            set
            {
                if (string.Equals(_pLUCode, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty<string>(ref _pLUCode, value);
            }
        }
        /// <summary>
        /// Numeric cost price. SetProperty returns true only when the stored value actually
        /// changed, and only then is GrossProfit recomputed.
        /// </summary>
        public decimal? PurchasePrice
        {
            get => _purchasePrice;
            set
            {
                if (Nullable.Equals(_purchasePrice, value))
                {
                    return;
                }

                if (SetProperty<Nullable<decimal>>(ref _purchasePrice, value))
                {
                    ComputeGrossProfit();
                }
            }
        }

        private readonly Encoding encoding = Encoding.GetEncoding("gbk");

        /// <summary>
        /// Text bound to the cost field. A write keeps the typed text and, when it parses under the
        /// invariant culture, stores the value rounded to four places. Blank text clears
        /// PurchasePrice. Any other unparsable text leaves PurchasePrice as it was, while the box
        /// still shows what was typed.
        /// </summary>
        public string PurchasePriceDisplay
        {
            get => _purchasePriceDisplay;
            set
            {
                if (_purchasePriceDisplay == value)
                {
                    return;
                }

                _purchasePriceDisplay = value;
                RaisePropertyChanged(nameof(PurchasePriceDisplay)); // 强制刷新UI

                // 安全解析并四舍五入
                if (decimal.TryParse(value, NumberStyles.Any,
                                    CultureInfo.InvariantCulture,
                                    out decimal parsed))
                {
                    // MidpointRounding.AwayFromZero turns "12.34565" into 12.3457 and "-0.00005"
                    // into -0.0001.
                    var rounded = Math.Round(parsed, 4, MidpointRounding.AwayFromZero);
                    PurchasePrice = rounded;
                }
                else if (string.IsNullOrWhiteSpace(value))
                {
                    PurchasePrice = null;
                }
            }
        }

        /// <summary>
        /// The view calls this with the focus state of the cost box. While focused it shows the
        /// full stored value in invariant form for editing. When focus leaves, it shows the value
        /// rounded to four places with 2, 3 or 4 decimals in the current culture. Both paths write
        /// the backing field directly, so the text is not parsed again, and then raise one change
        /// notification.
        /// </summary>
        public void UpdatePurchasePriceDisplay(bool isFocused)
        {
            if (isFocused)
            {
                // 获得焦点时显示完整精度原始值
                _purchasePriceDisplay = _purchasePrice.HasValue
                    ? _purchasePrice.Value.ToString(CultureInfo.InvariantCulture)
                    : string.Empty;
            }
            else
            {
                // 失去焦点时格式化显示
                if (!_purchasePrice.HasValue)
                {
                    _purchasePriceDisplay = string.Empty;
                }
                else
                {
                    // Math.Round without a mode rounds a midpoint to even, so 5.12345 becomes
                    // 5.1234 here, while the setter above would store 5.1235.
                    decimal rounded = Math.Round(_purchasePrice.Value, 4);

                    // 动态确定保留位数
                    if (rounded % 1 == 0) // 整数
                    {
                        _purchasePriceDisplay = rounded.ToString("F2", CultureInfo.CurrentCulture);
                    }
                    else if (rounded * 100 % 1 == 0) // 两位小数
                    {
                        _purchasePriceDisplay = rounded.ToString("F2", CultureInfo.CurrentCulture);
                    }
                    else if (rounded * 1000 % 1 == 0) // 三位小数
                    {
                        _purchasePriceDisplay = rounded.ToString("F3", CultureInfo.CurrentCulture);
                    }
                    else // 默认四位
                    {
                        _purchasePriceDisplay = rounded.ToString("F4", CultureInfo.CurrentCulture);
                    }
                }
            }
            RaisePropertyChanged(nameof(PurchasePriceDisplay));
        }

        /// <summary>
        /// Opening stock as text. LoadData fills it from InvQuantity, and Save converts it with
        /// ToDecimal().
        /// </summary>
        public string InitInventory
        {
            get => _initInventory;
            set
            {
                if (string.Equals(_initInventory, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty<string>(ref _initInventory, value);
            }
        }
        /// <summary>
        /// Sent as overSellFlag 1 or 0. It defaults to true in InitUI and when the combination
        /// panel opens outside loading.
        /// </summary>
        public bool CanOverInventory
        {
            get => _canOverInventory;
            set
            {
                if (_canOverInventory == value)
                {
                    return;
                }

                SetProperty<bool>(ref _canOverInventory, value);
            }
        }
        /// <summary>
        /// Margin text such as "15%", written only by ComputeGrossProfit.
        /// </summary>
        public string GrossProfit
        {
            get => _grossProfit;
            set
            {
                if (string.Equals(_grossProfit, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty<string>(ref _grossProfit, value);
            }
        }
        /// <summary>
        /// Visible when the margin is 20% or less. Only ComputeGrossProfit changes it.
        /// </summary>
        public Visibility GPLowVisibility
        {
            get => _gPLowVisibility;
            set
            {
                if (_gPLowVisibility == value)
                {
                    return;
                }

                SetProperty<Visibility>(ref _gPLowVisibility, value);
            }
        }

        /// <summary>
        /// Backing field of GPLowVisibility; it starts collapsed.
        /// </summary>
        public Visibility _gPLowVisibility = Visibility.Collapsed;
        public string MemberPrice
        {
            get => _memberPrice;
            set
            {
                if (string.Equals(_memberPrice, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty<string>(ref _memberPrice, value);
            }
        }
        /// <summary>
        /// Sent to the server as mnemonicCode.
        /// </summary>
        public string NumHelper
        {
            get => _numHelper;
            set
            {
                if (string.Equals(_numHelper, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty<string>(ref _numHelper, value);
            }
        }
        /// <summary>
        /// Set true by LoadData only for an existing product. It makes Save send the product and
        /// spec ids and keep the stored status, and it makes BarCodeEnterMethod ignore barcode
        /// entry.
        /// </summary>
        public bool IsEdit
        {
            get => _isEdit;
            set
            {
                if (_isEdit == value)
                {
                    return;
                }

                SetProperty<bool>(ref _isEdit, value);
            }
        }
        public bool CanEdit
        {
            get => _canEdit;
            set
            {
                if (_canEdit == value)
                {
                    return;
                }

                SetProperty<bool>(ref _canEdit, value);
            }
        }
        public bool IsBrandUser
        {
            get => _isBrandUser;
            set
            {
                if (_isBrandUser == value)
                {
                    return;
                }

                SetProperty<bool>(ref _isBrandUser, value);
            }
        }
        public bool CanEditPrice
        {
            get => _canEditPrice;
            set
            {
                if (_canEditPrice == value)
                {
                    return;
                }

                SetProperty<bool>(ref _canEditPrice, value);
            }
        }
        /// <summary>
        /// Display image reference derived from ImageUri by its setter.
        /// </summary>
        public string ProductImage
        {
            get => _productImage;
            set
            {
                if (string.Equals(_productImage, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty<string>(ref _productImage, value);
            }
        }
        /// <summary>
        /// Set only by LoadData, from the stored cover image address.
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

                OnPropertyChanged(nameof(GoodsBitmapImage));
            }
        }
        /// <summary>
        /// Either a local file path (isLocalImage true) or a remote image reference. Every change
        /// also rebuilds ProductImage through ResourceUtil.BuildOssmapImageUrl, or clears it when
        /// the value is empty, so the preview follows the value.
        /// </summary>
        public string ImageUri
        {
            get => _imageUri;
            set
            {
                if (string.Equals(_imageUri, value, StringComparison.Ordinal))
                {
                    return;
                }

                _imageUri = value;
                OnPropertyChanged(nameof(ImageUri));

                if (string.IsNullOrEmpty(value))
                {
                    ProductImage = null;
                }
                else
                {
                    ProductImage = ResourceUtil.BuildOssmapImageUrl(value);
                }
            }
        }
        /// <summary>
        /// Barcode rows of the form. The row with First set to true adds rows and the others remove
        /// themselves, both through AddBarCodeMethod. Each row carries the add, generate and change
        /// callbacks, so its actions come back here with the row's Id.
        /// </summary>
        public ObservableCollection<BarCodeModel> BarCodeItems
        {
            get => _barCodeItems;
            set
            {
                if (Equals(_barCodeItems, value))
                {
                    return;
                }

                SetProperty<ObservableCollection<BarCodeModel>>(ref _barCodeItems, value);
            }
        }
        public string Title
        {
            get => _title;
            set
            {
                if (string.Equals(_title, value, StringComparison.Ordinal))
                {
                    return;
                }

                _title = value;

                OnPropertyChanged(nameof(Title));
            }
        }
        public ICommand CategoryClickCmd
        {
            get => _categoryClickCmd;
            set
            {
                if (Equals(_categoryClickCmd, value))
                {
                    return;
                }

                _categoryClickCmd = value;

                OnPropertyChanged(nameof(CategoryClickCmd));
            }
        }
        public ICommand ProductTypeClickCmd
        {
            get => _productTypeClickCmd;
            set
            {
                if (Equals(_productTypeClickCmd, value))
                {
                    return;
                }

                _productTypeClickCmd = value;

                OnPropertyChanged(nameof(ProductTypeClickCmd));
            }
        }
        public ICommand CancelCmd
        {
            get => _cancelCmd;
            set
            {
                if (Equals(_cancelCmd, value))
                {
                    return;
                }

                _cancelCmd = value;

                OnPropertyChanged(nameof(CancelCmd));
            }
        }
        public ICommand SaveCmd
        {
            get => _saveCmd;
            set
            {
                if (Equals(_saveCmd, value))
                {
                    return;
                }

                _saveCmd = value;

                OnPropertyChanged(nameof(SaveCmd));
            }
        }
        public ICommand SaveContinueAddCmd
        {
            get => _saveContinueAddCmd;
            set
            {
                if (Equals(_saveContinueAddCmd, value))
                {
                    return;
                }

                _saveContinueAddCmd = value;

                OnPropertyChanged(nameof(SaveContinueAddCmd));
            }
        }
        public ICommand EditCmd
        {
            get => _editCmd;
            set
            {
                if (Equals(_editCmd, value))
                {
                    return;
                }

                _editCmd = value;

                OnPropertyChanged(nameof(EditCmd));
            }
        }
        public ICommand AddBarCodeCmd
        {
            get => _addBarCodeCmd;
            set
            {
                if (Equals(_addBarCodeCmd, value))
                {
                    return;
                }

                _addBarCodeCmd = value;

                OnPropertyChanged(nameof(AddBarCodeCmd));
            }
        }
        public ICommand CreateBarCodeCmd
        {
            get => _createBarCookeCmd;
            set
            {
                if (Equals(_createBarCookeCmd, value))
                {
                    return;
                }

                _createBarCookeCmd = value;

                OnPropertyChanged(nameof(CreateBarCodeCmd));
            }
        }
        public ICommand AddTagCommand
        {
            get => _addTagCommand;
            set
            {
                if (Equals(_addTagCommand, value))
                {
                    return;
                }

                _addTagCommand = value;

                OnPropertyChanged(nameof(AddTagCommand));
            }
        }
        public ICommand DeleteTagCommand
        {
            get => _deleteTagCommand;
            set
            {
                if (Equals(_deleteTagCommand, value))
                {
                    return;
                }

                _deleteTagCommand = value;

                OnPropertyChanged(nameof(DeleteTagCommand));
            }
        }
        public ICommand AddLocalImageCommand
        {
            get => _addLocalImageCommand;
            set
            {
                if (Equals(_addLocalImageCommand, value))
                {
                    return;
                }

                _addLocalImageCommand = value;

                OnPropertyChanged(nameof(AddLocalImageCommand));
            }
        }
        public ICommand AddAiImageCommand
        {
            get => _addAiImageCommand;
            set
            {
                if (Equals(_addAiImageCommand, value))
                {
                    return;
                }

                _addAiImageCommand = value;

                OnPropertyChanged(nameof(AddAiImageCommand));
            }
        }
        public ICommand EnterCommand
        {
            get => _enterCommand;
            set
            {
                if (Equals(_enterCommand, value))
                {
                    return;
                }

                _enterCommand = value;

                OnPropertyChanged(nameof(EnterCommand));
            }
        }
        public ICommand CancelCommand
        {
            get => _cancelCommand;
            set
            {
                if (Equals(_cancelCommand, value))
                {
                    return;
                }

                _cancelCommand = value;

                OnPropertyChanged(nameof(CancelCommand));
            }
        }

        /// <summary>
        /// Only the commands and dependencies are set here. Form values are set in OnNavigatedTo
        /// because the same instance serves every navigation.
        /// </summary>
        public AddProductViewModel(

            INavRegionManager navRegionManager,
            IContainerProvider containerProvider,
            IProductAdd productUnit,
            IProductDetailInfoService productDetailInfoService,
            IProductService productService,
            IProductCategoryService productCategoryService,
            IEventAggregator eventAggregator,
            AddTypeHelper addTypeHelper,
            IRegionManager regionManager

            )
        {
            _navRegionManager = navRegionManager;
            _containerProvider = containerProvider;

            _productAddService = productUnit;
            _productDetailInfoService = productDetailInfoService;
            _productService = productService;
            _productCategoryService = productCategoryService;
            _eventAggregator = eventAggregator;
            _addTypeHelper = addTypeHelper;

            InitCommand();

            // The number keyboard behavior receives the region manager used for its popups.
            NumberKeyBoardBehavior.Init(_navRegionManager);
            this._regionManager = regionManager;
        }

        /// <summary>
        /// Loads every unit (GetProductUnits is called with -1) into allUnits as ProductUnitModel
        /// objects, then lets FilterUnits narrow them for the current type. It also clears
        /// _productInfo, so OnNavigatedTo must read the ProductInfo parameter after calling this
        /// method.
        /// </summary>
        void InitData()
        {
            _productInfo = null;

            var units = _productAddService.GetProductUnits(-1);

            allUnits = new List<ProductUnitModel>();

            foreach (var item in units)
            {
                var t = new ProductUnitModel();
                t.Id = item.Id;
                t.UnitName = item.PuName;
                t.UnitType = item.Type;

                allUnits.Add(t);
            }

            // FilterUnits replaces this full list straight away with a filtered or reordered copy.
            Units = allUnits;
            FilterUnits();
        }

        /// <summary>
        /// Shows a modal ShowMessageDialog with a title, three lines of text and a confirm label,
        /// and returns the dialog's nullable result. Callers treat only true as consent. The cancel
        /// label is replaced only when cancelText is non-empty.
        /// </summary>
        public bool? ShowTip(string customTitle, string tipText1, string tipText2, string tipText3, string confirmText, string cancelText = "")
        {
            var messageDialog = new ShowMessageDialog
            {
                CustomTitle = customTitle,
                TipText1 = tipText1,
                TipText2 = tipText2,
                TipText3 = tipText3,
                TipTxt3TextVisVisibility = Visibility.Visible,
                ConfirmText = confirmText
            };
            if (!string.IsNullOrEmpty(cancelText))
            {
                messageDialog.CancelText = cancelText;
            }

            return messageDialog.ShowDialog();
        }

        /// <summary>
        /// Runs whenever IsWeighMakeUp changes. When the combination becomes weighed and some
        /// children have WeightWay 0, it asks the user; on consent those children are removed,
        /// otherwise the switch is undone. It is skipped while isloading, so LoadData can set the
        /// flag without a prompt.
        /// </summary>
        private void ClearChildProducts()
        {
            if (isloading) return;

            if (this._isWeightMakeUp)
            {
                var count = this.DetailPosProductItems.Where(x => x.WeightWay == 0).Count();
                if (count > 0)
                {
                    var rs = this.ShowTip("确认切换?", "切换商品类型后，会", "删除当前子商品中的标品，", "确认是否切换?", "确认切换", "取消");

                    if (rs == true)
                    {
                        // Matches are collected into a separate list first, because removing items
                        // from DetailPosProductItems while enumerating it would throw.
                        List<ProductInfo> productInfos = new List<ProductInfo>();
                        foreach (var p in this.DetailPosProductItems)
                        {
                            if (p.WeightWay == 0)
                            {
                                productInfos.Add(p);
                            }
                        }
                        foreach (var item in productInfos)
                        {
                            this.DetailPosProductItems.Remove(item);
                        }
                    }
                    else
                    {
                        // Resetting through the property re-enters this method, which does nothing
                        // now that the flag is false.
                        this.IsWeighMakeUp = false;
                    }
                }
            }

        }

        /// <summary>
        /// Rebuilds Units for the current type and picks a default unit. Weighed products (Weigh
        /// with IsWeigh, or MakeUp with IsWeighMakeUp) get only UnitType 0 units and default to the
        /// one named kg in any case, otherwise to the first. Other products get all units with
        /// UnitType 1 last and default to the unit named 个, otherwise to the first. The named
        /// default is looked up in allUnits, not in the filtered list.
        /// </summary>
        void FilterUnits()
        {
            // allUnits is null until InitData runs, so setters fired earlier, for example from
            // InitUI on the first navigation, return here.
            if (allUnits == null)
                return;

            // Unit is cleared first, so it stays null when the filtered list is empty, and
            // VerifyParams then refuses to save.
            Unit = null;
            if ((IsWeigh && ProductType == MivedorProductType.Weigh) || (IsWeighMakeUp && ProductType == MivedorProductType.MakeUp))
            {
                Units = allUnits.Where(x => x.UnitType == 0).ToList();

                if (Units.Count == 0)
                    return;

                var unit = allUnits.Where(x => x.UnitName.ToLower() == "kg").FirstOrDefault();
                Unit = unit ?? Units[0];
            }
            else
            {
                // OrderBy on a bool puts false before true and keeps the original order within
                // each group. For example, [piece type 1, kg type 0, box type 1] becomes [kg,
                // piece, box].
                Units = allUnits.OrderBy(x => x.UnitType == 1).ToList();

                if (Units.Count == 0)
                    return;

                var unit = allUnits.Where(x => x.UnitName.ToLower() == "个").FirstOrDefault();
                Unit = unit ?? Units[0];
            }
        }

        /// <summary>
        /// For MakeUp only, this resolves MakeUpMainView once, binds it to this view model and
        /// focuses its query box. The Loaded handler focuses the box when the new view loads, and
        /// the direct Focus call covers later switches back to MakeUp. During loading neither focus
        /// is requested and CanOverInventory keeps the value LoadData gives it.
        /// </summary>
        void MakeUpRegionManger()
        {
            if (ProductType != MivedorProductType.MakeUp)
                return;

            if (MakeUpContent == null)
            {
                MakeUpContent = _containerProvider.Resolve<MakeUpMainView>();
                MakeUpContent.DataContext = this;

                if (!isloading)
                {
                    MakeUpContent.Loaded += (object sender, RoutedEventArgs e) =>
                    {
                        (sender as MakeUpMainView).queryTxt.Focus();
                    };
                }
            }

            if (!isloading)
            {
                (MakeUpContent as MakeUpMainView).queryTxt.Focus();
                CanOverInventory = true;
            }

        }

        /// <summary>
        /// Resets every field to add-mode defaults: common type, weighed-by-count flag set to
        /// weight, one empty barcode row, a tag list holding only the add button, empty child and
        /// selection lists, no image, and editable. It also re-registers the unit and category
        /// picker callbacks. OnNavigatedTo calls it before InitData, and SaveContinueAddMethod
        /// calls it after a successful save.
        /// </summary>
        void InitUI()
        {
            PName = "";
            ProductType = MivedorProductType.Common;
            WeightWay = ProductWeightWay.Weight;
            OnlyMustFill = false;
            PName = string.Empty;
            Price = string.Empty;
            IsRealPrice = false;
            BarCode = string.Empty;
            Category = new CoolType();
            PLUCode = string.Empty;
            PurchasePrice = 0.00m;
            InitInventory = string.Empty;
            CanOverInventory = true;
            IsWeigh = true;
            IsWeighMakeUp = false;
            GrossProfit = string.Empty;
            MemberPrice = string.Empty;
            NumHelper = string.Empty;
            // The single row is marked First, so it carries the add button, and its callbacks
            // route back to this view model.
            BarCodeItems = new ObservableCollection<BarCodeModel>()
            {
                new BarCodeModel(){Id=Guid.NewGuid().ToString(),First=true,AddCommand=AddBarCodeCmd,BarCodeChange=BarCodeEnterMethod,CreatBarcodeCommand=CreateBarCodeCmd}
            };

            if (!IsEdit)
            {
                BarCodeItems[0].IsFocus = true;
            }
            // The add button is the only element at first; tags are inserted before it.
            TagModels = new ObservableCollection<TagModelExtend>();
            TagModels.Add(new TagModelExtend() { IsAddBtn = true, Name = "添加" });
            SearchVisibility = Visibility.Collapsed;
            ProductCode = string.Empty;
            GoodsCount = 0;
            SearchPosProductItems = null;
            DetailPosProductItems = new ObservableCollection<ProductInfo>();

            S_GoodsCount = 0;
            S_SearchPosProductItems = null;
            S_DetailPosProductItems = new ObservableCollection<ProductInfo>();
            ImageUri = string.Empty;
            IsEdit = false;
            IsBrandUser = false;
            CanEditPrice = true;
            CanEdit = true;
            AiImageContent = null;
            // These hooks are set on the picker view-model types, so they are re-pointed to this
            // instance on every reset.
            UnitSelectViewModel.ResultCallback = OnUnitSelected;
            SelectedTypeViewModel.ResultCallback = OnTypeSelected;
        }

        /// <summary>
        /// Builds every command once. EditCmd and SaveCmd both run SaveMethod, and CancelCmd and
        /// CancelCommand both run CancelMethod. TagLableViewModel.CallBack is set on the type, so
        /// tag picker results reach the instance that ran this last.
        /// </summary>
        void InitCommand()
        {
            CategoryClickCmd = new DelegateCommand(CategoryClickMethod);
            ProductTypeClickCmd = new DelegateCommand(ProductTypeClickMethod);
            CancelCmd = new DelegateCommand(CancelMethod);
            SaveCmd = new DelegateCommand(SaveMethod);
            SaveContinueAddCmd = new DelegateCommand(SaveContinueAddMethod);
            AddBarCodeCmd = new DelegateCommand<string>(AddBarCodeMethod);
            CreateBarCodeCmd = new DelegateCommand<string>(CreateBarCodeMethod);
            AddTagCommand = new DelegateCommand(AddTagMethod);
            DeleteTagCommand = new DelegateCommand<object>(DeleteTagMethod);
            ClearSearchTextCommand = new DelegateCommand(ClearSearchTextMethod);
            SelectProductCommand = new DelegateCommand(SelectProductMethod);
            EnterClickCommand = new DelegateCommand(EnterClickMethod);
            AddProductCommand = new DelegateCommand<object>(AddProductMethod);
            DeleCurrOrderItemCommand = new DelegateCommand<object>(DeleCurrOrderItemMethod);
            JumpToSelectProductCommand = new DelegateCommand(JumpToSelectProductMethod);
            AddNumCommand = new DelegateCommand<object>(AddNumMethod);
            SubNumCommand = new DelegateCommand<object>(SubNumMethod);
            AddAiImageCommand = new DelegateCommand(AddAiImageMethod);
            CancelCommand = new DelegateCommand(CancelMethod);
            AddLocalImageCommand = new DelegateCommand(AddLocalImageMethod);
            EditCmd = new DelegateCommand(SaveMethod);
            ExitSelectProductCommand = new DelegateCommand(ExitSelectProductMethod);
            AddMakeUpProductCmd = new DelegateCommand(AddMakeUpProductMethod);
            S_GoodsItemsLoadedCmd = new DelegateCommand<object>(S_GoodsItemsLoadedMethod);
            GoodsItemsLoadedCmd = new DelegateCommand<object>(GoodsItemsLoadedMethod);
            EnterCommand = new DelegateCommand(EnterMethod);

            TagLableViewModel.CallBack = TagCallBack;
        }

        /// <summary>
        /// With no image yet, this opens a file dialog for jpg, jpeg and png files and stores the
        /// chosen path as a local image for Save to upload. Files whose size divided by 1024*1024
        /// reaches 3 are refused: 3,000,000 bytes gives about 2.86 and is accepted, while 3,200,000
        /// gives about 3.05 and is refused. With an image already set, it opens UploadImageView in
        /// MaskHost instead, and its result arrives through OnUploadImage.
        /// </summary>
        void AddLocalImageMethod()
        {
            if (string.IsNullOrEmpty(ImageUri))
            {
                var openFileDialog = new Microsoft.Win32.OpenFileDialog
                {
                    Filter = "图像文件(*.jpg;*.jpeg;*.png;)|*.jpg;*.jpeg;*.png;"
                };

                var result = openFileDialog.ShowDialog();
                if (result == true)
                {
                    var size = FileUtil.GetFileSize(openFileDialog.FileName);
                    var GB = 1024 * 1024;

                    if (size / GB >= 3)
                    {
                        Toast.Show("上传图片不能超过3M,请处理后再上传", MessageBoxImage.None);
                    }
                    else
                    {
                        ImageUri = openFileDialog.FileName;
                        isLocalImage = true;
                    }
                }
            }
            else
            {
                _navRegionManager.NavProductRegion("MaskHost", "上传图片", nameof(UploadImageView), "");
                // The upload hook is set on the type, so OnUploadImage of this instance receives
                // the result.
                UploadImageViewModel.ResultCallback = OnUploadImage;
            }
        }

        /// <summary>
        /// "Delete" clears the image. "Upload" stores the returned path and marks it local so that
        /// Save uploads it. Any other op value is ignored.
        /// </summary>
        private void OnUploadImage(string op, object obj)
        {
            switch (op)
            {
                case "Delete":
                    ImageUri = string.Empty;
                    // With ImageUri empty, Save sees nothing to send, and UploadImage returns true
                    // at once, so leaving this flag true does not block saving.
                    isLocalImage = true;
                    break;


                case "Upload":
                    if (!string.IsNullOrEmpty(obj.ToString()))
                    {
                        ImageUri = obj.ToString();
                        isLocalImage = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Opens or refreshes the image search panel for the current name. If SelectImageView is
        /// already shown, it only updates ProductName and reruns the search. Otherwise it resolves
        /// the view, builds a SelectImageViewModel directly, hooks OnImageSelected on the type and
        /// starts the first search. An open tag picker is replaced, because both share
        /// AiImageContent.
        /// </summary>
        void AddAiImageMethod()
        {
            if (AiImageContent != null && AiImageContent is SelectImageView)
            {
                var vm = AiImageContent.DataContext as SelectImageViewModel;
                vm.ProductName = this.PName;
                vm.SearchImageCommand.Execute(null);

                return;
            }

            AiImageContent = _containerProvider.Resolve<SelectImageView>();

            var selectImageViewModel = new SelectImageViewModel(_containerProvider, this._navRegionManager, this._regionManager);
            selectImageViewModel.ProductName = this.PName;

            SelectImageViewModel.ResultCallback = OnImageSelected;

            AiImageContent.DataContext = selectImageViewModel;


            (AiImageContent.DataContext as SelectImageViewModel).SearchImageCommand.Execute(null);
        }

        /// <summary>
        /// "CLOSE" frees the shared panel slot. "SELECTED" takes the image's Url as a remote
        /// reference (isLocalImage false), so Save sends it without uploading. A missing model or
        /// empty Url is ignored.
        /// </summary>
        private void OnImageSelected(string op, object obj)
        {
            switch (op)
            {
                case "CLOSE":
                    AiImageContent = null;
                    break;

                case "SELECTED":
                    var model = obj as ImageLibModel;
                    if (model != null && !string.IsNullOrEmpty(model.Url))
                    {
                        ImageUri = model.Url;
                        isLocalImage = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// Result of the unit picker. Anything that is not a ProductUnitModel leaves Unit
        /// unchanged.
        /// </summary>
        void OnUnitSelected(object obj)
        {
            var res = obj as ProductUnitModel;
            if (res != null)
            {
                Unit = res;
            }
        }


        /// <summary>
        /// Result of the category picker. Anything that is not a CoolType leaves Category
        /// unchanged.
        /// </summary>
        void OnTypeSelected(object obj)
        {
            var res = obj as CoolType;
            if (res != null)
            {
                Category = res;
            }
        }

        /// <summary>
        /// Receives tag picker events. A null tag together with a null picker means the picker
        /// closed, which frees the side panel. Otherwise the picker is remembered, and a selected
        /// tag is inserted before the add button. A deselected tag is found by Id, or by Name when
        /// it has no Id, and removed.
        /// </summary>
        void TagCallBack(bool isSelected, TagModel tag, TagLableViewModel tagLableVm)
        {
            if (tag == null && tagLableVm == null)
            {
                AiImageContent = null;
                return;
            }

            TagLableVm = tagLableVm;

            if (isSelected)
            {
                // The JSON round trip copies the shared properties of TagModel into a new
                // TagModelExtend.
                var t = tag.ToJson().ToObject<TagModelExtend>();
                TagModels.Insert(TagModels.Count() - 1, t);
            }
            else
            {
                var t = new TagModelExtend();
                if (!string.IsNullOrEmpty(tag.Id))
                {
                    t = TagModels.FirstOrDefault(x => x.Id == tag.Id);
                }
                else
                {
                    t = TagModels.FirstOrDefault(x => x.Name == tag.Name);
                }

                if (t != null)
                {
                    TagModels.Remove(t);
                }
            }
        }
        /// <summary>
        /// Called with a row Id when a barcode is entered, and from OnNavigatedTo for a passed-in
        /// code. In add mode it rejects a code that ExistBarCode already knows, otherwise it looks
        /// the code up in the cloud library. On a hit it fills the name, the price and a matching
        /// unit, and shows the single match in CloudProductView. isSearching drops overlapping
        /// calls, and the finally block clears it on every exit, including the early returns inside
        /// the try.
        /// </summary>
        async void BarCodeEnterMethod(string id)
        {
            if (isSearching)
                return;

            isSearching = true;
            try
            {

                // Edit mode never looks barcodes up, so changing an existing product's codes
                // cannot overwrite its name or price.
                if (string.IsNullOrEmpty(id) || IsEdit)
                    return;

                var barCodeItem = BarCodeItems.Where(x => x.Id == id).FirstOrDefault();
                if (barCodeItem == null || string.IsNullOrEmpty(barCodeItem.BarCode))
                    return;

                if (this._productAddService.ExistBarCode(barCodeItem.BarCode))
                {
                    Toast.Show("商品条码重复", MessageBoxImage.None);
                    return;
                }




                LoadingWindowHelper.ShowLoading("");
                var res = await _productService.QueryCloudGoodsInfo(barCodeItem.BarCode);
                LoadingWindowHelper.CloseLoading();
                if (res.Success && res.ObjData != null)
                {
                    // Cleared before PName is assigned so that the cloud name does not start a
                    // second search by name; ShowCloudProductList consumes the flag and sets it
                    // back.
                    NeedSearchProductByName = false;
                    PName = res.ObjData.Name;
                    // A missing price becomes "0.00". Otherwise N2 formats two decimals in the
                    // current culture, which may add group separators; for example 1234.5 becomes
                    // "1,234.50" under en-US, and ComputeGrossProfit still parses that with
                    // NumberStyles.Any.
                    Price = (res.ObjData.Price == null) ? "0.00" : res.ObjData.Price.GetValueOrDefault(0).ToString("N2"); ;

                    // The unit is matched by exact name within the current filtered Units, so it
                    // changes only when that name is present there.
                    var sType = Units.Where(x => x.UnitName == res.ObjData.Unit).FirstOrDefault();
                    if (sType != null)
                    {
                        Unit = sType;
                    }

                    ShowCloudProduct(res.ObjData);
                }
            }
            catch (Exception ex)
            {
                // The loading window is closed here as well, in case the exception was thrown
                // before the normal close.
                _logger.Error(ex);
                LoadingWindowHelper.CloseLoading();
            }
            finally
            {
                isSearching = false;
            }
        }

        /// <summary>
        /// Runs the cloud name search at once, without the 2-second wait, for the current name. An
        /// empty result closes any open CloudProductView in MaskHost. Otherwise the page, the
        /// paging state and the search text are passed to that view.
        /// </summary>
        private async void EnterMethod()
        {
            SearchName = PName;
            await QueryCloudGoodsList();
            if (ProductList.IsNullOrEmpty())
            {
                _navRegionManager.CloseNavMaskHostRegion("MaskHost", nameof(CloudProductView), true);
                return;
            }

            var p = new NavigationParameters();
            p.Add("ProductList", ProductList);
            p.Add("HasMoreItems", HasMoreItems);
            p.Add("startId", startId);
            p.Add("SearchName", SearchName);

            _navRegionManager.NavProductRegion("MaskHost", "匹配云端商品库", nameof(CloudProductView), null, null, p);
        }
        /// <summary>
        /// Returns the characters of name that also occur in searchName, each once, in name's order.
        /// "abcab" with "bax" gives "ab". Both strings must be non-null, because the HashSet
        /// constructor throws on null.
        /// </summary>
        private string GetIntersection(string name, string searchName)
        {
            HashSet<char> sharedChars = new HashSet<char>(name);
            HashSet<char> searchChars = new HashSet<char>(searchName);
            // After IntersectWith, sharedChars holds only characters found in both strings; the
            // loop below puts them back in name's order.
            sharedChars.IntersectWith(searchChars);
            string res = "";

            // 遍历 name，保持原始顺序
            foreach (char ch in name)
            {
                if (sharedChars.Contains(ch))
                {
                    res += ch.ToString();
                    // Removing the character from the set means a repeat in name is not appended
                    // again.
                    sharedChars.Remove(ch); // 防止重复添加
                }
            }

            return res;
        }
        /// <summary>
        /// Splits a result name around the characters it shares with SearchName so the view can
        /// highlight the match. The shared characters, joined in name's order, are used as one
        /// escaped, case-insensitive separator. Type 0 returns the text before the first
        /// occurrence, type 1 the separator when it occurs, and type 2 the text between the first
        /// and any second occurrence. Example: "milk tea" with "tea" gives "milk ", "tea" and "".
        /// For "abc" with "ca" the separator "ac" never occurs, so the results are "abc", "" and
        /// null.
        /// </summary>
        private string SqlitString(string name, int type)
        {
            string rs = null;
            var sameStr = GetIntersection(name, SearchName);

            var items = string.IsNullOrEmpty(sameStr) ? new[] { name } : System.Text.RegularExpressions.Regex.Split(name, System.Text.RegularExpressions.Regex.Escape(sameStr), System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            switch (type)
            {
                case 0:
                    rs = items[0];
                    break;
                case 1:
                    rs = items.Length > 1 ? sameStr : string.Empty;
                    break;
                case 2:
                    if (items.Length > 1)
                    {
                        rs = items[1];
                    }
                    break;
                default:
                    break;
            }

            return rs;
        }
        /// <summary>
        /// Fetches the first page (startId null, pagesize 15) of cloud goods whose name matches
        /// SearchName. Each result is mapped to a CloudProductModel with its name split into
        /// FirstName, MidName and LastName for highlighting, and ProductList is replaced. A null
        /// SlideList leaves ProductList and HasMoreItems as they were. When the page is not the
        /// last (IsLastPage 0), startId becomes the last item's StartId.
        /// </summary>
        public async Task QueryCloudGoodsList()
        {
            startId = null;
            OpenCloudGoodsLibraryByNameReq openCloudGoodsLibraryByNameReq = new OpenCloudGoodsLibraryByNameReq();
            openCloudGoodsLibraryByNameReq.StartId = startId;
            openCloudGoodsLibraryByNameReq.Size = pagesize;
            openCloudGoodsLibraryByNameReq.GoodsName = SearchName;
            var res = await _productService.QueryCloudGoodsInfoByName(openCloudGoodsLibraryByNameReq);
            if (res.SlideList != null)
            {
                var ls = new ObservableCollection<CloudProductModel>();
                foreach (var item in res.SlideList)
                {
                    ls.Add(new CloudProductModel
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
                        GoodsBitmapImage = ResourceUtil.BuildOssmapImageUrl(string.Empty),
                        Category = item.Category
                    });
                }

                this.HasMoreItems = res == null || res.IsLastPage == 0;
                if (this.HasMoreItems)
                {
                    startId = res.SlideList.LastOrDefault().StartId;
                }
                this.ProductList = ls;
            }
        }

        /// <summary>
        /// Delayed name search started by the PName setter. When the one-shot
        /// NeedSearchProductByName flag is false, it only sets the flag back to true. Otherwise it
        /// waits 2 seconds on a background task, searches with whatever PName holds by then, and
        /// opens or closes CloudProductView. Each name change starts its own wait, and each search
        /// reads PName only after its wait ends.
        /// </summary>
        private async Task ShowCloudProductList()
        {
            if (!NeedSearchProductByName)
            {
                NeedSearchProductByName = true;
                return;
            }

            if (string.IsNullOrEmpty(PName))
                return;

            await Task.Run(async () =>
            {
                var token = _cts.Token;
                // The token comes from the shared source, so InitProduct replacing _cts during
                // these 2 seconds cancels the wait.
                await Task.Delay(2000, token);
                token.ThrowIfCancellationRequested();
                SearchName = PName;
                await QueryCloudGoodsList();
            }, _cts.Token);

            if (ProductList.IsNullOrEmpty())
            {
                _navRegionManager.CloseNavMaskHostRegion("MaskHost", nameof(CloudProductView), true);
                return;
            }
            // The navigation runs on the UI thread through the application Dispatcher.
            Application.Current.Dispatcher.Invoke(() =>
            {

                var p = new NavigationParameters();
                p.Add("ProductList", ProductList);
                p.Add("HasMoreItems", HasMoreItems);
                p.Add("startId", startId);
                p.Add("SearchName", SearchName);

                _navRegionManager.NavProductRegion("MaskHost", "匹配云端商品库", nameof(CloudProductView), null, null, p);
            }
            );

        }

        /// <summary>
        /// Opens CloudProductView with a single barcode match passed as LibraryProductInfo instead
        /// of a list. The Dispatcher call lets it run from any thread.
        /// </summary>
        private void ShowCloudProduct(MiveDor.Cashier.Dtos.Product.QueryCloudGoodsLibDto productInfo)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                var p = new NavigationParameters();
                p.Add("LibraryProductInfo", productInfo);

                _navRegionManager.NavProductRegion("MaskHost", "匹配云端商品库", nameof(CloudProductView), null, null, p);
            });
        }

        /// <summary>
        /// Callback from CloudProductView, registered in OnNavigatedTo, for when a cloud product is
        /// chosen. It clears NeedSearchProductByName before anything else, then copies the price, a
        /// fresh single barcode row and the name, and resolves the category by its name. Among
        /// these assignments only the PName one consumes the flag.
        /// </summary>
        async void FillProductInfo(CloudProductModel model)
        {
            NeedSearchProductByName = false;

            if (model == null)
                return;

            Price = model.Price;
            BarCodeItems = new ObservableCollection<BarCodeModel>()
            {
                new BarCodeModel(){Id=Guid.NewGuid().ToString(),First=true,AddCommand=AddBarCodeCmd,BarCodeChange=BarCodeEnterMethod,CreatBarcodeCommand=CreateBarCodeCmd,BarCode=model.Barcode}
            };
            PName = model.Name;
            if (!string.IsNullOrEmpty(model.Category))
                await AddNewCategoryMethod(model.Category);
        }

        /// <summary>
        /// Resolves a category name to a CoolType. An existing local category with that name is
        /// used as is; otherwise AddTypeHelper creates one. If that returns null, the default
        /// category for the common type is used, and if there is none, Category stays unchanged.
        /// </summary>
        async Task AddNewCategoryMethod(string newCategoryName)
        {
            var ifExtis = _productCategoryService.GetNameCategoryItem(newCategoryName);
            if (ifExtis != null)
            {
                Category = new CoolType() { Id = ifExtis.Id, Name = ifExtis.PcName };
                return;
            }

            var category = await _addTypeHelper.AddTypeAndReturnCoolType(newCategoryName);
            if (category != null)
            {
                Category = category;
            }
            else
            {
                var dCategory = _productCategoryService.GetDefultCategoryItem((int)MivedorProductType.Common);
                if (dCategory != null)
                {
                    Category = new CoolType() { Id = dCategory.Id, Name = dCategory.PcName };
                }
            }
        }

        private void SelectCloudProductByName()
        {
        }

        /// <summary>
        /// Asks the server to generate a barcode for one row. The request type is COMMON for common
        /// products and non-weighed combinations, and UNCOMMON for weighed products and weighed
        /// combinations. The Value of the first returned entry goes into the row. The work runs on
        /// a thread-pool task, so the method returns before the code arrives; a failure is logged
        /// and only closes the loading window.
        /// </summary>
        void CreateBarCodeMethod(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return;
            }

            var one = BarCodeItems.Where(x => x.Id == id).FirstOrDefault();
            if (one == null)
            {
                return;
            }

            LoadingWindowHelper.ShowLoading("");
            Task.Run(async () =>
            {
                var request = new ProductBarCodeRequest();

                if (ProductType == MivedorProductType.Common || (ProductType == MivedorProductType.MakeUp && !IsWeighMakeUp))
                {
                    request.productTypeEnum = "COMMON";
                }
                else
                {
                    request.productTypeEnum = "UNCOMMON";
                }

                try
                {
                    var res = await _productAddService.GenerateCode(request);

                    LoadingWindowHelper.CloseLoading();
                    // An empty result leaves the row unchanged.
                    if (res.Count > 0)
                    {
                        one.BarCode = res.First().Value;
                    }
                }
                catch (Exception ex)
                {
                    LoadingWindowHelper.CloseLoading();
                    _logger.Error(ex);
                }
            });
        }

        /// <summary>
        /// Removes a tag chip. When a picker has reported in, its model list is rebuilt from the
        /// remaining tags (add button excluded, converted by JSON round trip) and the tag is also
        /// deselected there by name.
        /// </summary>
        public void DeleteTagMethod(object obj)
        {
            TagModelExtend tag = obj as TagModelExtend;

            if (tag != null)
            {
                TagModels.Remove(tag);

                if (TagLableVm != null)
                {
                    var tagModels = TagModels.Where(x => x.IsAddBtn == false).ToList();
                    TagLableVm._models = tagModels.ToJson().ToObject<List<TagModel>>();
                    TagLableVm.RemoveTag(tag.Name);
                }
            }
        }
        /// <summary>
        /// Opens the tag picker in the shared side panel unless it is already showing, seeding it
        /// with the current tags minus the add button. Its choices come back through TagCallBack.
        /// An open image search panel is replaced.
        /// </summary>
        public void AddTagMethod()
        {
            if (AiImageContent != null && AiImageContent is TagLableView)
            {
                return;
            }

            AiImageContent = _containerProvider.Resolve<TagLableView>();

            var vm = new TagLableViewModel(_productCategoryService, this._navRegionManager, this._regionManager);
            var tagModels = TagModels.Where(x => x.IsAddBtn == false).ToList();
            vm._models = tagModels.ToJson().ToObject<List<TagModel>>();
            AiImageContent.DataContext = vm;
            vm.InitTag();
        }

        /// <summary>
        /// Handles the button on each barcode row. On the First row it adds an empty row, up to 5
        /// rows in total; on any other row the same button removes that row. For example, with 5
        /// rows the first row's button only shows a toast, while the third row's button removes it
        /// and leaves 4.
        /// </summary>
        private void AddBarCodeMethod(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return;
            }

            var one = BarCodeItems.Where(x => x.Id == id).FirstOrDefault();
            if (one == null)
            {
                return;
            }

            if (!one.First)
            {
                BarCodeItems.Remove(one);
            }
            else
            {
                if (BarCodeItems.Count >= 5)
                {
                    Toast.Show("最多支持5个条码", MessageBoxImage.None);
                }
                else
                {
                    BarCodeItems.Add(new BarCodeModel() { Id = Guid.NewGuid().ToString(), First = false, AddCommand = AddBarCodeCmd, CreatBarcodeCommand = CreateBarCodeCmd, BarCodeChange = BarCodeEnterMethod });
                }
            }
        }
        /// <summary>
        /// Opens the category picker in MaskHost; the choice arrives through OnTypeSelected,
        /// registered in InitUI.
        /// </summary>
        void CategoryClickMethod()
        {
            _navRegionManager.NavProductRegion("MaskHost", "分类选择", nameof(SelectedTypeView), "");
        }

        /// <summary>
        /// Closes the form without saving and publishes GoodGetFocusEvent with no payload.
        /// </summary>
        void CancelMethod()
        {
            _navRegionManager.CloseNavMaskHostRegion("MainSecondRegion", nameof(AddProductView), false);
            _eventAggregator.GetEvent<GoodGetFocusEvent>().Publish();
        }

        /// <summary>
        /// Closes the form only when Save returns true. On failure the form stays open with the
        /// entered values.
        /// </summary>
        async void SaveMethod()
        {
            if (await Save())
            {
                _navRegionManager.CloseNavMaskHostRegion("MainSecondRegion", nameof(AddProductView), false);
            }
        }

        /// <summary>
        /// Runs its checks in order and stops at the first failure with a toast: name, unit, a
        /// barcode for non-weighed combinations, sale price, then minimum barcode lengths by type.
        /// The minimum is 7 characters after trimming for common products and non-weighed
        /// combinations, and 5 for weighed products and weighed combinations. A row whose BarCode
        /// is null is skipped, because the null-conditional chain yields null and null &lt; 7 is
        /// false, while an empty string has length 0 and fails. Example: a common product with rows
        /// "1234567" and "12345" fails on the second.
        /// </summary>
        bool VerifyParams()
        {
            if (string.IsNullOrEmpty(PName))
            {
                Toast.Show("商品名称不能为空", MessageBoxImage.None);
                return false;
            }

            if (Unit == null)
            {
                Toast.Show("请选择单位", MessageBoxImage.None);
                return false;
            }

            if (ProductType == MivedorProductType.MakeUp && !IsWeighMakeUp)
            {
                // A single empty row counts as no barcode. With two or more rows this check
                // passes, and the length check further down applies.
                if (BarCodeItems == null || (BarCodeItems.Count == 1 && string.IsNullOrEmpty(BarCodeItems[0].BarCode)))
                {
                    Toast.Show("请输入条码", MessageBoxImage.None);
                    return false;
                }
            }

            if (string.IsNullOrEmpty(Price))
            {
                Toast.Show("请输入销售价", MessageBoxImage.None);
                return false;
            }

            if (ProductType == MivedorProductType.Common)
            {
                var ifExists = BarCodeItems.Any(b => b?.BarCode?.Trim().Length < 7);
                if (ifExists)
                {
                    Toast.Show("商品条码最少要有7位", MessageBoxImage.None);
                    return false;
                }
            }

            if (ProductType == MivedorProductType.Weigh)
            {
                var ifExists = BarCodeItems.Any(b => b?.BarCode?.Trim().Length < 5);
                if (ifExists)
                {
                    Toast.Show("商品条码最少要有5位", MessageBoxImage.None);
                    return false;
                }
            }

            if (ProductType == MivedorProductType.MakeUp && !IsWeighMakeUp)
            {
                var ifExists = BarCodeItems.Any(b => b?.BarCode?.Trim().Length < 7);
                if (ifExists)
                {
                    Toast.Show("商品条码最少要有7位", MessageBoxImage.None);
                    return false;
                }
            }

            if (ProductType == MivedorProductType.MakeUp && IsWeighMakeUp)
            {
                var ifExists = BarCodeItems.Any(b => b?.BarCode?.Trim().Length < 5);
                if (ifExists)
                {
                    Toast.Show("商品条码最少要有5位", MessageBoxImage.None);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true when there is no image to upload. For a local path it uploads the file
        /// through OssHelper and replaces ImageUri with the returned reference. It clears
        /// isLocalImage so that a later save does not upload the same file again. A remote
        /// reference or an empty upload result returns false. Save calls it only when isLocalImage
        /// is true.
        /// </summary>
        async Task<bool> UploadImage()
        {
            if (string.IsNullOrEmpty(ImageUri))
            {
                return true;
            }

            if (!isLocalImage)
            {
                return false;
            }

            var url = await OssHelper.UploadImageFullPathAsync(ImageUri);
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }

            ImageUri = url;
            isLocalImage = false;

            return true;
        }


        /// <summary>
        /// Shared by save, edit and save-and-continue. It validates, uploads a pending local image,
        /// builds ProductAddAndEditModel from the form, posts it through AddOrEditProduct and, on
        /// success, stores it locally with SaveDb and publishes RefreshProductListEvent. It returns
        /// true once the server accepts the product, even when the local write fails, which only
        /// shows a toast. Every path after the loading window opens also closes it.
        /// </summary>
        async Task<bool> Save()
        {
            if (!VerifyParams())
            {
                return false;
            }

            LoadingWindowHelper.ShowLoading("");
            try
            {
                if (isLocalImage)
                {
                    //上传图片
                    var uploadResult = await UploadImage();
                    if (!uploadResult)
                    {
                        LoadingWindowHelper.CloseLoading();
                        Toast.Show("上传本地图片失败", MessageBoxImage.None);
                        return false;
                    }
                }

                #region 请求服务器

                var product = new ProductAddAndEditModel();
                product.coverImageAddress = ImageUri;
                product.pName = PName;
                product.unitId = Unit.Id;
                product.unitName = Unit.UnitName;

                // A single empty row is sent as no barcodes (null). Otherwise the text of every
                // row is sent, including empty rows.
                if (BarCodeItems.Count == 1 && string.IsNullOrEmpty(BarCodeItems[0].BarCode))
                {
                    product.barCodeList = null;
                }
                else
                {
                    product.barCodeList = BarCodeItems.Select(x => x.BarCode).ToList();
                }

                // ToDecimal receives 0 as its fallback for the sale and member prices.
                product.salePrice = Price.ToDecimal(0);
                product.vipPrice = MemberPrice.ToDecimal(0);
                product.categoryId = Category.Id.ToLong();
                product.invNum = InitInventory.ToDecimal();
                product.timePriceFlag = IsRealPrice ? 1 : 0;
                product.productTypeEnum = EnumConvertUtils.ProductTypeToServiceType(ProductType);
                product.purPrice = PurchasePrice.ToDecimal();
                product.overSellFlag = (CanOverInventory ? 1 : 0);
                product.mnemonicCode = NumHelper;
                // An edit keeps the stored status; a new product is sent with status 1.
                if (IsEdit)
                {
                    product.pStatus = this.ProductDetail.SpStatus;
                }
                else
                {
                    product.pStatus = 1;
                }

                product.tagList = new List<ProductTagVo>();
                product.steelyardCode = this.PLUCode;
                // The add button is skipped. A tag without an Id is sent with a null tagId, so
                // only its name identifies it.
                foreach (var tag in TagModels)
                {
                    if (!tag.IsAddBtn)
                    {
                        product.tagList.Add(new ProductTagVo()
                        {
                            tagId = string.IsNullOrEmpty(tag.Id) ? null : tag.Id.ToLong(),
                            tagName = tag.Name
                        });
                    }
                }

                // Weight mode by type: Common sends COMMON, Weigh sends WEIGHING or COUNT by
                // IsWeigh, and MakeUp sends WEIGHING or COMMON by IsWeighMakeUp. MakeUp also sends
                // a slave type of WEIGHT or COMMON and one ProductSlaveVo per child with its
                // quantity and spec.
                switch (ProductType)
                {
                    case MivedorProductType.Common:
                        product.weightWay = "COMMON";
                        break;
                    case MivedorProductType.Weigh:
                        product.weightWay = IsWeigh ? "WEIGHING" : "COUNT";
                        break;
                    case MivedorProductType.MakeUp:
                        product.weightWay = (IsWeighMakeUp ? "WEIGHING" : "COMMON");
                        product.slaveProductTypeEnum = (IsWeighMakeUp ? "WEIGHT" : "COMMON");
                        product.productConcatList = new List<ProductSlaveVo>();
                        foreach (var item in DetailPosProductItems)
                        {
                            product.productConcatList.Add(new ProductSlaveVo()
                            {
                                slaveId = item.Id,
                                slaveNum = item.SlaveNum,
                                slaveSpecId = item.SpecId
                            });
                        }
                        break;
                }

                // _productInfo is set whenever IsEdit is true, because LoadData sets IsEdit only
                // for a non-null product with a non-zero Id.
                if (IsEdit)
                {
                    product.productId = _productInfo.Id;
                    product.productSpecId = _productInfo.SpecId;
                }

                var result = await _productAddService.AddOrEditProduct(product, ProductType);
                LoadingWindowHelper.CloseLoading();

                if (result == null)
                {
                    Toast.Show("保存失败", MessageBoxImage.None);
                    return false;
                }

                if (result.Success)
                {
                    // SaveDb receives the server response data and, for edits, the original
                    // ProductInfo. A return of 0 or less is treated as a failed local write.
                    if (_productAddService.SaveDb(product, result.ResponseData, ProductType, _productInfo) > 0)
                    {
                        _eventAggregator.GetEvent<RefreshProductListEvent>().Publish(true);

                        Toast.Success(IsEdit ? "保存成功" : "新增成功");
                    }
                    else
                    {
                        Toast.Show("上传服务器成功,存本地失败,请手动同步数据", MessageBoxImage.None);
                    }
                }
                else
                {
                    // The server's message is shown when it has one, otherwise a generic failure
                    // toast.
                    if (string.IsNullOrEmpty(result.Message))
                    {
                        Toast.Show("保存失败", MessageBoxImage.None);
                    }
                    else
                    {
                        Toast.Show(result.Message, MessageBoxImage.None);
                    }

                    return false;
                }

                #endregion


                return true;
            }
            catch (Exception ex)
            {
                _logger.Error("保存商品失败", ex);
                LoadingWindowHelper.CloseLoading();

                return false;
            }
        }

        /// <summary>
        /// Computes the margin on sale price as (price - cost) * 100 / price, shown with up to two
        /// decimals and a percent sign. It is blank when the cost is null, when Price does not
        /// parse under the invariant culture, or when the price is 0, which also avoids dividing by
        /// zero. Example: price 10 and cost 8.5 give 15, shown as "15%" with the low-margin hint;
        /// price 10 and cost 7.25 give "27.5%" without it. A cost above the price gives a negative
        /// margin, which is flagged as well.
        /// </summary>
        void ComputeGrossProfit()
        {
            if (!_purchasePrice.HasValue)
            {
                GrossProfit = "";
                GPLowVisibility = Visibility.Collapsed;
                return;
            }

            decimal price;
            if (!decimal.TryParse(Price, NumberStyles.Any,
                                 CultureInfo.InvariantCulture,
                                 out price) || price == 0)
            {
                GrossProfit = "";
                GPLowVisibility = Visibility.Collapsed;
                return;
            }

            decimal gp = (price - _purchasePrice.Value) * 100 / price;
            // The hint appears at 20% or below.
            if (gp <= 20)
            {
                GPLowVisibility = Visibility.Visible;
            }
            else
            {
                GPLowVisibility = Visibility.Collapsed;
            }

            GrossProfit = gp.ToString("0.##") + "%"; // 显示为百分比
        }

        /// <summary>
        /// After a successful save, the form is reset in place for the next product instead of
        /// closing. Only InitUI runs here; InitData and LoadData are not repeated.
        /// </summary>
        async void SaveContinueAddMethod()
        {
            if (await Save())
            {
                InitUI();
            }
        }

        /// <summary>
        /// Opens UnitSelectView with the current Units after marking as selected only the entry
        /// whose Id matches the current Unit. The flags are set on the shared list objects. The
        /// choice comes back through OnUnitSelected.
        /// </summary>
        public void UnitComboxClick()
        {
            NavigationParameters p = new NavigationParameters();

            if (Units.IsNotNullAndEmpty())
            {
                Units.ForEach(x => x.IsSelected = false);
            }
            if (Unit != null && Units.IsNotNullAndEmpty())
            {
                var selectedItem = Units.Where(x => x.Id == Unit.Id).FirstOrDefault();
                if (selectedItem != null)
                {
                    selectedItem.IsSelected = true;
                }
            }
            p.Add("Units", Units);
            _navRegionManager.NavProductRegion("MaskHost", "单位选择", nameof(UnitSelectView), "", "", p);
        }

        void ProductTypeClickMethod()
        {
        }

        /// <summary>
        /// Builds the read-only label chips for an existing product. Weighed products get a
        /// weighing or counting label for WeightWay 1 or 2. Combinations get a weighing label when
        /// weighed, plus a combination label. A timed-price label is added when TimePriceFlag is
        /// set. Stored tag names are then fetched on a thread-pool task and appended. It needs
        /// _productInfo to be set, which LoadData ensures before calling it.
        /// </summary>
        public void InitLabelData(ProductDetailInfo detailInfo)
        {
            LabelList = new ObservableCollection<ComboBoxInfo>();

            if (ProductType == MivedorProductType.Weigh)
            {
                switch (detailInfo.WeightWay)
                {
                    case 1:
                        LabelList.Add(new ComboBoxInfo { Id = "1", Name = "称重", IsCheck = true });
                        break;
                    case 2:
                        LabelList.Add(new ComboBoxInfo { Id = "2", Name = "计数", IsCheck = true });
                        break;
                }
            }
            else if (ProductType == MivedorProductType.MakeUp)
            {
                if (IsWeighMakeUp)
                {
                    LabelList.Add(new ComboBoxInfo { Id = "1", Name = "称重", IsCheck = true });
                }

                LabelList.Add(new ComboBoxInfo { Id = "3", Name = "组合", IsCheck = true });
            }

            if (detailInfo.TimePriceFlag)
            {
                LabelList.Add(new ComboBoxInfo { Id = "4", Name = "时价", IsCheck = true });
            }

            // The tags are read off the UI thread, but LabelList is changed only through the
            // Dispatcher, as a bound WPF collection requires.
            Task.Run(() =>
            {
                var sn = this._productDetailInfoService.GetTagsById(this._productInfo.Id.ToString(),
                   this._productInfo.SpecId.ToString());

                Application.Current.Dispatcher.Invoke(() =>
                {
                    foreach (var item in sn)
                    {
                        if (!string.IsNullOrEmpty(item))
                            LabelList.Add(new ComboBoxInfo { Id = "1", Name = item });
                    }
                });
            });
        }

        /// <summary>
        /// In add mode (no product, or Id 0) it only selects the default category for the common
        /// type. In edit mode it reads the stored detail and sets the type, barcodes, weigh flags,
        /// children, tags, name, prices, unit, PLU code, over-sell flag, image and category.
        /// ProductType, IsWeigh and IsWeighMakeUp are set before Unit, because their setters run
        /// FilterUnits, which clears Unit; Unit is then chosen from the filtered list.
        /// </summary>
        void LoadData()
        {
            //获取默认类型的新品分类
            if (_productInfo == null || _productInfo.Id == 0)
            {
                var category = _productCategoryService.GetDefultCategoryItem((int)MivedorProductType.Common);
                if (category != null)
                {
                    Category = new CoolType() { Id = category.Id, Name = category.PcName };
                }
                return;
            }

            IsEdit = true;
            CanEdit = true;
            ProductDetail = _productDetailInfoService.GetProductDetailInfo(_productInfo.Id.ToString(), _productInfo.SpecId.ToString());
            InitInventory = ProductDetail.InvQuantity;

            // Any PType other than Common or MakeUp is treated as Weigh.
            switch (ProductDetail.PType)
            {
                case (int)MivedorProductType.Common:
                    ProductType = MivedorProductType.Common;
                    break;
                case (int)MivedorProductType.MakeUp:
                    ProductType = MivedorProductType.MakeUp;
                    break;
                default:
                    ProductType = MivedorProductType.Weigh;
                    break;
            }

            //条码
            var codes = _productAddService.GetProductBarCodes(_productInfo.Id, _productInfo.SpecId);
            // Each stored code becomes a row flagged IsEdit, and only the first keeps First. When
            // there are no stored codes, the existing first row is flagged instead.
            if (codes.IsNotNullAndEmpty())
            {
                BarCodeItems = new ObservableCollection<BarCodeModel>();
                var first = true;

                foreach (var item in codes)
                {
                    BarCodeItems.Add(new BarCodeModel()
                    {
                        Id = item.Id.ToString(),
                        BarCode = item.BarCode,
                        AddCommand = AddBarCodeCmd,
                        CreatBarcodeCommand = CreateBarCodeCmd,
                        BarCodeChange = BarCodeEnterMethod,
                        IsEdit = true,
                        First = first
                    });

                    first = false;
                }
            }
            else
            {
                if (BarCodeItems.IsNotNullAndEmpty())
                {
                    BarCodeItems[0].IsEdit = true;
                }
            }

            if (ProductType == MivedorProductType.Weigh)
            {
                // WeightWay 1 means sold by weight; any other value means sold by count.
                IsWeigh = ProductDetail.WeightWay == 1;
            }

            if (ProductType == MivedorProductType.MakeUp)
            {
                var list = _productAddService.GetPosProductContacts(_productInfo.Id, _productInfo.SpecId);

                DetailPosProductItems = new ObservableCollection<ProductInfo>();
                if (list.IsNotNullAndEmpty())
                {
                    foreach (var item in list)
                    {
                        item.SlaveNumStr = item.SlaveNum.ToString();
                        item.GoodsBitmapImage = ResourceUtil.BuildOssmapImageUrl(item.GoodsBitmapImage);
                        DetailPosProductItems.Add(item);
                    }

                }

                GoodsCount = DetailPosProductItems.Count();
                // Only the value "11" sets IsWeighMakeUp. isloading is true here, so
                // ClearChildProducts shows no prompt.
                IsWeighMakeUp = ProductDetail.SlaveProductType == "11";
            }

            // Relations with PcType 0 are skipped, and the rest become tags inserted before the
            // add button. With no relations, the list from InitUI stays.
            var relaction = _productAddService.GetProductCategoryRelations(_productInfo.Id, _productInfo.SpecId);
            if (relaction.IsNotNullAndEmpty())
            {
                TagModels = new ObservableCollection<TagModelExtend>();
                TagModels.Add(new TagModelExtend() { IsAddBtn = true, Name = "添加" });
                foreach (var item in relaction)
                {
                    if (item.PcType != 0)
                    {
                        var t = new TagModelExtend();
                        t.Name = item.PcName;
                        t.Id = item.CategoryId.ToString();
                        TagModels.Insert(TagModels.Count() - 1, t);
                    }
                }
            }
            // isEditPage brackets the name assignment so that the PName setter skips the cloud
            // search.
            isEditPage = true;
            PName = ProductDetail.PName;
            isEditPage = false;
            Price = ProductDetail.SalePrice;
            IsRealPrice = ProductDetail.TimePriceFlag;

            if (Units.IsNotNullAndEmpty())
            {
                Unit = Units.Where(x => x.Id == ProductDetail.PuId).FirstOrDefault();
            }

            BarCode = ProductDetail.BarCode;

            PLUCode = ProductDetail.SteelyardCode;

            // PurchasePrice is assigned directly, so the display text is refreshed by
            // UpdatePurchasePriceDisplay(false) right after.
            PurchasePrice = ProductDetail.PurPrice.ToDecimal(0);
            UpdatePurchasePriceDisplay(false);

            // Only the text "1" allows selling beyond stock.
            CanOverInventory = ProductDetail.OverSellFlag == "1";

            MemberPrice = ProductDetail.VipPrice;
            NumHelper = ProductDetail.MnemonicCode;
            InitLabelData(ProductDetail);

            if (!string.IsNullOrEmpty(ProductDetail.CoverImageAddress))
            {
                ImageUri = ProductDetail.CoverImageAddress;
                isLocalImage = false;
            }

            // The Price and PurchasePrice setters already recompute the margin, but they skip
            // unchanged values; this call covers the case where neither changed.
            ComputeGrossProfit();

            GoodsBitmapImage = ResourceUtil.BuildOssmapImageUrl(ProductDetail.CoverImageAddress);
            Category = new CoolType()
            {
                Id = ProductDetail.PcId,
                Name = ProductDetail.PcName
            };
        }

        /// <summary>
        /// Returning true makes Prism reuse this instance for every navigation to the view.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Clearing the edited product means a later navigation without ProductInfo opens in add
        /// mode.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            _productInfo = null;
        }

        /// <summary>
        /// Order matters here: register the cloud pick callback, set isloading, reset the form,
        /// load the units, then read the parameters. ProductInfo is read after InitData because
        /// InitData clears _productInfo. A ProductCode parameter replaces the barcode rows with one
        /// row holding that code and starts the lookup on it. The lookup's cloud part finishes
        /// after its await, once this method has returned. LoadData runs last, then isloading is
        /// cleared.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            CloudProductViewModel.FillingCallback = FillProductInfo;

            isloading = true;
            InitUI();
            InitData();

            var p = navigationContext.Parameters;

            var param = p.GetValue<ProductInfo>("ProductInfo");

            if (param != null)
            {
                _productInfo = param;
            }

            var productCode = p.GetValue<string>("ProductCode");

            if (productCode != null)
            {
                var j = Guid.NewGuid().ToString();
                BarCodeItems = new ObservableCollection<BarCodeModel>()
                {
                    new BarCodeModel()
                    {
                        Id=j,First=true,BarCode=productCode,AddCommand=AddBarCodeCmd,CreatBarcodeCommand=CreateBarCodeCmd,BarCodeChange=BarCodeEnterMethod
                    }
                };

                BarCodeEnterMethod(j);
            }

            var title = p.GetValue<string>("Title");

            if (title != null)
            {
                Title = title;
            }

            LoadData();


            isloading = false;
        }

        #region 匹配

        public Visibility SearchVisibility
        {
            get => _searchVisibility;
            set
            {
                if (_searchVisibility == value)
                {
                    return;
                }

                SetProperty<Visibility>(ref _searchVisibility, value, nameof(SearchVisibility));
            }
        }

        /// <summary>
        /// Search box text of the combination panels. Any non-empty text makes SearchVisibility
        /// visible, and empty text collapses it.
        /// </summary>
        public string ProductCode
        {
            get => _productCode;
            set
            {
                if (string.Equals(_productCode, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty<string>(ref _productCode, value, nameof(ProductCode));

                if (string.IsNullOrEmpty(ProductCode))
                {

                    SearchVisibility = Visibility.Collapsed;
                }
                else
                {
                    SearchVisibility = Visibility.Visible;
                }
            }
        }


        /// <summary>
        /// Results of the main panel's product search, filled by ShowFirstPage.
        /// </summary>
        public List<ProductInfo> SearchPosProductItems
        {
            get => searchPosProductItems;
            set
            {
                if (Equals(searchPosProductItems, value))
                {
                    return;
                }

                searchPosProductItems = value;

                OnPropertyChanged(nameof(SearchPosProductItems));
            }
        }

        /// <summary>
        /// Child products of the combination. Save sends one entry per item, and GoodsCount mirrors
        /// its count after each edit here.
        /// </summary>
        public ObservableCollection<ProductInfo> DetailPosProductItems
        {
            get => detailPosProductItems;
            set
            {
                if (Equals(detailPosProductItems, value))
                {
                    return;
                }

                detailPosProductItems = value;

                OnPropertyChanged(nameof(DetailPosProductItems));
            }
        }
        public int SelectedItemIndex
        {
            get => _selectedItemIndex;
            set
            {
                if (_selectedItemIndex == value)
                {
                    return;
                }

                SetProperty<int>(ref _selectedItemIndex, value);
            }
        }

        public int ItemHeight
        {
            get => _itemHeight;
            set
            {
                if (_itemHeight == value)
                {
                    return;
                }

                _itemHeight = value;

                OnPropertyChanged(nameof(ItemHeight));
            }
        }


        public int Columns
        {
            get => _columns;
            set
            {
                if (_columns == value)
                {
                    return;
                }

                _columns = value;

                OnPropertyChanged(nameof(Columns));
            }
        }

        public ICommand ClearSearchTextCommand
        {
            get => _clearSearchTextCommand;
            set
            {
                if (Equals(_clearSearchTextCommand, value))
                {
                    return;
                }

                _clearSearchTextCommand = value;

                OnPropertyChanged(nameof(ClearSearchTextCommand));
            }
        }

        public ICommand SelectProductCommand
        {
            get => _selectProductCommand;
            set
            {
                if (Equals(_selectProductCommand, value))
                    return;

                _selectProductCommand = value;

                OnPropertyChanged(nameof(SelectProductCommand));
            }
        }

        public ICommand EnterClickCommand
        {
            get => _enterClickCommand;
            set
            {
                if (object.Equals(_enterClickCommand, value))
                {
                    return;
                }

                _enterClickCommand = value;

                OnPropertyChanged(nameof(EnterClickCommand));
            }
        }

        public ICommand AddProductCommand
        {
            get => _addProductCommand;
            set
            {
                if (object.Equals(_addProductCommand, value))
                    return;

                _addProductCommand = value;

                OnPropertyChanged(nameof(AddProductCommand));
            }
        }

        public ICommand DeleCurrOrderItemCommand
        {
            get => _deleCurrOrderItemCommand;
            set
            {
                if (object.Equals(_deleCurrOrderItemCommand, value))
                {
                    return;
                }

                _deleCurrOrderItemCommand = value;

                OnPropertyChanged(nameof(DeleCurrOrderItemCommand));
            }
        }

        public ICommand JumpToSelectProductCommand
        {
            get => _jumpToSelectProductCommand;
            set
            {
                if (object.Equals(_jumpToSelectProductCommand, value))
                    return;

                _jumpToSelectProductCommand = value;

                OnPropertyChanged(nameof(JumpToSelectProductCommand));
            }
        }

        public ICommand AddNumCommand
        {
            get => _addNumCommand;
            set
            {
                if (object.Equals(_addNumCommand, value))
                    return;

                _addNumCommand = value;

                OnPropertyChanged(nameof(AddNumCommand));
            }
        }

        public ICommand SubNumCommand
        {
            get => _subNumCommand;
            set
            {
                if (object.Equals(_subNumCommand, value))
                {
                    return;
                }

                _subNumCommand = value;

                OnPropertyChanged(nameof(SubNumCommand));
            }
        }

        public ICommand GoodsItemsLoadedCmd
        {
            get => _goodsItemsLoadedCmd;
            set
            {
                if (object.Equals(_goodsItemsLoadedCmd, value))
                    return;

                _goodsItemsLoadedCmd = value;

                OnPropertyChanged(nameof(GoodsItemsLoadedCmd));
            }
        }

        /// <summary>
        /// Runs when the results ItemsControl loads, passed as the command parameter. Any other
        /// parameter is ignored.
        /// </summary>
        void GoodsItemsLoadedMethod(object obj)
        {
            var ctrl = obj as ItemsControl;
            if (ctrl != null)
            {
                ConfigProductShowInfo(ctrl);
            }
        }

        /// <summary>
        /// Picks a style, an item height and a minimum column width from
        /// ProductSetting.GoodsShowType: "0" uses S_PosProductItems at 106 and 140, "2" uses the
        /// transverse image style at 80 and 220, and any other value uses the image style at 154
        /// and 130. Columns is the control width divided by that minimum, rounded down; 700 pixels
        /// at 140 gives 5 columns, and a width below the minimum gives 0.
        /// </summary>
        void ConfigProductShowInfo(ItemsControl control)
        {
            Style style = null;

            var minWidth = 0;
            switch (ProductSetting.GoodsShowType)
            {
                case "0":
                    style = (Style)control.FindResource("S_PosProductItems");
                    ItemHeight = 106;
                    minWidth = 140;
                    break;
                case "2":
                    style = (Style)control.FindResource("S_PosProductItemsImgModelTransverse");
                    ItemHeight = 80;
                    minWidth = 220;
                    break;
                default:
                    style = (Style)control.FindResource("S_PosProductItemsImgModel");
                    ItemHeight = 154;
                    minWidth = 130;
                    break;
            }
            if (control != null)
            {
                Columns = (int)Math.Floor(control.ActualWidth / minWidth);
                control.Style = style;
            }
        }

        /// <summary>
        /// Raises the child's quantity by one and mirrors it in SlaveNumStr for display.
        /// </summary>
        void AddNumMethod(object obj)
        {
            var product = obj as ProductInfo;
            if (product != null)
            {
                product.SlaveNumStr = (++product.SlaveNum).ToString();
            }
        }

        /// <summary>
        /// Lowers the quantity by one but never below 1; at 1 it does nothing.
        /// </summary>
        void SubNumMethod(object obj)
        {
            var product = obj as ProductInfo;
            if (product != null && product.SlaveNum > 1)
            {
                product.SlaveNumStr = (--product.SlaveNum).ToString();
            }
        }

        void ClearSearchTextMethod()
        {
            ProductCode = string.Empty;
        }

        /// <summary>
        /// Opens the selection page only when it is not already open. It copies the current
        /// children into S_DetailPosProductItems, so picks can be dropped by exiting. It sets the
        /// type filters (S_OnlyUnCommon for weighed combinations, both flags otherwise), loads the
        /// category tree and selects its first node. Every filter and category assignment calls
        /// InitProduct, which cancels the previous pending search, so only the last one runs.
        /// </summary>
        void JumpToSelectProductMethod()
        {
            if (SelectProductContent == null)
            {
                SelectProductContent = _containerProvider.Resolve<MakeUpSelectProductView>(); ;
                isSelectedPage = true;

                if (IsWeighMakeUp)
                {
                    S_OnlyUnCommon = true;
                }
                else
                {
                    S_OnlyCommon = true;
                    S_OnlyUnCommon = true;
                }

                S_DetailPosProductItems = new ObservableCollection<ProductInfo>();
                S_SearchPosProductItems = new List<ProductInfo>();
                foreach (var item in DetailPosProductItems)
                {
                    S_DetailPosProductItems.Add(item);
                }

                S_GoodsCount = GoodsCount;
                ProductCode = "";
                SelectProductContent.DataContext = this;

                InitProduct();
                OneLevelCategroy = new List<CategoryNode>(InitializeTheSimulatedData());
                // Index 0 is the 全部 node that InitializeTheSimulatedData always puts first, with
                // an empty CategoryPath.
                SelectOneLevelCategory = OneLevelCategroy[0];
            }
        }

        /// <summary>
        /// On the selection page it removes the product from the working list and unticks the
        /// matching search result by SpecId; otherwise it removes the product from the children.
        /// The matching count is updated either way.
        /// </summary>
        void DeleCurrOrderItemMethod(object obj)
        {
            var product = obj as ProductInfo;
            if (product != null)
            {
                if (isSelectedPage)
                {
                    S_DetailPosProductItems.Remove(product);

                    var productInfo = S_SearchPosProductItems.Where(x => x.SpecId == product.SpecId).FirstOrDefault();
                    if (productInfo != null)
                    {
                        productInfo.IsSelected = false;
                    }

                    S_GoodsCount = S_DetailPosProductItems.Count();
                }
                else
                {
                    DetailPosProductItems.Remove(product);

                    GoodsCount = DetailPosProductItems.Count();
                }
            }
        }

        /// <summary>
        /// Enter in the main panel's search box. When ProductCode is a known barcode, it runs an
        /// exact local search and takes the first result. A product already listed with the same
        /// SpecId and WeightWay 0 gets its quantity raised by one; otherwise a new row is added.
        /// The box is cleared only when something was found.
        /// </summary>
        void EnterClickMethod()
        {
            var ifExist = this._productAddService.ExistBarCode(this._productCode);
            if (ifExist)
            {
                ProductSearchParam searchParam = new ProductSearchParam
                {
                    Keyword = this._productCode,
                    KeywordAccuracy = SearchAccuracy.ExactMatching
                };
                var list = _productService.SearchProductsPaging(pageSize, pagenumb, searchParam,
                    ProductSortType.UpdateTime, EnumShowMode.Default);

                if (list.IsNotNullAndEmpty())
                {
                    var product = TransProductInfo(list[0]);
                    var p = DetailPosProductItems.Where(x => x.SpecId == product.SpecId).FirstOrDefault();
                    if (p == null || product.WeightWay != 0)
                    {
                        DetailPosProductItems.Add(product);
                    }
                    else
                    {
                        p.SlaveNumStr = (++p.SlaveNum).ToString();
                    }

                    GoodsCount = DetailPosProductItems.Count();
                    ProductCode = string.Empty;
                }
            }
        }

        /// <summary>
        /// Maps a local search DTO to a ProductInfo row. A stored SlaveNum of 0 becomes a quantity
        /// of 1.
        /// </summary>
        ProductInfo TransProductInfo(MiveDor.Cashier.Dtos.Product.ProductInfoDto item)
        {
            var productItem = new ProductInfo()
            {
                Id = item.ProductId,
                IsListingProducts = true,
                SalePrice = item.SalePrice,
                VipPrice = item.VipPrice,
                AveragePurchasePrice = item.PurPrice,
                SelectBarCode = item.BarCode,
                GoodsBitmapImage = ResourceUtil.BuildOssmapImageUrl(item.CoverImageAddress),
                Name = item.pName,
                MnemonicCode = item.MnemonicCode,
                PType = (int)item.ProductType,
                UnitName = item.puName,
                SteelyardCode = item.SteelyardCode,
                WeightWay = (int)item.WeightWay,
                SlaveNum = item.SlaveNum == 0 ? 1 : item.SlaveNum,
                SlaveNumStr = item.SlaveNum == 0 ? "1 " : item.SlaveNum.ToString(),
                SpecId = item.SpecId
            };

            return productItem;
        }

        /// <summary>
        /// Search trigger. The main panel needs non-blank text, while the selection page also
        /// searches with an empty box and lists the filtered category.
        /// </summary>
        void SelectProductMethod()
        {
            if (string.IsNullOrWhiteSpace(this._productCode) && !isSelectedPage)
            {
                return;
            }

            InitProduct();
        }

        /// <summary>
        /// Runs the local search for page 0 with ProductCode and the current filters, and writes
        /// the results to the list of the page that is open. FilterCombination is set for every
        /// search.
        /// </summary>
        void ShowFirstPage()
        {
            pagenumb = 0;

            var searchParam = new ProductSearchParam()
            {
                Keyword = ProductCode,
                KeywordAccuracy = SearchAccuracy.SearchBillingInfo
            };

            // On the selection page, weighed combinations ask for weighed products only.
            // Otherwise, both type boxes ticked or both unticked set WeightOrCount to false, and
            // exactly one ticked sets IsWeightWay to !S_OnlyCommon: only common gives false and
            // only uncommon gives true.
            if (isSelectedPage)
            {
                if (IsWeighMakeUp)
                {
                    searchParam.IsWeightWay = true;
                    searchParam.WeightOrCount = null;
                }
                else
                {
                    if ((S_OnlyCommon == false && S_OnlyUnCommon == false) ||
                 (S_OnlyCommon == true && S_OnlyUnCommon == true))
                    {

                        searchParam.WeightOrCount = false;
                    }
                    else
                    {
                        searchParam.IsWeightWay = !S_OnlyCommon;
                    }
                }


                // The second-level pick wins when there is one; otherwise the top-level path is
                // used, including the empty path of the 全部 node.
                if (selectSecondLevelCategory != null)
                {

                    searchParam.CategoryPath = selectSecondLevelCategory.CategoryPath;
                }
                else
                {
                    searchParam.CategoryPath = selectOneLevelCategory.CategoryPath;
                }
            }
            else
            {
                if (IsWeighMakeUp)
                {
                    searchParam.IsWeightWay = true;
                }
            }

            searchParam.FilterCombination = true;

            var productInfoDtos = _productService.SearchProductsPaging(pageSize, pagenumb, searchParam,
                ProductSortType.UpdateTime, EnumShowMode.Default);
            //搜索结果商品集
            var ls = new List<ProductInfo>();

            foreach (var item in productInfoDtos)
            {
                var productItem = TransProductInfo(item);

                if (isSelectedPage)
                {
                    // Results already in the working list are shown ticked.
                    productItem.IsSelected = (S_DetailPosProductItems.Where(x => x.Id == item.ProductId).Count()) > 0;
                }

                ls.Add(productItem);
            }

            if (isSelectedPage)
            {
                S_SearchPosProductItems = ls;
            }
            else
            {
                SearchPosProductItems = ls;
            }
        }

        /// <summary>
        /// Debounces searches. It cancels the previous pending run, then waits 30 ms on a new token
        /// before running ShowFirstPage on the UI thread, so several filter changes in a row
        /// produce one search.
        /// </summary>
        void InitProduct()
        {
            _cts?.Cancel();
            _cts = new CancellationTokenSource();

            Task.Run(async () =>
            {
                var token = _cts.Token;
                await Task.Delay(30, token);
                token.ThrowIfCancellationRequested();
                Application.Current.Dispatcher.Invoke(() =>
                {
                    ShowFirstPage();
                });
            }, _cts.Token);
        }

        /// <summary>
        /// On the selection page a click toggles the product in the working list; adding stops at
        /// 20, while removing a ticked product is always allowed. On the main panel a click adds
        /// the product or raises the quantity of the child with the same SpecId. There the limit
        /// check applies whenever 20 children exist, because search results are not ticked on that
        /// panel.
        /// </summary>
        void AddProductMethod(object obj)
        {
            var product = obj as ProductInfo;
            if (product != null)
            {
                if (isSelectedPage)
                {
                    if (S_DetailPosProductItems.Count >= 20 && !product.IsSelected)
                    {
                        Toast.Show("最多添加20个子商品", MessageBoxImage.None);
                        return;
                    }

                    // The stored item is looked up by SpecId, so removal takes out the instance
                    // that is actually in the list.
                    var p = S_DetailPosProductItems.Where(x => x.SpecId == product.SpecId).FirstOrDefault();

                    product.IsSelected = !product.IsSelected;
                    if (product.IsSelected)
                        S_DetailPosProductItems.Add(product);
                    else
                        S_DetailPosProductItems.Remove(p);

                    S_GoodsCount = S_DetailPosProductItems.Count();

                }
                else
                {
                    if (DetailPosProductItems.Count >= 20 && !product.IsSelected)
                    {
                        Toast.Show("最多添加20个子商品", MessageBoxImage.None);
                        return;
                    }

                    var p = DetailPosProductItems.Where(x => x.SpecId == product.SpecId).FirstOrDefault();
                    if (p != null)
                    {
                        p.SlaveNumStr = (++p.SlaveNum).ToString();
                    }
                    else
                        DetailPosProductItems.Add(product);

                    ProductCode = string.Empty;
                    GoodsCount = DetailPosProductItems.Count();
                }
            }
        }
        #endregion


        #region MyRegion
        /// <summary>
        /// Display flags for product tiles. They are bound by the views and not read by this class.
        /// </summary>
        public bool ShowPictureMode
        {
            get => showPictureMode;
            set
            {
                if (showPictureMode == value)
                {
                    return;
                }

                showPictureMode = value;

                OnPropertyChanged(nameof(ShowPictureMode));
            }
        }
        public bool ShowBarCode
        {
            get => showBarCode;
            set
            {
                if (showBarCode == value)
                {
                    return;
                }

                showBarCode = value;

                OnPropertyChanged(nameof(ShowBarCode));
            }
        }

        public bool ShowPrice
        {
            get => showPrice;
            set
            {
                if (showPrice == value)
                {
                    return;
                }

                showPrice = value;

                OnPropertyChanged(nameof(ShowPrice));
            }
        }
        public bool ShowUnit
        {
            get => showUnit;
            set
            {
                if (showUnit == value)
                {
                    return;
                }

                showUnit = value;

                OnPropertyChanged(nameof(ShowUnit));
            }
        }
        public FontWeight FontWeight
        {
            get => fontWeight;
            set
            {
                if (fontWeight == value)
                {
                    return;
                }

                fontWeight = value;

                OnPropertyChanged(nameof(FontWeight));
            }
        }
        /// <summary>
        /// Number of children shown on the main combination panel, updated after each change to
        /// DetailPosProductItems.
        /// </summary>
        public int GoodsCount
        {
            get => goodsCount;
            set
            {
                if (goodsCount == value)
                {
                    return;
                }

                goodsCount = value;

                OnPropertyChanged(nameof(GoodsCount));
            }
        }
        public Visibility GoodsVisibility
        {
            get => goodsVisibility;
            set
            {
                if (goodsVisibility == value)
                {
                    return;
                }

                goodsVisibility = value;

                OnPropertyChanged(nameof(GoodsVisibility));
            }
        }

        public List<CategoryNode> OneLevelCategroy
        {
            get => oneLevelCategroy;
            set
            {
                if (Equals(oneLevelCategroy, value))
                {
                    return;
                }

                SetProperty<List<CategoryNode>>(ref oneLevelCategroy, value);
            }
        }

        /// <summary>
        /// Choosing a top-level category refreshes the second level, which selects its first entry,
        /// and starts a search. Both steps go through InitProduct, so only one search runs.
        /// </summary>
        public CategoryNode SelectOneLevelCategory
        {
            get => selectOneLevelCategory;
            set
            {
                if (Equals(selectOneLevelCategory, value))
                {
                    return;
                }

                SetProperty<CategoryNode>(ref selectOneLevelCategory, value);
                if (value != null)
                {
                    ShowSecondCategory();
                    InitProduct();
                }
            }
        }

        public ObservableCollection<CategoryNode> SecondLevelCategroy
        {
            get => secondLevelCategroy;
            set
            {
                if (Equals(secondLevelCategroy, value))
                {
                    return;
                }

                SetProperty<ObservableCollection<CategoryNode>>(ref secondLevelCategroy, value);
            }
        }

        /// <summary>
        /// Every change, including to null, schedules a new search through InitProduct.
        /// </summary>
        public CategoryNode SelectSecondLevelCategory
        {
            get => selectSecondLevelCategory;
            set
            {
                if (Equals(selectSecondLevelCategory, value))
                {
                    return;
                }

                SetProperty<CategoryNode>(ref selectSecondLevelCategory, value);
                InitProduct();
            }
        }

        /// <summary>
        /// Type filter of the selection page. Each change schedules a search; how the two flags
        /// combine is decided in ShowFirstPage.
        /// </summary>
        public bool S_OnlyCommon
        {
            get => _s_OnlyCommon;
            set
            {
                if (_s_OnlyCommon == value)
                {
                    return;
                }

                SetProperty<bool>(ref _s_OnlyCommon, value);
                InitProduct();
            }
        }

        public bool S_OnlyUnCommon
        {
            get => _s_OnlyUnCommon;
            set
            {
                if (_s_OnlyUnCommon == value)
                {
                    return;
                }

                SetProperty<bool>(ref _s_OnlyUnCommon, value);
                InitProduct();
            }
        }

        public List<ProductInfo> S_SearchPosProductItems
        {
            get => s_searchPosProductItems;
            set
            {
                if (Equals(s_searchPosProductItems, value))
                {
                    return;
                }

                s_searchPosProductItems = value;

                OnPropertyChanged(nameof(S_SearchPosProductItems));
            }
        }

        /// <summary>
        /// Working child list of the selection page. S_GoodsCount mirrors its count.
        /// </summary>
        public ObservableCollection<ProductInfo> S_DetailPosProductItems
        {
            get => s_detailPosProductItems;
            set
            {
                if (Equals(s_detailPosProductItems, value))
                {
                    return;
                }

                s_detailPosProductItems = value;

                OnPropertyChanged(nameof(S_DetailPosProductItems));
            }
        }

        public int S_ItemHeight
        {
            get => s_itemHeight;
            set
            {
                if (s_itemHeight == value)
                {
                    return;
                }

                s_itemHeight = value;

                OnPropertyChanged(nameof(S_ItemHeight));
            }
        }


        public int S_Columns
        {
            get => s_columns;
            set
            {
                if (s_columns == value)
                {
                    return;
                }

                s_columns = value;

                OnPropertyChanged(nameof(S_Columns));
            }
        }

        public int S_GoodsCount
        {
            get => s_goodsCount;
            set
            {
                if (s_goodsCount == value)
                {
                    return;
                }

                s_goodsCount = value;

                OnPropertyChanged(nameof(S_GoodsCount));
            }
        }

        public ICommand ExitSelectProductCommand
        {
            get => _exitSelectProductCommand;
            set
            {
                if (object.Equals(_exitSelectProductCommand, value))
                    return;

                _exitSelectProductCommand = value;

                OnPropertyChanged(nameof(ExitSelectProductCommand));
            }
        }

        public ICommand AddMakeUpProductCmd
        {
            get => _addMakeUpProductCmd;
            set
            {
                if (object.Equals(_addMakeUpProductCmd, value))
                    return;

                _addMakeUpProductCmd = value;

                OnPropertyChanged(nameof(AddMakeUpProductCmd));
            }
        }


        public ICommand S_GoodsItemsLoadedCmd
        {
            get => s_goodsItemsLoadedCmd;
            set
            {
                if (object.Equals(s_goodsItemsLoadedCmd, value))
                    return;

                s_goodsItemsLoadedCmd = value;

                OnPropertyChanged(nameof(S_GoodsItemsLoadedCmd));
            }
        }

        void S_GoodsItemsLoadedMethod(object obj)
        {
            var ctrl = obj as ItemsControl;
            if (ctrl != null)
            {
                S_ConfigProductShowInfo(ctrl);
            }
        }

        /// <summary>
        /// Same layout rule as ConfigProductShowInfo, but for the selection page: it writes
        /// S_ItemHeight and S_Columns, and the default style uses a minimum width of 140 instead of
        /// 130.
        /// </summary>
        void S_ConfigProductShowInfo(ItemsControl control)
        {
            Style style = null;

            var minWidth = 0;

            switch (ProductSetting.GoodsShowType)
            {
                case "0":
                    style = (Style)control.FindResource("S_PosProductItems");
                    S_ItemHeight = 106;
                    minWidth = 140;
                    break;
                case "2":
                    style = (Style)control.FindResource("S_PosProductItemsImgModelTransverse");
                    S_ItemHeight = 80;
                    minWidth = 220;
                    break;
                default:
                    style = (Style)control.FindResource("S_PosProductItemsImgModel");
                    S_ItemHeight = 154;
                    minWidth = 140;
                    break;
            }
            if (control != null)
            {
                S_Columns = (int)Math.Floor(control.ActualWidth / minWidth);
                control.Style = style;
            }

        }

        /// <summary>
        /// Closes the selection page without copying the working list, so its picks are dropped. It
        /// also clears the search text and returns focus to the combination panel's query box.
        /// </summary>
        void ExitSelectProductMethod()
        {
            SelectProductContent = null;
            isSelectedPage = false;

            ProductCode = "";
            var ctrl = MakeUpContent as MakeUpMainView;
            if (ctrl != null)
            {
                ctrl.queryTxt.Focus();
            }
        }

        /// <summary>
        /// Confirms the selection: the children become a new collection holding the working list's
        /// items, shared with it, and then the page is closed. An item with SlaveNum 0 is shown as
        /// 1.
        /// </summary>
        void AddMakeUpProductMethod()
        {
            DetailPosProductItems = new ObservableCollection<ProductInfo>();
            foreach (var item in S_DetailPosProductItems)
            {
                if (item.SlaveNum == 0)
                {
                    item.SlaveNumStr = "1";
                }

                DetailPosProductItems.Add(item);
            }
            GoodsCount = DetailPosProductItems.Count();
            ExitSelectProductMethod();

            var ctrl = MakeUpContent as MakeUpMainView;
            if (ctrl != null)
            {
                ctrl.queryTxt.Focus();
            }
        }

        void SelectedMethod(object obj)
        {

        }

        /// <summary>
        /// When the top-level node has ShowChildNode set, this lists its children and selects the
        /// first, which is the 全部 entry carrying the parent's path. Otherwise it clears the
        /// second-level pick, so ShowFirstPage falls back to the top-level path.
        /// SecondLevelCategroy keeps its old items in that case.
        /// </summary>
        void ShowSecondCategory()
        {
            if (SelectOneLevelCategory?.ShowChildNode == true)
            {
                SecondLevelCategroy = new ObservableCollection<CategoryNode>(SelectOneLevelCategory.ChildNodes);

                if (SecondLevelCategroy != null)
                {
                    SelectSecondLevelCategory = SecondLevelCategroy.FirstOrDefault();
                }
                else
                {
                    SelectSecondLevelCategory = null;
                }
            }
            else
            {
                SelectSecondLevelCategory = null;
            }
        }

        /// <summary>
        /// Builds a two-level category tree from GetAllCategoryItemsByTenanId(0). It starts with a
        /// 全部 node with an empty path, then adds each root (ParentId 0). A root that has children
        /// gets its own 全部 node carrying the root's path, followed by those children. Deeper levels
        /// are not included, and long.Parse throws on a non-numeric Id.
        /// </summary>
        public List<CategoryNode> InitializeTheSimulatedData()
        {
            var allCategories = _productCategoryService.GetAllCategoryItemsByTenanId(0);
            var results = allCategories.Where(t => t.ParentId == 0L);
            var resultCategorys = new List<CategoryNode>();
            resultCategorys.Add(new CategoryNode { NodeName = "全部", NodeId = 0, ChildNodes = null, CategoryPath = "" });
            foreach (var item in results)
            {
                var model = new CategoryNode
                {
                    ChildNodes = new List<CategoryNode>(),
                    NodeId = long.Parse(item.Id),
                    NodeName = item.PcName,
                    CategoryPath = item.CategoryPath
                };
                var categorys = allCategories.Where(t => t.ParentId == long.Parse(item.Id));
                if (categorys.Count() > 0)
                {
                    model.ChildNodes.Add(new CategoryNode
                    {
                        NodeName = "全部",
                        NodeId = 0,
                        ChildNodes = null,
                        CategoryPath = item.CategoryPath
                    });
                    foreach (var childCategory in categorys)
                    {
                        model.ChildNodes.Add(new CategoryNode
                        {
                            NodeId = long.Parse(childCategory.Id),
                            NodeName = childCategory.PcName,
                            CategoryPath = childCategory.CategoryPath
                        });
                    }
                }
                resultCategorys.Add(model);
            }
            return resultCategorys;
        }


        /// <summary>
        /// NLog logger shared by every instance; the barcode lookup, barcode generation and save
        /// paths write their exceptions to it.
        /// </summary>
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        #endregion
    }
}
