/*
 * Runs the cashier screen: it turns typed or scanned codes, picked products and scale readings
 * into lines of the shared order held by OrderViewModel.Instance, and drives the cart-row,
 * hang-order and operation-panel actions. DoEnter sorts each code into pay code, member code,
 * packaged code or plain barcode, and every product reaches the cart through AddProduct, which for
 * weighed goods needs a stable positive scale weight. Once SetPricingScale supplies a scale, a
 * DispatcherTimer polls it. A change to a stable weight starts AI recognition, whose products fill
 * the search list, and a pick from that list is reported back to the AI. Operation buttons are
 * built lazily from the menu list, filtered by GetOperationCommands, and their hot-key labels are
 * refreshed whenever ShowCommUseHotKeyEvent fires.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Mapster;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using Prism.Services.Dialogs;
using MiveDor.Cashier.Business.Context;
using MiveDor.Cashier.Client.Business.HotKey;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.ViewModels.Pay.Home;
using MiveDor.Cashier.Client.ViewModels.Pay.PayVerify;
using MiveDor.Cashier.Client.Views.MemberView.New.RegisterLogin;
using MiveDor.Cashier.Client.Views.Pay.PayResult;
using MiveDor.Cashier.Client.Views.Pay.PayVerify;
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Client.Views.Goods;
using MiveDor.Cashier.Client.Views.Pay.Home;
using MiveDor.Cashier.Client.Views.Pay.Operate;
using MiveDor.Cashier.Client.Views.Pay.Quick;
using MiveDor.Cashier.Common.Interface;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Context;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enum;
using MiveDor.Cashier.Service.Sys;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Device.Weight;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Dtos.Param;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Service.Hub.Ai;
using MiveDor.Cashier.Service.Hub.Ai.Model;
using MiveDor.Cashier.Service.Product;
using MiveDor.Cashier.UI.Manage;
using MiveDor.Cashier.UI.View.Extensions;
using WeightStatus = MiveDor.Cashier.Common.Global.WeightStatus;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 收银页：扫码或输入商品加入购物车，购物车行的选择、数量与删除，商品搜索，称重数据，挂单数量与备注
    /// </summary>
    public class PayMentViewModel : MiveDorViewModelBase
    {
        /// <summary>
        /// One logger is shared by all instances, because the field is static.
        /// </summary>
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 购物车搜索结果最多显示的条数
        /// </summary>
        private const int SearchMaxCount = 50;

        private readonly IContainerProvider _containerProvider;
        private readonly NavManager _navManager;
        /// <summary>
        /// This product service is created per view model and handles barcode lookup, keyword
        /// search and temporary-product lookup.
        /// </summary>
        private readonly ProductService _productService = new ProductService();
        /// <summary>
        /// A DispatcherTimer ticks on the UI thread, so ReadWeight can set the bound NetWeight and
        /// weightStatus properties directly.
        /// </summary>
        private readonly DispatcherTimer _weightTimer;
        /// <summary>
        /// Null means no scale is attached; ReadWeight's null-conditional call then skips the tick.
        /// </summary>
        private IPricingScale _pricingScale;

        /// <summary>
        /// The constructor wires the commands and creates the weight timer but does not start it,
        /// so nothing polls the scale until SetPricingScale receives a non-null scale.
        /// </summary>
        public PayMentViewModel(IContainerProvider containerProvider, NavManager navManager, IRegionManager regionManager) : base(regionManager)
        {
            _containerProvider = containerProvider;
            _navManager = navManager;
            ModifyNumCommand = new DelegateCommand<string>(ModifyNum);
            DeleteCommand = new DelegateCommand(DeleteSelectedItem);
            AddSearchProductCommand = new DelegateCommand<PosProductModelDto>(AddSearchProduct);
            // The bound HangOrderCommand and the HangOrder operation button both run
            // HangOrRecallOrder, so they behave the same way.
            HangOrderCommand = new DelegateCommand(HangOrRecallOrder);
            ClearOrderCommand = new DelegateCommand(ClearOrder);
            ItemDiscountCommand = new DelegateCommand(OpenItemDiscount);
            ItemPriceCommand = new DelegateCommand(OpenItemPrice);
            ChangeItemPriceCommand = new DelegateCommand(ChangeItemPrice);
            // A 200 ms interval gives five scale reads per second.
            _weightTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(200) };
            _weightTimer.Tick += (s, e) => ReadWeight();
        }

        /// <summary>
        /// 当前订单
        /// </summary>
        public OrderViewModel Order => OrderViewModel.Instance;

        #region 称重

        private decimal _netWeight;

        /// <summary>
        /// 秤上的净重
        /// </summary>
        public decimal NetWeight
        {
            get { return _netWeight; }
            set { SetProperty(ref _netWeight, value); }
        }

        /// <summary>
        /// The initial NoWeight status means the first Stable reading counts as a transition and
        /// can trigger recognition.
        /// </summary>
        private WeightStatus _weightStatus = WeightStatus.NoWeight;

        /// <summary>
        /// 秤的状态
        /// </summary>
        public WeightStatus weightStatus
        {
            get { return _weightStatus; }
            set { SetProperty(ref _weightStatus, value); }
        }

        /// <summary>
        /// 接入计价秤，之后定时读取重量；传入null时停止读取
        /// </summary>
        public void SetPricingScale(IPricingScale pricingScale)
        {
            // The field is assigned before the null check, so a pending tick already sees the new
            // value.
            _pricingScale = pricingScale;
            if (pricingScale == null)
            {
                // When the scale is detached, the timer stops and the weight and status are reset.
                // AddProduct then refuses weighed goods instead of using a stale reading.
                _weightTimer.Stop();
                NetWeight = 0;
                weightStatus = WeightStatus.NoWeight;
                return;
            }

            _weightTimer.Start();
        }

        private void ReadWeight()
        {
            try
            {
                // A null scale or a null reading leaves NetWeight and weightStatus at their last
                // values.
                var weightData = _pricingScale?.GetWeight();
                if (weightData == null)
                    return;

                // The old status is captured before it is overwritten, so a change into Stable can
                // be detected.
                var wasStable = weightStatus == WeightStatus.Stable;
                NetWeight = weightData.Weight;
                weightStatus = weightData.Status;
                // Recognition is triggered only on the edge into Stable with a positive weight.
                // For example, Unstable 0.35 followed by Stable 0.35 triggers it once; further
                // Stable readings do not, until the status leaves Stable again.
                if (!wasStable && weightStatus == WeightStatus.Stable && NetWeight > 0)
                {
                    RecognizeWeighedGoods();
                }
            }
            catch (Exception ex)
            {
                // Any exception from the scale stops polling. Only another SetPricingScale call
                // with a scale starts the timer again.
                _logger.Error("读取计价秤重量失败", ex);
                _weightTimer.Stop();
            }
        }

        #endregion

        #region AI识别

        /// <summary>
        /// AI识别最多给出的商品数
        /// </summary>
        private const int AiMaxMatch = 5;

        /// <summary>
        /// 列在搜索结果中的AI识别结果，选中商品后据此标记
        /// </summary>
        private AiMatchResult _aiMatch;

        /// <summary>
        /// 秤上重量稳定后由AI（已激活时）识别商品，识别出的商品列在搜索结果中供选择
        /// </summary>
        private async void RecognizeWeighedGoods()
        {
            // When the AI is not activated, a stable weight changes nothing on screen.
            if (!AiManager.Instance.IsActivated)
                return;

            // The parameters take the weight and status at the moment of the edge, not any later
            // reading.
            var matchParam = new AiMatchParam { MaxMatch = AiMaxMatch, Weight = NetWeight, WeightStatus = weightStatus };
            // The match runs on a thread pool thread, and the await resumes on the UI context,
            // where the bound search properties are set.
            var match = await Task.Run(() => AiManager.Instance.Match(matchParam));
            // Each matched barcode can map to several local products, and SelectMany flattens
            // them. For example, two matches that yield 1 and 2 local products give 3 rows. A
            // failed match gives no rows.
            var products = match.Success
                ? match.MatchedProducts.SelectMany(o => FindProductsByBarcode(o.BarCode)).ToList()
                : new List<PosProductModelDto>();
            // When no local product is found, the search list stays as it was and the previous
            // _aiMatch is kept.
            if (products.Count == 0)
                return;

            // The match is stored only when its products are actually shown, so MarkAiMatch can
            // compare the pick against it.
            _aiMatch = match;
            SearchProducts = new ObservableCollection<PosProductModelDto>(products);
            SearchVisibility = Visibility.Visible;
        }

        /// <summary>
        /// 从AI识别结果中选中的商品标记给AI，之后识别更准
        /// </summary>
        private void MarkAiMatch(PosProductModelDto product)
        {
            // The match is taken and cleared first, so it is marked at most once. Later selections
            // from the same list are not marked.
            var match = _aiMatch;
            _aiMatch = null;
            // A pick is marked only if its barcode is one of the matched barcodes; products from a
            // keyword search are skipped.
            if (match == null || !match.MatchedProducts.Any(o => o.BarCode == product.barCode))
                return;

            // FromMatched records that the chosen product came from the match list, tied to
            // MatchId.
            AiManager.Instance.MarkAsync(new AiMarkParam
            {
                MatchId = match.MatchId,
                Product = new MiveDor.Cashier.Model.Product.AiProduct { BarCode = product.barCode, ProductName = product.name },
                MarkType = AiMarkType.FromMatched
            });
        }

        #endregion

        #region 页面状态

        private string _greetText;

        /// <summary>
        /// 问候语
        /// </summary>
        public string GreetText
        {
            get { return _greetText; }
            set { SetProperty(ref _greetText, value); }
        }

        private Visibility _searchVisibility = Visibility.Collapsed;

        /// <summary>
        /// 商品搜索结果是否显示
        /// </summary>
        public Visibility SearchVisibility
        {
            get { return _searchVisibility; }
            set { SetProperty(ref _searchVisibility, value); }
        }

        private ObservableCollection<PosProductModelDto> _searchProducts = new ObservableCollection<PosProductModelDto>();

        /// <summary>
        /// 商品搜索结果
        /// </summary>
        public ObservableCollection<PosProductModelDto> SearchProducts
        {
            get { return _searchProducts; }
            set { SetProperty(ref _searchProducts, value); }
        }

        private string _orderRemark;

        /// <summary>
        /// 订单备注
        /// </summary>
        public string OrderRemark
        {
            get { return _orderRemark; }
            set { SetProperty(ref _orderRemark, value); }
        }

        private int _hangOrderCount;

        /// <summary>
        /// 挂单数量
        /// </summary>
        public int HangOrderCount
        {
            get { return _hangOrderCount; }
            set { SetProperty(ref _hangOrderCount, value); }
        }

        /// <summary>
        /// 小键盘等子页面打开时为true，收银页不处理按键
        /// </summary>
        public bool ExitKeyBoardEvent { get; set; }

        private DelegateCommand _subTitleBarCloseCommand;

        /// <summary>
        /// 子页面标题栏的关闭命令，由打开子页面的一方设置
        /// </summary>
        public DelegateCommand SubTitleBarCloseCommand
        {
            get { return _subTitleBarCloseCommand; }
            set { SetProperty(ref _subTitleBarCloseCommand, value); }
        }

        /// <summary>
        /// 刷新挂单数量
        /// </summary>
        public void RefreshHangOrderCount()
        {
            // The order's count is copied into the property and into the count and badge of every
            // HangOrder button. Reading OperationButtons here builds the buttons if they don't
            // exist yet.
            HangOrderCount = Order.HangOrderCount;
            foreach (var button in OperationButtons.Where(o => o.OperationType == OperationMenus.HangOrder))
            {
                button.HangOrderCount = HangOrderCount;
                button.Badge = HangOrderCount;
            }
        }

        #endregion

        #region 商品录入

        /// <summary>
        /// 回车录入：付款码发起扫码支付，会员码登录会员，预包装码与商品条码加入购物车
        /// </summary>
        public void DoEnter(string code)
        {
            // Surrounding whitespace from the scanner or keyboard is trimmed. Blank or null input
            // does nothing.
            code = code?.Trim();
            if (string.IsNullOrEmpty(code))
                return;

            // The search list is hidden before any routing, so a new entry always replaces the
            // previous list.
            SearchVisibility = Visibility.Collapsed;
            var codeType = LocalBarcodeHelper.ResolveCodeType(code);
            _logger.Info($"收银录入：{code}，类型：{codeType}");
            switch (codeType)
            {
                case EnumAnalyzeCodeType.MobilyPay:
                    // A payment code is rejected unless the current order has at least one line.
                    if (Order.IsEmptyOrder || Order.CurrentEntireOrder.OrderItems.Count == 0)
                    {
                        Toast.Show("请先添加商品");
                        return;
                    }

                    // The payment handler is resolved from the container on each scan.
                    _containerProvider.Resolve<IScanPayCode>().ScanCode(code);
                    break;
                case EnumAnalyzeCodeType.MemberCode:
                    _containerProvider.Resolve<MemberViewModel>().LoginByCode(code);
                    break;
                case EnumAnalyzeCodeType.PackagedProduct:
                    AddPackagedProduct(code);
                    break;
                default:
                    AddProductByBarcode(code);
                    break;
            }
        }

        private void AddPackagedProduct(string code)
        {
            // The plain barcode is taken out of the packaged code, and only the first matching
            // product is used.
            var barcode = LocalBarcodeHelper.ResolveBarcodeInPackagedCode(code);
            var product = FindProductsByBarcode(barcode).FirstOrDefault();
            if (product == null)
            {
                Toast.Show($"商品[{barcode}]不存在", MessageBoxImage.Warning);
                return;
            }

            // Weight or amount comes from the packaged code, read with the product's weighing way,
            // sale price and unit. The item is then added with quantity 0 and Stable status, so
            // the live scale is not consulted.
            var packagedCode = LocalBarcodeHelper.ResolvePackagedCode(code, product.WeightWayEnum, product.salePrice, product.puName);
            Order.AddOrderItem(product, 0, WeightStatus.Stable, OrderItemAddSource.ScanPackingCode, packagedCode);
        }

        private void AddProductByBarcode(string code)
        {
            // Zero products shows a warning. Several specs of one product open a chooser. Several
            // unrelated products fill the search list. Exactly one product is added directly.
            var products = FindProductsByBarcode(code);
            if (products.Count == 0)
            {
                Toast.Show($"商品[{code}]不存在", MessageBoxImage.Warning);
                return;
            }

            if (products.Count > 1 && ProductHelper.IsMultiSpecProduct(products))
            {
                // 同一商品的多个规格共用条码：弹出规格选择
                var chooser = new MultiSpecProductChooseViewModel
                {
                    ProductName = products[0].name,
                    Products = products.Adapt<List<SelectableProductModel>>()
                };
                // The first spec is preselected, so confirming without a click adds that spec.
                chooser.SelectFirstItem();
                // Only a true dialog result together with a non-null selection adds a line; cancel
                // or close adds nothing.
                if (WindowManager.ShowDialogTopmostMask<MultiSpecProductChooseView>(chooser) == true && chooser.SelectedProduct != null)
                {
                    AddProduct(chooser.SelectedProduct, OrderItemAddSource.ScanBarcode);
                }

                return;
            }

            if (products.Count > 1)
            {
                // Several goods share the code, so the cashier picks one from the search list.
                SearchProducts = new ObservableCollection<PosProductModelDto>(products);
                SearchVisibility = Visibility.Visible;
                return;
            }

            AddProduct(products[0], OrderItemAddSource.ScanBarcode);
        }

        private void AddSearchProduct(PosProductModelDto product)
        {
            // The list is hidden even when the command is given a null product.
            SearchVisibility = Visibility.Collapsed;
            if (product != null)
            {
                AddProduct(product, OrderItemAddSource.Select);
                // The pick is marked for the AI after the add attempt, whether or not the add
                // succeeded.
                MarkAiMatch(product);
            }
        }

        public DelegateCommand<PosProductModelDto> AddSearchProductCommand { get; }

        /// <summary>
        /// 商品展示区点选的商品加入购物车
        /// </summary>
        public override void AddSelectedProduct(object obj)
        {
            // Objects that are not PosProductModelDto are ignored.
            if (obj is PosProductModelDto product)
            {
                AddProduct(product, OrderItemAddSource.Select);
            }
        }

        /// <summary>
        /// 加入购物车；称重商品用秤上稳定的重量
        /// </summary>
        private void AddProduct(PosProductModelDto product, OrderItemAddSource addSource)
        {
            // A weighed product takes the current scale weight; for example, a stable 0.52 gives
            // AddOrderItem(product, 0.52, Stable, source). Any other product is added with weight
            // 0 and Stable status.
            if (product.WeightWayEnum == WeightWay.Weight)
            {
                // An unstable, empty or zero weight blocks the add with a warning, and the cart
                // stays unchanged.
                if (weightStatus != WeightStatus.Stable || NetWeight <= 0)
                {
                    Toast.Show("请将称重商品放上秤台，待重量稳定后再添加", MessageBoxImage.Warning);
                    return;
                }

                Order.AddOrderItem(product, NetWeight, weightStatus, addSource);
                return;
            }

            Order.AddOrderItem(product, 0, WeightStatus.Stable, addSource);
        }

        private System.Collections.Generic.List<PosProductModelDto> FindProductsByBarcode(string barcode)
        {
            // When ProductShowInfo is missing, specs are shown by default and the weight unit is
            // not.
            var showInfo = Pos.Instance.Data.ProductShowInfo;
            // A null result becomes an empty list, so callers can test Count without a null check.
            return _productService.GetProductModelsByBarcode(barcode, showInfo?.IsShowProductSpec ?? true, EnumShowMode.Pay,
                showInfo?.IsCheckShowWeightUnit ?? false) ?? new System.Collections.Generic.List<PosProductModelDto>();
        }

        /// <summary>
        /// 按输入的关键字实时搜索商品
        /// </summary>
        public async Task SearchReal(string keyword)
        {
            // Clearing the search box also empties and hides the results.
            if (string.IsNullOrWhiteSpace(keyword))
            {
                SearchProducts = new ObservableCollection<PosProductModelDto>();
                SearchVisibility = Visibility.Collapsed;
                return;
            }

            var showInfo = Pos.Instance.Data.ProductShowInfo;
            // The keyword is trimmed and matched vaguely, and only products in salable status are
            // returned.
            var searchParam = new ProductSearchParam { Keyword = keyword.Trim(), KeywordAccuracy = SearchAccuracy.Vague, OnlySalableStatus = true };
            // The search runs off the UI thread, and results are sorted by barcode in ascending
            // order.
            var products = await Task.Run(() => _productService.SearchProductModels(searchParam, ProductSortType.BarcodeAsc,
                showInfo?.IsShowProductSpec ?? true, EnumShowMode.Pay, showInfo?.IsCheckShowWeightUnit ?? false));
            // At most SearchMaxCount (50) results are shown. For example, 120 hits show the first
            // 50 by barcode.
            SearchProducts = new ObservableCollection<PosProductModelDto>((products ?? new System.Collections.Generic.List<PosProductModelDto>()).Take(SearchMaxCount));
            // With zero hits the list is hidden rather than shown empty.
            SearchVisibility = SearchProducts.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        #endregion

        #region 购物车行

        /// <summary>
        /// 数量加减："0"减一，"1"加一
        /// </summary>
        public DelegateCommand<string> ModifyNumCommand { get; }

        /// <summary>
        /// 删除选中的商品行
        /// </summary>
        public DelegateCommand DeleteCommand { get; }

        /// <summary>
        /// 挂单/取单
        /// </summary>
        public DelegateCommand HangOrderCommand { get; }

        /// <summary>
        /// 清空购物车
        /// </summary>
        public DelegateCommand ClearOrderCommand { get; }

        /// <summary>
        /// 选中商品行的单品折扣
        /// </summary>
        public DelegateCommand ItemDiscountCommand { get; }

        /// <summary>
        /// 选中商品行的单品改价
        /// </summary>
        public DelegateCommand ItemPriceCommand { get; }

        /// <summary>
        /// 确认单品改价
        /// </summary>
        public DelegateCommand ChangeItemPriceCommand { get; }

        private string _itemPriceText;

        /// <summary>
        /// 单品改价输入的新价格
        /// </summary>
        public string ItemPriceText
        {
            get { return _itemPriceText; }
            set { SetProperty(ref _itemPriceText, value); }
        }

        /// <summary>
        /// 单品折扣：授权后在遮罩层打开折扣输入，输入的折扣由SingleDiscountView交给订单
        /// </summary>
        private void OpenItemDiscount()
        {
            // Without a selected line, no authorization prompt appears.
            if (Order.SelectedOrderItem == null)
                return;

            // The callback gets null args when authorization is not granted, and then nothing
            // opens.
            AuthorityManager.Instance.Authorize(AuthorityKey.Discount, args =>
            {
                if (args != null)
                {
                    // The discount view is bound to PosMainView, which is not this view model.
                    _containerProvider.Resolve<ShellViewModel>().LoadSubContent(new SingleDiscountView { DataContext = PosMainView }, NavNames.MaskHost);
                }
            });
        }

        /// <summary>
        /// 单品改价：授权后在遮罩层打开改价输入
        /// </summary>
        private void OpenItemPrice()
        {
            if (Order.SelectedOrderItem == null)
                return;

            AuthorityManager.Instance.Authorize(AuthorityKey.ChangePrice, args =>
            {
                if (args != null)
                {
                    // The previous input is cleared, and the subtitle close command is set before
                    // navigation so the opened view can bind to it.
                    ItemPriceText = "";
                    SubTitleBarCloseCommand = new DelegateCommand(() => _containerProvider.Resolve<ShellViewModel>().CloseSubContent());
                    _navManager.RequestNavigate<SingleChangePriceView>(NavNames.MaskHost);
                }
            });
        }

        private void ChangeItemPrice()
        {
            // Blank input is refused with a toast, and the mask stays open.
            var priceText = ItemPriceText?.Trim();
            if (string.IsNullOrEmpty(priceText))
            {
                Toast.Show("价格输入为空,请确认!");
                return;
            }

            // The text is converted with ToDecimal and applied to the order's selected line. The
            // mask closes only after that.
            Order.ManualChangeItemPrice(priceText.ToDecimal(), null);
            _containerProvider.Resolve<ShellViewModel>().CloseSubContent();
        }

        private void ModifyNum(string direction)
        {
            var orderItem = Order.SelectedOrderItem;
            if (orderItem == null)
                return;

            // Weighed lines are rejected, because their quantity comes from the scale.
            if (orderItem.Weightway == (int)WeightWay.Weight)
            {
                Toast.Show("称重商品不能加减数量");
                return;
            }

            // Only "1" increments; any other value decrements. For example, quantity 1 with "0"
            // gives 0, and the line is deleted.
            var newQuantity = direction == "1" ? orderItem.Quantity + 1 : orderItem.Quantity - 1;
            // A quantity that would drop to zero or below deletes the line instead of storing it.
            if (newQuantity <= 0)
            {
                DeleteSelectedItem();
                return;
            }

            Order.ChangeQuantity(orderItem, newQuantity, null);
        }

        private void DeleteSelectedItem()
        {
            var orderItem = Order.SelectedOrderItem;
            if (orderItem == null)
                return;

            // Nothing happens when no line is selected.
            Order.DeleteOrderItem(orderItem, null);
        }

        /// <summary>
        /// 选中上一行
        /// </summary>
        public void MoveUpMethod()
        {
            if (Order.IsEmptyOrder)
                return;

            var index = Order.CurrentEntireOrder.SelectedItemIndex;
            Order.SelectOrderItem(index <= 0 ? 0 : index - 1);
        }

        /// <summary>
        /// 选中下一行
        /// </summary>
        public void MoveDownMethod()
        {
            if (Order.IsEmptyOrder)
                return;

            var count = Order.CurrentEntireOrder.OrderItems.Count;
            var index = Order.CurrentEntireOrder.SelectedItemIndex;
            Order.SelectOrderItem(index >= count - 1 ? count - 1 : index + 1);
        }

        private void HangOrder()
        {
            // After hanging, the remark is cleared and the hang count is re-read from the order.
            Order.HangOrder();
            OrderRemark = "";
            RefreshHangOrderCount();
        }

        private void ClearOrder()
        {
            // An empty order is cleared without asking for confirmation.
            if (Order.IsEmptyOrder)
                return;

            // Lines and remark are cleared only after the cashier confirms.
            if (XMessageBoxConfirm("确定清空当前购物车？"))
            {
                Order.DeleteAllOrderItems();
                OrderRemark = "";
            }
        }

        private static bool XMessageBoxConfirm(string message)
        {
            // Only a true result counts as confirmation; false or null is treated as cancel.
            return UI.Controls.XMessageBox.ShowMiveDorYesCancel(message, "操作提示") == true;
        }

        /// <summary>
        /// 离开收银页前的检查：购物车还有未结算的商品时不能离开
        /// </summary>
        public bool CheckProductInput(object parameter)
        {
            // Returning true lets navigation leave the page. Any order line blocks leaving and
            // shows a warning.
            if (Order.IsEmptyOrder || Order.CurrentEntireOrder.OrderItems.Count == 0)
                return true;

            Toast.Show("当前订单还未结算，请先结算、挂单或清空", MessageBoxImage.Warning);
            return false;
        }

        #endregion

        #region 操作面板

        /// <summary>
        /// 操作按钮的快捷键：收银台快捷键设置里对应的热键
        /// </summary>
        private static readonly Dictionary<OperationMenus, MivedorHotKeyType> _operationHotKeys = new Dictionary<OperationMenus, MivedorHotKeyType>
        {
            { OperationMenus.HangOrder, MivedorHotKeyType.M_HangOrder },
            { OperationMenus.QuickPay, MivedorHotKeyType.M_QuickPay },
            { OperationMenus.SelectGoods, MivedorHotKeyType.M_SelectGoods },
            { OperationMenus.TempGoods, MivedorHotKeyType.M_TempGoods },
            { OperationMenus.StockCheck, MivedorHotKeyType.M_StockCheck },
            { OperationMenus.QuickModifyPrice, MivedorHotKeyType.M_QuickModifyPrice },
            { OperationMenus.ReturnGoods, MivedorHotKeyType.Refund },
            { OperationMenus.OpenCash, MivedorHotKeyType.M_OpenCash },
            { OperationMenus.OrderRemark, MivedorHotKeyType.P_OrderRemark },
            { OperationMenus.ArgueOrder, MivedorHotKeyType.M_ArgueOrder },
            { OperationMenus.订单查询, MivedorHotKeyType.B_Order },
            { OperationMenus.新会员, MivedorHotKeyType.M_MemberRegister },
            { OperationMenus.结算, MivedorHotKeyType.SettleAccountsMenu },
            { OperationMenus.卡券, MivedorHotKeyType.P_Coupon }
        };

        /// <summary>
        /// This field is null until OperationButtons is first read.
        /// </summary>
        private ObservableCollection<ButtonBindingInfo> _operationButtons;

        /// <summary>
        /// 收银页的操作按钮，首次显示时按操作菜单（已保存的排序，未保存时为默认菜单）生成
        /// </summary>
        public ObservableCollection<ButtonBindingInfo> OperationButtons => _operationButtons ?? (_operationButtons = LoadOperationButtons());

        /// <summary>
        /// 按操作菜单生成按钮；没有处理的操作（购物袋、未完成订单、国家补贴、下单）不显示
        /// </summary>
        private ObservableCollection<ButtonBindingInfo> LoadOperationButtons()
        {
            // The menu order comes from DictionaryService. Menus without an entry in the command
            // map are dropped.
            var commands = GetOperationCommands();
            var buttons = new ObservableCollection<ButtonBindingInfo>();
            foreach (var menu in new DictionaryService().GetOperationMenus().Where(commands.ContainsKey))
            {
                // Sort is the position among the kept buttons. For example, menus A, B (no
                // command), C give A Sort 0 and C Sort 1.
                buttons.Add(new ButtonBindingInfo
                {
                    Sort = buttons.Count,
                    Content = menu.GetDescription(),
                    OperationType = menu,
                    Command = commands[menu]
                });
            }

            // The field is assigned before ShowOperationHotKey and RefreshHangOrderCount run,
            // because both read OperationButtons. Without this, the lazy getter would find the
            // field still null and call this method again.
            _operationButtons = buttons;
            ShowOperationHotKey();
            RefreshHangOrderCount();
            // The subscription is made only when the buttons are first built, so later hot-key
            // changes refresh their labels.
            _containerProvider.Resolve<IEventAggregator>().GetEvent<ShowCommUseHotKeyEvent>().Subscribe(ShowOperationHotKey);
            return buttons;
        }

        /// <summary>
        /// 各操作的命令：收银页、左侧导航、交班和设置里已有的处理（收银页的操作快捷键也绑定到这些命令）
        /// </summary>
        public Dictionary<OperationMenus, ICommand> GetOperationCommands()
        {
            // These are resolved once per call, and the lambdas below capture the resolved
            // instances.
            var payHome = _containerProvider.Resolve<PayHomeViewModel>();
            var leftNavigation = _containerProvider.Resolve<ILeftNavigation>();
            return new Dictionary<OperationMenus, ICommand>
            {
                { OperationMenus.HangOrder, new DelegateCommand(HangOrRecallOrder) },
                { OperationMenus.QuickPay, new DelegateCommand(OpenQuickPay) },
                { OperationMenus.SelectGoods, new DelegateCommand(OpenSelectGoods) },
                { OperationMenus.TempGoods, new DelegateCommand(() => AddTempGoods(false)) },
                { OperationMenus.TempWeightGoods, new DelegateCommand(() => AddTempGoods(true)) },
                { OperationMenus.StockCheck, new DelegateCommand(() => leftNavigation.NavatagionTo(MenuType.Inventory)) },
                { OperationMenus.QuickModifyPrice, new DelegateCommand(() => leftNavigation.NavatagionTo(MenuType.Goods)) },
                { OperationMenus.ArgueOrder, new DelegateCommand(ManualPay) },
                { OperationMenus.ReturnGoods, new DelegateCommand(OpenRefundGoods) },
                { OperationMenus.OpenCash, new DelegateCommand(OpenCashBox) },
                { OperationMenus.OrderRemark, payHome.InputRemarkCmd },
                { OperationMenus.换效期查询, new DelegateCommand(() => leftNavigation.NavatagionTo(MenuType.Inventory)) },
                { OperationMenus.订单查询, new DelegateCommand(() => leftNavigation.NavatagionTo(MenuType.Order)) },
                { OperationMenus.新会员, new DelegateCommand(payHome.MemberRegisterHotKey) },
                { OperationMenus.充值, new DelegateCommand(() => _containerProvider.Resolve<MorePayViewModel>().MemberRecharge()) },
                { OperationMenus.当班汇总, new DelegateCommand(() => _containerProvider.Resolve<ShellViewModel>().LoadSecondPage(new ShiftReportView(), "当班汇总")) },
                { OperationMenus.结算, new DelegateCommand(() => _navManager.RequestNavigate<PayHomeView>("SuperMarket_Right")) },
                { OperationMenus.收银设置, new DelegateCommand(() => leftNavigation.NavatagionTo(MenuType.Setting)) },
                { OperationMenus.卡券, payHome.OrderPreferentialVM.ShowConponsCmd }
            };
        }

        /// <summary>
        /// 显示操作按钮的快捷键；不显示快捷键时清空
        /// </summary>
        private void ShowOperationHotKey()
        {
            // The show-shortcut setting and all hot-key rows are read once per refresh, not once
            // per button.
            var isShow = new UserService().IsShowShortcutKey();
            var list = new EntityBaseDAL<pos_hotkey_new>().GetAll();
            foreach (var button in OperationButtons)
            {
                // A button gets an empty label when shortcuts are hidden or when its menu has no
                // entry in _operationHotKeys.
                button.ShortcutKey = isShow && _operationHotKeys.TryGetValue(button.OperationType, out var hotKeyType)
                    ? HotKeyManager.GetHotKeyStr(list, hotKeyType)
                    : string.Empty;
            }
        }

        /// <summary>
        /// 挂单/取单：购物车有商品时挂起当前订单，没有商品时打开挂单列表取单
        /// </summary>
        private void HangOrRecallOrder()
        {
            // A cart with lines is hung. An empty cart opens the list of hung orders instead.
            if (!Order.IsEmptyOrder && Order.CurrentEntireOrder.OrderItems.Count > 0)
            {
                HangOrder();
                return;
            }

            // With no hung orders, only a toast is shown and nothing is opened.
            if (Order.HangOrderCount == 0)
            {
                Toast.Show("当前没有挂单");
                return;
            }

            // 取单页关闭时清空的区域：超市版为选择商品区域，其他为遮罩层
            _navManager.RequestNavigate<GetOrderView>(GlobalObject.SaleConfig.BusinessVersion == BusinessVersion.SuperMarket ? "SuperMarket_SelectGoods" : "MaskHost");
        }

        /// <summary>
        /// 快速收银：支付遮罩层里打开快速收款
        /// </summary>
        private void OpenQuickPay()
        {
            // PayMainView is navigated into MaskHost first, and QuickMainView then goes into the
            // PayMain region.
            _navManager.RequestNavigate<PayMainView>("MaskHost");
            _navManager.RequestNavigate<QuickMainView>("PayMain");
        }

        /// <summary>
        /// 选商品：收银页右侧展开商品选择，背景变暗
        /// </summary>
        private void OpenSelectGoods()
        {
            _navManager.RequestNavigate<SelectGoodsView>("SuperMarket_SelectGoods");
            // The Added message is published after the selection view is requested.
            _containerProvider.Resolve<IEventAggregator>().GetEvent<SelectedGoodsMessageEvent>().Publish(new MessageBase(MessageOpType.Added));
        }

        /// <summary>
        /// 临时商品/临时称重：输入价格（称重时还有重量）后，以临时商品（条码999999、999998中对应计价方式的一个）加入购物车
        /// </summary>
        private void AddTempGoods(bool isWeightGoods)
        {
            var showInfo = Pos.Instance.Data.ProductShowInfo;
            // Both temporary barcodes are fetched, and the first product whose weighing way
            // matches isWeightGoods is taken.
            var product = _productService.GetTemporaryProduct(new[] { "999999", "999998" }, showInfo?.IsShowProductSpec ?? true, EnumShowMode.Pay,
                showInfo?.IsCheckShowWeightUnit ?? false).FirstOrDefault(o => (o.WeightWayEnum == WeightWay.Weight) == isWeightGoods);
            if (product == null)
            {
                Toast.Show("临时商品不存在", MessageBoxImage.Warning);
                return;
            }

            // The view receives the flag, the product and a callback; the order changes only when
            // that callback runs.
            var parameters = new NavigationParameters
            {
                { "IsWeightGoods", isWeightGoods },
                { "ProductWeight", product },
                {
                    "Action", new Action<IDialogResult>(result =>
                    {
                        // Any result other than OK leaves the cart unchanged.
                        if (result.Result != ButtonResult.OK)
                            return;

                        if (isWeightGoods)
                        {
                            // For weighed goods, the entered price and weight strings become the
                            // product's sale price and the line's weight.
                            product.salePrice = result.Parameters.GetValue<string>("Price").ToDecimal();
                            Order.AddOrderItem(product, result.Parameters.GetValue<string>("Weight").ToDecimal(), WeightStatus.Stable);
                            return;
                        }

                        // For other goods, the entered amount becomes the sale price, and the line
                        // is added with weight 0.
                        product.salePrice = result.Parameters.GetValue<string>("Amount").ToDecimal();
                        Order.AddOrderItem(product, 0, WeightStatus.Stable);
                    })
                }
            };
            if (isWeightGoods)
            {
                _navManager.RequestNavigate<TempWeightGoodView>("MaskHost", parameters);
            }
            else
            {
                _navManager.RequestNavigate<TemporaryGoodsView>("MaskHost", parameters);
            }
        }

        /// <summary>
        /// 退货：超市版在右侧区域打开退货页，其他版本在遮罩层打开
        /// </summary>
        private void OpenRefundGoods()
        {
            // The version check picks the region; the same view opens in either case.
            _navManager.RequestNavigate<RefundGoodsView>(GlobalObject.SaleConfig.BusinessVersion == BusinessVersion.SuperMarket ? "SuperMarket_Right" : "MaskHost");
        }

        /// <summary>
        /// 开钱箱：授权后通过小票打印机打开
        /// </summary>
        private void OpenCashBox()
        {
            // The cash box opens only when authorization returns non-null args.
            AuthorityManager.Instance.Authorize(AuthorityKey.OpenTheCashBox, args =>
            {
                if (args != null)
                {
                    SettingViewModel.OpenCashBox(true);
                }
            });
        }

        #endregion

        #region 付款与会员

        /// <summary>
        /// 关闭支付结果页
        /// </summary>
        public void ClosePayResultView()
        {
            // The mask is closed only while the PayResult content is a PayResultView; otherwise
            // nothing happens.
            if (_navManager.GetContentByName(Consts.PayResult) is PayResultView)
            {
                _navManager.CloseMask(NavNames.MaskHost);
            }
        }

        /// <summary>
        /// 打开异常订单核销页，人工核销付款结果不明的订单
        /// </summary>
        public void ManualPay()
        {
            // The view model is resolved from the container and the dialog is shown modally over a
            // mask.
            var view = new ErrorOrderView { DataContext = _containerProvider.Resolve<ErrorOrderViewModel>() };
            view.ShowDialogTopmostMask();
        }

        /// <summary>
        /// 打开会员登录
        /// </summary>
        public void LoginMember()
        {
            // The parameter tells the member view that login started from the cashier.
            var parameters = new NavigationParameters
            {
                { "MemberOriginal", MemberSource.收银台登录 }
            };
            _navManager.RequestNavigate<MemberTabView>("SuperMarket_Right", parameters);
        }

        /// <summary>
        /// 支付弹框关闭后恢复收银首页的支付快捷键
        /// </summary>
        public void RegisterHomePay()
        {
            // The hot keys are re-registered on the resolved PayHomeViewModel.
            _containerProvider.Resolve<PayHomeViewModel>().RegisterHotHey();
        }

        #endregion
    }
}
