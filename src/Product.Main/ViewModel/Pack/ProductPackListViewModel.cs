/*
 * Shows a paged list of box-to-unit pack relations and lets the user unpack, pack, edit or delete
 * them (one at a time or in a batch) and toggle automatic unpacking. OnNavigatedTo raises _init so
 * that loading the cached AutoUnpack value into IsAutoUnPack does not call the server, then
 * LoadPack fetches page 1, and NextPage appends later pages until a short page marks the end.
 * Selection lives in two places: each row's IsSelected flag and the SelectedSource list, from
 * which SelectedCount is computed. RefreshPackListEvent reloads from page 1, and LoadPack
 * publishes the total through RefrashPackCountEvent for the main view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Product.Controls.Controls;
using Product.Core.Events;
using Product.Core.Interfaces;
using Product.Data.Helper;
using Product.Model;
using Product.Model.Pack;
using Product.Model.Request.PackReq;
using Product.Model.Response;
using Product.Service;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Common.Util;
using NLog;
using MiveDor.Cashier.Dtos;
using Newtonsoft.Json;
using MiveDor.Cashier.Common.Extens;
using Product.Infrastructure.Utils;
using MiveDor.Cashier.Infrastructure.Extensions;

namespace Product.Main.ViewModel.Pack
{
    public class ProductPackListViewModel : ProductBaseViewModel, INavigationAware
    {
        private readonly INavRegionManager _navRegionManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly IProductPackService _productPackService;
        private readonly DictionaryService _dictionaryService;
        /// <summary>
        /// Rows per request; NextPage treats any reply with fewer rows than this as the last page.
        /// </summary>
        private int pageSize = 4;
        /// <summary>
        /// 1-based number of the last page fetched; LoadPack resets it to 1, and NextPage raises it
        /// before fetching and lowers it again if the fetch returns null.
        /// </summary>
        private int pageNum = 1;
        /// <summary>
        /// True only while OnNavigatedTo runs; it keeps the IsAutoUnPack setter from contacting the
        /// server and makes NextPage do nothing.
        /// </summary>
        private bool _init = false;
        /// <summary>
        /// Set when a page comes back short; LoadPack does not clear it, so RefrashPackProduct and
        /// OnNavigatedFrom reset it before a fresh load.
        /// </summary>
        bool IsLastPage = false;
        /// <summary>
        /// Re-entry guard, true while NextPage is fetching, so a second call made during the fetch
        /// returns at once.
        /// </summary>
        bool IsQuary = false;
        private ObservableCollection<PackProductInfo> _productSource;

        public ObservableCollection<PackProductInfo> ProductSource
        {
            get { return _productSource; }
            set
            {
                if (Equals(_productSource, value)) return;
                _productSource = value;
                OnPropertyChanged(() => ProductSource);
            }
        }
        private bool _isAutoUnPack = false;
        /// <summary>
        /// Bound switch for automatic unpacking; a user change is sent to the server, while a
        /// change made during navigation only mirrors Global.InventoryCache.
        /// </summary>
        public bool IsAutoUnPack
        {
            get
            {
                return _isAutoUnPack;
            }
            set
            {
                if (_isAutoUnPack == value) return;
                SetProperty(ref _isAutoUnPack, value);
                // While _init is true the value comes from the cache, so nothing is sent back.
                if (!_init)
                {
                    // When RequireOnline returns false, the switch is flipped back to its previous
                    // value instead of being saved.
                    if(!OnlineValidUtil.RequireOnline())
                    {
						// modifyIsAutoUnPack is true only while the flip-back runs, so the setter
						// call it makes does not schedule yet another flip-back.
						if(!modifyIsAutoUnPack)
						{
							// The flip-back waits 20 ms and then runs on the UI thread, so it
							// happens after this setter call has returned rather than inside it.
							Task.Run(async () =>
							{
								await Task.Delay(20);
								InvocationHelper.DispatchInUiThread(() =>
								{
									modifyIsAutoUnPack = true;
									IsAutoUnPack = !_isAutoUnPack;
									modifyIsAutoUnPack = false;
								});
							});
						}
                    }
                    else
                    {
                        // If the server call fails, SetAutoUnpackSwitch only shows a toast; the
                        // property keeps the new value and the cache keeps the old one.
                        UpdateAutoPackSwitch(value);
                    }
                }
            }
        }

        /// <summary>
        /// Re-entry flag for the offline flip-back in the IsAutoUnPack setter.
        /// </summary>
        private bool modifyIsAutoUnPack = false;

        private bool isSelectedAll;
        /// <summary>
        /// Select-all switch; SelectedAll applies it only to rows already loaded in ProductSource.
        /// </summary>
        public bool IsSelectedAll
        {
            get
            {
                return isSelectedAll;
            }
            set
            {
                if (isSelectedAll == value) return;
                SetProperty(ref isSelectedAll, value);
                SelectedAll(value);
            }
        }
        /// <summary>
        /// Rows the user has ticked, kept alongside each row's IsSelected flag; SelectedCount is
        /// derived from it.
        /// </summary>
        private List<PackProductInfo> _selectedSource = new List<PackProductInfo>();

        public List<PackProductInfo> SelectedSource
        {
            get { return _selectedSource; }
            set
            {
                if (Equals(_selectedSource, value)) return;
                _selectedSource = value;
                OnPropertyChanged(() => SelectedSource);
            }
        }

        private int _selectedCount;
        public int SelectedCount
        {
            get { return _selectedCount; }
            set
            {
                if (_selectedCount == value) return;
                _selectedCount = value;
                OnPropertyChanged(() => SelectedCount);
            }
        }

        public DelegateCommand<PackProductInfo> UnpackCommand { get; }

        public DelegateCommand<PackProductInfo> PackCommand { get; }

        public DelegateCommand<PackProductInfo> EditCommand { get; }

        public DelegateCommand<PackProductInfo> DeleteCommand { get; }

        /// <summary>
        /// Run for a row's checkbox; OnIsCheck adds the row to SelectedSource or removes it, based
        /// on the row's IsSelected flag.
        /// </summary>
        private DelegateCommand<PackProductInfo> _isCheckCommand;
        public DelegateCommand<PackProductInfo> IsCheckCommand
        {
            get { return _isCheckCommand; }
            set
            {
                if (Equals(_isCheckCommand, value)) return;
                _isCheckCommand = value;
                OnPropertyChanged(() => IsCheckCommand);
            }
        }

        private DelegateCommand _batchDeleteCommand;

        public DelegateCommand BatchDeleteCommand
        {
            get { return _batchDeleteCommand; }
            set
            {
                if (Equals(_batchDeleteCommand, value)) return;
                _batchDeleteCommand = value;
                OnPropertyChanged(() => BatchDeleteCommand);
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="navRegionManager"></param>
        /// <param name="eventAggregator"></param>
        /// <param name="productPackService"></param>
        /// <param name="dictionaryService"></param>
        public ProductPackListViewModel(INavRegionManager navRegionManager,IEventAggregator eventAggregator,IProductPackService productPackService, DictionaryService dictionaryService)
        {
            this._navRegionManager = navRegionManager;
            this._eventAggregator = eventAggregator;
            this._productPackService = productPackService;
            this._dictionaryService = dictionaryService;
            UnpackCommand = new DelegateCommand<PackProductInfo>(OnUnpack);
            PackCommand = new DelegateCommand<PackProductInfo>(OnPack);
            EditCommand = new DelegateCommand<PackProductInfo>(OnEdit);
            DeleteCommand = new DelegateCommand<PackProductInfo>(OnDelete);
            IsCheckCommand = new DelegateCommand<PackProductInfo>(OnIsCheck);
            BatchDeleteCommand = new DelegateCommand(BatchDelete);
            // Another view can publish RefreshPackListEvent to make this list reload from page 1.
            _eventAggregator.GetEvent<RefreshPackListEvent>().Subscribe(RefrashPackProduct);
        }

        /// <summary>
        /// Fetches page 1 synchronously while the loading window is shown and replaces
        /// ProductSource. Each row gets full image URLs through ResourceUtil, and SlaveIsWeightWay
        /// becomes true only when SlaveWeightWay equals 1.
        /// </summary>
        private void LoadPack()
        {
            pageNum = 1;
            LoadingWindowHelper.ShowLoading("数据加载中...");
            var result = _productPackService.GetProductPack(out int totalCount, pageSize, pageNum);
            LoadingWindowHelper.CloseLoading();
            if (result != null)
            {
                result.ForEach(x =>
                {
                    x.MasterGoodsImage = ResourceUtil.BuildOssmapImageUrl(x.MasterGoodsImage);
                    x.SlaveGoodsImage = ResourceUtil.BuildOssmapImageUrl(x.SlaveGoodsImage);
                    x.SlaveIsWeightWay = x.SlaveWeightWay == 1;
                });
            }
            // This is reached even when result is null, which then gives an empty list.
            ProductSource = new ObservableCollection<PackProductInfo>(result ?? new List<PackProductInfo>());
            // The total count is published only when at least one row came back, so an empty
            // result leaves the main view's count as it was.
            if (ProductSource != null && ProductSource.Any())
            {
                _eventAggregator.GetEvent<RefrashPackCountEvent>().Publish(totalCount);
            }
        }

        /// <summary>
        /// Appends the next page to ProductSource; it is called from outside this class, for
        /// example when the list is scrolled to its end.
        /// </summary>
        public void NextPage()
        {
            // Nothing is fetched past the last page, during another fetch, or before the first
            // load has produced any rows.
            if (IsLastPage || IsQuary || ProductSource == null || ProductSource.Count == 0)
                return;
            if (!_init)
            {
                IsQuary = true;
                pageNum++;
                // Rows added here get image URLs and SlaveIsWeightWay set, as in LoadPack.
                List<PackProductInfo> result = _productPackService.GetProductPack(out int totalCount, pageSize, pageNum);
                // A null reply undoes the page increment, so the next call asks for the same page
                // again. Example: page 2 returns null, so pageNum goes back to 1 and the next call
                // requests page 2 again.
                if (result == null)
                {
                    pageNum--;
                    IsQuary = false;
                    return;
                }
                result.ForEach(x =>
                {
                    x.MasterGoodsImage = ResourceUtil.BuildOssmapImageUrl(x.MasterGoodsImage);
                    x.SlaveGoodsImage = ResourceUtil.BuildOssmapImageUrl(x.SlaveGoodsImage);
                    x.SlaveIsWeightWay = x.SlaveWeightWay == 1;
                });
                ProductSource.AddRange(result);
                // With pageSize 4, a page of 2 rows sets IsLastPage. If the final page holds
                // exactly 4 rows, the next call gets 0 rows, and since 0 < 4 that call sets the
                // flag.
                if (result?.Count < pageSize)
                {
                    IsLastPage = true;
                }

                IsQuary = false;
            }
        }

        /// <summary>
        /// 拆箱命令回调
        /// </summary>
        /// <param name="parameter"></param>
        private void OnUnpack(PackProductInfo parameter)
        {
            if (!OnlineValidUtil.RequireOnline())
            {
                return;
            }
            if (parameter == null) return;
            // The row travels to UnboxingView as JSON under "jsondata", and isUnBoxing set to true
            // selects unpacking; OnPack sends the same data with false.
            var temp = JsonConvert.SerializeObject(parameter);
            NavigationParameters nav = new NavigationParameters();
            nav.Add("isUnBoxing", true);
            nav.Add("jsondata", temp);
            _navRegionManager.NavProductRegion("MaskHost_NoClose", "拆箱（箱>单）", "UnboxingView", String.Empty, String.Empty, nav);

        }

        /// <summary>
        /// 合箱命令回调
        /// </summary>
        /// <param name="parameter"></param>
        private void OnPack(PackProductInfo parameter)
        {
            if (!OnlineValidUtil.RequireOnline())
            {
                return;
            }
            if (parameter == null) return;
            // Same navigation as OnUnpack, but isUnBoxing set to false opens the view in packing
            // mode.
            var temp = JsonConvert.SerializeObject(parameter);
            NavigationParameters nav = new NavigationParameters();
            nav.Add("isUnBoxing", false);
            nav.Add("jsondata", temp);
            _navRegionManager.NavProductRegion("MaskHost_NoClose", "合箱（单>箱）", "UnboxingView", String.Empty, String.Empty, nav);
        }

        /// <summary>
        /// 编辑箱单关系命令回调
        /// </summary>
        /// <param name="parameter"></param>
        private void OnEdit(PackProductInfo parameter)
        {
            if (!OnlineValidUtil.RequireOnline())
            {
                return;
            }
            if (parameter == null) return;
            // Opens AddProductPack with isedit set to true and the row as JSON, so that view edits
            // this relation instead of creating one.
            var temp = JsonConvert.SerializeObject(parameter);
            NavigationParameters nav = new NavigationParameters();
            nav.Add("isedit", true);
            nav.Add("jsondata", temp);
            _navRegionManager.NavProductRegion("MaskHost_NoClose", "编辑箱单关系", "AddProductPack", String.Empty, String.Empty, nav);
        }

        /// <summary>
        /// 删除箱单关系命令回调
        /// </summary>
        /// <param name="parameter"></param>
        private async void OnDelete(PackProductInfo parameter)
        {
            if (!OnlineValidUtil.RequireOnline())
            {
                return;
            }
            if (parameter == null) return;
            // Nothing is sent unless the user confirms in the modal dialog.
            var yes = ShowTip();
            if (yes)
            {
                DeleteContractReq req = new DeleteContractReq();
                // The server takes relation ids as strings in a list, here holding a single id.
                req.ContractList = new List<string> { parameter.Id.ToString() };
                ProductResBase<string> rep = await _productPackService.DeletePacking(req);
                if (rep != null && rep.Success)
                {
                    // The local copy and the list are updated only after the server reports
                    // success.
                    _productPackService.DeletePackInfo(parameter);
                    ProductSource.Remove(parameter);
                    Toast.Show("箱单关系已删除", MessageBoxImage.None);
                }
                else
                {
                    // If there is no reply or its message is empty, a fixed fallback text is
                    // shown.
                    var msg = !string.IsNullOrEmpty(rep?.Message) ? rep?.Message : "操作超时";
                    Toast.Show(msg, MessageBoxImage.None);
                }
            }
        }

        /// <summary>
        /// 批量删除
        /// </summary>
        private async void BatchDelete()
        {
            if (!OnlineValidUtil.RequireOnline())
            {
                return;
            }
            // Rows to delete are taken from each row's IsSelected flag in ProductSource, not from
            // SelectedSource.
            var list = ProductSource.Where(x => x.IsSelected).ToList();
            if (list.Any() && ShowTip())
            {
                List<string> ids = new List<string>();

                foreach (var item in list)
                {
                    ids.Add(item.Id.ToString());
                }
                DeleteContractReq req = new DeleteContractReq();
                req.ContractList = ids;
                ProductResBase<string> rep = await _productPackService.DeletePacking(req);
                if (rep != null && rep.Success)
                {
                    // Spec ids are collected while the selected rows are still in ProductSource;
                    // the RemoveAll calls below take them out.
                    var masterSpecIds = ProductSource.Where(x => x.IsSelected).Select(x => x.MasterSpecId).ToList();
                    var slaveSpecIds = ProductSource.Where(x => x.IsSelected).Select(x => x.SlaveSpecId).ToList();
                    _productPackService.BatchDeletePack(ids, masterSpecIds, slaveSpecIds);
                    // Deleted rows are dropped from SelectedSource too, and SelectedCount is reset.
                    SelectedSource.RemoveAll(x => x.IsSelected);
                    ProductSource.RemoveAll(x => x.IsSelected);
                    SelectedCount = 0;
                    Toast.Show("箱单关系已删除", MessageBoxImage.None);
                }
                else
                {
                    var msg = !string.IsNullOrEmpty(rep?.Message) ? rep?.Message : "操作超时";
                    Toast.Show(msg, MessageBoxImage.None);
                }
            }
        }

        /// <summary>
        /// 提示框
        /// </summary>
        /// <returns></returns>
        private bool ShowTip()
        {
            // Builds the delete confirmation dialog; the red confirm button is set from a hex
            // colour string.
            var tipWin = new Product.Controls.Controls.ShowMessageDialog
            {
                CustomTitle = "确认要删除箱单关系？",
                SpVisibility = System.Windows.Visibility.Collapsed,
                ConfirmText = "确定删除",
                ConfirmButtonBackground = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#F33B04"))
            };
            var diag = tipWin.ShowDialog();
            // ShowDialog returns a nullable bool, so a closed or cancelled dialog (false or null)
            // counts as no.
            return diag == true;
        }

        /// <summary>
        /// Sets every loaded row to the given state and keeps SelectedSource in step with it.
        /// </summary>
        private void SelectedAll(bool isSelected)
        {
            foreach (var item in ProductSource)
            {
                item.IsSelected = isSelected;

                // Rows are matched by Id, so a row that is already selected is not added twice.
                PackProductInfo productSelected = SelectedSource.FirstOrDefault(t => t.Id == item.Id);
                if (isSelected == true && productSelected == null)
                {
                    SelectedSource.Add(item);
                }
                else if (!isSelected)
                {
                    // Deselecting empties the whole list; doing it on every pass of the loop gives
                    // the same result.
                    SelectedSource.Clear();
                }
            }

            SetSelectedCount();
        }

        /// <summary>
        ///  勾选命令回调方法
        /// </summary>
        /// <param name="info"></param>
        private void OnIsCheck(PackProductInfo info)
        {
            // Reads the row's IsSelected flag to choose between adding the row and removing it.
            if (info.IsSelected)
            {
                SelectedSource.Add(info);
            }
            else
            {
                // The entry is matched by Id; if there is no match, Remove gets null and the list
                // is left unchanged.
                PackProductInfo productSelected = SelectedSource.FirstOrDefault(t => t.Id == info.Id);
                SelectedSource.Remove(productSelected);
            }

            SetSelectedCount();
        }

        /// <summary>
        /// 设置选中数量
        /// </summary>
        public void SetSelectedCount()
        {
            // Only entries still flagged IsSelected are counted, so a stale entry in the list does
            // not raise the number.
            SelectedCount = SelectedSource.Count(o => o.IsSelected);
        }

        /// <summary>
        /// 更新自动拆箱开关
        /// </summary> 
        private void UpdateAutoPackSwitch(bool value)
        {
            // The server expects 1 for on and 0 for off.
            var flag = value ? 1 : 0;
            SetAutoUnpackSwitch(flag);
        }

        /// <summary>
        /// 设置自动拆箱开关
        /// </summary>
        /// <param name="AutoUnPack"></param>
        private async void SetAutoUnpackSwitch(int AutoUnPack)
        {
            var req = new OpenProductAutoPackSwitchReq
            {
                AutoUnpack = AutoUnPack
            };
            var response = await _productPackService.AutoUnpackSwitch(req);
            if (response != null && response.Success)
            {
                // The global cache is updated only after the server accepts the change, and 1
                // becomes true.
                Global.InventoryCache.AutoUnpack = Convert.ToBoolean(AutoUnPack);
                Toast.Show("设置成功", MessageBoxImage.None);
            }
            else
            {
                var msg = !string.IsNullOrEmpty(response?.Message) ? response.Message : "网络异常";
                Toast.Show(msg, MessageBoxImage.None);
            }
        }

        /// <summary>
        /// Clears the last-page flag first, because LoadPack resets only pageNum.
        /// </summary>
        private void RefrashPackProduct()
        {
            IsLastPage = false;
            LoadPack();
        }

        /// <summary>
        /// Returning true lets Prism reuse this instance when the list is navigated to again.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Clears the selection count, the selected list and the last-page flag when the user
        /// leaves.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            SelectedCount = 0;
            IsLastPage = false;
            SelectedSource = new List<PackProductInfo>();

        }
        /// <summary>
        /// _init is raised before IsAutoUnPack is set so the cached value is not sent back to the
        /// server, and it is lowered only after the first page has loaded.
        /// </summary>
        public async void OnNavigatedTo(NavigationContext navigationContext)
        {
            _init = true;
            IsAutoUnPack = Global.InventoryCache?.AutoUnpack ?? false;
            LoadPack();
            _init = false;
        }
    }
}
