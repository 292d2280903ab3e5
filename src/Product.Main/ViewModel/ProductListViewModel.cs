/*
 * View model for a product list screen. It loads category, label, product-type and shelf-status
 * filters, fetches products page by page from the product main service, and tracks which rows the
 * user has checked. It also runs batch delete, shelve/unshelve and label printing, and navigates
 * to the add, detail, price and label views. Prism navigation calls OnNavigatedTo, which queues
 * Init. Init fills the filters with the init flag set, so their setters don't reload, then calls
 * InitProduct. InitProduct waits briefly and then calls ShowFirstPage, which calls
 * RequestProducts. NextPage appends further pages. Selection state is shared by SelectedSource,
 * each row's IsSelected, IsSelectedAll and the one-shot shouldClear flag.
 */
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using Prism.Services.Dialogs;
using Product.Controls.Controls;
using Product.Core.Enums;
using Product.Core.Events;
using Product.Core.Interfaces;
using Product.Core.Models.Request;
using Product.Infrastructure.Enums;
using Product.Infrastructure.Utils;
using Product.Main.Behavior;
using Product.Model;
using Product.Model.Request;
using Product.Model.Response;
using Prism.Commands;
using MiveDor.Cashier.Common.Event;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Dtos.Param;
using MiveDor.Cashier.Dtos.Product;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Newtonsoft.Json;
using NLog;
using MiveDor.Cashier.Infrastructure.Extensions;

namespace Product.Main.ViewModel
{
    /// <summary>
    /// Implements INavigationAware, so Prism region navigation drives loading through
    /// OnNavigatedTo.
    /// </summary>
    public class ProductListViewModel : ProductBaseViewModel, INavigationAware
    {
        private readonly IContainerProvider _containerProvider;
        private readonly INavRegionManager _navRegionManager;
        /// <summary>
        /// Used only by EnterClickMethod to log exceptions raised while handling the Enter key.
        /// </summary>
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        public IEventAggregator _eventAggregator;
        private IRegionManager _regionManager;
        private IRegion _region;
        private readonly IProductMainService _productMainService;
        private readonly IProductCategoryService _productCategoryService;
        private readonly IProductDetailInfoService _productDetailInfoService;
        private readonly IProductDownloadImageService _productDownloadImageService;
        private readonly IDialogService _dialogService;
        private readonly IProductAdd _productAddService;
        public IDialogService dialogService;
        /// <summary>
        /// Set once a page comes back with fewer than pageSize rows; NextPage then stops asking for
        /// more until ShowFirstPage resets it.
        /// </summary>
        private bool IsLastPage;
        /// <summary>
        /// Sent as the page size of every request and also used as the threshold that detects the
        /// last page.
        /// </summary>
        private int pageSize = 20;
        /// <summary>
        /// One-based page index; ShowFirstPage resets it to 1 and NextPage increments it before
        /// each request.
        /// </summary>
        private int pagenumb = 1;
        /// <summary>
        /// Raised for the duration of a NextPage fetch so a second NextPage call in that window
        /// returns without requesting the same page again.
        /// </summary>
        private bool IsQuary;
        /// <summary>
        /// One-shot switch read by SelectedAll: when false, the next SelectedAll call skips the
        /// bulk select/deselect and sets it back to true. Code that unchecks IsSelectedAll only to
        /// update the header checkbox clears this first, so individual selections are kept.
        /// </summary>
        private bool shouldClear = true;
        /// <summary>
        /// Active sort column: 0 for sale price, 1 for VIP price, 2 for purchase price. SortMethod
        /// sets it; SortCale reads it and it is sent with every search.
        /// </summary>
        private int SortName;
        /// <summary>
        /// True while Init is filling the filter lists, so filter setters that check it don't start
        /// a reload for each assignment.
        /// </summary>
        private bool init;
        /// <summary>
        /// Search text actually sent to the server. The SeachText setter updates it while typing,
        /// and RequestProducts copies SeachText back into it after each request, so a value set
        /// just before clearing the box is still used once.
        /// </summary>
        private string _searchingText;
        public string Title
        {
            get { return ""; }
        }

        /// <summary>
        /// Exposes the injected region manager to the view.
        /// </summary>
        public IRegionManager TRegionManager
        {
            get
            {
                return _regionManager;
            }
        }

        public event Action<IDialogResult> RequestClose;

        #region Commands
        /// <summary>
        /// Every command property below follows the same pattern: an equal value is ignored and a
        /// new one raises change notification under its PropertyKey name.
        /// </summary>
        private DelegateCommand _resetComboxSelectionCommand;
        public DelegateCommand ResetComboxSelectionCommand
        {
            get { return _resetComboxSelectionCommand; }
            set
            {
                if (Equals(_resetComboxSelectionCommand, value))
                    return;
                _resetComboxSelectionCommand = value;
                this.OnPropertyChanged(PropertyKey.ResetComboxSelectionCommand);
            }
        }
        private DelegateCommand _productRelationshipCommand;
        public DelegateCommand ProductRelationshipCommand
        {
            get { return _productRelationshipCommand; }
            set
            {
                if (Equals(_productRelationshipCommand, value))
                    return;
                _productRelationshipCommand = value;
                this.OnPropertyChanged(PropertyKey.ProductRelationshipCommand);
            }
        }
        private DelegateCommand _createNewProductCommand;
        public DelegateCommand CreateNewProductCommand
        {
            get { return _createNewProductCommand; }
            set
            {
                if (Equals(_createNewProductCommand, value))
                    return;
                _createNewProductCommand = value;
                this.OnPropertyChanged(PropertyKey.CreateNewProductCommand);
            }
        }
        private DelegateCommand _createBatchNewProductCommand;
        public DelegateCommand CreateBatchNewProductCommand
        {
            get { return _createBatchNewProductCommand; }
            set
            {
                if (Equals(_createBatchNewProductCommand, value))
                    return;
                _createBatchNewProductCommand = value;
                this.OnPropertyChanged(PropertyKey.CreateBatchNewProductCommand);
            }
        }
        private DelegateCommand _productDetailCommand;
        public DelegateCommand ProductDetailCommand
        {
            get { return _productDetailCommand; }
            set
            {
                if (Equals(_productDetailCommand, value))
                    return;
                _productDetailCommand = value;
                this.OnPropertyChanged(PropertyKey.ProductDetailCommand);
            }
        }
        private DelegateCommand<object> _isCheckCommand;
        public DelegateCommand<object> IsCheckCommand
        {
            get { return _isCheckCommand; }
            set
            {
                if (Equals(_isCheckCommand, value))
                    return;
                _isCheckCommand = value;
                OnPropertyChanged(PropertyKey.IsCheckCommand);
            }
        }

        /// <summary>
        /// Each read creates a new command instance. The SelectedSource and IsSelectedAll setters
        /// raise change notification for this name, so bindings fetch a fresh instance then.
        /// </summary>
        public DelegateCommand<object> CheckRollCommand
        {
            get => new DelegateCommand<object>(CheckRollProduct);
        }
        private DelegateCommand<object> _viewSingleDetailCommand;
        public DelegateCommand<object> ViewSingleDetailCommand
        {
            get { return _viewSingleDetailCommand; }
            set
            {
                if (Equals(_viewSingleDetailCommand, value))
                    return;
                _viewSingleDetailCommand = value;
                this.OnPropertyChanged(PropertyKey.ViewSingleDetailCommand);
            }
        }

        private DelegateCommand<object> _singlePrintCommand;

        public DelegateCommand<object> SinglePrintCommand
        {
            get { return _singlePrintCommand; }
            set
            {
                if (Equals(_singlePrintCommand, value))
                    return;
                _singlePrintCommand = value;
                this.OnPropertyChanged(PropertyKey.SinglePrintCommand);
            }
        }
        private DelegateCommand<object> _updateSalePriceCommand;
        public DelegateCommand<object> UpdateSalePriceCommand
        {
            get { return _updateSalePriceCommand; }
            set
            {
                if (Equals(_updateSalePriceCommand, value))
                    return;
                _updateSalePriceCommand = value;
                this.OnPropertyChanged(PropertyKey.UpdateSalePriceCommand);
            }
        }
        private DelegateCommand<object> _updateVipPriceCommand;
        public DelegateCommand<object> UpdateVipPriceCommand
        {
            get { return _updateVipPriceCommand; }
            set
            {
                if (Equals(_updateVipPriceCommand, value))
                    return;
                _updateVipPriceCommand = value;
                this.OnPropertyChanged(PropertyKey.UpdateVipPriceCommand);
            }
        }
        private DelegateCommand _enterClickCommand;

        public DelegateCommand EnterClickCommand
        {
            get { return _enterClickCommand; }
            set
            {
                if (Equals(_enterClickCommand, value))
                    return;
                _enterClickCommand = value;
                this.OnPropertyChanged(PropertyKey.EnterClickCommand);
            }
        }
        private DelegateCommand _cancelAllCommand;
        public DelegateCommand CancelAllCommand
        {
            get { return _cancelAllCommand; }
            set
            {
                if (Equals(_cancelAllCommand, value))
                    return;
                _cancelAllCommand = value;
                this.OnPropertyChanged(PropertyKey.CancelAllCommand);
            }
        }
        private DelegateCommand _deleteCommand;
        public DelegateCommand DeleteCommand
        {
            get { return _deleteCommand; }
            set
            {
                if (Equals(_deleteCommand, value))
                    return;
                _deleteCommand = value;
                this.OnPropertyChanged(PropertyKey.DeleteCommand);
            }
        }
        private DelegateCommand _downCommand;
        public DelegateCommand DownCommand
        {
            get { return _downCommand; }
            set
            {
                if (Equals(_downCommand, value))
                    return;
                _downCommand = value;
                this.OnPropertyChanged(PropertyKey.DownCommand);
            }
        }
        private DelegateCommand _printLabelCommand;
        public DelegateCommand PrintLabelCommand
        {
            get { return _printLabelCommand; }
            set
            {
                if (Equals(_printLabelCommand, value))
                    return;
                _printLabelCommand = value;
                this.OnPropertyChanged(PropertyKey.PrintLabelCommand);
            }
        }

        private DelegateCommand _clearTextCommand;

        public DelegateCommand ClearTextCommand
        {
            get { return _clearTextCommand; }
            set
            {
                if (Equals(_clearTextCommand, value))
                    return;
                _clearTextCommand = value;
                this.OnPropertyChanged(PropertyKey.ClearTextCommand);
            }
        }
        private DelegateCommand<string> _sortCommand;
        public DelegateCommand<string> SortCommand
        {
            get { return _sortCommand; }
            set
            {
                if (Equals(_sortCommand, value))
                    return;
                _sortCommand = value;
                this.OnPropertyChanged(PropertyKey.SortCommand);
            }
        }

        private IProductOperate _productOperate;

        private DelegateCommand _apiCommand;
        public DelegateCommand APICommand
        {
            get { return _apiCommand; }
            set
            {
                if (Equals(_apiCommand, value))
                    return;
                _apiCommand = value;
                this.OnPropertyChanged(PropertyKey.APICommand);
            }
        }
        #endregion

        /// <summary>
        /// Made Visible by ShowFirstPage when the first page comes back empty, otherwise Collapsed.
        /// </summary>
        private Visibility _noProduct = Visibility.Collapsed;

        public Visibility NoProduct
        {
            get { return _noProduct; }
            set
            {
                if (_noProduct == value)
                    return;
                _noProduct = value;
                this.OnPropertyChanged(PropertyKey.NoProduct);
            }
        }

        #region PropertyCollection
        /// <summary>
        /// Built by InitializeTheSimulatedData; its first entry is the all-categories node with a
        /// null NodeId.
        /// </summary>
        private List<CategoryNode> oneLevelCategroy;
        public List<CategoryNode> OneLevelCategroy
        {
            get { return oneLevelCategroy; }
            set
            {
                if (Equals(oneLevelCategroy, value))
                    return;
                SetProperty(ref oneLevelCategroy, value, nameof(OneLevelCategroy));
            }
        }

        private CategoryNode selectOneLevelCategory;
        /// <summary>
        /// Choosing a first-level category rebuilds the second level, which sets
        /// SelectSecondLevelCategory, and that setter calls InitProduct on its own. The extra
        /// InitProduct here is skipped during Init. Repeated calls within 100 ms collapse into one
        /// load through InitProduct's cancellation.
        /// </summary>
        public CategoryNode SelectOneLevelCategory
        {
            get { return selectOneLevelCategory; }
            set
            {
                if (Equals(selectOneLevelCategory, value))
                    return;
                SetProperty(ref selectOneLevelCategory, value, nameof(SelectOneLevelCategory));
                // Setting the selection to null only stores it; the second level and the list are
                // left as they were.
                if (value != null)
                {
                    ShowSecondCategory();
                    if (!init)
                    {
                        InitProduct();
                    }
                }
            }
        }

        private ObservableCollection<CategoryNode> secondLevelCategroy;
        public ObservableCollection<CategoryNode> SecondLevelCategroy
        {
            get { return secondLevelCategroy; }
            set
            {
                if (Equals(secondLevelCategroy, value))
                    return;
                SetProperty(ref secondLevelCategroy, value, nameof(SecondLevelCategroy));

            }
        }

        private CategoryNode selectSecondLevelCategory;
        public CategoryNode SelectSecondLevelCategory
        {
            get { return selectSecondLevelCategory; }
            set
            {
                if (Equals(selectSecondLevelCategory, value))
                    return;
                SetProperty(ref selectSecondLevelCategory, value, nameof(SelectSecondLevelCategory));
                // Unlike the other filter setters, this one reloads without checking init. It
                // reloads on any change, including a change to null.
                InitProduct();
            }
        }

        private ObservableCollection<ProductInfo> productSource;
        public ObservableCollection<ProductInfo> ProductSource
        {
            get { return productSource; }
            set
            {
                if (Equals(productSource, value))
                    return;
                SetProperty(ref productSource, value, nameof(ProductSource));
            }
        }

        /// <summary>
        /// Products the user has checked, kept across pages and reloads. RequestProducts marks
        /// fetched rows as selected when their Id is in this list. The list is not observable, so
        /// every change is followed by SetSelectedCount to refresh the count.
        /// </summary>
        private List<ProductInfo> selectedSource = new List<ProductInfo>();

        public List<ProductInfo> SelectedSource
        {
            get => selectedSource;
            set
            {
                if (Equals(selectedSource, value))
                {
                    return;
                }

                selectedSource = value;
                OnPropertyChanged(PropertyKey.CheckRollCommand);
                OnPropertyChanged(PropertyKey.SelectedSource);
            }
        }

        private bool isSelectedAll;
        /// <summary>
        /// The new value is stored before SelectedAll runs, so SelectedAll acts on the state the
        /// header checkbox now shows.
        /// </summary>
        public bool IsSelectedAll
        {
            get { return isSelectedAll; }
            set
            {
                if (isSelectedAll == value)
                {
                    return;
                }

                SetProperty(ref isSelectedAll, value);
                SelectedAll(value);
                OnPropertyChanged(PropertyKey.CheckRollCommand);
            }
        }

        private int selectedCount;
        /// <summary>
        /// Holds the number of SelectedSource entries whose IsSelected is true, as computed by
        /// SetSelectedCount.
        /// </summary>
        public int SelectedCount
        {
            get { return selectedCount; }
            set
            {
                if (selectedCount == value)
                {
                    return;
                }

                SetProperty(ref selectedCount, value);
            }
        }
        private List<ProductType> productType;
        public List<ProductType> ProductType
        {
            get { return productType; }
            set
            {
                if (Equals(productType, value))
                    return;
                SetProperty(ref productType, value, nameof(ProductType));
            }
        }

        private ProductType selectedproductType;
        /// <summary>
        /// RequestProducts sends this entry's index in ProductType, cast to PrudouctDefultType, so
        /// the order of the list built in Init decides the filter value.
        /// </summary>
        public ProductType SelectedProductType
        {
            get { return selectedproductType; }
            set
            {
                if (Equals(selectedproductType, value))
                    return;
                SetProperty(ref selectedproductType, value, nameof(SelectedProductType));
                if (!init)
                {
                    InitProduct();
                }
            }
        }
        private List<ProductLable> productlabel;
        public List<ProductLable> ProductLabel
        {
            get { return productlabel; }
            set
            {
                if (Equals(productlabel, value))
                    return;
                SetProperty(ref productlabel, value, nameof(ProductLabel));
            }
        }

        private ProductLable selectedproductlabel;
        /// <summary>
        /// Its Id is sent as LabelId; the first entry built in Init has no Id assigned, so it
        /// carries the type's default.
        /// </summary>
        public ProductLable SelectedProductLabel
        {
            get { return selectedproductlabel; }
            set
            {
                if (Equals(selectedproductlabel, value))
                    return;
                SetProperty(ref selectedproductlabel, value, nameof(SelectedProductLabel));
                if (!init)
                {
                    InitProduct();
                }
            }
        }


        private string shelves;
        /// <summary>
        /// Caption for the batch status button. SelectedListType sets it to the opposite of the
        /// list being viewed, and WithdrawMethod puts it in the confirmation text.
        /// </summary>
        public string Shelves
        {
            get { return shelves; }
            set
            {
                if (string.Equals(shelves, value, StringComparison.Ordinal))
                    return;
                shelves = value;
                this.OnPropertyChanged(PropertyKey.Shelves);
            }
        }
        private List<string> listtype;
        public List<string> ListType
        {
            get { return listtype; }
            set
            {
                if (Equals(listtype, value))
                    return;
                SetProperty(ref listtype, value, nameof(ListType));
            }
        }

        private string selectedlisttype;
        /// <summary>
        /// Index 0 of ListType is the shelved list and index 1 the unshelved list; requests,
        /// WithdrawMethod and the Shelves caption all compare against ListType[0].
        /// </summary>
        public string SelectedListType
        {
            get { return selectedlisttype; }
            set
            {
                if (string.Equals(selectedlisttype, value, StringComparison.Ordinal))
                    return;
                SetProperty(ref selectedlisttype, value, nameof(SelectedListType));
                if (!init)
                {
                    InitProduct();
                }

                // Needs ListType to be populated first; Init assigns ListType before setting this
                // property.
                if (value == ListType[0])
                {
                    Shelves = "下架";
                }
                else
                {
                    Shelves = "上架";
                }
            }
        }

        private int productCount;
        /// <summary>
        /// Holds the server's total match count from the last first-page request, not the number of
        /// rows loaded so far.
        /// </summary>
        public int ProductCount
        {
            get { return productCount; }
            set
            {
                if (productCount == value)
                {
                    return;
                }

                productCount = value;
                OnPropertyChanged(PropertyKey.ProductCount);
            }
        }

        private SortDirection salePrice;
        /// <summary>
        /// This class only ever resets the three sort directions to None; SortCale turns the active
        /// column's direction into the sort flag sent with each search.
        /// </summary>
        public SortDirection SalePrice
        {
            get { return salePrice; }
            set
            {
                if (salePrice == value)
                {
                    return;
                }

                salePrice = value;
                OnPropertyChanged(PropertyKey.SalePrice);
            }
        }

        private SortDirection vipPrice;
        public SortDirection VipPrice
        {
            get { return vipPrice; }
            set
            {
                if (vipPrice == value)
                {
                    return;
                }

                vipPrice = value;
                OnPropertyChanged(PropertyKey.VipPrice);
            }
        }

        private SortDirection purPrice;
        public SortDirection PurPrice
        {
            get { return purPrice; }
            set
            {
                if (purPrice == value)
                {
                    return;
                }

                purPrice = value;
                OnPropertyChanged(PropertyKey.PurPrice);
            }
        }
        private string seachText;
        /// <summary>
        /// Typing reloads the list on each change, but not during Init or while EnterClickMethod is
        /// running. That handler clears the box itself and must not start a search for an empty
        /// string.
        /// </summary>
        public string SeachText
        {
            get { return seachText; }
            set
            {
                if (string.Equals(seachText, value, StringComparison.Ordinal))
                    return;
                seachText = value;
                this.OnPropertyChanged(PropertyKey.SeachText);

                if (!init && !_isEnterClick)
                {
                    // Copied here so the next request searches this text; RequestProducts then
                    // syncs it back to SeachText.
                    _searchingText = value;
                    InitProduct();
                }
            }
        }
        private readonly IProductPackService _productPackService;

        #endregion
        /// <summary>
        /// Dependencies arrive through Prism's container. _eventAggregator is assigned before
        /// InitCommand because InitCommand subscribes to an event through it.
        /// </summary>
        public ProductListViewModel(IContainerProvider containerProvider,
             IRegionManager regionManager,
            IEventAggregator eventAggregator,
            IProductOperate productOperate,
            INavRegionManager navRegionManager,
            IDialogService dialogService,
            IProductMainService productMainService,
            IProductCategoryService productCategoryService,
            IProductDetailInfoService productDetailInfoService,
            IProductDownloadImageService productDownloadImageService,
           IProductAdd productAddService,
           IProductPackService productPackService)
        {
            _containerProvider = containerProvider;
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;
            _productOperate = productOperate;
            InitCommand();
            _navRegionManager = navRegionManager;
            _productMainService = productMainService;
            _productCategoryService = productCategoryService;
            _productAddService = productAddService;
            // The callback is a static member, so the most recently constructed instance of this
            // view model is the one it points to.
            UpdateProductPriceViewModel.ResultCallback =
                new Action<ProductInfo>(CallBack);
            _productDetailInfoService = productDetailInfoService;
            _productDownloadImageService = productDownloadImageService;
            _productPackService = productPackService;
            NumberKeyBoardBehavior.Init(_navRegionManager);
            _dialogService = dialogService;
        }

        private void CallBack(ProductInfo info)
        {
            ProductSource.FirstOrDefault(t => t.Id == info.Id);

            info = null;
        }

        /// <summary>
        /// Creates the command instances. It also subscribes to RefreshProductListEvent on the UI
        /// thread with a strong reference, which keeps this view model alive for as long as the
        /// event aggregator holds the subscription.
        /// </summary>
        private void InitCommand()
        {
            ProductRelationshipCommand = new DelegateCommand(ProductRelationship);
            CreateNewProductCommand = new DelegateCommand(CreateNewProductMethod);
            CreateBatchNewProductCommand = new DelegateCommand(CreateBatchNewProductMethod);
            ViewSingleDetailCommand = new DelegateCommand<object>(ViewSingleDetailMethod);
            UpdateSalePriceCommand = new DelegateCommand<object>(UpdateSalePriceMethod);
            UpdateVipPriceCommand = new DelegateCommand<object>(UpdateVipPriceMethod);
            ResetComboxSelectionCommand = new DelegateCommand(ResetComboxSelectionMethod);
            EnterClickCommand = new DelegateCommand(EnterClickMethod);
            CancelAllCommand = new DelegateCommand(CancelAllMethod);
            DeleteCommand = new DelegateCommand(DeleteMethod);
            DownCommand = new DelegateCommand(DownMethod);
            SinglePrintCommand = new DelegateCommand<object>(SinglePrintMethod);
            PrintLabelCommand = new DelegateCommand(PrintLabelMethod);
            IsCheckCommand = new DelegateCommand<object>(IsCheckMethod);
            ClearTextCommand = new DelegateCommand(ClearTextMethod);
            SortCommand = new DelegateCommand<string>(SortMethod);
            _eventAggregator.GetEvent<RefreshProductListEvent>().Subscribe(RefrashSingleProduct, ThreadOption.UIThread, true);
        }

        private void ProductRelationship()
        {
            _productOperate.PackingMainView();
        }

        #region 业务模块
        /// <summary>
        /// When the chosen first-level node has children, they are copied into a new collection.
        /// The first child is selected; InitializeTheSimulatedData makes that child an all-children
        /// entry with NodeId 0. Otherwise the second-level selection is cleared, and
        /// RequestProducts then filters by the first-level node.
        /// </summary>
        public void ShowSecondCategory()
        {
            if (SelectOneLevelCategory?.ShowChildNode ?? false)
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
        /// Adding products needs a connection; RequireOnline returning false stops the action.
        /// </summary>
        private void CreateNewProductMethod()
        {
            if (!OnlineValidUtil.RequireOnline())
            {
                return;
            }

            _productOperate.AddProduct();
        }
        /// <summary>
        /// Opens the batch add view in the main second region, passing this view model's empty
        /// Title.
        /// </summary>
        private void CreateBatchNewProductMethod()
        {
            if (!OnlineValidUtil.RequireOnline())
            {
                return;
            }
            var param = new NavigationParameters();
            _navRegionManager.NavProductRegion("MainSecondRegion", Title, "BatchAddProductView", "", "", param);
        }
        private void OnCallback(IDialogResult result)
        {

        }

        /// <summary>
        /// Resets every filter to its first entry; each setter reloads because init is false. A
        /// non-empty search box is cleared through SeachText, whose setter reloads. An already
        /// empty box would not change, so the method clears _searchingText and reloads itself.
        /// </summary>
        private void ResetComboxSelectionMethod()
        {
            SelectedProductType = ProductType[0];
            SelectedProductLabel = ProductLabel[0];
            SelectedListType = ListType[0];

            if (string.IsNullOrEmpty(SeachText))
            {
                _searchingText = null;
                InitProduct();
            }
            else
            {
                SeachText = null;
            }
        }
        /// <summary>
        /// Deletes the checked products after confirmation and then removes them from the loaded
        /// rows without refetching. The confirmation names the product when exactly one is
        /// selected, otherwise it shows the count, for example the text for 3 products.
        /// </summary>
        private async void DeleteMethod()
        {
            if (!OnlineValidUtil.RequireOnline())
            {
                return;
            }

            var deleteIds = SelectedSource.Select(z => z.Id).ToList();

            if (!deleteIds.Any())
            {
                ToastShow("请先选择商品");
                return;
            }

            string showName = $"所选的{deleteIds.Count()}个商品";

            if (SelectedSource.Count == 1)
            {
                showName = SelectedSource[0].Name;
            }

            // ShowTip returns a nullable bool, and only true counts as confirmation; closing the
            // dialog any other way does nothing.
            var rs = ShowTip("确认删除？", "确认删除", showName, "吗？", "确认删除");

            if (rs == true)
            {
                LoadingWindowHelper.ShowLoading("删除");
                var result = await DeleteProducts(deleteIds);
                LoadingWindowHelper.CloseLoading();
                await Task.Delay(200);

                if (result.Success)
                {
                    ToastShow("删除商品成功");
                    RemoveLoaclProduct();
                }
                else
                {
                    // A failure with Data set is handled by its Type. Type 1 shows the server
                    // message. Type 2 means product relationships block the delete: a second
                    // dialog asks the user, and on confirmation the same Ids are sent again with
                    // deleteConfirmFlag set.
                    if (result.Data != null)
                    {
                        switch (result.Data.Type)
                        {
                            case 1:
                                ToastShow(result.Data.Msg);
                                break;
                            case 2:
                                {
                                    rs = ShowTip("提示", "多个商品", "存在商品关系", "，无法删除，请先解除关系后再进行操作", "我知道了", "商品关系");

                                    if (rs == true)
                                    {
                                        var rslt = await DeleteProducts(deleteIds, true);

                                        // Only success of the second attempt is reported to the
                                        // user.
                                        if (rslt.Success)
                                        {
                                            ToastShow("删除商品成功");
                                            RemoveLoaclProduct();
                                        }
                                    }
                                }

                                break;
                        }

                        // With Data present, result.Message is not shown; the generic message
                        // below covers only failures without Data.
                        return;
                    }

                    ToastShow(result.Message);
                }
            }
        }

        /// <summary>
        /// Removes each selected product from the loaded rows by Id, then empties the selection. A
        /// selected Id that is not among the loaded rows yields null, which
        /// ObservableCollection.Remove ignores.
        /// </summary>
        private void RemoveLoaclProduct()
        {
            foreach (ProductInfo item in SelectedSource)
            {
                var p = ProductSource.FirstOrDefault(t => t.Id == item.Id);

                ProductSource.Remove(p);
            }

            SelectedSource.Clear();
            SetSelectedCount();
        }
        /// <summary>
        /// Handler for RefreshProductListEvent; the bool payload is ignored. It clears the
        /// selection and loaded rows and then reloads from page one.
        /// </summary>
        public void RefrashSingleProduct(bool productId)
        {
            SelectedSource.Clear();
            SetSelectedCount();
            ProductSource.Clear();
            InitProduct();
        }

        /// <summary>
        /// Builds the shared confirmation dialog from a title, three text fragments and a confirm
        /// caption; the cancel caption replaces the dialog's own only when a non-empty one is
        /// passed.
        /// </summary>
        private bool? ShowTip(string customTitle, string tipText1, string tipText2, string tipText3, string confirmText, string cancelText = "")
        {
            var showTip = new ShowMessageDialog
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
                showTip.CancelText = cancelText;
            }

            return showTip.ShowDialog();
        }

        /// <summary>
        /// Runs the toast on the application dispatcher with Invoke, because several callers reach
        /// it from async continuations.
        /// </summary>
        private void ToastShow(string message)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                Toast.Show(message);
            });
        }

        /// <summary>
        /// deleteConfirmFlag is only written to the request when true, so a first attempt leaves
        /// the request field at its default.
        /// </summary>
        public async Task<ProductResBase<ProductDeleteResultModel>> DeleteProducts(List<long> productIds, bool deleteConfirmFlag = false)
        {
            var req = new OpenProductIdsReq { productIds = productIds };

            if (deleteConfirmFlag)
            {
                req.deleteConfirmFlag = deleteConfirmFlag;
            }

            return await _productDetailInfoService.DeleteProductsAsync(req);
        }

        private void DownMethod()
        {
            if (!OnlineValidUtil.RequireOnline())
            {
                return;
            }

            WithdrawMethod();
        }

        /// <summary>
        /// Moves the checked products to the other shelf status. On the shelved list, ListType[0],
        /// they are set to Unshelved, otherwise to Shelved. On success they are removed from the
        /// current rows, since they no longer match the list being viewed.
        /// </summary>
        public async void WithdrawMethod()
        {
            var updateIds = SelectedSource.Select(z => z.Id).ToList();

            if (!updateIds.Any())
            {
                ToastShow("请先选择商品");
                return;
            }

            var opratorMsg = SelectedListType == ListType[0] ? "下架" : "上架";

            string showName = $"所选的{updateIds.Count()}个商品";

            if (SelectedSource.Count == 1)
            {
                showName = SelectedSource[0].Name;
            }

            var rs = ShowTip($"确认{opratorMsg}？", $"确认{Shelves}商品", showName, "吗？", "确认");

            if (rs == true)
            {
                LoadingWindowHelper.ShowLoading($"{opratorMsg}中");
                var result = await _productDetailInfoService.UndercarriageProductAsync(new OpenBatchUpdateStatusReq()
                {
                    pStatus = SelectedListType == ListType[0] ? ProductStatusType.Unshelved : ProductStatusType.Shelved,
                    productIds = updateIds
                });
                LoadingWindowHelper.CloseLoading();

                if (result.Success)
                {
                    if (SelectedListType == ListType[0])
                    {
                        ToastShow("下架成功");
                    }
                    else
                    {
                        ToastShow("上架成功");
                    }

                    RemoveLoaclProduct();
                }
                else
                {
                    ToastShow(result.Message);
                }
            }
        }
        /// <summary>
        /// Passes the SelectedSource list itself as the labelInfo navigation parameter.
        /// </summary>
        private void PrintLabelMethod()
        {
            if (!SelectedSource.Any())
            {
                ToastShow("请先选择商品");
                return;
            }

            NavigationParameters param = new NavigationParameters();
            param.Add("labelInfo", SelectedSource);

            _navRegionManager.NavProductRegion("MaskHost", "标签打印", "LabelPrintingView", "", "", param);

        }

        /// <summary>
        /// Runs after the row's checkbox has already toggled IsSelected, so it only mirrors the new
        /// state into SelectedSource.
        /// </summary>
        private void IsCheckMethod(object obj)
        {
            var info = (ProductInfo)obj;

            if (info.IsSelected)
            {
                SelectedSource.Add(info);
            }
            else
            {
                var p = SelectedSource.FirstOrDefault(t => t.Id == info.Id);

                SelectedSource.Remove(p);

                // Unchecking one row must clear the header checkbox without clearing the other
                // selections, so shouldClear is dropped first and SelectedAll returns early.
                if (IsSelectedAll)
                {
                    shouldClear = false;
                    IsSelectedAll = false;
                }
            }
            SetSelectedCount();
        }

        /// <summary>
        /// Toggles the row's IsSelected itself, unlike IsCheckMethod, and then keeps SelectedSource
        /// and the header checkbox in step the same way.
        /// </summary>
        private void CheckRollProduct(object obj)
        {
            var info = (ProductInfo)obj;
            info.IsSelected = !info.IsSelected;

            if (info.IsSelected)
            {
                SelectedSource.Add(info);
            }
            else
            {
                var p = SelectedSource.FirstOrDefault(t => t.Id == info.Id);

                SelectedSource.Remove(p);

                if (IsSelectedAll)
                {
                    shouldClear = false;
                    IsSelectedAll = false;
                }
            }
            SetSelectedCount();
        }

        private void ClearTextMethod()
        {
            // SeachText's setter reloads the list with the cleared text.
            SeachText = null;
        }

        /// <summary>
        /// Picks the active sort column from the command parameter and resets the other two
        /// directions to None, then reloads. For example "vipPrice" gives SortName 1 with sale and
        /// purchase reset. Any string other than the two names, including null, selects the
        /// purchase-price column.
        /// </summary>
        private void SortMethod(string sortName)
        {
            if (sortName == "salePrice")
            {
                SortName = 0;
                VipPrice = SortDirection.None;
                PurPrice = SortDirection.None;
            }
            else if (sortName == "vipPrice")
            {
                SortName = 1;
                SalePrice = SortDirection.None;
                PurPrice = SortDirection.None;
            }
            else
            {
                SortName = 2;
                SalePrice = SortDirection.None;
                VipPrice = SortDirection.None;
            }

            InitProduct();
        }



        /// <summary>
        /// Wraps one product in a list so the same label-printing view serves single and batch
        /// printing.
        /// </summary>
        private void SinglePrintMethod(object obj)
        {
            var info = new List<ProductInfo>();
            info.Add((ProductInfo)obj);

            NavigationParameters param = new NavigationParameters();
            param.Add("labelInfo", info);
            _navRegionManager.NavProductRegion("MaskHost", "标签打印", "LabelPrintingView", "", "", param);
        }

        /// <summary>
        /// Sends the row's Id and the whole row serialized to JSON to the detail view.
        /// </summary>
        private void ViewSingleDetailMethod(object obj)
        {
            var pdInfo = obj as ProductInfo;

            var data = JsonConvert.SerializeObject(obj);
            var title = "商品详情";
            NavigationParameters param = new NavigationParameters();
            param.Add("productId", pdInfo.Id);
            param.Add("data", data);
            _navRegionManager.NavProductRegion("MainSecondRegion", title, "ProductDetailView", "", "", param);
        }

        /// <summary>
        /// Sale and VIP price edits open the same view; the IsVipPrice parameter tells it which
        /// price to change.
        /// </summary>
        private void UpdateSalePriceMethod(object obj)
        {
            var title = "修改商品价格";
            NavigationParameters param = new NavigationParameters();
            param.Add("PM_ProductDateGridModel", obj);
            param.Add("IsVipPrice", false);
            _navRegionManager.NavProductRegion("MaskHost", title, "UpdateProductPriceView", "", "", param);
        }

        private void UpdateVipPriceMethod(object obj)
        {
            var title = "修改商品价格";
            NavigationParameters param = new NavigationParameters();
            param.Add("PM_ProductDateGridModel", obj);
            param.Add("IsVipPrice", true);
            _navRegionManager.NavProductRegion("MaskHost", title, "UpdateProductPriceView", "", "", param);

        }
        /// <summary>
        /// Appends the next page to the loaded rows. The new rows may arrive unchecked, so the
        /// header checkbox is cleared while shouldClear keeps current selections. For example, 45
        /// matches with 20 per page give 20, 20 and then 5 rows. Five is below pageSize, so
        /// IsLastPage is set and later calls return at once.
        /// </summary>
        public void NextPage()
        {
            if (IsSelectedAll)
            {
                shouldClear = false;
                IsSelectedAll = false;
            }

            // Nothing to page when the last page was reached, a fetch is running, or the first
            // page is missing or empty.
            if (IsLastPage || IsQuary || ProductSource == null || ProductSource.Count == 0)
            {
                return;
            }

            IsQuary = true;
            pagenumb++;

            var nextproduct = RequestProducts(out var totalcount, out var level);

            ProductSource.AddRange(nextproduct);

            if (nextproduct.Count < pageSize)
            {
                IsLastPage = true;
            }

            IsQuary = false;
        }
        /// <summary>
        /// Builds the search request from the filters and maps each result to a row. With no
        /// second-level selection, or the NodeId 0 all-children entry, the first-level node is
        /// used: its NodeId, or 0 for the null all-categories node, at level 1. Level 2 is used
        /// instead when that node shows no children and has an Id. A real second-level node sends
        /// its own Id at level 2.
        /// </summary>
        private List<ProductInfo> RequestProducts(out int totalcount, out int level)
        {
            level = 1;
            long typeId = 0;
            string categoryPath = null;

            if (SelectSecondLevelCategory == null || SelectSecondLevelCategory.NodeId == 0)
            {
                if (SelectOneLevelCategory != null)
                {
                    typeId = SelectOneLevelCategory.NodeId.GetValueOrDefault();
                    level = 1;

                    if (SelectOneLevelCategory?.ShowChildNode == false && SelectOneLevelCategory.NodeId != null)
                    {
                        level = 2;
                    }
                    categoryPath = SelectOneLevelCategory.CategoryPath;
                }
            }
            else
            {
                level = 2;
                typeId = SelectSecondLevelCategory.NodeId.Value;
                categoryPath = SelectSecondLevelCategory.CategoryPath;
            }
            int total = 0;
            var sourcedata = _productMainService.SearchProductsPageing(pageSize, pagenumb, new ProductMainSearchParam
            {
                ProductStatus = SelectedListType == ListType[0] ? ProductStatus.Shelved : ProductStatus.Unshelved,
                LabelId = SelectedProductLabel.Id,
                SortName = SortName,
                TypeId = typeId,
                SearchText = _searchingText,
                CategoryLevel = level,
                PrudouctDefultType = (PrudouctDefultType)ProductType.IndexOf(SelectedProductType),
                Sort = SortCale(),
                CategoryPath = categoryPath
            }, out total);

            // Syncs the sent text back to the box's current text, so a value kept for one request
            // after the box was cleared is not reused.
            _searchingText = SeachText;

            totalcount = total;
            var products = new List<ProductInfo>();

            foreach (ProductListInfo item in sourcedata)
            {
                // A product already in SelectedSource comes back checked, which keeps selections
                // across paging, sorting and filter reloads.
                var p = SelectedSource.FirstOrDefault(t => t.Id == item.ProductId);

                var power = new ProductInfo
                {
                    Id = item.ProductId,
                    IsListingProducts = item.PStatus == 1,
                    TimePriceFlag = item.TimePriceFlag,
                    SalePrice = item.SalePrice,
                    VipPrice = item.VipPrice,
                    SelectBarCode = item.BarCode,
                    GoodsBitmapImage = item.CoverImageAddress.BuildOssmapImageUrl(),
                    Name = item.PName,
                    MnemonicCode = item.MnemonicCode,
                    PType = item.PType,
                    UnitName = item.PuName,
                    SteelyardCode = item.SteelyardCode,
                    WeightWay = item.WeightWay,
                    CodeString = item.CodeString,
                    SpecId = item.SpecId,
                    IsSelected = p != null,
                    SlaveProductType = item.SlaveProductType,
                    PackageType = item.PackageType,
                    SpecType = item.SpecType
                };

                // With no barcode on the product, a code list that holds exactly one entry
                // supplies it; with several codes the field stays empty.
                if (string.IsNullOrEmpty(power.SelectBarCode))
                {
                    if (item.CodeString != null && item.CodeString.Count == 1)
                    {
                        power.SelectBarCode = item.CodeString[0];
                    }
                }

                // With SalePriceMode 1 the purchase price shown is the last purchase price;
                // otherwise, or with no cache, it is the average.
                if (Global.InventoryCache != null && Global.InventoryCache.SalePriceMode == 1)
                {
                    power.AveragePurchasePrice = item.LastPurchasePrice;
                }
                else
                {
                    power.AveragePurchasePrice = item.AvgPurchasePrice;
                }

                // Format "0.###" keeps at most three decimals and drops trailing zeros, for
                // example 2.5000 becomes "2.5" and 3 becomes "3".
                power.InvQuantity = item.InvQuantity.ToString("0.###");

                // Margin is always computed from the average purchase price, whatever price is
                // displayed. For example, sale 10 and average 7.5 give 0.25. A zero sale price
                // gives 0 instead of dividing by zero.
                if (item.SalePrice != decimal.Zero)
                {
                    power.GrossProfitRate = (item.SalePrice - item.AvgPurchasePrice) / item.SalePrice;
                }
                else
                {
                    power.GrossProfitRate = decimal.Zero;
                }

                if (power.ShowWeightWay.Any())
                {
                    power.ShowWeightWay.LastOrDefault().IsShow = false;
                }

                products.Add(power);
            }

            return products;

        }
        /// <summary>
        /// True only while EnterClickMethod runs, so its own changes to SeachText don't trigger the
        /// setter's typed-search reload.
        /// </summary>
        private bool _isEnterClick = false;

        /// <summary>
        /// Handles Enter in the search box. Empty text does nothing. A barcode that already exists
        /// reloads with the text already in _searchingText and then clears the box. Text whose
        /// length is not exactly 13 is left to the search that typing already started. A
        /// 13-character unknown code opens fast-add when ProductSetting.IsFastRecord is on, then
        /// reloads. Exceptions are logged, and the finally block always drops the flag.
        /// </summary>
        private void EnterClickMethod()
        {
            _isEnterClick = true;

            try
            {

                if (string.IsNullOrEmpty(SeachText))
                {
                    return;
                }

                if (_productAddService.ExistBarCode(SeachText))
                {
                    InitProduct();
                    SeachText = null;
                    return;
                }

                if (SeachText.Length != 13)
                {
                    return;
                }

                if (ProductSetting.IsFastRecord)
                {
                    AddProduct(SeachText);
                    SeachText = null;
                }

                InitProduct();
            }
            catch (Exception ae)
            {
                _logger.Error($"搜索商品列表", ae);
            }
            finally
            {
                _isEnterClick = false;
            }
        }
        /// <summary>
        /// With the header checkbox on, unchecking it lets SelectedAll do the deselection.
        /// Otherwise every loaded row is unchecked and the selection emptied directly.
        /// </summary>
        private void CancelAllMethod()
        {
            if (IsSelectedAll)
            {
                IsSelectedAll = false;
                return;
            }

            foreach (var t in ProductSource)
            {
                t.IsSelected = false;
            }

            SelectedSource.Clear();
            SetSelectedCount();
        }
        /// <summary>
        /// Opens the fast-add view with the scanned barcode under Consts.ProductBarCode.
        /// </summary>
        public void AddProduct(string barCode)
        {
            var param = new NavigationParameters();
            param.Add(Consts.ProductBarCode, barCode);
            _navRegionManager.NavProductRegion("MaskHost", "快速建档", "FastAddProductView", "", "", param);
        }
        /// <summary>
        /// Returning true makes Prism reuse this instance for every navigation to the view, so
        /// OnNavigatedTo resets the state each time.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        private bool hasAddProduct = true;
        public bool HasAddProduct
        {
            get
            {
                return hasAddProduct;
            }
            set
            {
                if (hasAddProduct == value)
                    return;
                hasAddProduct = value;
                this.OnPropertyChanged(PropertyKey.HasAddProduct);
            }
        }
        /// <summary>
        /// Init is queued at ContextIdle so it runs after the dispatcher has finished
        /// higher-priority work such as layout and rendering of the view.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Init();
            }), DispatcherPriority.ContextIdle);
        }

        /// <summary>
        /// Resets sorting, selection, search and filters, then loads the first page once. The init
        /// flag covers the filter assignments so their setters don't each reload; InitProduct's
        /// debounce absorbs the reload from the second-level setter.
        /// </summary>
        private void Init()
        {
            // Only the value "0" hides the add-product entry points; a missing setting shows them.
            if (Global.ProductSetting != null && Global.ProductSetting.AddProductSwitch == "0")
            {
                HasAddProduct = false;
            }
            else
            {
                HasAddProduct = true;
            }
            SalePrice = SortDirection.None;
            VipPrice = SortDirection.None;
            PurPrice = SortDirection.None;
            SelectedSource.Clear();
            SetSelectedCount();
            init = true;
            //加载分类
            OneLevelCategroy = new List<CategoryNode>(InitializeTheSimulatedData());

            IsSelectedAll = false;
            SeachText = null;
            // Selecting the all-categories node here still builds its second level, but does not
            // reload because init is set.
            SelectOneLevelCategory = OneLevelCategroy[0];
            // The order of this list must match PrudouctDefultType, because RequestProducts sends
            // the selected entry's index.
            List<ProductType> type = new List<ProductType>();
            type.Add(new ProductType { Type = ProductTypeEnum.All, Name = "全部类型" });
            type.Add(new ProductType { Type = ProductTypeEnum.NormalGood, Name = "标品" });
            type.Add(new ProductType { Type = ProductTypeEnum.WeightGood, Name = "称重" });
            type.Add(new ProductType { Type = ProductTypeEnum.CountGood, Name = "计数" });
            type.Add(new ProductType { Type = ProductTypeEnum.CombinationGood, Name = "组合商品" });
            ProductType = type;
            SelectedProductType = type[0];
            List<ProductLable> lable = new List<ProductLable>();
            // Argument 1 here supplies the label list, while InitializeTheSimulatedData passes 0
            // for categories; the first label entry is the no-filter option.
            var pagetData = _productCategoryService.GetAllCategoryItemsByTenanId(1);

            lable.Add(new ProductLable { Name = "全部标签" });

            foreach (var item in pagetData)
            {
                lable.Add(new ProductLable { Name = item.PcName, Id = item.Id });
            }
            ProductLabel = lable;
            SelectedProductLabel = lable[0];

            // Index 0 must stay the shelved list; RequestProducts, WithdrawMethod and
            // SelectedListType all compare against ListType[0].
            ListType = new List<string>
            {
                "已上架",
                "已下架"
            };
            SelectedListType = ListType[0];

            init = false;
            InitProduct();
        }

        /// <summary>
        /// Source for the pending delayed load; InitProduct cancels it whenever a newer load is
        /// requested.
        /// </summary>
        private CancellationTokenSource _cts;
        /// <summary>
        /// Debounces reloads: each call cancels the pending one and schedules a new load 100 ms
        /// later, which runs ShowFirstPage on the UI thread. For example,
        /// ResetComboxSelectionMethod changes three filters in a row; the first two loads are
        /// cancelled and only one request is made.
        /// </summary>
        private void InitProduct()
        {
            _cts?.Cancel();
            _cts = new CancellationTokenSource();

            Task.Run(async () => {
                var token = _cts.Token;
                await Task.Delay(100, token);
                token.ThrowIfCancellationRequested();

                Application.Current.Dispatcher.Invoke(() => { ShowFirstPage(); });
            }, _cts.Token);
        }

        /// <summary>
        /// Loads page one and replaces the row collection. It first publishes the focus and
        /// scroll-refresh events and clears the header checkbox while keeping selections, then
        /// resets paging.
        /// </summary>
        private void ShowFirstPage()
        {
            _eventAggregator.GetEvent<GoodGetFocusEvent>().Publish();
            _eventAggregator.GetEvent<RefreshScorllerEvent>().Publish();


            if (IsSelectedAll)
            {
                shouldClear = false;
                IsSelectedAll = false;
            }

            pagenumb = 1;

            IsLastPage = false;
            var product = RequestProducts(out var totalcount, out var level);
            ProductCount = totalcount;
            // Stores the total on the node being filtered, for the second-level node only when a
            // level-2 search used one, and otherwise on the first-level node.
            if (level == 1 || selectSecondLevelCategory == null)
            {
                SelectOneLevelCategory.NodeValue = totalcount;
            }
            else
            {
                selectSecondLevelCategory.NodeValue = totalcount;
            }
            ProductSource = new ObservableCollection<ProductInfo>(product);
            GCUtil.BigDataGC();

            if (ProductSource.Count == 0)
            {
                NoProduct = Visibility.Visible;
            }
            else
            {
                NoProduct = Visibility.Collapsed;
            }

            // Fewer rows than pageSize on the first page means there is nothing for NextPage to
            // fetch.
            if (product.Count < pageSize)
            {
                IsLastPage = true;
            }
        }

        /// <summary>
        /// Turns the active column's direction into the sort flag: Asc gives true, Desc gives
        /// false, and None gives null. For example, SortName 1 with VipPrice Desc returns false.
        /// </summary>
        private bool? SortCale()
        {
            if (SortName == 0)
            {
                if (SalePrice == SortDirection.Desc)
                {
                    return false;
                }

                if (SalePrice == SortDirection.Asc)
                {
                    return true;
                }

                return null;
            }
            else if (SortName == 1)
            {
                if (VipPrice == SortDirection.Desc)
                {
                    return false;
                }

                if (VipPrice == SortDirection.Asc)
                {
                    return true;
                }

                return null;
            }
            else
            {
                if (PurPrice == SortDirection.Desc)
                {
                    return false;
                }

                if (PurPrice == SortDirection.Asc)
                {
                    return true;
                }

                return null;
            }
        }
        #region 初始化
        /// <summary>
        /// Builds the category tree from a flat list sorted by ShowNumber. It starts with an
        /// all-categories node with a null Id, then adds one node per top-level item (ParentId 0,
        /// PcLevel 1). A node with children gets an all-children entry with NodeId 0 first,
        /// followed by its children in ShowNumber order. Ids are strings parsed with long.Parse,
        /// which throws FormatException on non-numeric text. Only two levels are built.
        /// </summary>
        public List<CategoryNode> InitializeTheSimulatedData()
        {
            var initPC = _productCategoryService.GetAllCategoryItemsByTenanId(0);
            initPC = initPC.OrderBy(c => c.ShowNumber).ToList();
            var parent = initPC.Where(t => t.ParentId == 0);
            List<CategoryNode> cas = new List<CategoryNode>();
            cas.Add(new CategoryNode() { NodeName = "全部", NodeId = null, ChildNodes = null });

            foreach (var item in parent)
            {
                if (item.PcLevel == 1)
                {
                    var its = new CategoryNode()
                    {
                        ChildNodes = new List<CategoryNode>(),
                        NodeId = long.Parse(item.Id),
                        NodeName = item.PcName
                    };

                    var icc = initPC.Where(t => t.ParentId == long.Parse(item.Id));

                    if (icc.Count() > 0)
                    {
                        its.ChildNodes.Add(new CategoryNode() { NodeName = "全部", NodeId = 0, ChildNodes = null });

                        foreach (var childnodes in icc)
                        {
                            its.ChildNodes.Add(new CategoryNode() { NodeId = long.Parse(childnodes.Id), NodeName = childnodes.PcName });
                        }
                    }

                    cas.Add(its);
                }
            }

            return cas;
        }

        #endregion
        public bool CanCloseDialog()
        {
            return true;

        }

        public void OnDialogClosed()
        {
        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
        }

        /// <summary>
        /// Handles the header checkbox. If shouldClear is false, it is reset and nothing else
        /// changes. Unchecking clears every row and the selection only when all loaded rows are
        /// checked. Checking marks every loaded row and adds those missing from SelectedSource. For
        /// example, 20 loaded rows with 3 already selected add 17 more, for a count of 20.
        /// </summary>
        private void SelectedAll(bool isSelected)
        {
            if (!shouldClear)
            {
                shouldClear = true;
                return;
            }

            if (!isSelected)
            {
                if (ProductSource.All(t => t.IsSelected))
                {
                    foreach (var item in ProductSource)
                    {
                        item.IsSelected = isSelected;

                        var p = SelectedSource.FirstOrDefault(t => t.Id == item.Id);

                        if (isSelected && p == null)
                        {
                            SelectedSource.Add(item);
                        }
                    }

                    SelectedSource.Clear();
                    SetSelectedCount();

                    return;
                }
            }

            if (isSelected)
            {
                foreach (var item in ProductSource)
                {
                    item.IsSelected = isSelected;

                    var p = SelectedSource.FirstOrDefault(t => t.Id == item.Id);

                    if (isSelected && p == null)
                    {
                        SelectedSource.Add(item);
                    }
                }
            }

            SetSelectedCount();
        }

        /// <summary>
        /// Counts only entries still marked IsSelected, so the displayed number follows the row
        /// flags rather than the raw list length.
        /// </summary>
        public void SetSelectedCount()
        {
            SelectedCount = SelectedSource.Count(o => o.IsSelected);
        }
    }
    #endregion
}
