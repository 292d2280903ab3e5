/*
 * Lists products that need restocking, fetched from the stock service in pages of 60 and appended
 * to DataModel.RelenishList. Arriving at the view and the refresh command both reset to page one
 * and reload, and arrival reloads only after the online check passes. NextPage fetches the
 * following page. For a single row, NextReminder asks the service to ignore that product and drops
 * the row, and SettingInvertoryWarn passes the row as JSON to the warning settings view. Both the
 * query and the settings jump stop when the cached inventory-warning switch is explicitly off.
 */
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using Product.Controls.Controls;
using Product.Core.Interfaces;
using Product.Infrastructure.Extensions;
using Product.Infrastructure.Utils;
using Product.Model;
using Product.Model.Request;
using Product.Model.Response;
using Product.Stock.Model;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Common.Util;
using NLog;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Product.Stock.ViewModels
{
    /// <summary>
    /// 补货管理
    /// </summary>
    public class ReplenishManagementViewModel : ProductBaseViewModel, INavigationAware
    {
        private readonly IContainerProvider _containerProvider;
        private readonly IRegionManager _regionManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly INavRegionManager _navRegionManager;
        private readonly IProductStockService _productStockService;
        private readonly ILogger _logger;

        private ReplenishManagementModel _dataModel;
        /// <summary>
        /// 
        /// </summary>
        public ReplenishManagementModel DataModel
        {
            get => _dataModel;
            set
            {
                if (Equals(_dataModel, value)) return;
                _dataModel = value;
                // The command properties build a new DelegateCommand on each read, so they are
                // raised together with DataModel.
                OnPropertyChanged(nameof(RemoveDataCommand));
                OnPropertyChanged(nameof(RefreshListCommand));
                OnPropertyChanged(nameof(DataModel));
            }
        }

        /// <summary>
        /// 移除全部提醒
        /// </summary>
        public DelegateCommand RemoveDataCommand => new DelegateCommand(RemoveData);

        private int _pageSize = 60;
        private int _pageNum = 1;

        /// <summary>
        /// 下次提醒
        /// </summary>
        public DelegateCommand<object> NextReminderCommand => new DelegateCommand<object>(NextReminder);

        /// <summary>
        /// 单个设置料设置补货预警跳转页面
        /// </summary>
        public DelegateCommand<object> SettingInvertoryWarnCommand => new DelegateCommand<object>(SettingInvertoryWarn);

        /// <summary>
        /// 刷新
        /// </summary>
        public ICommand RefreshListCommand => new DelegateCommand(RefreshListMethod);

        /// <summary>
        /// 
        /// </summary>
        public ReplenishManagementViewModel(IContainerProvider containerProvider,
            IRegionManager regionManager,
            IEventAggregator eventAggregator,
            INavRegionManager navRegionManager,
            IProductStockService productStockService,
            ILogger logger)
        {
            _containerProvider = containerProvider;
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;
            _navRegionManager = navRegionManager;
            _productStockService = productStockService;
            _logger = logger;

            DataModel = new ReplenishManagementModel();
        }

        private void RefreshListMethod()
        {
            // Init sets _isInit so that NextPage is ignored. Because QueryReplenishList is async
            // void, the next line clears the flag as soon as the query reaches its first await or
            // returns early, not when the response arrives.
            Init();
            QueryReplenishList();
            _isInit=false;
        }
        /// <summary>
        /// Resets to page one and empties the list. The no-data message stays visible until a page
        /// with rows arrives.
        /// </summary>
        private void Init()
        {
            DataModel.IsShowMessage = true;
            _isInit =true;
            _pageNum = 1;
            DataModel.RelenishList.Clear();
        }

        private bool _isInit;
        private bool _isQuary;
        public async void QueryReplenishList()
        {
            //库存预警开关关闭
            if (Global.InventoryCache?.InventoryWarning == false)
            {
                // Reached only when the switch is explicitly false. With no InventoryCache the ?.
                // operator yields null, the comparison fails and loading goes ahead.
                DataModel.IsShowMessage = true;//无数据文本提示Is出 
                return;
            }
            try
            {
                LoadingWindowHelper.ShowLoading("加载中...");
                var data = new InvReplenishListReq
                {
                    PageSize = _pageSize,
                    PageNum = _pageNum
                };

                var res = await _productStockService.GetReplenishList(data);
                LoadingWindowHelper.CloseLoading();

                if (res != null && res.Success)
                {
                    //数据
                    if (res.records != null && res.records.Any())
                    {
                        // A first page replaces whatever the list holds before its rows are added;
                        // later pages append.
                        if (_pageNum <= 1)
                        {
                            DataModel.RelenishList.Clear();

                            GCUtil.BigDataGC();
                        }

                        foreach (var item in res.records)
                        {
                            var model = new ReplenishInfo
                            {
                                ProductId = item.ProductId,
                                ProductSpecId = item.ProductSpecId,
                                ProductName = item.ProductName,
                                ProductBarCode = item.ProductBarCode,
                                CoverImageAddress = item.CoverImageAddress,
                                GoodsBitmapImage = ResourceUtil.BuildOssmapImageUrl(item.CoverImageAddress),
                                UnitName = item.UnitName,
                                CurrentInventory = item.CurrentInventory,
                                CustomSafetyQuantity = item.CustomSafetyQuantity,
                                SuggestionInventory = item.SuggestionInventory,
                                ExpectedDays = item.ExpectedDays,
                                MonthlySales = item.MonthlySales,
                            };
                            DataModel.RelenishList.Add(model);
                        }

                        // Any page that brings rows hides the no-data message.
                        DataModel.IsShowMessage = false;//无数据文本提示Is出
                    }
                    else
                    {
                        //无数据
                        if (_pageNum <= 1)
                        {
                            DataModel.IsShowMessage = true;//无数据文本提示Is出
                        }
                        else
                        {
                            // An empty later page steps the page number back, so the next NextPage
                            // asks for that page again. If page 3 comes back empty, _pageNum
                            // returns to 2 and the next call requests 3.
                            _pageNum--;
                        }
                    }

                    // Counts every row held across the pages loaded so far; RemoveData shows this
                    // total.
                    DataModel.ListCount = DataModel.RelenishList.Count();
                }
                else
                {
                    Toast.Show(res?.Message);
                }
            }
            catch (Exception ex)
            {
                // On an exception the page number keeps whatever value NextPage gave it.
                LoadingWindowHelper.CloseLoading();
                _logger.Error($"待补货加载数据失败,{ex}");
                Toast.Show(ex.Message);
            }
        }

        public void NextPage()
        {
            // Ignored while a refresh is starting. Each accepted call moves to the next page
            // before querying.
            if (_isInit || _isQuary) return;
            _pageNum++;
            QueryReplenishList();
        }

        /// <summary>
        /// 移除全部提醒
        /// </summary>
        public void RemoveData()
        {
            // The prompt places the current ListCount between a fixed lead-in and a note that
            // removed reminders are checked again after 7 days.
            var dig = new ShowMessageDialog
            {
                CustomTitle = "确认移除全部提醒？",
                TipText1 = "共计 ",
                TipText2 = DataModel.ListCount.ToString(),
                TipText3 = " 种待补货商品，移除全部提醒记录后，将会在7天后再次判断库存并触发提醒",
                TipTxt3TextVisVisibility = Visibility.Visible,
                ConfirmText = "确定",
            };
            dig.ShowDialog();
        }

        public async void NextReminder(object obj)
        {
            if (obj == null) return;

            // The row's product id and spec id tell the service which item to ignore.
            var info = obj as ReplenishInfo;

            var request = new InvReplenishIgnoreReq
            {
                ProductId = info.ProductId,
                ProductSpecId = info.ProductSpecId
            };
            var res = await _productStockService.Setignore(request);
            // On success the same row instance is removed, so it leaves the list without a reload.
            if (res != null && res.Success)
            {
                //移除已忽略待移除的条码数据
                DataModel.RelenishList.Remove(info);

                Toast.Show("设置成功");
            }
            else
            {
                Toast.Show(res?.Message);
            }
        }

        /// <summary>
        /// 单个设置料设置补货预警跳转页面
        /// </summary>
        public void SettingInvertoryWarn(object obj)
        {
            if (obj == null) return;

            //库存预警开关关闭
            if (Global.InventoryCache?.InventoryWarning == false)
            {
                Toast.Show("库存预警未开启，请先去库存设置开启");
                return;
            }

            // The whole bound row is serialized with Json.NET, so the target view receives it as a
            // string parameter rather than as an object reference.
            var _jsondata = JsonConvert.SerializeObject(obj);

            var _navPar = new NavigationParameters();
            //单个预警设置数据
            _navPar.Add("jsondata", _jsondata);
            //是否为单个预警设置
            _navPar.Add("singlewarn", "true");
            _navRegionManager.NavProductRegion("MaskHost", "预警", "StockSellByDateWarningView", "", "", _navPar);
        }

        /// <summary>
        /// Returning true lets Prism reuse this instance, so each visit's reset comes from
        /// OnNavigatedTo and not from construction.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext) => true;
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
           
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Each arrival at the view reloads from page one, but only when RequireOnline returns
            // true; otherwise the list keeps its earlier content.
            if (!OnlineValidUtil.RequireOnline()) return;
            RefreshListMethod();
        }
    }
}
