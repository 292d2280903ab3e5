/*
 * Drives the screen for creating, editing or viewing a multi-spec group: one master product, whose
 * stock is deducted, linked to up to 20 spec products that share its stock. Navigation parameters
 * seed the state; with "jsondata" an existing group is loaded, without it the screen starts empty.
 * AddMethod and EditMultiSpec open Prism dialogs that fill MultiSpecProduct and SlaveProductList,
 * and DeleteSlaveProduct trims the list while recording removed spec ids. Ok checks both parts,
 * sends them to IProductPackService.MultiSpecCreateOrUpdate, updates the service's local copy,
 * publishes RefrashMultipleSpecListEvent and closes the region. OnNavigatedFrom nulls the shared
 * state, so later code paths re-create collections when they find null.
 */
using NLog;
using Product.Core;
using Product.Core.Events;
using Product.Core.Interfaces;
using Product.Infrastructure;
using Product.Infrastructure.Enums;
using Product.Model;
using Product.Model.Pack;
using Product.Model.Product;
using Product.Model.Request.PackReq;
using Product.Model.Response;
using Product.Model.Response.PackRes;
using Product.Service;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using Prism.Services.Dialogs;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Dtos.Product;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Navigation;

namespace Product.Main.ViewModel.MultipleSpec
{
    /// <summary>
    /// 多规格新增/编辑 主从商品选择
    /// </summary>
    internal class AddMultiSpecRelationViewModel : ProductBaseViewModel, INavigationAware
    {
        readonly IContainerProvider _containerProvider;
        private readonly INavRegionManager _navRegionManager;
        private IEventAggregator _eventAggregator;
        private readonly IDialogService _dialogService;
        private readonly IProductPackService _productPackService;
        private readonly NLog.ILogger _logger;
        /// <summary>
        /// Set to true on every OnNavigatedTo and cleared the first time EditMultiSpec runs in edit
        /// mode, so the OldMultiSpecProduct snapshot is taken once per visit.
        /// </summary>
        private bool _isFirst;

        /// <summary>
        /// The initial text matches the text the IsMasterProduct setter assigns for false, so the
        /// button reads the same before and after a reset.
        /// </summary>
        private string _btnText = "请添加一个主商品(库存扣减商品)";
        public string BtnText
        {
            get
            {
                return _btnText;
            }

            set
            {
                if (string.Equals(_btnText, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref _btnText, value);
            }
        }

        private string _addTipText = string.Empty;
        /// <summary>
        /// 新增提示语
        /// </summary>
        public string AddTipText
        {
            get
            {
                return _addTipText;
            }

            set
            {
                if (string.Equals(_addTipText, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref _addTipText, value);
            }
        }

        private MultiSpecProductInfo _multiSpecProduct;
        /// <summary>
        /// The group being built. SelectMasterProduct replaces it with a new instance and
        /// OnNavigatedTo deserializes it. Its setter re-notifies the command properties, whose
        /// getters build a new DelegateCommand on every read.
        /// </summary>
        public MultiSpecProductInfo MultiSpecProduct
        {
            get
            {
                return _multiSpecProduct;
            }

            set
            {
                if (Equals(_multiSpecProduct, value))
                {
                    return;
                }

                _multiSpecProduct = value;
                RaisePropertyChanged(nameof(AddCommand));
                RaisePropertyChanged(nameof(EditMultiSpecCommand));
                RaisePropertyChanged(nameof(MultiSpecProduct));
            }
        }

        /// <summary>
        /// OnNavigatedFrom sets this to null, and SelectSlaveProduct re-creates it when it is null
        /// or empty.
        /// </summary>
        private ObservableCollection<SelectProductModelDto> _slaveProductList = new ObservableCollection<SelectProductModelDto>();
        /// <summary>
        /// 多规格从商品
        /// </summary>
        public ObservableCollection<SelectProductModelDto> SlaveProductList
        {
            get
            {
                return _slaveProductList;
            }

            set
            {
                if (Equals(_slaveProductList, value))
                {
                    return;
                }

                _slaveProductList = value;
                RaisePropertyChanged(nameof(AddCommand));
                RaisePropertyChanged(nameof(EditMultiSpecCommand));
                RaisePropertyChanged(nameof(DeleteSlaveProductCommand));
                RaisePropertyChanged(nameof(SlaveProductList));
            }
        }

        /// <summary>
        /// Spec ids removed through DeleteSlaveProduct. In edit mode, Ok counts any entry here as a
        /// change that needs saving.
        /// </summary>
        private List<long> _editRemoveSlaveList = new List<long>();
        /// <summary>
        /// 从商品中删除的列表
        /// </summary>
        public List<long> EditRemoveSlaveList
        {
            get
            {
                return _editRemoveSlaveList;
            }

            set
            {
                if (Equals(_editRemoveSlaveList, value))
                {
                    return;
                }

                _editRemoveSlaveList = value;
                RaisePropertyChanged(nameof(DeleteSlaveProductCommand));
                RaisePropertyChanged(nameof(EditRemoveSlaveList));
            }
        }

        private MultiSpecProductInfo _oldMultiSpecProduct;
        /// <summary>
        /// A Clone of MultiSpecProduct taken in EditMultiSpec before the user swaps the master or
        /// the specs. Ok uses its Id and its former spec ids when it is non-null.
        /// </summary>
        public MultiSpecProductInfo OldMultiSpecProduct
        {
            get
            {
                return _oldMultiSpecProduct;
            }

            set
            {
                if (Equals(_oldMultiSpecProduct, value))
                {
                    return;
                }

                _oldMultiSpecProduct = value;
                RaisePropertyChanged(nameof(EditMultiSpecCommand));
                RaisePropertyChanged(nameof(OldMultiSpecProduct));
            }
        }

        private bool _isMasterProduct = false;
        /// <summary>
        /// 是否添加了主商品
        /// </summary>
        public bool IsMasterProduct
        {
            get
            {
                return _isMasterProduct;
            }

            set
            {
                if (_isMasterProduct == value)
                {
                    return;
                }

                // SetProperty runs before BtnText changes, so the flag is already updated when the
                // new prompt is raised.
                SetProperty(ref _isMasterProduct, value);
                if (value)
                {
                    BtnText = "请添加规格商品(库存共享商品)";
                }
                else
                {
                    BtnText = "请添加一个主商品(库存扣减商品)";
                }

                RaisePropertyChanged(nameof(AddCommand));
                RaisePropertyChanged(nameof(EditMultiSpecCommand));
            }
        }

        private bool _isShowSlaveProduct = false;
        /// <summary>
        /// 是否添加了从属商品
        /// </summary>
        public bool IsShowSlaveProduct
        {
            get
            {
                return _isShowSlaveProduct;
            }

            set
            {
                if (_isShowSlaveProduct == value)
                {
                    return;
                }

                _isShowSlaveProduct = value;

                RaisePropertyChanged(nameof(EditMultiSpecCommand));
                RaisePropertyChanged(nameof(IsShowSlaveProduct));
            }
        }

        private bool _isViewMultiSpecDetailInfo = false;
        /// <summary>
        /// 是否查看多规格详情
        /// </summary>
        public bool IsViewMultiSpecDetailInfo
        {
            get
            {
                return _isViewMultiSpecDetailInfo;
            }

            set
            {
                if (_isViewMultiSpecDetailInfo == value)
                {
                    return;
                }

                _isViewMultiSpecDetailInfo = value;

                RaisePropertyChanged(nameof(IsViewMultiSpecDetailInfo));
            }
        }

        private bool _isEdit = false;
        /// <summary>
        /// 是否编辑
        /// </summary>
        public bool IsEdit
        {
            get
            {
                return _isEdit;
            }

            set
            {
                if (_isEdit == value)
                {
                    return;
                }

                _isEdit = value;

                RaisePropertyChanged(nameof(EditMultiSpecCommand));
                RaisePropertyChanged(nameof(IsEdit));
            }
        }

        private bool _isHideList = false;
        /// <summary>
        /// 是否隐藏列表页
        /// </summary>
        public bool IsHideList
        {
            get
            {
                return _isHideList;
            }

            set
            {
                if (_isHideList == value)
                {
                    return;
                }

                _isHideList = value;

                RaisePropertyChanged(nameof(IsHideList));
            }
        }

        /// <summary>
        /// 添加命令
        /// </summary>
        public DelegateCommand AddCommand => new DelegateCommand(AddMethod);

        /// <summary>
        /// 完成命令
        /// </summary>
        public DelegateCommand OkCommand => new DelegateCommand(Ok);

        /// <summary>
        /// 返回命令
        /// </summary>
        public DelegateCommand ReturnCommand => new DelegateCommand(Return);

        /// <summary>
        /// In edit mode this opens a chooser for swapping the master or changing the specs. Before
        /// any specs are shown it goes straight to master selection.
        /// </summary>
        public DelegateCommand EditMultiSpecCommand => new DelegateCommand(EditMultiSpec);

        public DelegateCommand<SelectProductModelDto> DeleteSlaveProductCommand => new DelegateCommand<SelectProductModelDto>(DeleteSlaveProduct);

        /// <summary>
        /// 添加多规格商品
        /// </summary>
        public AddMultiSpecRelationViewModel(IContainerProvider containerProvider, IEventAggregator eventAggregator, INavRegionManager navRegionManager, IDialogService dialogService
            , NLog.ILogger logger, IProductPackService productPackService)
        {
            _containerProvider = containerProvider;
            _eventAggregator = eventAggregator;
            _navRegionManager = navRegionManager;
            _dialogService = dialogService;
            _logger = logger;
            _productPackService = productPackService;
        }

        /// <summary>
        /// 点击新增
        /// </summary>
        public void AddMethod()
        {
            // A master must exist before specs can be picked, because SelectSlaveProduct reads the
            // master's type, weight way and spec id.
            if (!IsMasterProduct)
            {
                SelectMasterProduct();
                return;
            }

            SelectSlaveProduct();
        }

        /// <summary>
        /// 完成
        /// </summary>
        public async void Ok()
        {
            // No.说明：
            // 1、主、从商品都必须添加，否则错误提示
            // 2、从商品列表中至少需要一个商品
            if (!IsMasterProduct)
            {
                Toast.Show("请添加主商品和规格商品再进行操作", MessageBoxImage.None);
                return;
            }

            // This also covers SlaveProductList being null after OnNavigatedFrom.
            if (SlaveProductList == null || !SlaveProductList.Any())
            {
                Toast.Show("请添加规格商品再进行操作", MessageBoxImage.None);
                return;
            }

            var msg = string.Empty;
            // Id stays null for a new group. In edit mode one of the branches below sets it.
            var specCreateOrUpdate = new SpecCreateOrUpdateReq();

            // 是编辑界面
            if (IsEdit)
            {
                // OldMultiSpecProduct is only filled once EditMultiSpec has run in edit mode. If
                // it is still null, only the spec items can have changed. With no deletions and
                // the same spec ids there is nothing to save, so the screen just closes.
                if (OldMultiSpecProduct == null)
                {
                    if ((EditRemoveSlaveList != null && EditRemoveSlaveList.Any())
                        || !string.Equals(string.Join(",", SlaveProductList.Select(o => o.SpecId)), MultiSpecProduct.SlaveSpecIds, StringComparison.Ordinal))
                    {
                        specCreateOrUpdate.Id = MultiSpecProduct.Id;
                    }
                    else
                    {
                        Return();
                        return;
                    }
                }
                else
                {
                    // Reached when a snapshot exists, so the save targets the record that was
                    // being edited before any swap.
                    specCreateOrUpdate.Id = OldMultiSpecProduct?.Id;
                }

                msg = "修改成功";
            }
            else
            {
                msg = "新增成功";
            }


            // The master comes from MultiSpecProduct, which SelectMasterProduct may have replaced
            // during this visit.
            specCreateOrUpdate.MasterProduct = new ProductBean()
            {
                ProductId = MultiSpecProduct.MasterId,
                SpecId = MultiSpecProduct.MasterSpecId,
            };

            var slaveSpecIds = new StringBuilder();
            List<ProductBean> slaveProduct = new List<ProductBean>();
            foreach (var item in SlaveProductList)
            {
                // Falls back to ProductId when Id is 0.
                slaveProduct.Add(new ProductBean()
                {
                    ProductId = item.Id == 0 ? item.ProductId : item.Id,
                    SpecId = item.SpecId,
                });

                // Builds "11,12," for spec ids 11 and 12. The trailing comma is stripped with
                // Trim(',') before the value is stored.
                slaveSpecIds.Append(item.SpecId.ToString() + ",");
            }

            specCreateOrUpdate.SlaveProduct = slaveProduct;

            // Ok is async void, so the screen stays open while this awaits. A null response is
            // handled like a failure.
            var specCreateOrUpdateResp = await _productPackService.MultiSpecCreateOrUpdate(specCreateOrUpdate);
            if (specCreateOrUpdateResp != null && specCreateOrUpdateResp.Success)
            {
                // The local group data is only refreshed when the response carries a non-empty
                // DataList. The list refresh event and the close below still run on success
                // without it.
                if (specCreateOrUpdateResp.DataList != null && specCreateOrUpdateResp.DataList.Any())
                {
                    var oldSlaveSpecIds = MultiSpecProduct.SlaveSpecIds;
                    MultiSpecProduct.SlaveSpecIds = slaveSpecIds.ToString().Trim(',');
                    MultiSpecProduct.SlaveProductList = SlaveProductList;

                    if (IsEdit)
                    {
                        long msId = 0;
                        var slaveIds = string.Empty;

                        // 走这条线路表示OldMultiSpecProduct为空，规格商品变更过了。需要取保存前的规格
                        if (OldMultiSpecProduct == null)
                        {
                            msId = MultiSpecProduct.MasterSpecId;
                            slaveIds = oldSlaveSpecIds;
                        }
                        else
                        {
                            msId = OldMultiSpecProduct.MasterSpecId;
                            slaveIds = OldMultiSpecProduct.SlaveSpecIds;
                        }

                        // Receives the saved group, the server's DataList, and the master spec id
                        // and spec ids as they stood before the edit, taken from the snapshot or
                        // from the values captured above.
                        _productPackService.EditMultiSpecInfo(MultiSpecProduct, specCreateOrUpdateResp.DataList, msId, slaveIds);
                    }
                    else
                    {
                        _productPackService.AddMultiSpecInfo(MultiSpecProduct, specCreateOrUpdateResp.DataList);
                    }
                }

                // Published before Return, so other views reload the group list whether this was
                // an add or an edit.
                _eventAggregator.GetEvent<RefrashMultipleSpecListEvent>().Publish();
                Return();
            }
            else
            {
                // On failure the screen stays open and the server message is shown. "操作异常" is used
                // when the message is null or empty.
                msg = string.IsNullOrEmpty(specCreateOrUpdateResp?.Message) ? "操作异常" : specCreateOrUpdateResp?.Message;
            }

            // Also reached after a successful save, to show the success text chosen earlier.
            Toast.Show(msg, MessageBoxImage.None);
        }


        /// <summary>
        /// 返回
        /// </summary>
        public void Return()
        {
            // 关闭当前主界面
            _navRegionManager.CloseNavMaskHostRegion("MaskHost_NoClose", "AddMultiSpecRelationView", true);
        }

        /// <summary>
        /// 修改
        /// </summary>
        public void EditMultiSpec()
        {
            // While a master exists but no spec list is shown, editing only means picking the
            // master again.
            if (IsMasterProduct && !IsShowSlaveProduct)
            {
                SelectMasterProduct();

                return;
            }

            // 如果是编辑状态
            if (IsEdit)
            {
                if (_isFirst)
                {
                    // Taken once per visit, on the first call, so later swaps within the same
                    // visit keep the original Id and spec ids for Ok.
                    OldMultiSpecProduct = (MultiSpecProductInfo)MultiSpecProduct.Clone();
                    _isFirst = false;
                }
            }

            // The chooser returns a MultiSpecType under "type". Any result other than OK does
            // nothing.
            _dialogService.ShowDialog("SelectAddType", null, callback =>
            {
                if (callback.Result == ButtonResult.OK)
                {
                    var addType = callback.Parameters.GetValue<MultiSpecType>("type");
                    
                    if (addType == MultiSpecType.SlaveAdd)
                    {
                        SelectSlaveProduct();
                    }
                    else if (addType == MultiSpecType.MasterAdd)
                    {
                        SelectMasterProduct();

                        // Prism's ShowDialog is modal, so SelectMasterProduct has finished here.
                        // Once a snapshot exists, the record Id is copied onto MultiSpecProduct so
                        // the save updates the existing group.
                        if (!_isFirst)
                        {
                            MultiSpecProduct.Id = OldMultiSpecProduct.Id;
                        }
                    }
                }
            });
        }

        public void DeleteSlaveProduct(SelectProductModelDto obj)
        {
            if (obj == null)
            {
                // A null argument is ignored, as is an item that is not in the list.
                return;
            }

            // 必须是列表中存在的商品前提
            if (SlaveProductList.Contains(obj))
            {
                // 判断列表是否只存一个商品
                if (SlaveProductList.Count > 1)
                {
                    // At least one spec item always remains. Removing the last one only shows a
                    // toast.
                    SlaveProductList.Remove(obj);

                    if (EditRemoveSlaveList == null)
                    {
                        EditRemoveSlaveList = new List<long>();
                    }

                    // Recorded so that Ok, in edit mode, treats the deletion as a change even when
                    // the remaining ids look unchanged.
                    EditRemoveSlaveList.Add(obj.SpecId);
                }
                else
                {
                    Toast.Show("至少保留1件规格商品", MessageBoxImage.None);
                }
            }
        }

        /// <summary>
        /// 添加主商品的逻辑（上面已判断，除了第一次进去，还有切换主商品）
        /// </summary>
        private void SelectMasterProduct()
        {
            // "SelectedGoodsView" returns the chosen product as JSON under "jsondata" when it
            // closes with OK.
            _dialogService.ShowDialog("SelectedGoodsView", null, callBack =>
            {
                if (callBack.Result == ButtonResult.OK)
                {
                    // A fresh instance drops any earlier Id, which is why EditMultiSpec restores
                    // it from the snapshot.
                    MultiSpecProduct = new MultiSpecProductInfo();
  
                    var jsonData = callBack.Parameters.GetValue<string>("jsondata");
                    var model = Newtonsoft.Json.JsonConvert.DeserializeObject<SelectProductModelDto>(jsonData);
                    MultiSpecProduct.MasterId = model.Id;
                    MultiSpecProduct.MasterSpecId = model.SpecId;
                    MultiSpecProduct.MasterName = model.pName;
                    MultiSpecProduct.MasterBarCode = model.mnemonicCode;
                    MultiSpecProduct.MasterGoodsImage = model.CoverImageAddress;
                    MultiSpecProduct.MasterUnit = model.puName;
                    MultiSpecProduct.MasterSalePrice = model.SalePrice;
                    MultiSpecProduct.AvgPurchasePrice = model.AvgPurchasePrice;
                    MultiSpecProduct.MasterPType = model.pType;
                    MultiSpecProduct.MasterWeightWay = model.WeightWay;
                    // Setting this flag also switches BtnText to the spec prompt and re-notifies
                    // the commands.
                    IsMasterProduct = true;

                    AddTipText = "最多添加20件";
                }
            });
        }


        /// <summary>
        /// 添加从商品的逻辑（上面已判断，除了第一次进去，还有切换子商品）
        /// </summary>
        private void SelectSlaveProduct()
        {
            DialogParameters selectParams = new DialogParameters();
            // The picker receives its limit of 20 and the master's type, weight way and spec id,
            // so it can filter spec candidates against the master.
            selectParams.Add("MaxSelectCount", "20");
            selectParams.Add("MasterProductType", MultiSpecProduct.MasterPType);
            selectParams.Add("weightWay", ((int)MultiSpecProduct.MasterWeightWay).ToString());
            selectParams.Add("MasterSpecId", MultiSpecProduct.MasterSpecId.ToString());

            if (SlaveProductList != null && SlaveProductList.Any())
            {
                // Passes the current spec ids so the picker can show them as already chosen.
                selectParams.Add("SpecIds", SlaveProductList.Select(o => o.SpecId).ToList());
            }
            else
            {
                // Replaced here through the setter so the dialog callback has a collection to add
                // to.
                SlaveProductList = new ObservableCollection<SelectProductModelDto>();
            }

            _dialogService.ShowDialog("SelectProductView", selectParams, dr =>
            {
                if (dr.Result == ButtonResult.OK)
                {
                    List<SelectProductModelDto> products = dr.Parameters.GetValue<List<SelectProductModelDto>>("result"); ;
                    // An empty result while items are already listed clears the whole list. The
                    // flags and the stored ids are left as they are.
                    if ((products == null || !products.Any()) 
                        && (SlaveProductList != null && SlaveProductList.Any()))
                    {
                        // 如果返回列表为空
                        // 且当前列表有数据，那么当前列表全部清空操作
                        SlaveProductList.Clear();
                        return;
                    }

                    // 执行此之前一定都是有数据的情况下查询出来的
                    if (SlaveProductList != null && SlaveProductList.Any())
                    {
                        // 取原有数据与返回数据的交集
                        SlaveProductList.RemoveAll(t => !products.Any(z => z.SpecId == t.SpecId));
                    }

                    // Merges the result into the current list by SpecId. For example, a current
                    // list {1,2} and a result {2,3} gives {2,3}: 1 is dropped by the intersection
                    // above, 2 is kept once, and 3 is added.
                    try
                    {
                        // 判断获取返回数据是否重复
                        foreach (var item in products)
                        {
                            var r = SlaveProductList.FirstOrDefault(t => t.SpecId == item.SpecId);
                            if (r == null)
                            {
                                SlaveProductList.Add(item);
                            }
                        }

                        // Shows the list as soon as at least one spec item is present.
                        if (SlaveProductList.Count > 0)
                        {
                            IsShowSlaveProduct = true;
                            IsHideList = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        // On any exception during the merge, the loading indicator is closed and
                        // the error is logged. The partly merged list stays as it is.
                        LoadingWindowHelper.CloseLoading();//关闭加载进度条
                        _logger.Error("添加多规格子商品异常：" + ex?.ToString());
                    }
                }
            });
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true makes Prism reuse this instance for every navigation, so
            // OnNavigatedTo must reset all state.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // These setters raise change notifications, and code later in the visit checks for
            // null before using these members again.
            SlaveProductList = null;
            MultiSpecProduct = null;
            OldMultiSpecProduct = null;
            EditRemoveSlaveList = null;
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The resets run before the parameters are read, so a visit never keeps the previous
            // visit's flags. This one also restores BtnText to the master prompt.
            IsMasterProduct = false;
            IsShowSlaveProduct = false;
            IsHideList = false;
            _isFirst = true;
            // A missing key reads as false, which means create mode.
            IsEdit = navigationContext.Parameters.GetValue<bool>("isedit");
            IsViewMultiSpecDetailInfo = navigationContext.Parameters.GetValue<bool>("isViewMultiSpecData");
            string jsondata = navigationContext.Parameters.GetValue<string>("jsondata");
            if (jsondata != null)
            {
                // An existing group counts as having a master. The spec list is only shown when
                // the group carries spec items.
                MultiSpecProduct = Newtonsoft.Json.JsonConvert.DeserializeObject<MultiSpecProductInfo>(jsondata);
                IsMasterProduct = true;
                if (MultiSpecProduct.SlaveProductList != null && MultiSpecProduct.SlaveProductList.Any())
                {
                    IsShowSlaveProduct = true;
                    SlaveProductList = MultiSpecProduct.SlaveProductList;
                    IsHideList = false;
                }
                // In detail-view mode the spec list is hidden even when it has items.
                if (IsViewMultiSpecDetailInfo)
                {
                    IsShowSlaveProduct = false;
                }
            }
            else
            {
                // A fresh create hides the list and clears the tip text until a master is chosen.
                if (!IsViewMultiSpecDetailInfo && !IsEdit)
                {
                    IsHideList = true;
                    AddTipText = "";
                }
            }
        }
    }
}
