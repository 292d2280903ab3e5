/*
 * Drives a quick product-creation dialog: the user enters a barcode, name, unit, category and
 * prices, and the view model saves a common product to the server and then to the local store. A
 * 13-character barcode, or the Enter command, starts a cloud catalogue lookup that prefills name,
 * price, unit and category. Unit and category are chosen in separate picker views that report back
 * through static callbacks assigned in OnNavigatedTo. Each navigation clears the form, reloads the
 * default category and units, then applies the barcode and caller callback from the navigation
 * parameters. A server-confirmed save publishes refresh and barcode events and closes the mask
 * region.
 */
using NLog;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using Product.Core.Events;
using Product.Core.Interfaces;
using Product.Infrastructure.Enums;
using Product.Infrastructure.Extensions;
using Product.Main.CommonHelper;
using Product.Main.Behavior;
using Product.Model;
using Product.Model.Product;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Event;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Dtos.Product;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Product.Controls.Controls;

namespace Product.Main.ViewModel
{
    /// <summary>
    /// IsNavigationTarget returns true, which lets the region reuse an existing instance, so
    /// OnNavigatedTo resets all form state instead of relying on a fresh object.
    /// </summary>
    public class FastAddProductViewModel : ProductBaseViewModel, INavigationAware
    {
        #region 变量

        private IRegionManager _regionManager;

        private readonly INavRegionManager _navRegionManager;
        private readonly IProductAdd _productAddService;
        private readonly IProductCategoryService _productCategoryService;
        private readonly IEventAggregator _eventAggregator;
        private readonly AddTypeHelper _addTypeHelper;
        private IProductService _productService;
        /// <summary>
        /// Rebuilt by InitData on each navigation and also assigned to Units, so both fields refer
        /// to the same list object.
        /// </summary>
        private List<ProductUnitModel> allUnits;
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// True only while OnNavigatedTo runs; it keeps the IsFastAdd setter from forwarding the
        /// programmatic reset to ProductSetting.UpdateIsFastRecord.
        /// </summary>
        private bool isInit;

        #endregion

        #region 命令

        private DelegateCommand _closeCommand;

        public DelegateCommand CloseCommand
        {
            get => _closeCommand;
            set
            {
                if (Equals(_closeCommand, value))
                {
                    return;
                }

                _closeCommand = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand _moreCommand;

        public DelegateCommand MoreCommand
        {
            get => _moreCommand;
            set
            {
                if (Equals(_moreCommand, value))
                {
                    return;
                }

                _moreCommand = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand _returnCommand;

        public DelegateCommand ReturnCommand
        {
            get => _returnCommand;
            set
            {
                if (Equals(_returnCommand, value))
                {
                    return;
                }

                _returnCommand = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand _confireCommand;

        public DelegateCommand ConfireCommand
        {
            get => _confireCommand;
            set
            {
                if (Equals(_confireCommand, value))
                {
                    return;
                }

                _confireCommand = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand _categoryClickCmd;
        public DelegateCommand CategoryClickCmd
        {
            get => _categoryClickCmd;
            set
            {
                if (Equals(_categoryClickCmd, value))
                {
                    return;
                }
                _categoryClickCmd = value;
                OnPropertyChanged();
            }
        }


        private DelegateCommand _unitClickCmd;
        public DelegateCommand UnitClickCmd
        {
            get => _unitClickCmd;
            set
            {
                if (Equals(_unitClickCmd, value))
                {
                    return;
                }
                _unitClickCmd = value;
                OnPropertyChanged();
            }
        }

        private ICommand _enterClickCommand;
        public ICommand EnterClickCommand
        {
            get => _enterClickCommand;
            set
            {
                if (Equals(_enterClickCommand, value))
                {
                    return;
                }

                _enterClickCommand = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region 属性

        /// <summary>
        /// Changes made outside navigation setup are forwarded to ProductSetting.UpdateIsFastRecord
        /// when that delegate is set.
        /// </summary>
        public bool IsFastAdd
        {
            get { return _isFastAdd; }
            set
            {
                if (_isFastAdd == value)
                {
                    return;
                }

                SetProperty(ref _isFastAdd, value);
                if (!isInit)
                    ProductSetting.UpdateIsFastRecord?.Invoke(value);
            }
        }

        private CoolType _category;
        public CoolType Category
        {
            get => _category;
            set
            {
                if (Equals(_category, value))
                {
                    return;
                }

                _category = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Collapsed when the cloud lookup reports no success or no data; set back to Visible after
        /// a hit and by every ClearData.
        /// </summary>
        private Visibility _matchVisibility;
        public Visibility MatchVisibility
        {
            get => _matchVisibility;
            set
            {
                if (_matchVisibility == value) return;

                _matchVisibility = value;
                OnPropertyChanged();
            }
        }

        private string _productCode;
        public string ProductCode
        {
            get => _productCode;
            set
            {
                if (string.Equals(_productCode, value))
                {
                    return;
                }

                if (SetProperty(ref _productCode, value))
                {
                    // Any change to a 13-character value starts the cloud lookup at once, without
                    // the Enter command; shorter codes wait for Enter.
                    if (value.Length == 13)
                    {
                        EnterClickMethod();
                    }
                }
            }
        }

        /// <summary>
        /// Focus flags are set to true to ask the view to move focus; the setter notifies only on a
        /// change, so a flag already true raises nothing until ClearData resets it to false.
        /// </summary>
        private bool _shouldFocusProductCode;
        public bool ShouldFocusProductCode
        {
            get { return _shouldFocusProductCode; }
            set
            {
                if (_shouldFocusProductCode == value)
                {
                    return;
                }
                SetProperty(ref _shouldFocusProductCode, value, nameof(ShouldFocusProductCode));
            }
        }

        private bool _shouldFocusName;
        public bool ShouldFocusName
        {
            get { return _shouldFocusName; }
            set
            {
                if (_shouldFocusName == value)
                {
                    return;
                }
                SetProperty(ref _shouldFocusName, value, nameof(ShouldFocusName));
            }
        }

        private bool _shouldFocusPrice;
        public bool ShouldFocusPrice
        {
            get { return _shouldFocusPrice; }
            set
            {
                if (_shouldFocusPrice == value)
                {
                    return;
                }
                SetProperty(ref _shouldFocusPrice, value, nameof(ShouldFocusPrice));
            }
        }

        private bool _shouldFocusVipPrice;
        public bool ShouldFocusVipPrice
        {
            get { return _shouldFocusVipPrice; }
            set
            {
                if (_shouldFocusVipPrice == value)
                {
                    return;
                }
                SetProperty(ref _shouldFocusVipPrice, value, nameof(ShouldFocusVipPrice));
            }
        }

        private ProductUnitModel _unit;
        public ProductUnitModel Unit
        {
            get => _unit;
            set
            {
                if (Equals(_unit, value))
                {
                    return;
                }

                _unit = value;
                OnPropertyChanged();
            }
        }

        private string _price;
        public string Price
        {
            get => _price;
            set
            {
                if (string.Equals(_price, value))
                {
                    return;
                }
                SetProperty(ref _price, value);
                // Every price edit also sets the price focus flag, so ClearData must reset the
                // focus flags after clearing Price and VipPrice, or the price box would ask for
                // focus on each open.
                ShouldFocusPrice = true;
            }
        }

        private string _vipPrice;
        public string VipPrice
        {
            get => _vipPrice;
            set
            {
                if (string.Equals(_vipPrice, value))
                {
                    return;
                }
                SetProperty(ref _vipPrice, value);
                ShouldFocusVipPrice = true;
            }
        }

        /// <summary>
        /// Filled from the "Action" navigation parameter; ConfireMethod hands it the locally found
        /// product and then clears it.
        /// </summary>
        private Action<SelectProductModelDto> CallBackAction
        {
            get => _callBackAction;
            set
            {
                if (Equals(_callBackAction, value))
                {
                    return;
                }

                _callBackAction = value;
                OnPropertyChanged();
            }
        }

        private List<ProductUnitModel> _units;
        public List<ProductUnitModel> Units
        {
            get => _units;
            set
            {
                if (Equals(_units, value))
                {
                    return;
                }

                _units = value;
                OnPropertyChanged();
            }
        }

        private string _name;
        public string Name
        {
            get => _name;
            set
            {
                if (string.Equals(_name, value))
                {
                    return;
                }

                if (SetProperty(ref _name, value))
                {
                    // The display width is recounted on every change, keeping NameLenght in step
                    // with typing and with names prefilled by the cloud lookup.
                    ValidationNameCount(value);
                }
            }
        }

        private bool _isFastAdd;
        private Action<SelectProductModelDto> _callBackAction;

        private string _nameLenght;
        public string NameLenght
        {
            get => _nameLenght;
            set
            {
                if (string.Equals(_nameLenght, value))
                {
                    return;
                }
                SetProperty(ref _nameLenght, value);
            }
        }

        public IRegionManager TRegionManager
        {
            get { return _regionManager; }
        }

        #endregion

        /// <summary>
        /// Commands are created once here; NumberKeyBoardBehavior.Init receives the navigation
        /// region manager before the view is first shown.
        /// </summary>
        public FastAddProductViewModel(INavRegionManager navRegionManager, IProductAdd productAddService, IEventAggregator eventAggregator, IProductCategoryService productCategoryService, IProductService productService, IRegionManager regionManager, AddTypeHelper addTypeHelper)
        {
            _regionManager = regionManager;
            _navRegionManager = navRegionManager;
            _productAddService = productAddService;
            _eventAggregator = eventAggregator;
            _productCategoryService = productCategoryService;
            _productService = productService;
            _addTypeHelper = addTypeHelper;
            InitCommand();

            NumberKeyBoardBehavior.Init(_navRegionManager);
        }

        /// <summary>
        /// Result handler for the category picker, registered as
        /// SelectedTypeViewModel.ResultCallback; anything other than a CoolType is ignored, and
        /// focus then returns to the barcode box.
        /// </summary>
        private void OnTypeSelected(object obj)
        {
            if (obj is CoolType item)
            {
                Category = item;
                ShouldFocusProductCode = true;
            }
        }

        /// <summary>
        /// Result handler for the unit picker, registered as UnitSelectViewModel.ResultCallback;
        /// non-unit results are ignored.
        /// </summary>
        private void OnUnitSelected(object obj)
        {
            if (obj is ProductUnitModel unit)
            {
                Unit = unit;
                ShouldFocusProductCode = true;
            }
        }

        /// <summary>
        /// Resolves a category name from the cloud catalogue in three steps: an existing local
        /// category with that name, else a new one created through AddTypeHelper, else the default
        /// category fetched with argument 0. The existing-name branch returns before the focus flag
        /// is set, so only the other two paths move focus to the barcode.
        /// </summary>
        private async Task AddNewCategoryMethod(string newCategoryName)
        {

            var isExist = _productCategoryService.GetNameCategoryItem(newCategoryName);
            if (isExist != null)
            {
                Category = new CoolType { Id = isExist.Id, Name = isExist.PcName };
                return;
            }

            CoolType res = await _addTypeHelper.AddTypeAndReturnCoolType(newCategoryName);
            if (res != null)
            {
                Category = res;
            }
            else
            {
                var item = _productCategoryService.GetDefultCategoryItem(0);
                if (item != null)
                {
                    Category = new CoolType() { Id = item.Id, Name = item.PcName };
                }
            }
            ShouldFocusProductCode = true;
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Publishes GoodGetFocusEvent, with no payload, whenever this view is navigated away from.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            var handle = _eventAggregator.GetEvent<GoodGetFocusEvent>();
            handle.Publish();
        }

        /// <summary>
        /// The picker callbacks are static, so the last assignment wins; they are reassigned here
        /// on each navigation. The form is cleared before defaults load, and the barcode is applied
        /// after both so a 13-character value starts its lookup against a fresh form.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            isInit = true;
            var param = navigationContext.Parameters;
            UnitSelectViewModel.ResultCallback = OnUnitSelected;
            SelectedTypeViewModel.ResultCallback = OnTypeSelected;
            IsFastAdd = true;

            ClearData();
            InitData();

            var barcode = param.GetValue<string>(Consts.ProductBarCode);

            if (barcode != null)
            {
                // ClearData emptied the backing field directly, so a non-empty barcode always
                // counts as a change here, notifies the view and, at 13 characters, starts the
                // lookup.
                ProductCode = barcode;
                ShouldFocusName = true;
            }
            else
            {
                ShouldFocusProductCode = true;
            }

            var action = param.GetValue<Action<SelectProductModelDto>>("Action");
            if (action != null)
            {
                CallBackAction = action;
            }
            // From here on, IsFastAdd changes come from the user and are forwarded again.
            isInit = false;

        }

        private void InitCommand()
        {
            CloseCommand = new DelegateCommand(CloseMethod);
            MoreCommand = new DelegateCommand(MoreMethod);
            ReturnCommand = new DelegateCommand(ReturnMethod);
            ConfireCommand = new DelegateCommand(ConfireMethod);
            UnitClickCmd = new DelegateCommand(UnitMethod);
            CategoryClickCmd = new DelegateCommand(CategoryMethod);
            EnterClickCommand = new DelegateCommand(EnterClickMethod);
        }

        /// <summary>
        /// _productCode is cleared through its field so no change notification or lookup fires.
        /// Name = "" recomputes NameLenght, which is then blanked and later set to "0/60" by
        /// InitData.
        /// </summary>
        private void ClearData()
        {
            Unit = null;
            Category = null;
            Price = "";
            VipPrice = "";
            Name = "";
            _productCode = "";
            NameLenght = "";
            MatchVisibility = Visibility.Visible;
            ShouldFocusProductCode = false;
            ShouldFocusName = false;
            ShouldFocusPrice = false;
            ShouldFocusVipPrice = false;
        }

        /// <summary>
        /// Loads defaults: the category from GetDefultCategoryItem(0), and every unit from
        /// GetProductUnits(-1) copied into ProductUnitModel. A unit named "个" becomes the default,
        /// the last one if several share that name; with none, Unit stays null and VerifyParams
        /// asks for one.
        /// </summary>
        private void InitData()
        {
            var category = _productCategoryService.GetDefultCategoryItem(0);
            if (category != null)
            {
                Category = new CoolType()
                {
                    Id = category.Id,
                    Name = category.PcName
                };
            }
            NameLenght = "0/60";

            var units = _productAddService.GetProductUnits(-1);
            allUnits = new List<ProductUnitModel>();
            foreach (PosProductUnit item in units)
            {
                ProductUnitModel unit = new ProductUnitModel();
                unit.Id = item.Id;
                unit.UnitName = item.PuName;
                unit.UnitType = item.Type;
                allUnits.Add(unit);
                if (item.PuName == "个")
                {
                    Unit = unit;
                }
            }
            Units = allUnits;
        }


        #region 方法
        /// <summary>
        /// 快速建档云商品库查询商品
        /// </summary>
        private async void EnterClickMethod()
        {
            if (string.IsNullOrEmpty(ProductCode))
            {
                return;
            }
            try
            {
                // The loading window is closed in finally on every path, including the early
                // return on no match and any exception, which is only logged.
                LoadingWindowHelper.ShowLoading("");
                CloudGoodsLibraryResponseDto res = await _productService.QueryCloudGoodsInfo(ProductCode);
                if (!res.Success || res.ObjData == null)
                {
                    MatchVisibility = Visibility.Collapsed;
                    return;
                }
                MatchVisibility = Visibility.Visible;

                Name = res.ObjData.Name;
                // Price 0 leaves the box empty; null gives "0.00", because the lifted comparison
                // of null with 0 is false; other values use N2, e.g. 12.5 becomes "12.50", with
                // culture-specific separators.
                Price = res.ObjData.Price == 0 ? "" : (res.ObjData.Price ?? 0m).ToString("N2") ?? "0.00";
                // Unit is matched by exact name against the loaded list; with no match the current
                // unit is kept.
                var unitItem = Units.Where(x => x.UnitName == res.ObjData.Unit).FirstOrDefault();
                if (unitItem != null)
                {
                    Unit = unitItem;
                }

                // The category step is awaited inside the try, so its errors are logged and the
                // loading window stays up until it finishes.
                if (!string.IsNullOrEmpty(res.ObjData.Category)) await AddNewCategoryMethod(res.ObjData.Category);

            }
            catch (Exception ex)
            {
                _logger.Error("云商品库查询商品", ex);
            }
            finally
            {
                LoadingWindowHelper.CloseLoading();
            }
        }

        /// <summary>
        /// Closes this view's MaskHost region with flag true; ReturnMethod, MoreMethod and a
        /// server-confirmed save all end here.
        /// </summary>
        private void CloseMethod()
        {
            _navRegionManager.CloseNavMaskHostRegion(RegionNames.MaskHost, ViewNames.FastAddProductView, true);
        }
        /// <summary>
        /// Needs a barcode; closes this dialog first, then opens the full add-product view passing
        /// only ProductCode, so other entered fields are not carried over.
        /// </summary>
        private void MoreMethod()
        {
            if (string.IsNullOrEmpty(ProductCode))
            {
                return;
            }
            CloseMethod();
            NavigationParameters p = new NavigationParameters();
            p.Add("ProductCode", ProductCode);
            _navRegionManager.NavProductRegion(RegionNames.MainSecondRegion, "新增商品", ViewNames.AddProductView, "", "", p);
        }
        private void ReturnMethod()
        {
            CloseMethod();
        }

        /// <summary>
        /// Checks in a fixed order and stops at the first failure with a toast: name, unit,
        /// category, barcode, sale price. VipPrice is optional. Only the name, barcode and price
        /// failures also set a focus flag.
        /// </summary>
        private bool VerifyParams()
        {
            if (string.IsNullOrEmpty(Name))
            {
                Toast.Show("商品名称不能为空", MessageBoxImage.None);
                ShouldFocusName = true;
                return false;
            }
            if (Unit == null)
            {
                Toast.Show("请选择单位", MessageBoxImage.None);
                return false;
            }
            if (Category == null)
            {
                Toast.Show("请选择类别", MessageBoxImage.None);
                return false;
            }
            if (string.IsNullOrEmpty(ProductCode))
            {
                Toast.Show("请输入条码", MessageBoxImage.None);
                ShouldFocusProductCode = true;
                return false;
            }
            if (string.IsNullOrEmpty(Price))
            {
                Toast.Show("请输入销售价", MessageBoxImage.None);
                ShouldFocusPrice = true;
                return false;
            }
            return true;
        }

        /// <summary>
        /// 保存
        /// </summary>
        private async void ConfireMethod()
        {
            if (!VerifyParams()) return;

            // Only name, unit, barcode, prices and category come from the form; the remaining
            // fields are fixed constants for a common product.
            ProductAddAndEditModel product = new ProductAddAndEditModel();

            product.pName = Name;
            product.unitId = Unit.Id;
            product.unitName = Unit.UnitName;
            // The product is saved with exactly one barcode, the one in the barcode box.
            product.barCodeList = new List<string> { ProductCode };
            product.salePrice = Price.ToDecimal();
            product.vipPrice = VipPrice.ToDecimal();
            product.categoryId = Category.Id.ToLong();
            product.timePriceFlag = 0;

            product.productTypeEnum = "COMMON";
            product.pStatus = 1;

            product.weightWay = "COMMON";

            product.overSellFlag = 1;

            try
            {
                LoadingWindowHelper.ShowLoading("");
                var result = await _productAddService.AddOrEditProduct(product,MivedorProductType.Common);
                // CloseLoading runs right after the await so toasts show without the loading
                // window; the catch repeats it for the case where the await throws.
                LoadingWindowHelper.CloseLoading();
                if (result == null)
                {
                    Toast.Show("保存失败", MessageBoxImage.None);
                    return;
                }
                if (result.Success)
                {
                    // Server success alone closes the dialog; the SaveDb row count only picks the
                    // toast, and the refresh event and FastAddProductEvent carrying the barcode
                    // are published only when rows were written.
                    var row = _productAddService.SaveDb(product, result.ResponseData,MivedorProductType.Common);
                    if (row > 0)
                    {
                        var handle = _eventAggregator.GetEvent<RefreshProductListEvent>();
                        handle.Publish(true);

                        Toast.Success("保存成功");

                        var fastAddEvent = _eventAggregator.GetEvent<FastAddProductEvent>();
                        fastAddEvent.Publish(ProductCode);
                    }
                    else
                    {
                        Toast.Show("上传服务器成功,存本地失败,请手动同步数据", MessageBoxImage.None);
                    }
                    CloseMethod();
                }
                else
                {
                    // Shows the server message when it has non-whitespace text, otherwise a
                    // generic save-failed toast; the dialog stays open for another try.
                    Toast.Show(string.IsNullOrWhiteSpace(result.Message) ? "保存失败" : result.Message, MessageBoxImage.None);
                }
            }
            catch (Exception ex)
            {
                LoadingWindowHelper.CloseLoading();
                _logger.Error("快速建档失败", ex);
            }

            // This runs whether saving succeeded, failed or threw, and looks the product up by its
            // barcode in the local store; a failed save normally finds nothing and keeps the
            // callback for the next try.
            if (CallBackAction != null)
            {
                // QueryProductByName is given the barcode, and its results are narrowed to an
                // exact BarCode match; the first match goes to the callback.
                var obj = _productService.QueryProductByName(ProductCode).FirstOrDefault(t => t.BarCode == ProductCode);
                if (obj != null)
                {
                    CallBackAction(obj);
                    CallBackAction = null;//回调后清空 不然迷之触发
                }
            }
        }

        /// <summary>
        /// 单位选择
        /// </summary>
        private void UnitMethod()
        {
            // Marks only the current unit as selected in the Units list before opening the picker;
            // the list object itself is passed, so the picker sees these flags. The choice comes
            // back through OnUnitSelected.
            NavigationParameters parameter = new NavigationParameters();
            if (Units.IsNotNullAndEmpty())
            {
                Units.ForEach(x => x.IsSelected = false);
            }
            if (Unit != null && Units.IsNotNullAndEmpty())
            {
                var unit = Units.Where(x => x.Id == Unit.Id).FirstOrDefault();
                if (unit != null)
                {
                    unit.IsSelected = true;
                }
            }
            parameter.Add("Units", Units);
            parameter.Add("CloseRegion", RegionNames.PayResultRegion);
            _navRegionManager.NavProductRegion(RegionNames.PayResultRegion, "单位选择", ViewNames.UnitSelectView, "", "", parameter);
        }
        /// <summary>
        /// 类别选择
        /// </summary>
        private void CategoryMethod()
        {
            // Opens the category picker in PayResultRegion; its CloseAction closes this dialog's
            // MaskHost region with flag false, unlike CloseMethod, which passes true. The choice
            // comes back through OnTypeSelected.
            NavigationParameters parameter = new NavigationParameters();
            parameter.Add("CloseRegion", RegionNames.PayResultRegion);
            parameter.Add("CloseAction", new Action(() =>
            {
                _navRegionManager.CloseNavMaskHostRegion(RegionNames.MaskHost, MiveDor.Cashier.Common.Share.ViewNames.FastAddProductView, false);
            }));
            _navRegionManager.NavProductRegion(RegionNames.PayResultRegion, "分类选择", ViewNames.SelectedTypeView, "", "", parameter);
        }

        /// <summary>
        /// Counts display width: each character in the range U+4E00 to U+9FA5 counts as 2, every
        /// other character as 1. For "ab中", Length 3 and one match give 3 - 1 + 2 = 4, shown as
        /// "4/60". Above 60, NameLenght keeps its previous text, so the counter stops at the last
        /// value within the limit.
        /// </summary>
        private int ValidationNameCount(string text)
        {
            MatchCollection mc;
            string strtest = text;
            Regex r1 = new Regex("[\u4e00-\u9fa5]");
            mc = r1.Matches(strtest);
            int count = strtest.Length - mc.Count + (mc.Count * 2);
            if (count <= 60)
            {
                NameLenght = count.ToString() + "/60";
            }
            return count;
        }
        #endregion
    }
}
