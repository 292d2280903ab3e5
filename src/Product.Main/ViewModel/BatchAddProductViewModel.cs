/*
 * View model for a batch product entry screen. Scanned barcodes are looked up in a cloud catalogue
 * and become editable rows, and the selected rows are sent to the product service in one batch
 * request. Every row lives in OriginProductSouce, the full list, and in ProductSource, the
 * displayed list that search can narrow, so each add and remove touches both. Unit, category and
 * image pickers return through callbacks that OnNavigatedTo assigns. The whole list can also be
 * parked as a JSON order and taken back later, with OrderName switching the order button between
 * parking and retrieving.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Product.Controls.Controls;
using Product.Core.Events;
using Product.Core.Interfaces;
using Product.Infrastructure.Extensions;
using Product.Model;
using Product.Model.Product;
using Product.Model.Response;
using MiveDor.Cashier.Common.CommandBase;
using MiveDor.Cashier.Common.Event;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Interface;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Dtos.Product;
using NLog;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Win32;
using Product.Model.Stock;

namespace Product.Main.ViewModel
{
    /// <summary>
    /// 批量商品新建
    /// </summary>
    public class BatchAddProductViewModel : ProductBaseViewModel, INavigationAware
    {
        /// <summary>
        /// Exposes the injected region manager to callers outside the view model.
        /// </summary>
        public IRegionManager TRegionManager => _regionManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly INavRegionManager _navRegionManager;
        private readonly IRegionManager _regionManager;
        private readonly ILeftNavigation _leftNavigation;
        private readonly IProductAdd _productAddService;
        private readonly IProductService _productService;
        private readonly IProductOrderService _productOrderService;
        private readonly IDialogService _dialogService;
        private readonly IProductCategoryService _productCategoryService;
        private readonly ILogger _logger;
        /// <summary>
        /// Category stamped on every scanned row; it is loaded in OnNavigatedTo, and QueryProduct
        /// refuses to add rows while it is null.
        /// </summary>
        private PosProductCategoryDto DefultCategory;
        /// <summary>
        /// True while the search panel is open; scans then fill the search box instead of adding
        /// rows, and the empty-state picture and text follow the search text.
        /// </summary>
        bool IsOpenSelected = false;
        /// <summary>
        /// Backing field for ImgAction, the callback handed to the image library picker.
        /// </summary>
        private Action<string, object> _imageSelectedAction;


        /// <summary>
        /// Commands are created before the services are stored, and InitData runs last because it
        /// needs the product add service to load the unit list.
        /// </summary>
        public BatchAddProductViewModel(INavRegionManager navRegionManager, IRegionManager regionManager, IEventAggregator eventAggregator, ILeftNavigation leftNavigation, IProductAdd productAdd,IProductService productService, IProductOrderService productOrderService,IDialogService dialogService,IProductCategoryService productCategoryService, ILogger logger)
        {
            UnitEditCommand = new DelegateCommand<object>(UnitEditMethod);
            TypeEditCommand = new DelegateCommand<object>(TypeEditMethod);
            DelectCommand = new DelegateCommand<object>(DelectMethod);
            ImageCommand = new DelegateCommand<object>(ImageMethod);
            SelectCommand = new DelegateCommand<object>(SelectMethod);
            DelectSelectedCommand = new DelegateCommand(DelectSelectedMethod);
            CancelCommand= new DelegateCommand(CancelMethod);
            SearchCommand = new DelegateCommand(SearchMethod);
            AllCheckedCommand = new DelegateCommand(AllCheckedMethod);
            ClearTextCommand = new DelegateCommand(ClearTextMethod);
            _navRegionManager = navRegionManager;
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;
            _leftNavigation = leftNavigation;
            _productAddService = productAdd;
            _productService = productService;
            _productOrderService = productOrderService;
            _dialogService = dialogService;
            _productCategoryService = productCategoryService;
            _logger = logger;
            InitData();
        }

        #region 样式选择单位

        /// <summary>
        /// Receives the unit picked in UnitSelectView through UnitSelectViewModel.ResultCallback;
        /// it records it as the current Unit and writes its name onto the selected row.
        /// </summary>
        private void OnUnitSelected(object obj)
        {
            if (obj is ProductUnitModel model)
            {
                Unit = model;
                SelectedProductSource.Unit = model.UnitName;
            }
        }

        #endregion

        /// <summary>
        /// Receives the category picked in SelectedTypeView; the row gets both the display name and
        /// the numeric CategoryId that the batch request sends.
        /// </summary>
        private void OnTypeSelected(object obj)
        {
            if (obj is CoolType model)
            {
                SelectedProductSource.Type = model.Name;
                SelectedProductSource.CategoryId= model.Id.ToLong();
            }
        }

        /// <summary>
        /// Picture shown when the list is empty and search is closed; OpenSearch and SearchBarText
        /// replace it, and CloseSearch restores this same path.
        /// </summary>
        private string _imageUrl= "pack://application:,,,/Product.Controls;component/Images/Default/ScanProduct@2x.png";
        public string NullProductImage
        {
            get => _imageUrl;
            set
            {
                if (string.Equals(_imageUrl, value, StringComparison.Ordinal))
                    return;
                _imageUrl = value;
                OnPropertyChanged(() => NullProductImage);
            }
        }
        /// <summary>
        /// Prompt shown under the empty-state picture; it follows the same switching as
        /// NullProductImage.
        /// </summary>
        private string _nullProductText = "请扫商品条码快速录入商品";
        public string NullProductText
        {
            get => _nullProductText;
            set
            {
                if (string.Equals(_nullProductText, value, StringComparison.Ordinal))
                    return;
                _nullProductText = value;
                OnPropertyChanged(() => NullProductText);
            }
        }

        /// <summary>
        /// Rows the grid shows; SearchMethod rebuilds it from OriginProductSouce, so it may hold
        /// only part of the batch.
        /// </summary>
        private ObservableCollection<BetchAddProductModel> productSource=new ObservableCollection<BetchAddProductModel>();
        public ObservableCollection<BetchAddProductModel> ProductSource
        {
            get => productSource;
            set
            {
                // The side effects below run only when the whole collection is replaced, not when
                // rows are added or removed, so IsGetOrder does not follow scans.
                if (Equals(productSource, value)) return;
                SetProperty(ref productSource, value);
                IsGetOrder = ProductSource.Count == 0;
                OnPropertyChanged(() => OrderCommand);
            }
        }

        /// <summary>
        /// Full batch, unaffected by search; counting, validation, submission and parking all read
        /// this list rather than ProductSource.
        /// </summary>
        public ObservableCollection<BetchAddProductModel> OriginProductSouce = new ObservableCollection<BetchAddProductModel>();

        private BetchAddProductModel betchAddProductModel;

        /// <summary>
        /// Besides tracking the current row, the setter manages row borders: the old row gets its
        /// placeholder text back, any hidden border is restored, and the row just above the new one
        /// hides its border. Example: selecting index 3 hides the border of index 2; selecting
        /// index 0, null or a row not in the list hides none.
        /// </summary>
        public BetchAddProductModel SelectedProductSource
        {
            get => betchAddProductModel;
            set
            {
                if (Equals(betchAddProductModel, value))
                    return;
                if (betchAddProductModel != null)
                {
                    betchAddProductModel.IsShowNullString = true;
                }
                var firstModel = ProductSource.FirstOrDefault(t => t.HideBorder==true);
                if (firstModel != null)
                {
                    firstModel.HideBorder = false;
                }
                var index = ProductSource.IndexOf(value);//先获取位置
                if (index > 0)
                {
                    ProductSource[index - 1].HideBorder = true;//隐藏上一个边框
                }
               
                betchAddProductModel = value;
                OnPropertyChanged(() => SelectedProductSource);
            }
        }

        private bool _isGetOrder;

        public bool IsGetOrder
        {
            get => _isGetOrder;
            set
            {
                if (_isGetOrder == value)
                    return;
                _isGetOrder = value;
                OnPropertyChanged(() => IsGetOrder);
            }
        }

        /// <summary>
        /// Number of rows in OriginProductSouce, kept by CaleOrderAndCount; it also raises a change
        /// for OrderCommand so the order button rebinds.
        /// </summary>
        private int count;

        public int Count
        {
            get => count;
            set
            {
                if (count == value)
                    return;
                count = value;
                OnPropertyChanged(() => OrderCommand);
                OnPropertyChanged(() => Count);
            }
        }

        /// <summary>
        /// Drives the select-all checkbox; RefshSelectState recomputes it from the displayed rows,
        /// and AllCheckedMethod copies it onto them.
        /// </summary>
        private bool isAllSelected;
        public bool IsAllSelected
        {
            get => isAllSelected;
            set
            {
                if (isAllSelected == value)
                    return;
                isAllSelected = value;
                OnPropertyChanged(() => IsAllSelected); 
            }
        }
        /// <summary>
        /// Unit list loaded once by InitData; Units points at the same list object.
        /// </summary>
        private List<ProductUnitModel> allUnits;
        private List<ProductUnitModel> _units;
        public List<ProductUnitModel> Units
        {
            get => _units;
            set
            {
                if (Equals(_units, value))
                    return;
                SetProperty(ref _units , value);
            }
        }
        private ProductUnitModel _unit;
        /// <summary>
        /// The unit of the most recent scan or pick, shared across rows; UnitEditMethod uses its Id
        /// to pre-mark the picker.
        /// </summary>
        public ProductUnitModel Unit
        {
            get => _unit;
            set
            {
                if (Equals(_unit, value))
                    return;
                SetProperty(ref _unit, value);
            }
        }
        private ICommand _unitEditCommand;
        public ICommand UnitEditCommand
        {
            get => _unitEditCommand;
            set
            {
                if (Equals(_unitEditCommand, value))
                    return;
                _unitEditCommand = value;
                OnPropertyChanged(() => UnitEditCommand);
            }
        }
        private ICommand _typeEditCommand;
        public ICommand TypeEditCommand
        {
            get => _typeEditCommand;
            set
            {
                if (Equals(_typeEditCommand, value))
                    return;
                _typeEditCommand = value;
                OnPropertyChanged(() => TypeEditCommand);
            }
        }
        private ICommand _delectCommand;
        public ICommand DelectCommand
        {
            get => _delectCommand;
            set
            {
                if (Equals(_delectCommand, value))
                    return;
                _delectCommand = value;
                OnPropertyChanged(() => DelectCommand);
            }
        }
        private ICommand _imageCommand;
        public ICommand ImageCommand
        {
            get => _imageCommand;
            set
            {
                if (Equals(_imageCommand, value))
                    return;
                _imageCommand = value;
                OnPropertyChanged(() => ImageCommand);
            }
        }
        private ICommand _selectCommand;
        public ICommand SelectCommand
        {
            get => _selectCommand;
            set
            {
                if (Equals(_selectCommand, value))
                    return;
                _selectCommand = value;
                OnPropertyChanged(() => SelectCommand);
            }
        }
        private ICommand _delectSelectedCommand;

        public ICommand DelectSelectedCommand
        {
            get => _delectSelectedCommand;
            set
            {
                if (Equals(_delectSelectedCommand, value))
                    return;
                _delectSelectedCommand = value;
                OnPropertyChanged(() => DelectSelectedCommand);
            }
        }
        private ICommand _searchCommand;
        public ICommand SearchCommand
        {
            get => _searchCommand;
            set
            {
                if (Equals(_searchCommand, value))
                    return;
                _searchCommand = value;
                OnPropertyChanged(() => SearchCommand);
            }
        }
        private ICommand _allCheckedCommand;

        public ICommand AllCheckedCommand
        {
            get => _allCheckedCommand;
            set
            {
                if (Equals(_allCheckedCommand, value))
                    return;
                _allCheckedCommand = value;
                OnPropertyChanged(() => AllCheckedCommand);
            }
        }
        private ICommand _clearTextCommand;

        public ICommand ClearTextCommand
        {
            get => _clearTextCommand;
            set
            {
                if (Equals(_clearTextCommand, value))
                    return;
                _clearTextCommand = value;
                OnPropertyChanged(() => ClearTextCommand);
            }
        }
        private ICommand _cancelCommand;
        public ICommand CancelCommand
        {
            get => _cancelCommand;
            set
            {
                if (Equals(_cancelCommand, value))
                    return;
                _cancelCommand = value;
                OnPropertyChanged(() => CancelCommand);
            }
        }

        /// <summary>
        /// Converts each PosProductUnit from the service into a ProductUnitModel with id, name and
        /// type, then publishes the list through Units.
        /// </summary>
        private void InitData()
        {
            List<PosProductUnit>  units = _productAddService.GetProductUnits(-1);
            allUnits = new List<ProductUnitModel>();
            foreach (PosProductUnit posProduct in units)
            {
                var model = new ProductUnitModel();
                  model.Id=posProduct.Id;
                model.UnitName = posProduct.PuName;
                model.UnitType=posProduct.Type;
                allUnits.Add(model);
            }

            Units = allUnits;
        }

        private string searchBarText;
        /// <summary>
        /// Besides storing the text, the setter swaps the empty state while search is open: any
        /// text shows the no-match picture and message, and empty text clears both. It does not
        /// filter; SearchMethod does that.
        /// </summary>
        public string SearchBarText
        {
            get => searchBarText;
            set
            {
                if (string.Equals(searchBarText, value, StringComparison.Ordinal))
                    return;
                searchBarText = value;


                OnPropertyChanged(() => SearchBarText);
                if (IsOpenSelected)
                {
                    if (!string.IsNullOrEmpty(SearchBarText))
                    {
                        NullProductImage = $"pack://application:,,,/MiveDor.Cashier.UI;component/Images/Product/noproduct.png";
                        NullProductText = "暂无相关商品";
                    }
                    else
                    {
                        NullProductImage = null;
                        NullProductText = null;
                    }
                }
            }
        }
        #region 批量添加
        private ICommand addBatchProduct;

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public ICommand AddBatchProduct => addBatchProduct ?? (addBatchProduct = new DelegateCommandAsync(PerformAddBatchProduct));

        /// <summary>
        /// Submits the selected rows of the full batch. Rows the server rejects stay in the list
        /// with IsError visible, and rows it accepts are removed from both lists and handed to
        /// BatchInsert with the response. Example: five selected, two ids in FailIdList and three
        /// in the response list leaves two errored rows and shows a toast counting three added and
        /// two failed.
        /// </summary>
        private async Task PerformAddBatchProduct()
        {
            if (!VerifyParams())
            {
                return;
            }
            var data = OriginProductSouce.Where(p => p.IsSelected).ToList();
            if (!data.Any())
            {
                Toast.Show("请选择要添加的商品", MessageBoxImage.None);
                return;
            }
            // Maps each row to the request item; the Guid Id goes along so the response can be
            // matched back to rows by its string form, and the price text is converted to decimal.
            var req=new OpenProductCommonAddReq()
            {
                ProductCommonAddBatchDtos = data.Select(item => new ProductCommonAddBatch()
                {
                    Id = item.Id,
                    BarCode = item.BarCode,
                    CategoryId = item.CategoryId,
                    CoverImageAddress = item.GoodsBitmapImage,
                    PName = item.Name,
                    SalePrice = item.Price.ToDecimal(),
                    UnitId = item.UnitId,
                }).ToList()
            };
            // The loading overlay is closed right after the await, before the result is examined.
            LoadingWindowHelper.ShowLoading();
            ProductResBase<ProductCommonAddBatchResp> result = await _productAddService.BatchProduct(req);
            LoadingWindowHelper.CloseLoading();
            if (result.Success)
            {
                //异常数据
                if (result.Data.addProductResultBean!=null)
                {
                    // Failed ids are matched against the Guid of each row converted to a string.
                    foreach (var item in result.Data.addProductResultBean.FailIdList)
                    {
                        if (item != null)
                        {
                            OriginProductSouce.FirstOrDefault(t => t.Id.ToString().Equals(item)).IsError=Visibility.Visible;
                        }
                    }
                }

                // Accepted rows are collected before removal so BatchInsert receives them together
                // with the server data.
                if (result.Data.productAddBatchDataRespList!=null)
                {
                    var list = new ObservableCollection<BetchAddProductModel>();
                    foreach (var item in result.Data.productAddBatchDataRespList)
                    {
                        var model = OriginProductSouce.FirstOrDefault(t => t.Id.ToString().Equals(item.id));
                        OriginProductSouce.Remove(model);
                        ProductSource.Remove(model);
                        //异常数据不会显示
                        list.Add(model);
                    }
                    _productAddService.BatchInsert(list, result.Data.productAddBatchDataRespList);
                }

                // When rows remain, the view stays open and the toast counts successes, plus
                // failures if there were any.
                if (OriginProductSouce.Count!=0)
                {
                    if (result.Data.addProductResultBean!=null && result.Data.addProductResultBean.FailIdList.Count()>0)
                    {
                        Toast.Show("新增成功" + (result.Data.productAddBatchDataRespList?.Count ?? 0) + "件商品" + "失败" + result.Data.addProductResultBean.FailIdList.Count() + "件商品", MessageBoxImage.None);
                    }
                    else
                    {
                        Toast.Show("新增成功" + (result.Data.productAddBatchDataRespList?.Count ?? 0) + "件商品", MessageBoxImage.None);
                    }
                  
                }
                else
                {
                    // With OriginProductSouce empty, CancelMethod skips its park prompt and goes
                    // straight to clearing and closing the view.
                    CancelMethod();
                    Toast.Show("已批量新增" + result.Data.productAddBatchDataRespList.Count + "个商品", MessageBoxImage.None);
                }

                // Asks other views to reload their product lists after any successful call, even
                // if every row failed.
                _eventAggregator.GetEvent<RefreshProductListEvent>().Publish(true);

            }
            else
            {
                Toast.Show(result.Message, MessageBoxImage.None);
            }
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure with a toast: empty batch,
        /// nothing selected, a selected row missing name, barcode or price, then barcode length.
        /// Only selected rows are checked, so unfinished unselected rows do not block submission.
        /// </summary>
        private bool VerifyParams()
        {
            if (OriginProductSouce.Count==0)
            {
                Toast.Show("新增商品不能为空", MessageBoxImage.None);
                return false;
            }
            var data = OriginProductSouce.Where(p => p.IsSelected).ToList();
            if (data.Count() ==0)
            {
                Toast.Show("请选择要添加的商品", MessageBoxImage.None);
                return false;
            }

            if (data.Any(t => string.IsNullOrEmpty(t.Name)))
            {
                Toast.Show("请补充商品信息", MessageBoxImage.None);
                return false;
            }
            if (data.Any(t => string.IsNullOrEmpty(t.BarCode)))
            {
                Toast.Show("请补充商品信息", MessageBoxImage.None);
                return false;
            }
            if (data.Any(t => string.IsNullOrEmpty(t.Price)))
            {
                Toast.Show("请补充商品信息", MessageBoxImage.None);
                return false;
            }

            // Length must be 7 to 15 characters inclusive: a 6 character barcode is rejected, a 13
            // character one passes.
            if (data.Any(t => t.BarCode == null || t.BarCode.Length < 7 || t.BarCode.Length > 15))
            {
                Toast.Show("条形码长度只能为7-15位", MessageBoxImage.None);
                return false;
            }

            return true;
        }
        #endregion
        #region 扫码
        /// <summary>
        /// Handler for ScanBarCodeEvent, subscribed only while this view is navigated to. The 200
        /// limit is checked against the full batch first, so at the limit even a search-box scan is
        /// refused.
        /// </summary>
        private void OnScanBarCode(string obj)
        {
            if (OriginProductSouce.Count>=200)
            {
                Toast.Show("只允许一次添加200条商品", MessageBoxImage.None);
                return;
            }
            // With search open the scan becomes the search text; it is only assigned when it
            // differs so the setter does not fire twice.
            if (IsOpenSelected)
            {
                //当搜索框打开的时候
                if (SearchBarText==null || !SearchBarText.Equals(obj))
                {
                    SearchBarText = obj;
                }
                return;
            }
            // Ignores scans while the left navigation is on another menu, because the subscription
            // outlives a change of menu.
            if (_leftNavigation.GetSelectMenu()!= MenuType.Product)
            {
                return;
            }
            try
            {
                if (string.IsNullOrEmpty(obj))
                {
                    return;
                }
                //查重条码是否已经添加存在
                var data = _productAddService.ExistBarCode(obj);
                //如果存在条码
                if (data)
                {
                    Toast.Show("商品已创建，请勿重复添加",MessageBoxImage.None);
                    return;
                }

                //再次查重
                var has = OriginProductSouce.FirstOrDefault(t => t.BarCode.Equals(obj));
                if (has!=null)
                {
                    Toast.Show("列表已存在该商品",MessageBoxImage.None);
                    return;
                }
                // QueryProduct is async void and catches its own errors; the catch here covers
                // only the synchronous checks above.
                QueryProduct(obj);
            }
            catch (Exception e)
            {
                _logger.Error("批量新增商品异常" + e);
                return;
            }


        }

        /// <summary>
        /// Looks the barcode up in the cloud catalogue and inserts a new row at the top of both
        /// lists, so the newest scan comes first. A hit fills name, price and unit from the
        /// catalogue; a miss gives a row with only barcode, default unit and category. Each new row
        /// gets a fresh Guid and starts selected.
        /// </summary>
        private async void QueryProduct(string code)
        {
            if (string.IsNullOrEmpty(code)) return;

            if (DefultCategory == null)
            {
                Toast.Show("默认分类不存在,请联系管理员", MessageBoxImage.None);
                return;
            }

            try
            {
                LoadingWindowHelper.ShowLoading();
                var res = await _productService.QueryCloudGoodsInfo(code);
                if (res.Success && res.ObjData != null)
                {
                    // The catalogue unit is matched to a local unit by exact name; if none
                    // matches, the "个" unit is used instead.
                    Unit = Units.FirstOrDefault(t => t.UnitName == res.ObjData.Unit);  //根据获取单位信息匹配本地单位数据
                    if (Unit == null)
                    {
                        Unit = Units.FirstOrDefault(t => t.UnitName == "个");  //匹配不到时单位默认选项
                    }
                    var productListItem = new BetchAddProductModel()
                    {
                        Id = Guid.NewGuid(),
                        IsSelected = true,
                        BarCode = code,
                        Name = res.ObjData?.Name,
                        Price = res.ObjData.Price?.ToString("F2"),
                        Unit = Unit.UnitName,
                        UnitId = Unit.Id,
                        Type = DefultCategory.PcName,
                        CategoryId = DefultCategory.Id.ToLong()
                    };
                    ProductSource.Insert(0,productListItem);
                    OriginProductSouce.Insert(0,productListItem);
                }
                else
                {
                    Unit = Units.FirstOrDefault(t => t.UnitName == "个");//匹配不到时单位默认选项
                    var productListItem = new BetchAddProductModel()
                    {
                        Id = Guid.NewGuid(),
                        IsSelected = true,
                        BarCode = code,
                        Unit = Unit.UnitName,
                        UnitId = Unit.Id,
                        Type = DefultCategory.PcName,
                        Price = null,
                        CategoryId=DefultCategory.Id.ToLong(),
                    };
                    ProductSource.Insert(0, productListItem);
                    OriginProductSouce.Insert(0, productListItem);
                }
                // After insertion, Count and the order mode follow the new size, select-all is
                // recomputed, and the top row, normally the new one, becomes selected.
                CaleOrderAndCount();
                RefshSelectState();
                SelectedProductSource = ProductSource.FirstOrDefault();
            }
            catch (Exception e)
            {
                _logger.Error("批量新增商品异常" + e);
                return;
            }
            finally
            {
                // Runs on every path, including the catch, so the overlay never stays open.
                LoadingWindowHelper.CloseLoading();
            }
        }
        #endregion

        #region 操作方法
        /// <summary>
        /// Clears the selection flag on every unit and marks the one whose Id matches the current
        /// Unit, then opens UnitSelectView with the list. The pick returns through OnUnitSelected.
        /// </summary>
        private void UnitEditMethod(object obj)
        {
            var parameter = new NavigationParameters();
            if (Units.IsNotNullAndEmpty())
            {
                Units.ForEach((x) =>
                {
                    x.IsSelected = false;
                });
                if (Unit!=null&&Units.IsNotNullAndEmpty())
                {
                    var m = Units.Where(x => x.Id == Unit.Id).FirstOrDefault();
                    if (m != null)
                    {
                        m.IsSelected = true;
                    }
                   
                }
            }

            parameter.Add("Units", Units);
            _navRegionManager.NavProductRegion("MaskHost", "单位选择", "UnitSelectView", "", "", parameter);
        }
        /// <summary>
        /// 选择分类
        /// </summary>
        /// <param name="obj"></param>
        private void TypeEditMethod(object obj)
        {
            _navRegionManager.NavProductRegion("MaskHost", "分类选择", "SelectedTypeView", "", "", null);
        }


        /// <summary>
        /// Removes one row from both lists and updates Count and order mode; select-all is not
        /// recomputed here.
        /// </summary>
        private void DelectMethod(object obj)
        {
            ProductSource.Remove((BetchAddProductModel)obj);
            OriginProductSouce.Remove((BetchAddProductModel)obj);
            CaleOrderAndCount();
        }
        /// <summary>
        /// Opens AddImageView with the row's current image; OnCallback applies the result to
        /// SelectedProductSource, not to the row passed in, so the row must already be selected.
        /// </summary>
        private void ImageMethod(object obj)
        {
            var model= (BetchAddProductModel)obj; 

            var param=new DialogParameters();
            param.Add("Image",  model.GoodsBitmapImage);
            _dialogService.ShowDialog("AddImageView", param, OnCallback);
        }

        /// <summary>
        /// Handles the AddImageView result: Cancel does nothing, OK opens the image library with
        /// ImgAction and the product name, No opens a file picker and uploads the file, and any
        /// other result clears the row's image.
        /// </summary>
        private async void OnCallback(IDialogResult result)
        {
            if (result.Result == ButtonResult.Cancel)
            {
                return;
            }
            if (result.Result == ButtonResult.OK)
            {
                var parameter = new NavigationParameters();
                parameter.Add("Action", ImgAction);
                parameter.Add("Name", SelectedProductSource.Name);
                _navRegionManager.NavProductRegion("MaskHost", "智能配图", "SelectImageView", "", "", parameter);
            }
            else if (result.Result == ButtonResult.No)
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = "图像文件(*.jpg;*.jpeg;*.png;)|*.jpg;*.jpeg;*.png;";
                if (openFileDialog.ShowDialog() == true)
                {
                    // The overlay opens only after a file is chosen and closes after the upload
                    // whether or not it succeeded.
                    LoadingWindowHelper.ShowLoading("图片上传中");

                   
                    var imgPath = await UploadImage(openFileDialog.FileName);
                    if (!string.IsNullOrEmpty(imgPath))
                    {
                        // The uploaded path is turned into a displayable URL before it is stored
                        // on the row.
                        SelectedProductSource.GoodsBitmapImage = ResourceUtil.BuildOssmapImageUrl(imgPath);
                    }
                    else
                    {
                        Toast.Show("图片上传失败", MessageBoxImage.None);
                    }
                    
                    LoadingWindowHelper.CloseLoading();
                }
            }
            else
            {
                SelectedProductSource.GoodsBitmapImage = null;
            }
        }
        /// <summary>
        /// Uploads a local file and returns its stored path, or null when the upload returns an
        /// empty path.
        /// </summary>
        private async Task<string>UploadImage(string ImageUri)
        {
            var imagePath = await OssHelper.UploadImageFullPathAsync(ImageUri);
            if (string.IsNullOrEmpty(imagePath))
            {
                return null;
            }
            return imagePath;
        }
        /// <summary>
        /// Holds OnImageSelected, assigned in OnNavigatedTo; OnCallback passes it to
        /// SelectImageView as the "Action" parameter.
        /// </summary>
        private Action<string, object> ImgAction
        {
            get => _imageSelectedAction;
            set
            {
                if (Equals(_imageSelectedAction, value))
                    return;
                _imageSelectedAction = value;
                OnPropertyChanged(() => ImgAction);
            }
        }

        /// <summary>
        /// Callback from SelectImageView: only the "SELECTED" operation with an ImageLibModel that
        /// has a URL changes the selected row's image, but the picker region is closed in every
        /// case.
        /// </summary>
        private void OnImageSelected (string op, object obj)
        {
            if (op == "SELECTED")
            {
                if(obj is ImageLibModel img)
                {
                    if(!string.IsNullOrEmpty(img.Url))
                    {
                        SelectedProductSource.GoodsBitmapImage = ResourceUtil.BuildOssmapImageUrl(img.Url);
                    }
                }
            }
            _navRegionManager.CloseNavMaskHostRegion("MaskHost", "SelectImageView", true);
        }



        /// <summary>
        /// Runs after a row checkbox toggles, so the select-all box follows the rows.
        /// </summary>
        private void SelectMethod(object obj)
        {
 
            RefshSelectState();
        }
        #endregion

        #region 刷新选择状态
        /// <summary>
        /// 重新构建选择结果
        /// </summary>
        private void RefshSelectState()
        {
            if (ProductSource.Any())
            {
                if (ProductSource.All(o => o.IsSelected))
                {
                    IsAllSelected =true;
                }
                else
                {
                    IsAllSelected = false;
                }
            }
            else
            {
                IsAllSelected=false;
            }
        }
        #endregion

        #region 删除选择
        private void DelectSelectedMethod()
        {
            // Taken from the displayed rows, so the confirmation counts only what the user can
            // see.
            var select = ProductSource.Where(t => t.IsSelected);
            // Zero or one selected row is deleted without asking; more than one shows a
            // confirmation with the count.
            if (select?.Count() <= 1)
            {
                ProductSource.RemoveAll(t => t.IsSelected);
                // OriginProductSouce removes every selected row, including any hidden by the
                // current search.
                OriginProductSouce.RemoveAll(t => t.IsSelected);
                CaleOrderAndCount();
                RefshSelectState();
                return;
            }
            var result = ShowTip("确认删除？", "确认删除", $"所选的{select?.Count()}个商品", "吗？", "确认删除", "");//构建提示框
            if (result == true)
            {
                ProductSource.RemoveAll(t => t.IsSelected);
                OriginProductSouce.RemoveAll(t => t.IsSelected);
                CaleOrderAndCount();
                RefshSelectState();
            }
        }

        /// <summary>
        /// Builds a ShowMessageDialog from the given texts with the third text line made visible;
        /// cancelText replaces the dialog's own cancel label only when non-empty. Returns the
        /// dialog result, which callers treat as confirmed only when true.
        /// </summary>
        private bool? ShowTip(string customTitle, string tipText1, string tipText2, string tipText3, string confirmText, string cancelText = "")
        {
            var dialog = new ShowMessageDialog();
            dialog.CustomTitle = customTitle;
            dialog.TipText1 = tipText1;
            dialog.TipText2 = tipText2;
            dialog.TipText3 = tipText3;
            dialog.TipTxt3TextVisVisibility = Visibility.Visible;
            dialog.ConfirmText = confirmText;
            if (!string.IsNullOrEmpty(cancelText))
            {
                dialog.CancelText = cancelText;
            }
            return dialog.ShowDialog();
        }
        #endregion

        #region 关闭
        /// <summary>
        /// Closing with rows left and none marked as failed opens RegistrationView so
        /// OnRegistrationCallback can park or discard them. An empty list, or one with any failed
        /// row, is cleared and the view closes at once.
        /// </summary>
        private void CancelMethod()
        {
            if (OriginProductSouce.Count > 0)
            {
                if (OriginProductSouce.All(t =>t.IsError!= Visibility.Visible))
                {
                    _dialogService.ShowDialog("RegistrationView", null, OnRegistrationCallback);
                    return;
                }
            }
            ProductSource.Clear();
            OriginProductSouce.Clear();
            // Resets the order button to retrieve mode for the next time the view is used.
            OrderName = 1;
            _navRegionManager.CloseNavMaskHostRegion("MainSecondRegion", "BatchAddProductView", true);
        }
        #endregion

        #region 搜索
        /// <summary>
        /// Rebuilds the displayed list from the full batch. Empty search text shows every row;
        /// otherwise a row matches on name, barcode, or PyCode against the upper-cased text, and
        /// rows with no name are never shown while text is present.
        /// </summary>
        private void SearchMethod()
        {
            ProductSource.Clear();
            foreach (var item in OriginProductSouce)
            {
                if (string.IsNullOrEmpty(SearchBarText))
                {
                    ProductSource.Add(item);
                }
                else
                {
                    if (string.IsNullOrEmpty(item.Name))
                    {
                        continue;
                    }
                    if (item.Name.Contains(SearchBarText))
                    {
                        ProductSource.Add(item);
                    }
                    else if (item.BarCode.Contains(SearchBarText))
                    {
                        ProductSource.Add(item);
                    }
                    else if (item.PyCode.Contains(SearchBarText.ToUpper()))
                    {
                        ProductSource.Add(item);
                    }
                }
              
            }
        }
        #endregion

        #region 全选
        /// <summary>
        /// Copies the select-all value, already updated by the checkbox binding, onto every
        /// displayed row; hidden rows keep their state. An empty list is left alone.
        /// </summary>
        private void AllCheckedMethod()
        {
            if (!ProductSource.Any()) return;

            foreach (var item in ProductSource)
            {
                item.IsSelected = IsAllSelected;
            }

            CaleOrderAndCount();
        }
        #endregion

        #region 清除搜索
        /// <summary>
        /// Clearing through the property lets its setter reset the empty state; the list itself is
        /// not refiltered here.
        /// </summary>
        private void ClearTextMethod()
        {
            SearchBarText = null;
        }
        #endregion
        #region 挂单
        /// <summary>
        /// A new command is created on every read, which is why setters raise changes on
        /// OrderCommand to make the button rebind.
        /// </summary>
        public DelegateCommand OrderCommand => new DelegateCommand(OrderMethod);
        private int orderName = 1;
        /// <summary>
        /// Mode of the order button: 0 parks the current batch, any other value retrieves a parked
        /// one. CaleOrderAndCount sets 0 when the batch has rows and 1 when it is empty.
        /// </summary>
        public int OrderName
        {
            get => orderName;
            set
            {
                if (orderName == value)
                {
                    return;
                }
                orderName = value;
                OnPropertyChanged(() => OrderCommand);
                OnPropertyChanged(() => OrderName);
            }
        }

        private string orderNumb;
        /// <summary>
        /// Text of the badge showing how many batches are parked; IsShowNumb controls whether the
        /// badge appears.
        /// </summary>
        public string OrderNumb
        {
            get => orderNumb;
            set
            {
                if (string.Equals(orderNumb, value, StringComparison.Ordinal))
                    return;
                orderNumb = value;
                OnPropertyChanged(() => OrderNumb);
            }
        }

        private bool isShowNumb;
        public bool IsShowNumb
        {
            get => isShowNumb;
            set
            {
                if (isShowNumb == value)
                {
                    return;
                }
                isShowNumb = value;
                OnPropertyChanged(() => IsShowNumb);
            }
        }

        /// <summary>
        /// Parked batches deserialized by InitOrder, each given the Id of its stored record.
        /// </summary>
        private List<BatchOrderBase<List<BetchAddProductModel>>> _allOrder = new List<BatchOrderBase<List<BetchAddProductModel>>>();
        public List<BatchOrderBase<List<BetchAddProductModel>>> AllOrder
        {
            get => _allOrder;
            set
            {
                if (Equals(_allOrder, value))
                    return;
                _allOrder = value;
                OnPropertyChanged(() => OrderCommand);
                OnPropertyChanged(() => AllOrder);
            }
        }
        /// <summary>
        /// Reloads parked batches of type BatchNew from the order service, deserializing each
        /// stored JSON value and copying the record's Id onto it; with none stored the badge is
        /// hidden.
        /// </summary>
        private void InitOrder()
        {
            AllOrder.Clear();
            var shopOrders = _productOrderService.GetAllOrder(OrderEnum.BatchNew);
            if (shopOrders != null && shopOrders.Count > 0)
            {
                OrderNumb = shopOrders.Count().ToString();
                IsShowNumb = true;
                foreach (var order in shopOrders)
                {
                    var o = JsonConvert.DeserializeObject<BatchOrderBase<List<BetchAddProductModel>>>(order.Value);
                    o.Id = order.Id;
                    AllOrder.Add(o);
                }
            }
            else
            {
                IsShowNumb = false;
            }
        }
        /// <summary>
        /// In park mode the full batch is serialized with the merchant name and current time,
        /// stored, and cleared, and the button returns to retrieve mode. In retrieve mode, no
        /// parked batches gives a toast, exactly one is restored directly, and several open
        /// ProductGetOrderView with a summary of each.
        /// </summary>
        private void OrderMethod()
        {
            if (OrderName == 0)
            {
                var order = new BatchOrderBase<List<BetchAddProductModel>>();
                order.CreateUserName = Global.UserInfo.merchantName;
                order.CreateDateTime = DateTime.Now;
                order.Data = OriginProductSouce.ToList();
                _productOrderService.Registration(OrderEnum.BatchNew, JsonConvert.SerializeObject(order));
                ProductSource.Clear();
                OriginProductSouce.Clear();
                CaleOrderAndCount();
                InitOrder();
                OrderName = 1;
            }
            else
            {
                if (AllOrder.Count < 1)
                {
                    Toast.Show("暂无可取单",MessageBoxImage.None);
                    return;
                }
                if (AllOrder.Count == 1)
                {
                    OnGetOrder(AllOrder[0].Id);
                }
                else
                {
                    var data = new List<ShowPosOrderItem>();
                    foreach (var order in AllOrder)
                    {
                        var item = new ShowPosOrderItem();
                        item.Id = order.Id;
                        item.Date = order.CreateDateTime.ToString();
                        item.Person = order.CreateUserName;
                        item.TotalCount = order.Numb;
                        item.TotalPrice = order.TotalPrice;
                        item.OrderItems = new List<OrderItem>();

                        if (order.Data != null)
                        {
                            // The count equals the number of rows, so at most four summary lines
                            // are built: the first three rows by name and price, then "..." as the
                            // fourth. Example: a six-row batch shows three rows plus "..." with
                            // TotalCount 6, and a two-row batch shows two rows.
                            var min = Math.Min(order.Data.Select(t => t.IsSelected).Count(), 4);
                            for (var i = 0; i < min; i++)
                            {
                                var o = order.Data[i];
                                if (i < 3)
                                {
                                    var name = o.Name;
                                    // Missing names and prices get placeholders so the summary
                                    // never shows empty cells.
                                    if (string.IsNullOrEmpty(o.Name))
                                    {
                                        name = "暂无商品名称";
                                    }
                                    item.OrderItems.Add(new OrderItem()
                                    {
                                        Name =name,
                                        Price = string.IsNullOrEmpty(o.Price) ? "--" : o.Price,
                                        PriceVisibility = Visibility.Visible,
                                        EllipsisVisibility = Visibility.Collapsed
                                    });
                                }
                                else
                                {
                                    item.OrderItems.Add(new OrderItem()
                                    {
                                        Name = "...",
                                        EllipsisVisibility = Visibility.Visible
                                    });
                                }
                            }

                            // Batches with no Data get no summary entry and so do not appear in
                            // the list.
                            item.TotalCount = order.Data.Count;
                            data.Add(item);
                        }
                    }

                    var parameter = new NavigationParameters();
                    parameter.Add("Orders", data);
                    _navRegionManager.NavProductRegion("MaskHost", "取单", "ProductGetOrderView", "", "", parameter);
                }
            }
        }

        /// <summary>
        /// Called by ProductGetOrderView to delete one parked batch; the id goes to PickUpOrder and
        /// the list and badge are reloaded.
        /// </summary>
        private void OnDelectOrder(long obj)
        {
            _productOrderService.PickUpOrder(obj);
            InitOrder();
        }
        /// <summary>
        /// Clears every BatchNew parked batch and reloads, which hides the badge.
        /// </summary>
        private void OnDelectAllOrder()
        {
            _productOrderService.ClearUpOrder(OrderEnum.BatchNew);
            InitOrder();
        }
        /// <summary>
        /// 取单
        /// </summary>
        private void OnGetOrder(long obj)
        {
            OrderName = 0;
            var order = AllOrder.FirstOrDefault(t => t.Id == obj);
            LoadingWindowHelper.ShowLoading();
            try
            {
                // The rows are added at ContextIdle priority so the overlay can render first;
                // select-all, Count and the overlay are handled in Completed, after the rows are
                // in.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
                {
                    foreach (var item in order.Data)
                    {
                        ProductSource.Add(item);
                        OriginProductSouce.Add(item);
                    }

                }
                )).Completed += (sender, e) =>
                {
                    RefshSelectState();
                    CaleOrderAndCount();
                    LoadingWindowHelper.CloseLoading();
                };
                // These run before the queued rows are added; InitOrder rebuilds AllOrder, but the
                // lambda keeps its own reference to the order, so its rows are still added.
                _productOrderService.PickUpOrder(obj);
                InitOrder();
            }
            catch (Exception e)
            {
                LoadingWindowHelper.CloseLoading();
                _logger.Error("批量新增商品异常" + e);
                return;
            }
        }
        /// <summary>
        /// Result of the park prompt from CancelMethod: OK parks the batch through OrderMethod and
        /// closes the view, Cancel discards the rows and closes it, and any other result leaves the
        /// view open.
        /// </summary>
        private void OnRegistrationCallback(IDialogResult result)
        {
            if (result.Result == ButtonResult.OK)//有异常数据挂单
            {
                OrderMethod();
                _navRegionManager.CloseNavMaskHostRegion("MainSecondRegion", "BatchAddProductView", true);
            }
            else if (result.Result == ButtonResult.Cancel)//有异常数据不挂单
            {
                ProductSource.Clear();
                OriginProductSouce.Clear();
                OrderName = 1;
                _navRegionManager.CloseNavMaskHostRegion("MainSecondRegion", "BatchAddProductView", true);
            }
        }
        #endregion
        /// <summary>
        /// 计算订单总金额总数量和按钮状态
        /// </summary>
        private void CaleOrderAndCount()
        {
            Count = OriginProductSouce.Count;
            if (Count > 0)
            {
               OrderName = 0;
               
            }
            else
            {
                OrderName = 1;
            }
          
        }
        #region 基类
        /// <summary>
        /// Subscribes to scans and assigns the static callbacks of the picker view models to this
        /// instance, so the last navigated instance receives their results. Parked batches and the
        /// default category are loaded here, which QueryProduct needs before any scan succeeds.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            _eventAggregator.GetEvent<ScanBarCodeEvent>().Subscribe(OnScanBarCode);
            ProductGetOrderViewModel.ResultCallback = OnGetOrder;
            ProductGetOrderViewModel.DelectCallback = OnDelectOrder;
            ProductGetOrderViewModel.DelectAll = OnDelectAllOrder;
            UnitSelectViewModel.ResultCallback = OnUnitSelected;
            SelectedTypeViewModel.ResultCallback = OnTypeSelected;
            InitOrder();
            ImgAction = OnImageSelected;
            DefultCategory = _productCategoryService.GetDefultCategoryItem(0);
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true makes navigation reuse this instance, so rows and search state remain
            // across visits.
            return true;
        }

        /// <summary>
        /// Unsubscribes from scans so they stop adding rows while the view is away, then publishes
        /// GoodGetFocusEvent.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            _eventAggregator.GetEvent<ScanBarCodeEvent>().Unsubscribe(OnScanBarCode);
            _eventAggregator.GetEvent<GoodGetFocusEvent>().Publish();
        }
        #endregion
        #region 搜索框
        /// <summary>
        /// Does nothing if search is already open; otherwise sets the flag and shows the no-match
        /// empty state when text is present, or none when it is empty.
        /// </summary>
        public void OpenSearch()
        {
            if (IsOpenSelected)
                return;
            IsOpenSelected = true;
            if (!string.IsNullOrEmpty(SearchBarText))
            {
                NullProductImage = $"pack://application:,,,/MiveDor.Cashier.UI;component/Images/Product/noproduct.png";
                NullProductText = "暂无相关商品";
            }
            else
            {
                NullProductImage =null;
                NullProductText = null;
            }
           
        }

        /// <summary>
        /// The text is cleared while IsOpenSelected is still true, so the setter briefly blanks the
        /// empty state before the default picture and prompt are restored below; the full batch is
        /// then shown again unfiltered.
        /// </summary>
        public void CloseSearch()
        {
            SearchBarText = null;
            IsOpenSelected = false;
            ProductSource.Clear();
            ProductSource.AddRange(OriginProductSouce);
            NullProductImage = "pack://application:,,,/Product.Controls;component/Images/Default/ScanProduct@2x.png";
            NullProductText = "请扫商品条码快速录入商品";

        }
        #endregion
    }
}
