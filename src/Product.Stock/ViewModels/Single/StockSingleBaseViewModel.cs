/*
 * Base view model for a single-product stock operation screen (inbound, outbound, inventory count
 * or abandonment), where the subclass picks the operation through GetBussnissType and receives
 * scale readings through GetWeightBack. Construction starts a background load of the operation
 * types for that kind into InTypeList and selects the first one. Init then loads a product's
 * display state: the image, the quantity text formatted by weighing mode, and whether the weigh
 * command applies. Picking an "other" type opens TypeSelectedView in the MaskHost region. Its
 * callback stores the typed reason in ortherReson and sets the selection, and OrtherViewCheck lets
 * callers reopen that view.
 */
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Product.Core.Interfaces.Stock;
using Product.Core.Interfaces;
using Product.Infrastructure.Enums;
using Product.Model.Response;
using System.Windows.Input;
using Prism.Commands;
using Product.Model;
using Product.Stock.Business;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Dtos.Enums;
using Product.Infrastructure.Extensions;
using Product.Model.Stock;
using System.Windows;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Common.Util;
using System.Windows.Threading;
using MiveDor.Cashier.Common.Event;

namespace Product.Stock.ViewModels.Single
{
    public abstract class StockSingleBaseViewModel : BindableBase
    {
        protected readonly INavRegionManager _navRegionManager;
        protected readonly IProductStockService _productStockService;
        protected readonly IProductStockList _productStockList;
        protected readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Free-text reason entered for an "other" operation type. While it is empty, choosing an
        /// "other" type reverts the selection until TypeSelectCallBack supplies one. Subclasses
        /// send it with their requests.
        /// </summary>
        protected string ortherReson;

        /// <summary>
        /// Set by Init. Subclasses read it to choose between the last and the average purchase
        /// price.
        /// </summary>
        protected bool _isLastPrice;
        public StockSingleBaseViewModel(IEventAggregator eventAggregator, IProductStockService productStockService, INavRegionManager navRegionManager, IProductStockList productStockList)
        {
            _eventAggregator = eventAggregator;
            _navRegionManager = navRegionManager;
            _productStockList = productStockList;
            _productStockService = productStockService;
            GetWeighCommand = new DelegateCommand(GetWeighMethod);
            // FillComBox calls the abstract GetBussnissType while this base constructor is still
            // running, so an override runs before the subclass constructor body and must not
            // depend on subclass fields.
            FillComBox();
        }
        /// <summary>
        /// Decides which operation types FillComBox loads and which title and placeholder
        /// ShowOrtherView passes to the type selection view.
        /// </summary>
        public abstract WarehouseBussnissType GetBussnissType();


        #region ICommand

        private ICommand _getWeighCommand;
        public ICommand GetWeighCommand
        {
            get { return _getWeighCommand; }
            private set
            {
                if (Equals(_getWeighCommand, value)) return;
                _getWeighCommand = value;
                OnPropertyChanged(ConstantsClass.GetWeighCommand);
            }
        }

        #endregion ICommand

        #region InStock

        private ObservableCollection<ComboxItemModel> _inTypeList;

        public ObservableCollection<ComboxItemModel> InTypeList
        {
            get => _inTypeList;
            set
            {
                if (Equals(_inTypeList, value)) return;
                _inTypeList = value;
                OnPropertyChanged(ConstantsClass.InTypeList);
            }
        }

        private ComboxItemModel _selectedItem;

        public ComboxItemModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (Equals(_selectedItem, value)) return;
                // InTypeSelectChanged runs before the field changes, so it still receives the
                // previous item to revert to.
                InTypeSelectChanged(value, _selectedItem);
                SetProperty(ref _selectedItem, value);
            }
        }

        #endregion InStock

        #region StockInfo

        private ProductStockExtendDto _stockInfo;
        public ProductStockExtendDto StockInfo
        {
            get { return _stockInfo; }
            set
            {
                if (Equals(_stockInfo, value)) return;
                _stockInfo = value;
                OnPropertyChanged(ConstantsClass.StockInfo);
            }
        }

        private string _imageUrl = "pack://application:,,,/MiveDor.Cashier.UI;component/Images/Default/pIcon.png";

        public string ImageUrl
        {
            get => _imageUrl;
            set
            {
                if (string.Equals(_imageUrl, value, StringComparison.Ordinal)) return;
                _imageUrl = value;
                OnPropertyChanged(ConstantsClass.ImageUrl);
            }
        }

        private string _invNum;

        public string InvNum
        {
            get => _invNum;
            set
            {
                if (string.Equals(_invNum, value, StringComparison.Ordinal)) return;
                _invNum = value;
                OnPropertyChanged(ConstantsClass.InvNum);
            }
        }

        private bool _isWeigh;

        public bool IsWeigh
        {
            get { return _isWeigh; }
            set
            {
                if (_isWeigh == value) return;
                _isWeigh = value;
                OnPropertyChanged(ConstantsClass.IsWeigh);
            }
        }

        private bool _isDecimal;

        public bool IsDecimal
        {
            get { return _isDecimal; }
            set
            {
                if (_isDecimal == value) return;
                _isDecimal = value;
                OnPropertyChanged(ConstantsClass.IsDecimal);
            }
        }

        private Visibility _defultImgVisibility;

        public Visibility DefultImgVisibility
        {
            get => _defultImgVisibility;
            set
            {
                if (_defultImgVisibility == value) return;
                _defultImgVisibility = value;
                OnPropertyChanged(ConstantsClass.DefultImgVisibility);
            }
        }

        #endregion StockInfo

        #region CopyBarCode

        private ICommand _copyBarCodeCommand;

        public ICommand CopyBarCodeCommand
        {
            get => _copyBarCodeCommand;
            set
            {
                if (Equals(_copyBarCodeCommand, value)) return;
                _copyBarCodeCommand = value;
                OnPropertyChanged(ConstantsClass.CopyBarCodeCommand);
            }
        }

        #endregion CopyBarCode

        /// <summary>
        /// Acts only when IsWeigh is set. A normal scale status passes the net weight formatted to
        /// three decimals, e.g. 1.2345 becomes "1.235", and N3 also inserts the current culture's
        /// group separators. Any other status shows a toast and passes nothing.
        /// </summary>
        private void GetWeighMethod()
        {
            if (IsWeigh)
            {
                if (WeightMessage.WeightStatus == WeightStatus.Normal)
                {
                    GetWeightBack((WeightMessage.NetWeight).ToString("N3"));
                }
                else
                {
                    Toast.Show("未检测到重量，请重新放置商品");
                    return;
                }
            }
        }

        /// <summary>
        /// Receives the formatted weight string from GetWeighMethod. Subclasses decide which
        /// quantity field it fills.
        /// </summary>
        public abstract void GetWeightBack(string str);

        /// <summary>
        /// Returns true when nothing is selected, or when the selection is an "other" type, in
        /// which case it also reopens the reason view. Returns false for any ordinary type.
        /// </summary>
        public bool OrtherViewCheck()
        {
            if (SelectedItem == null) return true;
            if (SelectedItem.Id.OrtherType())
            {
                ShowOrtherView();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reacts to a new selection before it is stored. Only "other" types get special handling.
        /// </summary>
        private void InTypeSelectChanged(ComboxItemModel newComboxItem, ComboxItemModel oldComboxItem)
        {
            if (newComboxItem == null) return;
            if (newComboxItem.Id.OrtherType())
            {
                if (string.IsNullOrEmpty(ortherReson))
                {
                    // With no reason yet, the old item is restored later at ContextIdle priority,
                    // after the current setter and binding update finish. A null old item is
                    // harmless because the setter's early return ignores it. TypeSelectCallBack
                    // sets the final choice once the view reports back.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
                    {
                        Task.Delay(5).Wait();
                        SelectedItem = oldComboxItem;
                    }));
                }
                // Opens the view even when a reason already exists, so the reason can be edited.
                ShowOrtherView();
            }
        }

        /// <summary>
        /// Passes the full type list and the current reason to TypeSelectedView. Title and
        /// placeholder are chosen by operation kind, and any kind not in the switch leaves them
        /// unset.
        /// </summary>
        private void ShowOrtherView()
        {
            var bType = GetBussnissType();
            NavigationParameters keyValuePairs = new NavigationParameters();
            TypeSelectedPara typeSelectedPara = new TypeSelectedPara();
            typeSelectedPara.Items = InTypeList.ToList();
            typeSelectedPara.Reason = ortherReson;
            switch (bType)
            {
                case WarehouseBussnissType.InboundOperation:
                    typeSelectedPara.Placeholder = "请输入10字以内的入库类型";
                    typeSelectedPara.Title = "选择入库类型";
                    break;
                case WarehouseBussnissType.TakeOutOperation:
                    typeSelectedPara.Placeholder = "请输入10字以内的出库类型";
                    typeSelectedPara.Title = "选择出库类型";
                    break;
                case WarehouseBussnissType.InventoryOperation:
                    typeSelectedPara.Placeholder = "请输入10字以内的盘点类型";
                    typeSelectedPara.Title = "选择盘点类型";
                    break;
                case WarehouseBussnissType.Abandonment:
                    typeSelectedPara.Placeholder = "请输入10字以内的废弃类型";
                    typeSelectedPara.Title = "选择废弃类型";
                    break;
            }
            keyValuePairs.Add("para", typeSelectedPara);
            // The callback is stored on Common.TypeSelectedViewModel before navigation, so the
            // last caller to open the view receives its result.
            Common.TypeSelectedViewModel.CallBack = TypeSelectCallBack;
            _navRegionManager.NavProductRegion("MaskHost", "", "TypeSelectedView", "", "", keyValuePairs);

        }

        /// <summary>
        /// For an "other" type, SetProperty writes _selectedItem directly, bypassing the
        /// SelectedItem setter so InTypeSelectChanged does not reopen the view. Matching by Id
        /// returns the instance held in InTypeList, or null if none matches. Ordinary types go
        /// through the setter.
        /// </summary>
        private void TypeSelectCallBack(ComboxItemModel comboxItem, string reason)
        {
            if (comboxItem.Id.OrtherType())
            {
                ortherReson = reason;
                SetProperty(ref _selectedItem, InTypeList.Where(x => x.Id == comboxItem.Id).FirstOrDefault(), nameof(SelectedItem));
            }
            else
            {
                SelectedItem = comboxItem;
            }
        }

        /// <summary>
        /// Runs on the thread pool and replaces InTypeList first, then adds items on the UI thread
        /// through Dispatcher.Invoke. Each Id is OperateType, or BusinessType as text when
        /// OperateType is empty. Empty or null data leaves the list empty and the selection
        /// unchanged.
        /// </summary>
        private void FillComBox()
        {
            Task.Run(async () =>
            {
                InTypeList = new ObservableCollection<ComboxItemModel>();
                var bType = GetBussnissType();
                List<InvOperateDictResultModel> data = await GetStockType(bType);
                if (data.IsNotNullAndEmpty())
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        foreach (var item in data)
                        {
                            InTypeList.Add(new ComboxItemModel() { Id = !string.IsNullOrEmpty(item.OperateType) ? item.OperateType : item.BusinessType?.ToString(), Name = item.OperateName });
                        }
                        SelectedItem = InTypeList[0];
                    });
                }
            });

        }

        public virtual void Init(ProductStockExtendDto product, bool isLastPrice)
        {
            _isLastPrice = isLastPrice;
            StockInfo = product;
            if (product == null)
            {
                // A null product only shows the default image. The quantity, weigh flag and image
                // URL keep their previous values.
                DefultImgVisibility = Visibility.Visible;
                return;
            }
            DefultImgVisibility = Visibility.Collapsed;
            ImageUrl = ResourceUtil.BuildOssmapImageUrl(product.CoverImageAddress);
            // Weight modes above Managed show up to three decimals, e.g. 2.5 becomes "2.5" and 3
            // becomes "3". Other modes round to a whole number, e.g. 2.6 becomes "3".
            if (StockInfo.WeightWay > WeightWay.Managed)
            {
                IsDecimal = true;
                InvNum = product.invQuantity.ToString("0.###");
            }
            else
            {
                IsDecimal = false;
                InvNum = product.invQuantity.ToString("0");
            }
            // Only the Weighing mode enables reading from the scale in GetWeighMethod.
            IsWeigh = StockInfo.WeightWay == WeightWay.Weighing;
        }

        #region APIMethod

        protected async Task<List<InvOperateDictResultModel>> GetStockType(WarehouseBussnissType bType)
        {
            return await _productStockService.GetStockType(bType);
        }



        #endregion APIMethod
    }
}
