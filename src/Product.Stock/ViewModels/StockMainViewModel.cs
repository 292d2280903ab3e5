/*
 * Hosts the stock module's tab strip and keeps the "Stock" region showing the view that matches
 * the selected tab. The first navigation to this page builds the tab list and opens the stock
 * list; a logout resets that so the next visit builds it again. When the user leaves a batch in,
 * out or cancel tab whose view model reports unfinished work, a "RegistrationView" dialog runs
 * first, and its callback decides whether to save that work, switch anyway, or restore the old
 * tab. Warning counts from the stock service set flags on the replenish and expiry tabs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using HandyControl.Collections;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Product.Core.Interfaces;
using Product.Core.Interfaces.Stock;
using Product.Infrastructure.Enums;
using Product.Infrastructure.Extensions;
using Product.Main.Behavior;
using Product.Model;
using Product.Model.Response;
using MiveDor.Cashier;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Common.Event;
using MiveDor.Cashier.Common.Global;

namespace Product.Stock.ViewModels
{
    public class StockMainViewModel : ProductBaseViewModel, INavigationAware
    {
        private readonly INavRegionManager _navRegionManager;
        private ObservableCollection<StockTitleModel> _stockList;
        /// <summary>
        /// Title of the view last navigated to; it changes only after ChangeSelected runs, so while
        /// a dialog is open it still names the view being left.
        /// </summary>
        private StockTitleEmun _preStockTitle;
        /// <summary>
        /// Tab the user last picked, which can differ from PreStockTitle until navigation really
        /// happens.
        /// </summary>
        private StockTitleModel _curStockTitle;
        /// <summary>
        /// Kept after CheckHangOrder finds it so that OnRegistrationCallback, running after the
        /// dialog closes, can still call HangOrder on the same view model.
        /// </summary>
        private IHangOrder _hangOrder;
        private DelegateCommand<object> _changeViewCommand;

        public ObservableCollection<StockTitleModel> StockList
        {
            get { return _stockList; }
            set
            {
                if (Equals(_stockList, value)) return;
                _stockList = value;
                OnPropertyChanged();
            }
        }
        private StockTitleEmun PreStockTitle
        {
            get { return _preStockTitle; }
            set
            {
                if (_preStockTitle == value) return;
                _preStockTitle = value;
                OnPropertyChanged();
            }
        }
        private StockTitleModel CurStockTitle
        {
            get { return _curStockTitle; }
            set
            {
                if (Equals(_curStockTitle, value)) return;
                _curStockTitle = value;
                OnPropertyChanged();
            }
        }
        private IHangOrder hangOrder
        {
            get { return _hangOrder; }
            set
            {
                if (Equals(_hangOrder, value)) return;
                _hangOrder = value;
                OnPropertyChanged();
            }
        }
        public DelegateCommand<object> ChangeViewCommand
        {
            get { return _changeViewCommand; }
            set
            {
                if (Equals(_changeViewCommand, value)) return;
                _changeViewCommand = value;
                OnPropertyChanged();
            }
        }
        private readonly IEventAggregator _eventAggregator;
        private readonly IRegionManager _regionManager;
        private readonly IDialogService _dialogService;
        private readonly IProductStockService _productStockService;

        /// <summary>
        /// True until the first OnNavigatedTo builds the tab list; OnLoginOut sets it back to true.
        /// </summary>
        private bool _isFirst = true;

        public StockMainViewModel(INavRegionManager navRegionManager, IEventAggregator eventAggregator, IRegionManager regionManager, IDialogService dialogService, IProductStockService productStockService)
        {
            _navRegionManager = navRegionManager;
            _eventAggregator = eventAggregator;
            _regionManager = regionManager;
            _dialogService = dialogService;
            _productStockService = productStockService;
            // After a logout the next visit rebuilds the list, so the admin-only tab matches the
            // user then logged in.
            _eventAggregator.GetEvent<LoginOutEvent>().Subscribe(OnLoginOut);
            NumberKeyBoardBehavior.Init(_navRegionManager);
            InitCommand();
        }

        private void InitCommand()
        {
            ChangeViewCommand = new DelegateCommand<object>(ChangeViewMethod);
        }

        private void ChangeViewMethod(object obj)
        {
            // The command parameter must be a StockTitleModel; any other type throws here.
            CurStockTitle = (StockTitleModel)obj;
            // Picking the tab already shown does nothing, so the view is neither reloaded nor
            // checked for pending work.
            if (CurStockTitle.StockTitle == PreStockTitle) return;
            CheckHangOrder(false);

        }

        /// <summary>
        /// Navigates the "Stock" region to the view for CurStockTitle, then records it as shown;
        /// the replenish and expiry tabs also refresh warning flags on entry.
        /// </summary>
        private void ChangeSelected()
        {
            if (CurStockTitle == null)
                return;
            switch (CurStockTitle.StockTitle)
            {
                case StockTitleEmun.StockManagement:
                    _navRegionManager.NavProductRegion("Stock", "商品库存", "StockListView");
                    break;
                case StockTitleEmun.ReplenishManagement:
                    _navRegionManager.NavProductRegion("Stock", "待补货", "ReplenishManagementView");
                    GetWarning();
                    break;
                case StockTitleEmun.ExpireManagement:

                    _navRegionManager.NavProductRegion("Stock", "保质期管理", "ExpireManagementView");
                    GetWarning();
                    break;
                case StockTitleEmun.BetchProductIn:
                    _navRegionManager.NavProductRegion("Stock", "批量入库", "BetchInStockView");
                    break;
                case StockTitleEmun.BetchProductOut:
                    _navRegionManager.NavProductRegion("Stock", "批量出库", "BetchOutStockView");
                    break;
                case StockTitleEmun.StockCheck:
                    // This case passes the enum description as the title where the other cases
                    // pass fixed text.
                    _navRegionManager.NavProductRegion("Stock", StockTitleEmun.StockCheck.GetDescription(), "StockCheckView");
                    break;
                case StockTitleEmun.BetchProductCancel:
                    _navRegionManager.NavProductRegion("Stock", "批量废弃", "BatchCancelStockView");
                    break;
                case StockTitleEmun.InventorySetting:
                    _navRegionManager.NavProductRegion("Stock", "库存设置", "InventorySettingView");
                    break;
            }
            // Runs even for a title with no matching case, so PreStockTitle follows CurStockTitle
            // either way.
            PreStockTitle = CurStockTitle.StockTitle;
        }

        /// <summary>
        /// 检查挂单
        /// </summary>
        private void CheckHangOrder(bool isExternal)
        {
            if (PreStockTitle == StockTitleEmun.BetchProductIn ||
                PreStockTitle == StockTitleEmun.BetchProductOut || PreStockTitle == StockTitleEmun.BetchProductCancel)
            {
                string viewName = "";
                switch (PreStockTitle)
                {
                    case StockTitleEmun.BetchProductIn:
                        viewName = "BetchInStockView";
                        break;
                    case StockTitleEmun.BetchProductOut:
                        viewName = "BetchOutStockView";
                        break;
                    case StockTitleEmun.BetchProductCancel:
                        viewName = "BatchCancelStockView";
                        break;
                }
                // The batch view is found by searching the region's active views for one whose
                // ToString text contains the view name; if none is active, the switch goes ahead
                // at once.
                if (_regionManager.Regions["Stock"].ActiveViews.FirstOrDefault(t =>
                        t.ToString().Contains(viewName)) is UserControl view)
                {
                    // A view whose DataContext is not an IHangOrder has nothing to save, and this
                    // branch calls ChangeSelected whatever isExternal is.
                    hangOrder = view.DataContext as IHangOrder;
                    if (hangOrder == null)
                    {
                        ChangeSelected();
                        return;
                    }
                    // With unfinished work the switch is put off: the dialog's callback makes the
                    // decision, so this method returns without navigating.
                    if (hangOrder.NeedHangOrder())
                    {
                        _dialogService.ShowDialog("RegistrationView", null,
                            OnRegistrationCallback);
                        return;

                    }

                    if (!isExternal)
                    {
                        ChangeSelected();

                    }

                }
                else
                {
                    // Like the branch above, this calls ChangeSelected whatever isExternal is.
                    ChangeSelected();
                }

                return;
            }

            // Leaving any tab other than the three batch tabs needs no check.
            if (!isExternal)
            {
                ChangeSelected();
            }

        }

        /// <summary>
        /// Cancel re-checks the tab of the view still shown, so the selection matches the region
        /// again, and PreStockTitle is left as it was. OK saves the pending work through HangOrder
        /// and then switches; No switches without saving. Any other result leaves everything
        /// unchanged.
        /// </summary>
        private void OnRegistrationCallback(IDialogResult result)
        {
            switch (result.Result)
            {
                case ButtonResult.Cancel:
                    var preStock = StockList.Where(x => x.StockTitle == PreStockTitle).FirstOrDefault();
                    if (preStock != null)
                    {
                        preStock.Check = true;
                    }
                    break;
                case ButtonResult.OK:
                    hangOrder?.HangOrder();
                    ChangeSelected();
                    break;
                case ButtonResult.No:
                    ChangeSelected();
                    break;
            }
        }

        private void OnCallback(IDialogResult result)
        {
            var id = result.Parameters.GetValue<List<MiveDor.Cashier.Dtos.Product.SelectProductModelDto>>("result");
        }

        /// <summary>
        /// Builds seven tabs with the first one checked, and adds an eighth, inventory settings,
        /// only for an admin user.
        /// </summary>
        private void InitStockList()
        {
            var stockList = new List<StockTitleModel>()
            {
                new StockTitleModel() { Check = true, Name = StockTitleEmun.StockManagement.GetDescription(), StockTitle = StockTitleEmun.StockManagement,IsRaduis = true },
                new StockTitleModel() { Check = false, Name = StockTitleEmun.ReplenishManagement.GetDescription(), StockTitle = StockTitleEmun.ReplenishManagement },
                new StockTitleModel() { Check = false, Name = StockTitleEmun.ExpireManagement.GetDescription(), StockTitle = StockTitleEmun.ExpireManagement },
                new StockTitleModel() { Check = false, Name = StockTitleEmun.BetchProductIn.GetDescription(), StockTitle = StockTitleEmun.BetchProductIn },
                new StockTitleModel() { Check = false, Name = StockTitleEmun.BetchProductOut.GetDescription(), StockTitle = StockTitleEmun.BetchProductOut },
                new StockTitleModel() { Check = false, Name = StockTitleEmun.StockCheck.GetDescription(), StockTitle = StockTitleEmun.StockCheck },
                new StockTitleModel() { Check = false, Name = StockTitleEmun.BetchProductCancel.GetDescription(), StockTitle = StockTitleEmun.BetchProductCancel },
            };
            if (Global.UserInfo.IsAdmin())
            {
                stockList.Add(new StockTitleModel() { Check = false, Name = StockTitleEmun.InventorySetting.GetDescription(), StockTitle = StockTitleEmun.InventorySetting });
            }
            StockList = new ManualObservableCollection<StockTitleModel>(stockList);
            // Reset to match the checked first tab and the navigation below, since a list built
            // again after logout must not keep the last user's tab.
            PreStockTitle = StockTitleEmun.StockManagement;
            GetWarning();
            _navRegionManager.NavProductRegion("Stock", StockTitleEmun.StockManagement.GetDescription(), "StockListView");
        }

        /// <summary>
        /// 获取预警信息
        /// </summary>
        private async void GetWarning()
        {
            var resModel = await _productStockService.GetWarning();
            if (resModel != null && resModel.Success)
            {
                if (!string.IsNullOrEmpty(resModel.Data))
                {
                    var warining = JsonConvert.DeserializeObject<InvAlarmWarningVoResultModel>(resModel.Data);
                    if (warining != null)
                    {
                        if (StockList != null && StockList.Any())
                        {
                            //待补货
                            var waitRefreshModel = StockList.Find(f => f.StockTitle == StockTitleEmun.ReplenishManagement);
                            if (waitRefreshModel != null)
                            {
                                // For example, inventoryWarningCount 3 sets the replenish flag to
                                // true, and 0 clears it.
                                waitRefreshModel.WarningCount = warining.inventoryWarningCount > 0 ? true : false;
                            }

                            //保质期预警
                            var waitRefreshExq = StockList.Find(f => f.StockTitle == StockTitleEmun.ExpireManagement);
                            if (waitRefreshExq != null)
                            {
                                // The same rule applies to shelfLifeWarningCount on the expiry
                                // tab.
                                waitRefreshExq.WarningCount = warining.shelfLifeWarningCount > 0 ? true : false;
                            }
                        }
                    }
                }
            }
            else
            {
                // A null response prints an empty line, since resModel?.Message is then null.
                Console.WriteLine(resModel?.Message);
            }
        }

        private void OnLoginOut()
        {
            _isFirst = true;
        }

        #region INavigationAware

        /// <summary>
        /// Returning true makes Prism reuse this instance on every navigation to the page instead
        /// of creating a new one.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Passing true lets the pending-work dialog appear without switching tabs inside a
            // page that is being left.
            CheckHangOrder(true);

            // Paired with the Subscribe in OnNavigatedTo, so warning refresh events only reach
            // this view model while the page is shown.
            _eventAggregator.GetEvent<UpdateWarnCountEvent>().Unsubscribe(GetWarning);

            _regionManager.Regions["Stock"].OnChildNavigatedFrom();
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The first visit builds the tabs and opens the stock list; later visits forward the
            // navigation to the region's current child view instead.
            if (_isFirst)
            {
                InitStockList();
            }
            else
            {
                _regionManager.Regions["Stock"].OnChildNavigatedTo("Stock");
            }

            _isFirst = false;

            // Subscribed on each arrival and removed on each departure, so at most one
            // subscription stays active at a time.
            _eventAggregator.GetEvent<UpdateWarnCountEvent>().Subscribe(GetWarning);
        }
        #endregion
    }
}
