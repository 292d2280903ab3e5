/*
 * Backs a label printing screen: navigating in with a "labelInfo" list copies each product into a
 * price/sign collection, and weighed products also into a pre-pack collection, while Count and
 * PrintCount follow whichever label type is selected. Printing builds LabelPrintDto entries from
 * the chosen collection plus per-product details from IProductDetailInfoService. It then publishes
 * them with a label type number through PritingProductsEvent, closes the view in "MaskHost" and
 * publishes RefreshProductListEvent. Other commands read the scale, remove items or open template,
 * product edit and keyboard views. NumberKeyBoardViewModel places that keyboard from a point or a
 * control and runs a passed callback when navigated away from.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using Product.Controls.Controls;
using Product.Core.Events;
using Product.Core.Interfaces;
using Product.Infrastructure.Extensions;
using Product.Model;
using MiveDor.Cashier.Common.Event;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Dtos.LabelPrint;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Product.Main.ViewModel
{
    /// <summary>
    /// 标签打印
    /// </summary>
    public class LabelPrintingViewModel : ProductBaseViewModel, INavigationAware
    {
        /// <summary>
        /// Drives every navigation here: opening and closing this view in "MaskHost", opening the
        /// edit page and showing the numeric keyboard.
        /// </summary>
        private readonly INavRegionManager _navRegionManager;
        /// <summary>
        /// Carries the print, product list refresh and focus events this view model publishes.
        /// </summary>
        public readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Queried once per item while printing, for the fields ProductInfo does not carry: label
        /// name, expiry days, spec, origin, brand, supplier and steelyard code.
        /// </summary>
        private readonly IProductDetailInfoService _productDetailInfoService;

        #region 属性

        /// <summary>
        /// 价签/标签集合
        /// </summary>
        private ObservableCollection<ProductInfo> _priceOrSignLabelColl;
        /// <summary>
        /// Holds one entry for every product passed in; price labels and sign labels both print
        /// from this collection and differ only in the label type number sent with the print event.
        /// </summary>
        public ObservableCollection<ProductInfo> PriceOrSignLabelColl
        {
            get { return _priceOrSignLabelColl; }
            set
            {
                if (Equals(_priceOrSignLabelColl, value))
                {
                    return;
                }

                _priceOrSignLabelColl = value;
                OnPropertyChanged(() => PriceOrSignLabelColl);
            }
        }

        /// <summary>
        /// 预包装集合
        /// </summary>
        private ObservableCollection<ProductInfo> _prePackLabelColl;
        /// <summary>
        /// Holds the same ProductInfo instances as PriceOrSignLabelColl, limited to weighed items,
        /// so a weight or quantity edit made through either list shows in both.
        /// </summary>
        public ObservableCollection<ProductInfo> PrePackLabelColl
        {
            get { return _prePackLabelColl; }
            set
            {
                if (Equals(_prePackLabelColl, value))
                {
                    return;
                }

                _prePackLabelColl = value;
                OnPropertyChanged(() => PrePackLabelColl);
            }
        }

        /// <summary>
        /// 返回事件
        /// </summary>
        private Action _goBackAction;
        /// <summary>
        /// Handed to the product edit page as "GoBack" so that page can bring this view back; the
        /// constructor sets it to call Goback.
        /// </summary>
        public Action GoBackAction
        {
            get { return _goBackAction; }
            set
            {
                if (Equals(_goBackAction, value))
                {
                    return;
                }

                _goBackAction = value;
                OnPropertyChanged(() => GoBackAction);
            }
        }

        private void Goback()
        {
            // No parameters are passed, so OnNavigatedTo finds no "labelInfo" list and leaves the
            // existing collections as they are.
            _navRegionManager.NavProductRegion("MaskHost", "标签打印", "LabelPrintingView", "",
                "", null);
        }

        /// <summary>
        /// 是否选价签
        /// </summary>
        private bool isCheckPriceLabel = true;
        public bool IsCheckPriceLabel
        {
            get { return isCheckPriceLabel; }
            set
            {
                // On the first navigation this flag is already true, so OnNavigatedTo's assignment
                // returns here before touching PriceOrSignLabelColl, which is still null at that
                // point.
                if (isCheckPriceLabel == value)
                {
                    return;
                }
                if (value)
                {
                    // Sum over a nullable quantity ignores nulls and gives 0 for an empty
                    // collection, so .Value does not fail on an empty list; quantities 1, 1 and 2
                    // give Count 3 and PrintCount 4.
                    Count = PriceOrSignLabelColl.Count;
                    PrintCount = PriceOrSignLabelColl.Sum(t => t.Quantity).Value;
                    PrintTitle = "打印价签";
                }
                // Setting false only clears this flag; the other two flags are not changed here.
                isCheckPriceLabel = value;
                OnPropertyChanged(() => IsCheckPriceLabel);
            }
        }

        /// <summary>
        /// 是否选预包装
        /// </summary>
        private bool isCheckPrePackLabel;
        public bool IsCheckPrePackLabel
        {
            get { return isCheckPrePackLabel; }
            set
            {
                if (isCheckPrePackLabel == value)
                {
                    return;
                }
                if (value)
                {
                    // Switching to pre-pack counts only the weighed items, so with five products
                    // of which two are weighed, Count drops from 5 to 2.
                    Count = PrePackLabelColl.Count;
                    PrintCount = PrePackLabelColl.Sum(t => t.Quantity).Value;
                    PrintTitle = "打印预包装";
                }
                isCheckPrePackLabel = value;
                OnPropertyChanged(() => IsCheckPrePackLabel);
            }
        }

        /// <summary>
        /// 是否选标签
        /// </summary>
        private bool isCheckSignLabel;
        public bool IsCheckSignLabel
        {
            get { return isCheckSignLabel; }
            set
            {
                if (isCheckSignLabel == value)
                {
                    return;
                }
                if (value)
                {
                    // Sign labels count from the same collection as price labels, so switching
                    // between the two leaves Count and PrintCount unchanged and only changes the
                    // title.
                    Count = PriceOrSignLabelColl.Count;
                    PrintCount = PriceOrSignLabelColl.Sum(t => t.Quantity).Value;
                    PrintTitle = "打印标签";
                }
                isCheckSignLabel = value;
                OnPropertyChanged(() => IsCheckSignLabel);
            }
        }

        /// <summary>
        /// 是否显示一键清除
        /// </summary>
        private bool isShowClearBtn = true;
        /// <summary>
        /// InitPriceOrSignLabelColl sets this to true only when more than one item was loaded.
        /// </summary>
        public bool IsShowClearBtn
        {
            get { return isShowClearBtn; }
            set
            {
                if (isShowClearBtn == value)
                {
                    return;
                }
                isShowClearBtn = value;
                OnPropertyChanged(() => IsShowClearBtn);
            }
        }

        /// <summary>
        /// 打印项数量
        /// </summary>
        private int _count;
        /// <summary>
        /// Number of entries in the selected collection, recomputed by CountPrint and by the
        /// IsCheck setters.
        /// </summary>
        public int Count
        {
            get { return _count; }
            set
            {
                if (_count == value)
                {
                    return;
                }

                _count = value;
                OnPropertyChanged(() => Count);
            }
        }

        /// <summary>
        /// 打印数量
        /// </summary>
        private int _printCount;
        /// <summary>
        /// Sum of the Quantity of every entry in the selected collection.
        /// </summary>
        public int PrintCount
        {
            get { return _printCount; }
            set
            {
                if (_printCount == value)
                {
                    return;
                }

                _printCount = value;
                OnPropertyChanged(() => PrintCount);
            }
        }
        /// <summary>
        /// 打印确认按钮标题
        /// </summary>
        private string printTitle = "打印价签";
        /// <summary>
        /// Starts as the price-label title because IsCheckPriceLabel starts true.
        /// </summary>
        public string PrintTitle
        {
            get { return printTitle; }
            set
            {
                if (string.Equals(printTitle, value, StringComparison.Ordinal))
                {
                    return;
                }

                printTitle = value;
                OnPropertyChanged(() => PrintTitle);
            }
        }
        #endregion

        #region 构造函数
        public LabelPrintingViewModel(INavRegionManager navRegionManager, IEventAggregator eventAggregator,
            IProductDetailInfoService productDetailInfoService)
        {
            _navRegionManager = navRegionManager;
            _eventAggregator = eventAggregator;
            _productDetailInfoService = productDetailInfoService;
            // Commands are created before GoBackAction is assigned; Goback only runs later, when
            // the edit page invokes the action.
            InitCommand();
            GoBackAction = () =>
            {
                Goback();
            };
        }
        #endregion

        /// <summary>
        /// 初始化命令
        /// </summary>
        private void InitCommand()
        {
            // Each command's method reads its parameter from the view; the object-typed ones cast
            // it to ProductInfo or Point.
            ReturnCommand = new DelegateCommand(ReturnMethod);
            PrintCommand = new DelegateCommand(PrintMethod);
            DeletPrintItemCommand = new DelegateCommand<object>(DeletPrintItemMethod);
            WeighingCommand = new DelegateCommand<object>(WeighingMethod);
            OpenModeCommand = new DelegateCommand(OpenModeMethod);
            SelectedTextCommand = new DelegateCommand<object>(SelectedTextMethod);
            UpdateBarcodeCommand = new DelegateCommand<object>(UpdateBarcodeMethod);
        }

        /// <summary>
        /// 打开设置弹窗
        /// </summary>
        private void OpenModeMethod()
        {
            var parameter = new NavigationParameters()
            {
                {"Title","标签模板设置"}
            };
            // Opens the label template settings in the same "MaskHost" region, titled through the
            // "Title" parameter.
            _navRegionManager.NavProductRegion("MaskHost", "标签模板", "LabelTemplateSetView",
                "", "",parameter);
        }

        /// <summary>
        /// 返回执行方法
        /// </summary>
        private void ReturnMethod()
        {
            // Also called by UpdateBarcodeMethod, so this view is closed before the edit page
            // opens.
            _navRegionManager.CloseNavMaskHostRegion("MaskHost", "LabelPrintingView", true);
        }

        /// <summary>
        /// 打印执行方法
        /// </summary>
        private void PrintMethod()
        {
            // Pre-pack is tested first, so it wins when several IsCheck flags are true; then price
            // (type 0) wins over sign (type 1), and with neither set the type falls to 1.
            var listLabelPrintDto = new List<LabelPrintDto>();
            var labelType = 0;
            #region 创建打印列表
            if (IsCheckPrePackLabel)
            {
                // Only the literal string "0", which weighed items start with until they are
                // weighed, stops printing here.
                if (PrePackLabelColl.Any(t => t.Weight == "0"))
                {
                    Toast.Show("称重商品重量不能为0,请检查");
                    return;
                }
                // Label type 2 marks pre-pack labels in the published tuple; the price and sign
                // branches below use 0 and 1.
                labelType = 2;
                foreach (var good in PrePackLabelColl)
                {
                    // Looked up by product Id and SpecId converted to strings; the result's
                    // members are read directly for each label field.
                    var spec = _productDetailInfoService.GetProductDetailInfo(good.Id.ToString(), good.SpecId.ToString());
                    listLabelPrintDto.Add(new LabelPrintDto
                    {
                        name = good.Name,                           //商品名称
                        Amount = good.Amount,                       //总价
                        CategoryName = spec.LabelName,              //类别  打印展示的 类别名称
                        PBarCode = good.SelectBarCode,              //条码
                        LifeDate = spec.ExpireDays.ToString(),      //保质期
                        Price = good.SalePrice,                     //销售价
                        VipPrice = good.VipPrice,                   //会员价
                        Spec = spec.GoodsSpec,                      //规格描述
                        Unit = good.UnitName,                       //单位名称
                        Place = spec.ProductArea,                   //产地
                        WeightText = good.Weight,                   //重量
                        BrandName = spec.PbName,                    //品牌
                        SupplierCode = spec.SupplierId,             //供应商编码
                        SupplierName = spec.SupplierName,           //供应商名称
                        OwnCoding = spec.SteelyardCode,             //自编码
                        Quantity = good.Weight.ToDecimal(),
                        PrintCountString = good.Quantity.ToString()
                     });
                }
                // Collects labels whose barcode is empty or longer than 7 characters: "1234567"
                // stays in the print list, while "12345678" or a missing barcode goes into
                // NoPrintData.
                var NoPrintData=listLabelPrintDto.Where(t=>string.IsNullOrEmpty(t.PBarCode)|| t.PBarCode.Length>7).ToList();
                if (NoPrintData!=null && NoPrintData.Count>0)
                {
                    var tipWindow = new PrintingTipWindow();
                    // Asks what to do with those labels; the answer is read from Result after the
                    // dialog closes.
                    tipWindow.ShowDialog();
                   
                    // True prints without the flagged labels, false prints every label including
                    // them, and any other result prints nothing and leaves this view open.
                    if (tipWindow.Result==true)
                    {
                        foreach (var item in NoPrintData)
                        {
                            // Removal works on the same DTO references that were collected into
                            // NoPrintData, so exactly those entries leave the list.
                            listLabelPrintDto.Remove(item);
                        }
                        _eventAggregator.GetEvent<PritingProductsEvent>().Publish(new Tuple<List<LabelPrintDto>, int>(listLabelPrintDto, labelType));
                        _navRegionManager.CloseNavMaskHostRegion("MaskHost", "LabelPrintingView", true);
                        _eventAggregator.GetEvent<RefreshProductListEvent>().Publish(false);
                    }
                    else if (tipWindow.Result == false)
                    {
                        _eventAggregator.GetEvent<PritingProductsEvent>().Publish(new Tuple<List<LabelPrintDto>, int>(listLabelPrintDto, labelType));
                        _navRegionManager.CloseNavMaskHostRegion("MaskHost", "LabelPrintingView", true);
                        _eventAggregator.GetEvent<RefreshProductListEvent>().Publish(false);
                    }
                    return;
                }
                // When every barcode passes, pre-pack labels are sent straight away without the
                // confirmation dialog the other label types get.
                _eventAggregator.GetEvent<PritingProductsEvent>().Publish(new Tuple<List<LabelPrintDto>, int>(listLabelPrintDto, labelType));
                _navRegionManager.CloseNavMaskHostRegion("MaskHost", "LabelPrintingView", true);
                _eventAggregator.GetEvent<RefreshProductListEvent>().Publish(false);
                return;
            }
            else if (IsCheckPriceLabel)
            {
                labelType = 0;
            }
            else
            {
                labelType = 1;
            }
            // Uses every loaded product, weighed ones included, since all of them were placed in
            // this collection.
            foreach (var dr in PriceOrSignLabelColl)
            {
                var spec = _productDetailInfoService.GetProductDetailInfo(dr.Id.ToString(), dr.SpecId.ToString());
                listLabelPrintDto.Add(new LabelPrintDto
                {
                    name = dr.Name,                             //商品名称
                    Amount = dr.Amount,                         //总价
                    CategoryName = spec.LabelName,              //类别  打印展示的 类别名称
                    PBarCode = dr.SelectBarCode,                //条码
                    LifeDate = spec.ExpireDays.ToString(),      //保质期
                    Price = dr.SalePrice,                       //销售价
                    VipPrice = dr.VipPrice,                     //会员价
                    Spec = spec.GoodsSpec,                      //规格描述
                    Unit = dr.UnitName,                         //单位名称
                    Place = spec.ProductArea,                   //产地
                    WeightText = dr.Weight,                     //重量
                    BrandName = spec.PbName,                    //品牌
                    SupplierCode = spec.SupplierId,             //供应商编码
                    SupplierName = spec.SupplierName,           //供应商名称
                    OwnCoding = spec.SteelyardCode,             //自编码
                    Quantity = dr.Weight.ToDecimal(),
                    PrintCountString = dr.Quantity.ToString()
                });
            }
            #endregion 
            // Only an explicit true from the dialog prints; cancelling or closing it drops the
            // built list and keeps the view open.
            if (ShowTip("操作提示", "确定要打印吗?", "", "", "确定", "取消") == true)
            {
                // Order matches the pre-pack branch: publish the labels, close this view, then ask
                // the product list to refresh with false.
                _eventAggregator.GetEvent<PritingProductsEvent>().Publish(new Tuple<List<LabelPrintDto>, int>(listLabelPrintDto, labelType));
                _navRegionManager.CloseNavMaskHostRegion("MaskHost", "LabelPrintingView", true);
                _eventAggregator.GetEvent<RefreshProductListEvent>().Publish(false);
            }
        }

        /// <summary>
        /// 提示窗口
        /// </summary>
        /// <param name="customTitle"></param>
        /// <param name="tipText1"></param>
        /// <param name="tipText2"></param>
        /// <param name="tipText3"></param>
        /// <param name="confirmText"></param>
        /// <param name="cancelText"></param>
        /// <returns></returns>
        private bool? ShowTip(string customTitle, string tipText1, string tipText2, string tipText3, string confirmText, string cancelText = "")
        {
            // Builds a new dialog on each call and returns its ShowDialog result, which is null
            // when it closes without a choice.
            var dg = new ShowMessageDialog();
            dg.CustomTitle = customTitle;
            dg.TipText1 = tipText1;
            dg.TipText2 = tipText2;
            dg.TipText3 = tipText3;
            // The third tip line is always made visible, even when its text is empty.
            dg.TipTxt3TextVisVisibility = Visibility.Visible;
            dg.ConfirmText = confirmText;
            // With an empty cancelText the dialog keeps whatever cancel text it already has.
            if (!string.IsNullOrEmpty(cancelText))
            {
                dg.CancelText = cancelText;
            }
            return dg.ShowDialog();
        }

        /// <summary>
        /// 移出选中项
        /// </summary>
        /// <param name="obj"></param>
        private void DeletPrintItemMethod(object obj)
        {
            // The item may sit in both collections as the same instance, so it is removed from
            // each; Remove returns false without error where it is absent.
            PriceOrSignLabelColl.Remove((ProductInfo)obj);
            PrePackLabelColl.Remove((ProductInfo)obj);
            // Recounts for the selected label type so Count and PrintCount match the shortened
            // list.
            CountPrint();
        }

        /// <summary>
        /// 称重
        /// </summary>
        /// <param name="obj"></param>
        private void WeighingMethod(object obj)
        {
            var productInfo = (ProductInfo)obj;
            // WeightMessage is read as shared scale state; weight is only taken when it reports
            // Stabilization, otherwise a toast asks to place the product again.
            if (WeightMessage.WeightStatus == WeightStatus.Stabilization)
            {
                decimal currentWeightDiv = 0;
                // Normalises the scale reading to kilograms: kg and 公斤 as is, g divided by 1000, 斤
                // divided by 2, and any other unit leaves 0.
                switch (WeightMessage.WeightUnitName)
                {
                    case "kg":
                        currentWeightDiv = WeightMessage.NetWeight;
                        break;
                    case "公斤":
                        currentWeightDiv = WeightMessage.NetWeight;
                        break;
                    case "g":
                        currentWeightDiv = WeightMessage.NetWeight / 1000;
                        break;
                    case "斤":
                        currentWeightDiv = WeightMessage.NetWeight / 2;
                        break;
                    default:
                        break;
                }
                // Converts kilograms back to the product's own unit; a scale reading of 500 g
                // becomes 0.5 kg and, for a 斤 product, a weight of 1.0.
                if (productInfo.UnitName == "斤")
                {
                    productInfo.Weight = (currentWeightDiv * 2).ToString();
                }
                else if (productInfo.UnitName == "g")
                {
                    productInfo.Weight = (currentWeightDiv * 1000).ToString();
                }
                else
                {
                    // Any unit other than 斤 or g keeps the kilogram value; an unknown scale unit
                    // stores 0 here, which PrintMethod's "0" check does not stop because the
                    // formatted text differs.
                    productInfo.Weight = currentWeightDiv.ToString();
                }
            }
            else
            {
                Toast.Show("未检测到重量，请重新放置商品");
            }
        }

        /// <summary>
        /// Offsets for the keyboard position: it is moved 420 to the left of the tapped point and
        /// 20 below it.
        /// </summary>
        private readonly double KeyboardWidth = 420;
        private readonly double Keyboardheight = 20;
        /// <summary>
        /// 弹出键盘
        /// </summary>
        /// <param name="obj"></param>
        private void SelectedTextMethod(object obj)
        {
            // Unboxes the parameter, so anything other than a Point makes the cast throw.
            var point = (Point)obj;
            point.X = point.X - KeyboardWidth;
            point.Y = point.Y + Keyboardheight;

            var parameter = new NavigationParameters
                {
                    {"Point", point }
                };
            // Only "Point" is passed, so NumberKeyBoardViewModel takes its point branch and
            // receives no callback to run on leaving.
            _navRegionManager.NavProductRegion("Keyboard", "", "NumberKeyBoardView", null, null, parameter);
        }

        /// <summary>
        /// 编辑条码
        /// </summary>
        /// <param name="obj"></param>
        private void UpdateBarcodeMethod(object obj)
        {
            // A null parameter does nothing, so the view stays open.
            if (obj == null)
            {
                return;
            }
            // This view is closed first; the edit page can reopen it through the "GoBack" action
            // passed below.
            ReturnMethod();
            var parameter = new NavigationParameters
            {
                {"ProductInfo",obj},
                {"GoBack",GoBackAction}
            };
            _navRegionManager.NavProductRegion("MainSecondRegion", "编辑商品", "AddProductView", "", "", parameter);
        }
        #region 命令
        /// <summary>
        /// 返回按钮命令
        /// </summary>
        private DelegateCommand _returnCommand;
        public DelegateCommand ReturnCommand
        {
            get { return _returnCommand; }
            set
            {
                if (Equals(_returnCommand, value))
                {
                    return;
                }

                _returnCommand = value;
                OnPropertyChanged(() => ReturnCommand);
            }
        }
        /// <summary>
        /// 打印按钮命令
        /// </summary>
        private DelegateCommand _printCommand;
        public DelegateCommand PrintCommand
        {
            get { return _printCommand; }
            set
            {
                if (Equals(_printCommand, value))
                {
                    return;
                }

                _printCommand = value;
                OnPropertyChanged(() => PrintCommand);
            }
        }
        /// <summary>
        /// 打开设置窗口
        /// </summary>
        private DelegateCommand _openModeCommand;
        public DelegateCommand OpenModeCommand
        {
            get { return _openModeCommand; }
            set
            {
                if (Equals(_openModeCommand, value))
                {
                    return;
                }

                _openModeCommand = value;
                OnPropertyChanged(() => OpenModeCommand);
            }
        }
        /// <summary>
        /// 移除选中项
        /// </summary>
        private DelegateCommand<object> _deletPrintItemCommand;
        public DelegateCommand<object> DeletPrintItemCommand
        {
            get { return _deletPrintItemCommand; }
            set
            {
                if (Equals(_deletPrintItemCommand, value))
                {
                    return;
                }

                _deletPrintItemCommand = value;
                OnPropertyChanged(() => DeletPrintItemCommand);
            }
        }
        /// <summary>
        /// 商品称重命令
        /// </summary>
        private DelegateCommand<object> _weighingCommand;
        public DelegateCommand<object> WeighingCommand
        {
            get { return _weighingCommand; }
            set
            {
                if (Equals(_weighingCommand, value))
                {
                    return;
                }

                _weighingCommand = value;
                OnPropertyChanged(() => WeighingCommand);
            }
        }
        /// <summary>
        /// 弹出键盘命令
        /// </summary>
        private DelegateCommand<object> _selectedTextCommand;
        public DelegateCommand<object> SelectedTextCommand
        {
            get { return _selectedTextCommand; }
            set
            {
                if (Equals(_selectedTextCommand, value))
                {
                    return;
                }

                _selectedTextCommand = value;
                OnPropertyChanged(() => SelectedTextCommand);
            }
        }
        /// <summary>
        /// 编辑条码命令
        /// </summary>
        private DelegateCommand<object> _updateBarcodeCommand;
        public DelegateCommand<object> UpdateBarcodeCommand
        {
            get { return _updateBarcodeCommand; }
            set
            {
                if (Equals(_updateBarcodeCommand, value))
                {
                    return;
                }

                _updateBarcodeCommand = value;
                OnPropertyChanged(() => UpdateBarcodeCommand);
            }
        }

        #endregion

        #region 接口的实现
        /// <summary>
        /// 导航到同一个页面的时候是否再次实例化View
        /// </summary>
        /// <param name="navigationContext"></param>
        /// <returns></returns>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true lets the existing instance handle each navigation to this view, so
            // its collections survive a navigation that carries no "labelInfo".
            return true;
        }
        /// <summary>
        /// 当从一个导航目标导航离开时触发
        /// </summary>
        /// <param name="navigationContext"></param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Published without a payload each time this view is left.
            _eventAggregator.GetEvent<GoodGetFocusEvent>().Publish();

        }
        /// <summary>
        /// 当导航到这个页面时
        /// 如果带有参数，则给属性赋值
        /// </summary>
        /// <param name="navigationContext"></param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Resets the selection to price labels; when it was already true the setter returns
            // early and nothing is recomputed.
            IsCheckPriceLabel = true;

            // A missing "labelInfo" entry yields null, and the current collections are kept.
            var list = navigationContext.Parameters.GetValue<List<ProductInfo>>("labelInfo");
            if (list != null)
            {
                InitPriceOrSignLabelColl(list);
            }
        }

        /// <summary>
        /// Creates a new ProductInfo for each source item and copies its fields, so the passed
        /// list's objects are not altered by weighing or quantity edits here.
        /// </summary>
        private void InitPriceOrSignLabelColl(List<ProductInfo> model)
        {
            var priceOrSignLabelList = new List<ProductInfo>();
            var prePackLabelList = new List<ProductInfo>();
            foreach (var item in model)
            {
                ProductInfo listItem = new ProductInfo();
                listItem.Id = item.Id;
                listItem.GoodsBitmapImage = item.GoodsBitmapImage;
                listItem.Name = item.Name;
                listItem.SalePrice = item.SalePrice;
                listItem.VipPrice = item.VipPrice;
                listItem.AveragePurchasePrice = item.AveragePurchasePrice;
                listItem.GrossProfitRate = item.GrossProfitRate;
                listItem.UnitName = item.UnitName;
                listItem.Unit = item.Unit;
                listItem.IsShowLabelTypeName = item.IsShowLabelTypeName;
                listItem.SelectBarCode = item.SelectBarCode;
                listItem.CodeString = item.CodeString;
                // Every item starts at one copy, so PrintCount first equals the number of items.
                listItem.Quantity = 1;//默认1件
                // Gives each item CountPrint as its callback so the totals can be recomputed from
                // the item side.
                listItem.Action = CountPrint;
                listItem.SpecId = item.SpecId;
                priceOrSignLabelList.Add(listItem);
                // Set after the item is added; the list holds the reference, so the change still
                // applies.
                listItem.CanDecimal = true;
                // Weighed items, those with WeightWay 1 or SlaveProductType 11, are added to the
                // pre-pack list as the same instance that is already in the price/sign list.
                if (item.WeightWay == 1 || item.SlaveProductType == 11)
                {
                    // Weight starts as "0", which PrintMethod rejects for pre-pack labels until
                    // the item is weighed.
                    listItem.Weight = "0";
                    listItem.Amount = 0.00M;
                    // Flags barcodes of 7 or more characters; a null barcode gives a null length,
                    // and the lifted comparison is false.
                    listItem.IsShowErrorMsg = item.SelectBarCode?.Length > 6;
                    // Gram-based items get whole quantities up to 999999; all other units allow
                    // decimals up to 9999999.999.
                    listItem.CanDecimal = item.UnitName != "g";
                    listItem.QuantityMax = item.UnitName == "g" ? 999999 : 9999999.999M;
                    prePackLabelList.Add(listItem);
                }
            }
            PriceOrSignLabelColl = new ObservableCollection<ProductInfo>(priceOrSignLabelList);
            PrePackLabelColl = new ObservableCollection<ProductInfo>(prePackLabelList);
            // Totals come from the price/sign collection to match the price-label selection; three
            // products give Count 3, PrintCount 3 and a visible clear button.
            Count = PriceOrSignLabelColl.Count;
            PrintCount = PriceOrSignLabelColl.Sum(t => t.Quantity).Value;
            IsShowClearBtn = Count > 1;
        }

        /// <summary>
        /// 计数和求和
        /// </summary>
        private void CountPrint()
        {
            // Price and sign labels share PriceOrSignLabelColl, so only the pre-pack case needs
            // its own collection.
            if (IsCheckPrePackLabel)
            {
                Count = PrePackLabelColl.Count;
                PrintCount = PrePackLabelColl.Sum(t => t.Quantity).Value;
            }
            else
            {
                Count = PriceOrSignLabelColl.Count;
                PrintCount = PriceOrSignLabelColl.Sum(t => t.Quantity).Value;
            }
        }
        #endregion
    }
    /// <summary>
    /// Positions the numeric keyboard overlay through Margin and runs an optional callback when the
    /// keyboard is navigated away from.
    /// </summary>
    public class NumberKeyBoardViewModel : ProductBaseViewModel, INavigationAware
    {
        private readonly INavRegionManager _navRegionManager;
        public NumberKeyBoardViewModel(INavRegionManager navRegionManager)
        {
            _navRegionManager = navRegionManager;
        }

        /// <summary>
        /// Taken from the "Action" navigation parameter and replaced on every navigation; null when
        /// none is passed, so OnNavigatedFrom then does nothing.
        /// </summary>
        private Action _action;
        private Action Action
        {
            get { return _action; }
            set
            {
                if (Equals(_action, value))
                {
                    return;
                }

                _action = value;
                OnPropertyChanged(() => Action);
            }
        }
        #region 属性
        private  Thickness _margin;
        /// <summary>
        /// Only Left and Top are set; the view places the keyboard with them.
        /// </summary>
        public  Thickness Margin
        {
            get { return _margin; }
            set
            {
                if (_margin == value)
                {
                    return;
                }

                _margin = value;
                OnPropertyChanged(() => Margin);
            }
        }

        #endregion

        #region 接口的实现
        /// <summary>
        /// 导航到同一个页面的时候是否再次实例化View
        /// </summary>
        /// <param name="navigationContext"></param>
        /// <returns></returns>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }
        /// <summary>
        /// 当从一个导航目标导航离开时触发
        /// </summary>
        /// <param name="navigationContext"></param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Lets the caller react once the keyboard is left, for example to read the entered
            // value.
            Action?.Invoke();
        }
        /// <summary>
        /// 当导航到这个页面时
        /// 如果带有参数，则给属性赋值
        /// </summary>
        /// <param name="navigationContext"></param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            var para = navigationContext.Parameters;
            var point = para.GetValue<Point>("Point");
            // Top is capped at the window height minus 360, so a point at Y 600 in a 768-high
            // window puts the keyboard at 408.
            Margin = new Thickness(point.X,Math.Min(point.Y, Application.Current.MainWindow.ActualHeight - 360),0,0);

            // When a control is passed, its position replaces the point-based margin computed
            // above.
            var control = para.GetValue<Control>("Control");
            if (control != null)
            {
                // Gives the control's top-right corner in main window coordinates, the default
                // anchor to the right of the control.
                var point1 = control.TranslatePoint(new Point(control.ActualWidth, 0), Global.MainWindow);
                var Y1 = point1.Y;
                var X1 = point1.X;
                var thisHeight = Application.Current.MainWindow.ActualHeight;
                var thisWidth = Application.Current.MainWindow.ActualWidth;
                // Scaled placement runs only when the window has a size and neither dimension
                // equals 1366×768; a 1366×1080 window takes the else branch because its width is
                // 1366.
                if (thisHeight * thisWidth > 0 && thisHeight != 768 && thisWidth != 1366)
                {
                    // Scale factor against a 1366 wide layout; in a 1920 wide window it is about
                    // 1.405.
                    var x = thisWidth / 1366;
                    var point2 = control.TranslatePoint(new Point(0, 0), Global.MainWindow);
                    X1 = point2.X;
                    Y1 = point2.Y;
                    // The keyboard is treated as 340 wide: a control at X 1000 and 100 wide gives
                    // 1000 + 340 + 140.5, which fits in 1920, so the keyboard starts at 1140.5.
                    if (X1 + 340 + control.ActualWidth * x < Global.MainWindow.ActualWidth)
                    {
                        X1 = X1 + control.ActualWidth * x;
                    }
                    else
                    {
                        // When it does not fit on the right, the keyboard starts 340 to the left
                        // of the control's left edge.
                        X1 = X1 - 340;
                    }

                }
                else
                {
                    // A right edge at 1200 in a 1366 window overflows (1540), so the keyboard
                    // moves to 1200 − 100 − 340 = 760, again ending at the control's left edge.
                    if (point1.X + 340 > Global.MainWindow.ActualWidth)
                    {
                        point1.X = point1.X - control.ActualWidth - 340;
                    }
                    X1 = point1.X;
                    Y1 = point1.Y;
                }
                // Applies the same 360 bottom cap as the point-based margin.
                Margin = new Thickness(X1, Math.Min(Y1, thisHeight - 360), 0, 0);
            }
            // Read after positioning; a navigation without "Action" clears any earlier callback.
            Action = para.GetValue<Action>("Action");
        }
        #endregion

        public void Close()
        {
            // Closes NumberKeyBoardView in the "Keyboard" region where SelectedTextMethod opened
            // it.
            _navRegionManager.CloseNavMaskHostRegion("Keyboard", "NumberKeyBoardView",true);
        }
    }
}
