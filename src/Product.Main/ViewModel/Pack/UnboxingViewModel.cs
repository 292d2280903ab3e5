/*
 * Drives a dialog that either unpacks boxed stock into single units or consolidates single units
 * into boxes for one master/slave product pair. OnNavigatedTo reads the mode flag and the JSON
 * product data, sets the texts and the conversion factor SlaveNum, then starts a background stock
 * refresh. As the user types a box count, the UnboxingCount setter derives SingleCount from it and
 * SlaveNum. Confirm validates the input, sends the request to the unpack or consolidate service
 * according to IsUnBoxing, closes the dialog on success and reports the outcome by toast.
 * OnNavigatedTo must run first, since Confirm and the count conversion rely on packProductInfo and
 * SlaveNum.
 */
using Prism.Commands;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Regions;
using MiveDor.Cashier.Common.Toast;
using NLog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Newtonsoft.Json;
using Product.Core.Interfaces;
using Product.Infrastructure.Extensions;
using Product.Main.Views.Pack;
using Product.Model.Pack;
using Product.Model.Request;
using Product.Model.Request.PackReq;
using Product.Model.Response;
using Product.Service;

namespace Product.Main.ViewModel.Pack
{
    /// <summary>
    /// 商品拆箱合箱 ViewModel
    /// </summary>
    public class UnboxingViewModel : BindableBase, INavigationAware
    {
        private readonly IContainerProvider _containerProvider;

        private readonly INavRegionManager _navRegionManager;

        private readonly ILogger _logger;

        private readonly ProductStockService _productStockService;
        private readonly IProductPackService _productPackService;

        /// <summary>
        /// Holds the view passed in through LoadedCommand.
        /// </summary>
        public UnboxingView _currentView = null;


        /// <summary>
        /// True selects unpacking (box to single), false selects consolidation (single to box); set
        /// once per navigation and read again by Confirm to pick the service call and the success
        /// message.
        /// </summary>
        private bool _isUnBoxing;

        public bool IsUnBoxing
        {
            get
            {
                return _isUnBoxing;
            }
            set
            {
                if (_isUnBoxing == value)
                    return;
                _isUnBoxing = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsUnBoxing)));
            }
        }

        private string _titleText;

        public string TitleText
        {
            get
            {
                return _titleText;
            }
            set
            {
                if (String.Equals(_titleText, value, StringComparison.Ordinal))
                    return;
                _titleText = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(TitleText)));
            }
        }

        private PackProductInfo _packProductInfo;

        public PackProductInfo packProductInfo
        {
            get
            {
                return _packProductInfo;
            }
            set
            {
                if (Object.Equals(_packProductInfo, value))
                    return;
                _packProductInfo = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(packProductInfo)));
            }
        }

        private string _coverImageAddress;

        public string CoverImageAddress
        {
            get
            {
                return _coverImageAddress;
            }
            set
            {
                if (String.Equals(_coverImageAddress, value, StringComparison.Ordinal))
                    return;
                _coverImageAddress = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(CoverImageAddress)));
            }
        }

        private string _pName;

        public string pName
        {
            get
            {
                return _pName;
            }
            set
            {
                if (String.Equals(_pName, value, StringComparison.Ordinal))
                    return;
                _pName = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(pName)));
            }
        }

        /// <summary>
        /// Multiplier from one entered box to single units, parsed from packProductInfo.SlaveNum
        /// with decimal.Zero passed as the fallback.
        /// </summary>
        private decimal _slaveNum;

        public decimal SlaveNum
        {
            get
            {
                return _slaveNum;
            }
            set
            {
                if (Decimal.Equals(_slaveNum, value))
                    return;
                _slaveNum = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(SlaveNum)));
            }
        }

        private string _statusText;

        public string StatusText
        {
            get
            {
                return _statusText;
            }
            set
            {
                if (String.Equals(_statusText, value, StringComparison.Ordinal))
                    return;
                _statusText = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(StatusText)));
            }
        }

        private string _unboxingCount;

        public string UnboxingCount
        {
            get
            {
                return _unboxingCount;
            }
            set
            {
                if (String.Equals(_unboxingCount, value, StringComparison.Ordinal))
                    return;
                // SlaveNum must already be set when this runs, because SingleCount is computed
                // only here; changing SlaveNum later does not recompute it.
                SetProperty(ref _unboxingCount, value);
                if (!string.IsNullOrEmpty(value))
                {
                    // For example, an input of "3" with SlaveNum 12 gives "36", and "2.5" with
                    // SlaveNum 4 gives "10", since the "0.##" format drops trailing zeros and
                    // keeps at most two decimals.
                    SingleCount = (_unboxingCount.ToDecimal(decimal.Zero) * SlaveNum).ToString("0.##");
                }
                else
                {
                    // Clearing the input clears the derived count rather than showing zero.
                    SingleCount = null;
                }
            }
        }

        private string _singleCount;

        public string SingleCount
        {
            get
            {
                return _singleCount;
            }
            set
            {
                if (String.Equals(_singleCount, value, StringComparison.Ordinal))
                    return;
                _singleCount = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(SingleCount)));
            }
        }

        private string _singleUnit;

        public string SingleUnit
        {
            get
            {
                return _singleUnit;
            }
            set
            {
                if (String.Equals(_singleUnit, value, StringComparison.Ordinal))
                    return;
                _singleUnit = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(SingleUnit)));
            }
        }

        public UnboxingViewModel(IContainerProvider containerProvider, INavRegionManager navRegionManager, ILogger logger
            , ProductStockService productStockService, ProductPackService productPackService)
        {
            _containerProvider = containerProvider;
            _navRegionManager = navRegionManager;
            _logger = logger;
            _productStockService = productStockService;
            _productPackService = productPackService;
        }

        /// <summary>
        /// 取消
        /// </summary>
        public DelegateCommand CancelCommand => new DelegateCommand(Cancel);

        /// <summary>
        /// 确认
        /// </summary>
        public DelegateCommand ConfirmCommand => new DelegateCommand(Confirm);
        /// <summary>
        /// 加载
        /// </summary>
        public DelegateCommand<UnboxingView> LoadedCommand => new DelegateCommand<UnboxingView>(Loaded);

        /// <summary>
        /// Stores the view handed over by LoadedCommand.
        /// </summary>
        private void Loaded(UnboxingView currentView)
        {
            _currentView = currentView;
        }

        private void Cancel()
        {
            // Closes this view inside the "MaskHost_NoClose" region; Confirm also calls this to
            // dismiss the dialog after a successful operation.
            _navRegionManager.CloseNavMaskHostRegion("MaskHost_NoClose", nameof(UnboxingView), true);
        }

        /// <summary>
        /// Declared async void so it can run directly as a command handler, which means no caller
        /// can observe its failures; the try/catch below is the only handling.
        /// </summary>
        private async void Confirm()
        {
            // Checks that the count is present and the product data loaded before any request is
            // built or the loading window is shown.
            if (string.IsNullOrEmpty(UnboxingCount))
            {
                Toast.Show("请输入数量", MessageBoxImage.None);
                return;
            }
            if (packProductInfo == null)
            {
                Toast.Show("数据为空,请重新选择", MessageBoxImage.None);
                return;
            }
            OpenProductPackReq request = new OpenProductPackReq();
            request.MasterId = packProductInfo.MasterId; //主商品 Id
            request.MasterSpecId = packProductInfo.MasterSpecId; //主商品规格Id
            // The entered box count itself is sent, not the derived SingleCount.
            request.Num= UnboxingCount.ToDecimal(decimal.Zero); //打包数量
            ProductResBase<string> resContent = new ProductResBase<string>();
            // Shown before the try block, so both the success path and the catch block must close
            // it.
            LoadingWindowHelper.ShowLoading("操作中...");
            try
            {
                // The same request shape serves both operations; only the service method differs.
                if (IsUnBoxing)
                {
                    resContent = await _productPackService.ManualUnpacking(request); //拆箱
                }
                else
                {
                    resContent = await _productPackService.ContainerConsolidation(request); //合箱
                }
                LoadingWindowHelper.CloseLoading();
                string msg = string.Empty;
                // A null response and a response with Success false both take the else branch.
                if (resContent != null && resContent.Success)
                {
                    msg = IsUnBoxing ? "拆箱成功" : "合箱成功";
                    // The dialog is closed before the success toast appears; on failure it stays
                    // open so the user can retry.
                    Cancel();
                }
                else
                {
                    // The server's message is preferred, with a generic text used when it is null
                    // or empty.
                    msg = string.IsNullOrEmpty(resContent?.Message) ? "操作异常" : resContent.Message;
                }

                Toast.Show(msg, MessageBoxImage.None);
            }
            catch(Exception ex)
            {
                // Exceptions are only logged and no toast is shown, so the user sees just the
                // loading window closing.
                LoadingWindowHelper.CloseLoading();
                _logger.Error($"拆合箱错误：{ex.Message}");
            }
        }

        /// <summary>
        /// 查询商品库存
        /// </summary>
        private async void QueryStockQuantity()
        {
            // Runs fire-and-forget from OnNavigatedTo: it asks for both spec ids in a single batch
            // request, writes the returned rows over the local stock via UpdateCoverBatchSync,
            // then copies the quantities into packProductInfo.
            try
            {
                List<long> list = new List<long>();
                list.Add(packProductInfo.MasterSpecId);
                list.Add(packProductInfo.SlaveSpecId);
                InvBatchInfoReq request = new InvBatchInfoReq();
                request.productSpecIdList = list;
                var getProductRes = await _productStockService.GetBatchInventory(request);
                // A null response or an empty list leaves both the local stock and packProductInfo
                // unchanged.
                if (getProductRes != null && getProductRes.InventoryInfoReq != null && getProductRes.InventoryInfoReq.Any())
                {
                    _productStockService.UpdateCoverBatchSync(getProductRes.InventoryInfoReq); //更新覆盖库存(同步)
                    var findCurrentMasterProduct = getProductRes.InventoryInfoReq.Find(f => f.ProductSpecId == packProductInfo.MasterSpecId);
                    // If the master spec is missing from the result, the existing MasterNum is
                    // kept rather than zeroed.
                    packProductInfo.MasterNum = findCurrentMasterProduct != null ? findCurrentMasterProduct.InvQuantity.ToDecimal(decimal.Zero) : packProductInfo.MasterNum;
                    var findCurrentSlaveProduct = getProductRes.InventoryInfoReq.Find(f => f.ProductSpecId == packProductInfo.SlaveSpecId);
                    // The slave quantity follows the same rule: it is replaced only when its spec
                    // id appears in the result.
                    packProductInfo.SlaveInvQuanity = findCurrentSlaveProduct != null ? findCurrentSlaveProduct.InvQuantity.ToDecimal(decimal.Zero) : packProductInfo.SlaveInvQuanity;
                }
            }
            catch(Exception ex)
            {
                // Errors are only logged; the dialog keeps whatever quantities came with the
                // navigation data.
                _logger.Error($"拆箱合箱-查询库存失败，原因：{ex.Message}");
                return;
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true lets Prism reuse this instance for every navigation, so OnNavigatedTo
            // must reset all per-product state each time.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            
        }

        /// <summary>
        /// Reads the mode and product data passed by the caller, then derives the display texts and
        /// the conversion factor before querying live stock.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            IsUnBoxing = navigationContext.Parameters.GetValue<bool>("isUnBoxing");
            // Title and status texts both follow the mode, so they must be set after IsUnBoxing.
            TitleText = IsUnBoxing ? "拆箱（箱>单）" : "合箱（单>箱）";
            StatusText = IsUnBoxing ? "新增" : "扣减";
            string jsonData = navigationContext.Parameters.GetValue<string>("jsondata");
            // The product arrives as a JSON string under the key "jsondata" and is deserialized
            // into a PackProductInfo.
            packProductInfo = JsonConvert.DeserializeObject<PackProductInfo>(jsonData);
            // When the data is null the method stops before SlaveNum and the stock query; Confirm
            // checks packProductInfo again and refuses to send.
            if (packProductInfo == null)
            {
                Toast.Show("数据为空,请重新选择", MessageBoxImage.None);
                return;
            }
            // Set before any count is entered, so later input converts with this product's factor.
            SlaveNum = packProductInfo.SlaveNum.ToDecimal(decimal.Zero);
            QueryStockQuantity();
        }
    }
}
