/*
 * Drives the dialog that creates or edits a box-to-single pack relation: a box product (master)
 * that must be a standard item, a single product (slave), and how many singles one box holds.
 * Products reach PackProductContact by three routes: the SelectedGoodsView picker via GetProduct,
 * a barcode scan through OnScanBarCode and the AddPackType dialog into OnCallback, or a name
 * suggestion through PromptProduct and SelectPromptProduct. OnNavigatedTo must run first; it
 * subscribes to scans, resets the contact and, in edit mode, loads the relation and records its
 * original spec IDs. Confirm validates, sends the request to the pack service and, on success,
 * saves locally, publishes RefreshPackListEvent and closes.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;
using Product.Model;
using Product.Model.Pack;
using Product.Model.Response;
using System;
using System.Windows.Input;
using Product.Infrastructure;
using Product.Infrastructure.Enums;
using Product.Core.Interfaces;
using Product.Core.Events;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Model;
using System.Linq;
using MiveDor.Cashier.Dtos.Product;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using NLog;
using Product.Model.Request.PackReq;
using MiveDor.Cashier.Infrastructure.Extensions;

namespace Product.Main.ViewModel.Pack
{
    /// <summary>
    /// 新增商品打包
    /// </summary>
    public class AddProductPackViewModel : ProductBaseViewModel, INavigationAware
    {
        private readonly INavRegionManager _navRegionManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly IDialogService _dialogService;
        private readonly IProductPackService _productPackService;
        private readonly IProductService _productService;
        private readonly ILogger _logger;
        /// <summary>
        /// Set in OnNavigatedTo from the "isedit" parameter; it decides whether Confirm sends an Id
        /// and whether it ends in AddPack or EditPack.
        /// </summary>
        private bool _isEdit;
        private PackProductInfo _packProductContact;
        private string _receiveInput;
        private long _boxProductSpecId;
        private string _boxProductName;
        private long _singleProductSpecId;
        private string _singleProductName;
        private string _singleProductCount;
        /// <summary>
        /// Product found for the last scanned barcode, kept between OnScanBarCode and OnCallback.
        /// </summary>
        private SelectProductModelDto _scanBarCodeProduct;
        /// <summary>
        /// Open state of the suggestion list beside each field; PromptProduct opens at most one,
        /// and SelectPromptProduct uses it to know which side a suggestion fills.
        /// </summary>
        private bool _isDropDownOpenBox;
        private bool _isDropDownOpenSingle;
        private ObservableCollection<SelectProductModelDto> _productList;
        /// <summary>
        /// Upper limit for the single-product count. GetProduct, SelectPromptProduct and OnCallback
        /// set it to 999999 for items whose unit is "g", and back to this three-decimal value
        /// otherwise.
        /// </summary>
        private decimal _quantityMax = 9999999.999m;//散装数量

        public decimal QuantityMax
        {
            get => this._quantityMax;
            set
            {
                if (this._quantityMax == value)
                    return;
                this._quantityMax = value;
                this.OnPropertyChanged(nameof(this.QuantityMax));
            }
        }

        public bool IsEdit
        {
            get => this._isEdit;
            set
            {
                if (this._isEdit == value)
                    return;
                this._isEdit = value;
                this.OnPropertyChanged(nameof(this.IsEdit));
            }
        }

        public PackProductInfo PackProductContact
        {
            get => this._packProductContact;
            set
            {
                if (object.Equals(this._packProductContact, value))
                    return;
                this._packProductContact = value;
                // The three command properties build a new DelegateCommand on every read, so
                // raising their names here makes bound controls fetch fresh instances when the
                // contact object is replaced.
                this.OnPropertyChanged(nameof(this.BoxSelectClickCommand));
                this.OnPropertyChanged(nameof(this.SingleSelectClickCommand));
                this.OnPropertyChanged(nameof(this.SelectPromptProductCommand));
                this.OnPropertyChanged(nameof(this.PackProductContact));
                
            }
        }

        public string ReceiveInput
        {
            get => this._receiveInput;
            set
            {
                if (string.Equals(this._receiveInput, value, StringComparison.Ordinal))
                    return;
                this._receiveInput = value;
                this.OnPropertyChanged(nameof(this.ReceiveInput));
            }
        }

        public long BoxProductSpecId
        {
            get => this._boxProductSpecId;
            set
            {
                if (this._boxProductSpecId == value)
                    return;
                this._boxProductSpecId = value;
                this.OnPropertyChanged(nameof(this.BoxProductSpecId));
            }
        }

        public string BoxProductName
        {
            get => this._boxProductName;
            set
            {
                if (string.Equals(this._boxProductName, value, StringComparison.Ordinal))
                    return;
                this._boxProductName = value;
                this.OnPropertyChanged(nameof(this.BoxProductName));
            }
        }

        public long SingleProductSpecId
        {
            get => this._singleProductSpecId;
            set
            {
                if (this._singleProductSpecId == value)
                    return;
                this._singleProductSpecId = value;
                this.OnPropertyChanged(nameof(this.SingleProductSpecId));
            }
        }

        public string SingleProductName
        {
            get => this._singleProductName;
            set
            {
                if (string.Equals(this._singleProductName, value, StringComparison.Ordinal))
                    return;
                this._singleProductName = value;
                this.OnPropertyChanged(nameof(this.SingleProductName));
            }
        }

        public string SingleProductCount
        {
            get => this._singleProductCount;
            set
            {
                if (string.Equals(this._singleProductCount, value, StringComparison.Ordinal))
                    return;
                this._singleProductCount = value;
                this.OnPropertyChanged(nameof(this.SingleProductCount));
            }
        }

        public SelectProductModelDto ScanBarCodeProduct
        {
            get => this._scanBarCodeProduct;
            set
            {
                if (object.Equals(this._scanBarCodeProduct, value))
                    return;
                this._scanBarCodeProduct = value;
                this.OnPropertyChanged(nameof(this.ScanBarCodeProduct));
            }
        }

        public bool IsDropDownOpenBox
        {
            get => this._isDropDownOpenBox;
            set
            {
                if (this._isDropDownOpenBox == value)
                    return;
                this._isDropDownOpenBox = value;
                // Raised for the suggestion command as well, since its property returns a new
                // instance on each read.
                this.OnPropertyChanged(nameof(this.SelectPromptProductCommand));
                this.OnPropertyChanged(nameof(this.IsDropDownOpenBox));

            }
        }

        public bool IsDropDownOpenSingle
        {
            get => this._isDropDownOpenSingle;
            set
            {
                if (this._isDropDownOpenSingle == value)
                    return;
                this._isDropDownOpenSingle = value;
                this.OnPropertyChanged(nameof(this.SelectPromptProductCommand));
                this.OnPropertyChanged(nameof(this.IsDropDownOpenSingle));
            }
        }

        public ObservableCollection<SelectProductModelDto> ProductList
        {
            get => this._productList;
            set
            {
                if (object.Equals(this._productList, value))
                    return;
                this._productList = value;
                this.OnPropertyChanged(nameof(this.ProductList));
            }
        }

        /// <summary>
        /// Confirm and Cancel commands are created once and cached; the three select commands below
        /// are not.
        /// </summary>
        private DelegateCommand confirmCommand;
        public ICommand ConfirmCommand =>
            confirmCommand ?? (confirmCommand = new DelegateCommand(Confirm));


        private DelegateCommand cancelCommand;
        public ICommand CancelCommand =>
            cancelCommand ?? (cancelCommand = new DelegateCommand(Cancel));


        public DelegateCommand BoxSelectClickCommand => new DelegateCommand(BoxSelectClick);

        public DelegateCommand SingleSelectClickCommand => new DelegateCommand(SingleSelectClick);

        public DelegateCommand<SelectProductModelDto> SelectPromptProductCommand =>
            new DelegateCommand<SelectProductModelDto>(SelectPromptProduct);

        public AddProductPackViewModel(INavRegionManager navRegionManager, IEventAggregator eventAggregator,
            IDialogService dialogService, ILogger logger,
            IProductPackService productPackService, IProductService productService)
        {
            _navRegionManager = navRegionManager;
            _eventAggregator = eventAggregator;
            _dialogService = dialogService;
            _logger = logger;
            _productPackService = productPackService;
            _productService = productService;
        }

        /// <summary>
        /// Leaves without saving anything.
        /// </summary>
        private void Cancel()
        {
            Close();
        }

        /// <summary>
        /// Closes this view in the mask host region; called on cancel and after a successful save.
        /// </summary>
        private void Close()
        {
            _navRegionManager.CloseNavMaskHostRegion("MaskHost_NoClose",
                "AddProductPack", true);
        }

        /// <summary>
        /// 确定
        /// </summary>
        private async void Confirm()
        {
            // A validation failure shows its own toast, and no request is sent.
            if (!Verify()) return;

            // Request fields come from PackProductContact, where MasterName and SlaveName may hold
            // the 13-characters-plus-"..." form set by a picker choice or a scan.
            var reqModel = new AddProductPackReq();
            reqModel.MasterProductId = PackProductContact.MasterId;
            reqModel.MasterProductName = PackProductContact.MasterName;
            reqModel.MasterProductSpecId = PackProductContact.MasterSpecId;
            reqModel.ProductId = PackProductContact.SlaveId;
            reqModel.ProductName = PackProductContact.SlaveName;
            reqModel.ProductSpecId = PackProductContact.SlaveSpecId;
            reqModel.StoreId = Global.UserInfo.user_info.storeId;
            // Total carries SlaveNum as the text the user entered, already checked by Verify.
            reqModel.Total = PackProductContact.SlaveNum;

            // Only an edit sends Id; a new relation leaves it unset and takes its Id from the
            // response below.
            if (IsEdit)
            {
                reqModel.Id = 
                    PackProductContact.Id.ToString();
            }

            // The rest of the method resumes after the service replies, so the UI thread is not
            // blocked meanwhile.
            var result = await _productPackService.AddProductPack(reqModel);

            if (result != null && result.Success)
            {
                if (!IsEdit)
                {
                    // The server's Data is converted with ToLong and stored before AddPack, so the
                    // locally saved record carries the server-assigned Id.
                    PackProductContact.Id = result.Data.ToLong();
                    AddPack();
                }
                else
                {
                    EditPack();
                }
                
            }
            else
            {
                // A null result, or one with an empty message, falls back to the generic failure
                // text; the dialog stays open so the user can try again.
                Toast.Show(string.IsNullOrEmpty(result?.Message) ? "操作失败" : result.Message, System.Windows.MessageBoxImage.None);
            }
        }

        private void AddPack()
        {
            // Local save; the list refresh, the close and the success toast happen only when it
            // returns a value above 0.
            var b = _productPackService.AddPackInfo(PackProductContact);
            if (b > 0)
            {
                this._eventAggregator.GetEvent<RefreshPackListEvent>().Publish();
                Close();
                Toast.Show("箱单关系新增成功", System.Windows.MessageBoxImage.None);
            }
        }


        private void EditPack()
        {
            // isEditSpec ends true only when both spec IDs on the contact still equal those
            // recorded in OnNavigatedTo, meaning neither side was re-picked. Example: original box
            // spec 10 and single spec 20, user re-picks the single as 21, so the flag stays false.
            var isEditSpec = false;
            if (BoxProductSpecId == PackProductContact.MasterSpecId && SingleProductSpecId == PackProductContact.SlaveSpecId)
            {
                isEditSpec = true;
            }

            // The original spec IDs are passed alongside the edited contact, so the service
            // receives both the old and the current pairs.
            var b = _productPackService.EditPackInfo(PackProductContact, BoxProductSpecId, SingleProductSpecId, isEditSpec);
            if (b > 0)
            {
                this._eventAggregator.GetEvent<RefreshPackListEvent>().Publish();
                Close();
                Toast.Show("箱单关系编辑成功", System.Windows.MessageBoxImage.None);
            }
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure with a single toast: box
        /// chosen, count present, count above zero, whole number for a non-weighed single, single
        /// chosen.
        /// </summary>
        private bool Verify()
        {
            if (string.IsNullOrEmpty(PackProductContact.MasterName))
            {
                Toast.Show("请选择箱品", System.Windows.MessageBoxImage.None);
                return false;
            }
            if (string.IsNullOrEmpty(PackProductContact.SlaveNum))
            {
                Toast.Show("请输入数量", System.Windows.MessageBoxImage.None);
                return false;
            }
            if (Convert.ToDecimal(PackProductContact.SlaveNum) <= 0)
            {
                Toast.Show("数量必须大于0", System.Windows.MessageBoxImage.None);
                return false;
            }
            // A non-weighed single must be counted in whole units: "3" passes, while "2.5" and
            // even "2.0" fail because any "." is rejected.
            if (!PackProductContact.SlaveIsWeightWay)
            {
                if (PackProductContact.SlaveNum.Contains("."))
                {
                    Toast.Show("单品是标品，数量不能是小数", System.Windows.MessageBoxImage.None);
                    return false;
                }
            }
            if (string.IsNullOrEmpty(PackProductContact.SlaveName))
            {
                Toast.Show("请选择单品", System.Windows.MessageBoxImage.None);
                return false;
            }
            return true;
            
        }

        private void Enter()
        {
            var barcode = ReceiveInput;
            ReceiveInput = string.Empty;
            var param = new DialogParameters
            {
                { "barcode", barcode }
            };
            this._dialogService.ShowDialog("AddPackType", param, OnCallback);
        }

        private void BoxSelectClick()
        {
           
            GetProduct(PackType.Box);
        }



        private void SingleSelectClick()
        {
            GetProduct(PackType.Single);
        }


        /// <summary>
        /// The weighed flag is set only when a single item is picked. A box pick or a cancelled
        /// dialog leaves it as it was.
        /// </summary>
        private void GetProduct(PackType packgeType)
        {
           
            var param = new DialogParameters();
            // Only the box picker is limited to standard items; the single picker gets no pType
            // parameter.
            if (packgeType == PackType.Box)
            {
                //箱品为标品
                param.Add("pType", 0);//0标品 2标品+称重品 1称重品
            }
            // The callback runs when the picker closes; any result other than OK leaves the
            // contact untouched.
            this._dialogService.ShowDialog("SelectedGoodsView", param, delegate (IDialogResult dr)
            {
                if (dr.Result == ButtonResult.OK)
                {
                    // The picker returns its selection as JSON under "jsondata".
                    var obj = JsonConvert.DeserializeObject<SelectProductModelDto>(dr.Parameters.GetValue<string>("jsondata"));
                    if (packgeType == PackType.Box)
                    {
                        // The box check is repeated on the returned item. A non-zero pType shows
                        // the toast and leaves the box fields and the suggestion lists unchanged.
                        if (obj != null && obj.pType != 0)
                        {
                            Toast.Show("箱品必须是标品", System.Windows.MessageBoxImage.None);
                            return;
                        }

                        PackProductContact.MasterId = obj.Id;
                        PackProductContact.MasterSpecId = obj.SpecId;
                        // Names over 13 characters are cut to 13 plus "...", so a 20-character
                        // name becomes 16 characters. This shortened form is what Confirm later
                        // sends.
                        if (obj.pName.Length > 13)
                            PackProductContact.MasterName = obj.pName.Substring(0, 13) + "...";
                        else
                            PackProductContact.MasterName = obj.pName;
                        
                    }
                    else if (packgeType == PackType.Single)
                    {
                        PackProductContact.SlaveId = obj.Id;
                        PackProductContact.SlaveSpecId = obj.SpecId;
                        if (obj.pName.Length > 13)
                            PackProductContact.SlaveName = obj.pName.Substring(0, 13) + "...";
                        else
                            PackProductContact.SlaveName = obj.pName;
                        // Weighed only when the item is not Normal and its unit is not "g": a
                        // Normal item gives false, a gram-unit weighed item gives false, and a
                        // weighed item sold by another unit gives true.
                        if (obj.WeightWay == MiveDor.Cashier.Dtos.Enums.WeightWay.Normal || (obj.puName == "g" && obj.WeightWay != MiveDor.Cashier.Dtos.Enums.WeightWay.Normal))
                        {
                            PackProductContact.SlaveIsWeightWay = false;
                        }
                        else
                        {
                            PackProductContact.SlaveIsWeightWay = true;
                        }
                        // Gram-unit singles are capped at the integer 999999; every other single
                        // allows up to 9999999.999.
                        QuantityMax = obj.puName=="g"? 999999m : 9999999.999m;//散装数量
                    }
                    // Runs for both sides with the full, untruncated name, to offer matches for
                    // the other side.
                    PromptProduct(packgeType, obj.pName, obj.SpecId);

                }
            });
            

        }

        /// <summary>
        /// Closes both suggestion lists, then queries at most five products by the first three
        /// characters of the chosen name, and opens the list for the opposite side: a box pick
        /// suggests singles, and a single pick suggests boxes. For "Orange juice" the query text is
        /// "Ora", while a two-character name is used whole. An empty name or no match leaves both
        /// lists closed.
        /// </summary>
        private void PromptProduct(PackType packType, string productName, long specId)
        {
            IsDropDownOpenBox = false;
            IsDropDownOpenSingle = false;
            if (string.IsNullOrEmpty(productName))
                return;
            var param = productName.Length <= 3 ? productName : productName.Substring(0, 3);
            var productList =
                _productService.QueryProductByThreeName(param, specId, 5);
            if (productList != null && productList.Any())
            {
                // The first five results are copied into a new collection before the source list
                // is cleared, so clearing does not empty ProductList.
                ProductList = new ObservableCollection<SelectProductModelDto>(productList.Take(5));
                productList.Clear();
                if (packType == PackType.Box)
                    IsDropDownOpenSingle = true;
                else if (packType == PackType.Single)
                {
                    IsDropDownOpenBox = true;
                 }
            }


        }

        /// <summary>
        /// Which side a suggestion fills depends on which list is open, with single checked first;
        /// with neither open, the pick is ignored. The list is closed before the box check, so a
        /// rejected box suggestion still closes it.
        /// </summary>
        public void SelectPromptProduct(SelectProductModelDto info)
        {
            if (info == null)
                return;
            if (IsDropDownOpenSingle)
            {
                IsDropDownOpenSingle = false;
                // A suggestion sets SlaveIsWeightWay and QuantityMax by the same rule as a pick
                // from the list or a scan.
                PackProductContact.SlaveId = info.Id;
                PackProductContact.SlaveSpecId = info.SpecId;
                PackProductContact.SlaveName = info.pName;
                PackProductContact.SlaveIsWeightWay = info.WeightWay != MiveDor.Cashier.Dtos.Enums.WeightWay.Normal && info.puName != "g";
                QuantityMax = info.puName == "g" ? 999999m : 9999999.999m;//散装数量
            }
            else if (IsDropDownOpenBox)
            {
                IsDropDownOpenBox = false;
                if (info.pType != 0)
                {
                    Toast.Show("箱品必须是标品", System.Windows.MessageBoxImage.None);
                    return;
                }
                PackProductContact.MasterId = info.Id;
                PackProductContact.MasterSpecId = info.SpecId;
                // Suggestion names are stored as given, without the 13-character cut used by the
                // picker and scan paths.
                PackProductContact.MasterName = info.pName;
            }
        }

        /// <summary>
        /// Handles ScanBarCodeEvent while the view is active. The lookup result is kept in
        /// ScanBarCodeProduct. The AddPackType dialog then asks whether the code is for the box or
        /// the single, and OnCallback applies the stored product to that side.
        /// </summary>
        private void OnScanBarCode(string obj)
        {
            if (string.IsNullOrEmpty(obj))
                return;
          
            // Stored before the dialog opens, because OnCallback reads the product from this
            // property rather than from the dialog result.
            ScanBarCodeProduct = _productService.QueryProductByBarCode(obj);

            var param = new DialogParameters
            {
                { "barcode", obj }
            };
            this._dialogService.ShowDialog("AddPackType", param, OnCallback);


            // Written after the dialog has closed, since ShowDialog blocks until then.
            _logger.Info("新建箱单关系收到扫码条码：" + obj);
        }

        private void OnCallback(IDialogResult result)
        {
           
            // A dialog closed with no parameters means no side was chosen, so nothing changes.
            if (result.Parameters.Count == 0)
                return;

            // The weighed flag is set only when a single item is scanned. A box scan or a
            // barcode with no product leaves it as it was.
            var type = result.Parameters.GetValue<PackType>("type");
            // A barcode with no matching product makes the whole callback a no-op.
            if (ScanBarCodeProduct != null)
            {
                if (type == PackType.Box)
                {
                    if (ScanBarCodeProduct != null && ScanBarCodeProduct.pType != 0)
                    {
                        Toast.Show("箱品必须是标品", System.Windows.MessageBoxImage.None);
                        return;
                    }
                    PackProductContact.MasterId = ScanBarCodeProduct.Id;
                    PackProductContact.MasterSpecId = ScanBarCodeProduct.SpecId;
                    if (ScanBarCodeProduct.pName.Length > 13)
                        PackProductContact.MasterName = ScanBarCodeProduct.pName.Substring(0, 13) + "...";
                    else
                        PackProductContact.MasterName = ScanBarCodeProduct.pName;
                     
                }
                else if (type == PackType.Single)
                {
                    PackProductContact.SlaveId = ScanBarCodeProduct.Id;
                    PackProductContact.SlaveSpecId = ScanBarCodeProduct.SpecId;
                    if (ScanBarCodeProduct.pName.Length > 13)
                        PackProductContact.SlaveName = ScanBarCodeProduct.pName.Substring(0, 13) + "...";
                    else
                        PackProductContact.SlaveName = ScanBarCodeProduct.pName;
                    if (ScanBarCodeProduct.WeightWay == MiveDor.Cashier.Dtos.Enums.WeightWay.Normal || (ScanBarCodeProduct.puName == "g" && ScanBarCodeProduct.WeightWay != MiveDor.Cashier.Dtos.Enums.WeightWay.Normal))
                    {
                        PackProductContact.SlaveIsWeightWay = false;
                    }
                    else
                    {
                        PackProductContact.SlaveIsWeightWay = true;
                    }
                    QuantityMax = ScanBarCodeProduct.puName == "g" ? 999999m : 9999999.999m;//单品时修改数量长度
                    
                }
                // Same follow-up as a picker choice: suggestions for the other side, based on the
                // full product name.
                PromptProduct(type, ScanBarCodeProduct.pName, ScanBarCodeProduct.SpecId);

            }

        }

        /// <summary>
        /// Returning true makes Prism reuse this instance for every navigation to the view, so
        /// OnNavigatedTo has to reset the state itself.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Pairs with the Subscribe in OnNavigatedTo. Scans are not handled while the view is
            // inactive, and a reused instance does not subscribe twice.
            this._eventAggregator.GetEvent<ScanBarCodeEvent>().Unsubscribe(OnScanBarCode);
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            this._eventAggregator.GetEvent<ScanBarCodeEvent>().Subscribe(OnScanBarCode);
           
            // A fresh contact for every visit; without it, a reused instance would carry over the
            // previous relation.
            PackProductContact = new PackProductInfo();
            IsDropDownOpenBox = false;
            IsDropDownOpenSingle = false;
            // A missing "isedit" parameter reads as false, so the view opens in add mode.
            IsEdit = navigationContext.Parameters.GetValue<bool>("isedit");
            if (IsEdit)
            {
                var param = navigationContext.Parameters.GetValue<string>("jsondata");
                // Edit mode with no "jsondata" keeps the blank contact while IsEdit stays true.
                if (string.IsNullOrEmpty(param))
                    return;

                var detail = JsonConvert.DeserializeObject<PackProductInfo>(param);
                if (detail != null)
                {
                    PackProductContact = detail;
                    // These originals are what EditPack compares against the contact's current
                    // spec IDs.
                    BoxProductSpecId = detail.MasterSpecId;
                    SingleProductCount = detail.SlaveNum;
                    SingleProductSpecId = detail.SlaveSpecId;
                    
                }
            }

        }
    }
}
