/*
 * Drives the multi-spec relation list. Navigating in or saving a relation reloads page one,
 * scrolling appends further pages, and the row commands open the relation screen or delete rows.
 * Paging state lives in pageNum, IsLastPage and IsQuary; LoadMultiSpec resets it and NextPage
 * advances it. Deletes go to the server first and touch local data and the bound collection only
 * on success. Selection is kept in each row's IsSelected, and SelectedCount is recounted from all
 * loaded rows after every change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using Product.Core.Events;
using Product.Core.Interfaces;
using Product.Infrastructure.Utils;
using Product.Model;
using Product.Model.Pack;
using Product.Model.Request.PackReq;
using Product.Model.Response;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Dtos.Product;

namespace Product.Main.ViewModel.MultipleSpec
{
    /// <summary>
    /// Lists the multi-spec relations page by page and handles viewing, editing, single and bulk
    /// deletes. The relation count is published on RefrashMultipleSpecCountEvent so the main view
    /// can show it; a saved relation comes back through RefrashMultipleSpecListEvent.
    /// </summary>
    public class MultipleSpecProductListViewModel : ProductBaseViewModel, INavigationAware
    {
        private readonly INavRegionManager _navRegionManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly IProductPackService _productPackService;
        private readonly IProductService _productService;
        /// <summary>
        /// NextPage treats any page shorter than this as the last one.
        /// </summary>
        private int pageSize = 20;
        /// <summary>
        /// Holds the last page requested. LoadMultiSpec sets it back to 1, and NextPage increments
        /// it before each fetch.
        /// </summary>
        private int pageNum = 1;
        /// <summary>
        /// Set when a fetch returns fewer than pageSize rows, so NextPage stops requesting past the
        /// end.
        /// </summary>
        bool IsLastPage = false;
        /// <summary>
        /// True while NextPage fetches, so repeated scroll-end calls in that window do nothing.
        /// </summary>
        bool IsQuary = false;

        private ObservableCollection<MultiSpecProductInfo> _productSource;
        /// <summary>
        /// Replaced by a new collection on every reload and appended to by NextPage.
        /// </summary>
        public ObservableCollection<MultiSpecProductInfo> ProductSource
        {
            get { return _productSource; }
            set { SetProperty(ref _productSource, value); }
        }

        private bool isSelectedAll;
        public bool IsSelectedAll
        {
            get { return isSelectedAll; }
            set
            {
                // Stops SelectedAll from rerunning when the binding writes the same value back.
                if (isSelectedAll == value) return;
                SetProperty(ref isSelectedAll, value);
                // Ticking "select all" copies the state to every loaded row.
                SelectedAll(value);
            }
        }

        private int _selectedCount;
        public int SelectedCount
        {
            get { return _selectedCount; }
            set { SetProperty(ref _selectedCount, value); }
        }

        public DelegateCommand<MultiSpecProductInfo> ViewCommand { get; }

        public DelegateCommand<MultiSpecProductInfo> EditCommand { get; }

        public DelegateCommand<MultiSpecProductInfo> DeleteCommand { get; }

        public DelegateCommand<MultiSpecProductInfo> IsCheckCommand { get; }

        public DelegateCommand BatchDeleteCommand { get; }

        public MultipleSpecProductListViewModel(INavRegionManager navRegionManager, IEventAggregator eventAggregator,
            IProductPackService productPackService, IProductService productService)
        {
            _navRegionManager = navRegionManager;
            _eventAggregator = eventAggregator;
            _productPackService = productPackService;
            _productService = productService;
            ViewCommand = new DelegateCommand<MultiSpecProductInfo>(OnView);
            EditCommand = new DelegateCommand<MultiSpecProductInfo>(OnEdit);
            DeleteCommand = new DelegateCommand<MultiSpecProductInfo>(OnDelete);
            IsCheckCommand = new DelegateCommand<MultiSpecProductInfo>(OnIsCheck);
            BatchDeleteCommand = new DelegateCommand(BatchDelete);
            // A saved relation restarts the list from page one.
            _eventAggregator.GetEvent<RefrashMultipleSpecListEvent>().Subscribe(RefrashMultiSpecProduct);
        }

        /// <summary>
        /// Runs synchronously behind a loading window. Example: with pageSize 20, a first page of
        /// 13 rows marks the list complete, so NextPage never fetches.
        /// </summary>
        private void LoadMultiSpec()
        {
            pageNum = 1;
            IsLastPage = false;
            LoadingWindowHelper.ShowLoading("数据加载中...");
            // A null service result becomes an empty list, which also counts as the last page.
            var result = _productPackService.GetAllMultiSpecInfos(out int totalCount, pageSize, pageNum) ?? new List<MultiSpecProductInfo>();
            LoadingWindowHelper.CloseLoading();
            // Each image value is rewritten with ResourceUtil.BuildOssmapImageUrl before the rows
            // are bound.
            result.ForEach(x => x.MasterGoodsImage = ResourceUtil.BuildOssmapImageUrl(x.MasterGoodsImage));
            ProductSource = new ObservableCollection<MultiSpecProductInfo>(result);
            IsLastPage = result.Count < pageSize;
            SelectedCount = 0;
            // totalCount comes from the service, not from the loaded rows, so the published count
            // can exceed ProductSource.Count.
            _eventAggregator.GetEvent<RefrashMultipleSpecCountEvent>().Publish(totalCount);
        }

        /// <summary>
        /// Appends the next page when the list is scrolled to its end. It is skipped after the last
        /// page, while a request is running, or when nothing is loaded yet.
        /// </summary>
        public void NextPage()
        {
            if (IsLastPage || IsQuary || ProductSource == null || ProductSource.Count == 0)
                return;
            IsQuary = true;
            // The page number advances before the fetch, so after page 1 this requests page 2.
            pageNum++;
            // The total count is ignored here; only LoadMultiSpec publishes it.
            var result = _productPackService.GetAllMultiSpecInfos(out int totalCount, pageSize, pageNum) ?? new List<MultiSpecProductInfo>();
            foreach (var item in result)
            {
                item.MasterGoodsImage = ResourceUtil.BuildOssmapImageUrl(item.MasterGoodsImage);
                ProductSource.Add(item);
            }
            // Example: pages of 20, 20 and then 7 rows; the third page sets IsLastPage.
            if (result.Count < pageSize)
            {
                IsLastPage = true;
            }
            IsQuary = false;
        }

        /// <summary>
        /// 查看多规格关系
        /// </summary>
        private void OnView(MultiSpecProductInfo parameter)
        {
            if (parameter == null) return;
            NavigationParameters nav = new NavigationParameters();
            // OnView and OnEdit open the same view. This flag marks a view request, while OnEdit
            // passes isedit instead.
            nav.Add("isViewMultiSpecData", true);
            nav.Add("jsondata", BuildJsonData(parameter));
            _navRegionManager.NavProductRegion("MaskHost_NoClose", "多规格关系", "AddMultiSpecRelationView", String.Empty, String.Empty, nav);
        }

        /// <summary>
        /// 编辑多规格关系
        /// </summary>
        private void OnEdit(MultiSpecProductInfo parameter)
        {
            // Unlike viewing, editing needs a connection. The check comes before the null check,
            // so an offline user sees the toast even for a null row.
            if (!OnlineValidUtil.RequireOnline())
            {
                return;
            }
            if (parameter == null) return;
            NavigationParameters nav = new NavigationParameters();
            nav.Add("isedit", true);
            nav.Add("jsondata", BuildJsonData(parameter));
            _navRegionManager.NavProductRegion("MaskHost_NoClose", "多规格关系", "AddMultiSpecRelationView", String.Empty, String.Empty, nav);
        }

        /// <summary>
        /// The relation screen gets a serialized copy with its spec items filled from the stored
        /// spec ids, so edits there do not touch this row object.
        /// </summary>
        private string BuildJsonData(MultiSpecProductInfo parameter)
        {
            var info = (MultiSpecProductInfo)parameter.Clone();
            // Example: "12,abc,,34" splits into 12, abc and 34, because the empty entry is
            // dropped. abc fails to parse, becomes 0 and is filtered out, leaving [12, 34].
            var specIds = (info.SlaveSpecIds ?? string.Empty)
                .Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select(o => long.TryParse(o, out long id) ? id : 0)
                .Where(o => o != 0)
                .ToList();
            // The product service is queried only when at least one id survives, and a null result
            // becomes an empty list.
            var slaves = specIds.Any() ? _productService.QueryProductByIds(specIds) : null;
            info.SlaveProductList = new ObservableCollection<SelectProductModelDto>(slaves ?? new List<SelectProductModelDto>());
            return JsonConvert.SerializeObject(info);
        }

        /// <summary>
        /// 删除多规格关系
        /// </summary>
        private async void OnDelete(MultiSpecProductInfo parameter)
        {
            // The server delete is awaited on the UI context, so the collection changes after it
            // run on the binding's thread.
            if (!OnlineValidUtil.RequireOnline())
            {
                return;
            }
            if (parameter == null) return;
            if (ShowTip())
            {
                DeleteSpecReq req = new DeleteSpecReq();
                // The server request identifies the relation by its master spec id, as a string.
                req.SpecList = new List<string> { parameter.MasterSpecId.ToString() };
                ProductResBase<string> rep = await _productPackService.DeleteMultiSpec(req);
                if (rep != null && rep.Success)
                {
                    // Local removal uses the synchronous DeleteMultiSpec overload that takes the
                    // row, and it runs only after the server confirms.
                    _productPackService.DeleteMultiSpec(parameter);
                    ProductSource.Remove(parameter);
                    // Recounts because the removed row may have been selected.
                    SetSelectedCount();
                    Toast.Show("多规格关系已删除", MessageBoxImage.None);
                }
                else
                {
                    // A null response or an empty message falls back to a fixed timeout text.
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
            // With no list or no ticked rows nothing happens. Because of the &&, ShowTip never
            // opens for an empty selection.
            var list = ProductSource?.Where(x => x.IsSelected).ToList() ?? new List<MultiSpecProductInfo>();
            if (list.Any() && ShowTip())
            {
                DeleteSpecReq req = new DeleteSpecReq();
                // One server call carries every selected master spec id.
                req.SpecList = list.Select(x => x.MasterSpecId.ToString()).ToList();
                ProductResBase<string> rep = await _productPackService.DeleteMultiSpec(req);
                if (rep != null && rep.Success)
                {
                    // Passes three lists built from the same selection in the same order: row ids,
                    // master spec ids and slave spec id strings.
                    _productPackService.BatchDeleteMultiSpec(list.Select(x => x.Id.ToString()).ToList(),
                        list.Select(x => x.MasterSpecId).ToList(), list.Select(x => x.SlaveSpecIds).ToList());
                    foreach (var item in list)
                    {
                        ProductSource.Remove(item);
                    }
                    SetSelectedCount();
                    Toast.Show("多规格关系已删除", MessageBoxImage.None);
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
            // Blocks on a modal dialog; only a true dialog result counts as confirmation.
            var tipWin = new Product.Controls.Controls.ShowMessageDialog
            {
                CustomTitle = "确认要删除多规格关系？",
                SpVisibility = System.Windows.Visibility.Collapsed,
                ConfirmText = "确定删除",
                ConfirmButtonBackground = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#F33B04"))
            };
            // A closed window (null) counts as cancel.
            return tipWin.ShowDialog() == true;
        }

        private void SelectedAll(bool isSelected)
        {
            if (ProductSource == null) return;
            foreach (var item in ProductSource)
            {
                item.IsSelected = isSelected;
            }
            SetSelectedCount();
        }

        /// <summary>
        ///  勾选命令回调方法
        /// </summary>
        private void OnIsCheck(MultiSpecProductInfo info)
        {
            // The row argument is unused, and the count is rebuilt from every loaded row.
            SetSelectedCount();
        }

        /// <summary>
        /// 设置选中数量
        /// </summary>
        public void SetSelectedCount()
        {
            SelectedCount = ProductSource?.Count(o => o.IsSelected) ?? 0;
        }

        private void RefrashMultiSpecProduct()
        {
            LoadMultiSpec();
        }

        /// <summary>
        /// Always true, so Prism reuses this instance when navigating back.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Clears the selection count and the last-page flag on leaving; OnNavigatedTo reloads on
        /// return.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            SelectedCount = 0;
            IsLastPage = false;
        }

        /// <summary>
        /// Every arrival reloads page one and discards earlier scroll progress.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            LoadMultiSpec();
        }
    }
}
