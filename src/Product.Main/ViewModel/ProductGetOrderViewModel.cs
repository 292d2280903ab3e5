/*
 * Shows the held orders passed in by navigation and lets the user resume one, delete one, or
 * delete all. The list comes from the "Orders" parameter, and each action is reported to the
 * caller through static delegates that carry the order Id. Count tracks the rows shown; the
 * MaskHost region closes when it reaches zero, after a resume, after a confirmed clear-all, or on
 * Close.
 */
using Prism.Commands;
using Prism.Regions;
using Prism.Services.Dialogs;
using Product.Core.Interfaces;
using Product.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Product.Main.ViewModel
{
    public class ProductGetOrderViewModel : ProductBaseViewModel, INavigationAware
    {
        private readonly INavRegionManager _navRegionManager;
        private readonly IDialogService _dialogService;

        /// <summary>
        /// 获取挂单回调
        /// </summary>
        public static Action<long> ResultCallback { get; set; }

        /// <summary>
        /// 删除挂单回调
        /// </summary>
        public static Action<long> DelectCallback { get; set; }

        /// <summary>
        /// 删除全部挂单回调
        /// </summary>
        public static Action DelectAll { get; set; }

        #region 命令

        private DelegateCommand _clearAllCommand;
        public DelegateCommand ClearAllCommand
        {
            get => _clearAllCommand;
            set
            {
                if (Equals(_clearAllCommand, value))
                {
                    return;
                }
                _clearAllCommand = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand _closeCommand;
        public DelegateCommand CloseCommand
        {
            get => _closeCommand;
            set
            {
                if (Equals(_closeCommand, value))
                {
                    return;
                }
                _closeCommand = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand<object> _delectedCommand;
        public DelegateCommand<object> DelectedCommand
        {
            get => _delectedCommand;
            set
            {
                if (Equals(_delectedCommand, value))
                {
                    return;
                }
                _delectedCommand = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand<object> _getOrderCommand;
        public DelegateCommand<object> GetOrderCommand
        {
            get => _getOrderCommand;
            set
            {
                if (Equals(_getOrderCommand, value))
                {
                    return;
                }
                _getOrderCommand = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region 属性

        private ObservableCollection<ShowPosOrderItem> _showPosOrders;
        public ObservableCollection<ShowPosOrderItem> ShowPosOrders
        {
            get => _showPosOrders;
            set
            {
                if (Equals(_showPosOrders, value))
                {
                    return;
                }

                _showPosOrders = value;
                OnPropertyChanged();
            }
        }


        private int _count;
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
                OnPropertyChanged();
            }
        }

        #endregion

        public ProductGetOrderViewModel(INavRegionManager navRegionManager, IDialogService dialogService)
        {
            _navRegionManager = navRegionManager;
            _dialogService = dialogService;
            ClearAllCommand = new DelegateCommand(ClearAllMethod);
            CloseCommand = new DelegateCommand(CloseMethod);
            DelectedCommand = new DelegateCommand<object>(DelectedMethod);
            GetOrderCommand = new DelegateCommand<object>(GetOrderMethod);
        }

        /// <summary>
        /// Resumes the clicked order: the command parameter must be a ShowPosOrderItem; its Id goes
        /// to the static ResultCallback, skipped when null, and the dialog closes.
        /// </summary>
        private void GetOrderMethod(object obj)
        {
            ResultCallback?.Invoke(((ShowPosOrderItem)obj).Id);
            CloseMethod();
        }

        /// <summary>
        /// Removes the row locally first, then reports its Id through the static DelectCallback;
        /// when the last row goes, e.g. Count 1 to 0, the dialog closes.
        /// </summary>
        private void DelectedMethod(object obj)
        {
            ShowPosOrders.Remove((ShowPosOrderItem)obj);
            Count -= 1;
            DelectCallback?.Invoke(((ShowPosOrderItem)obj).Id);

            if (Count == 0)
            {
                _navRegionManager.CloseNavMaskHostRegion("MaskHost", "ProductGetOrderView", true);
            }
        }

        private void CloseMethod()
        {
            _navRegionManager.CloseNavMaskHostRegion("MaskHost", "ProductGetOrderView", true);
        }

        /// <summary>
        /// Asks for confirmation through the ClearOrderView dialog with no parameters; nothing
        /// changes until OnClearAllCallback receives OK.
        /// </summary>
        private void ClearAllMethod()
        {
            DialogParameters p = new DialogParameters();

            _dialogService.ShowDialog("ClearOrderView", null, OnClearAllCallback);
        }
        /// <summary>
        /// On OK clears the rows, sets Count to 0, raises DelectAll and closes; any other result
        /// leaves the list as it was.
        /// </summary>
        private void OnClearAllCallback(IDialogResult result)
        {
            if (result.Result == ButtonResult.OK)
            {
                ShowPosOrders.Clear();
                Count = 0;
                DelectAll?.Invoke();
                _navRegionManager.CloseNavMaskHostRegion("MaskHost", "ProductGetOrderView", true);
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Without an "Orders" parameter the previous list and Count stay. With one, the
        /// ObservableCollection copies the list's items, so removals here leave the caller's List
        /// unchanged.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            var orders = navigationContext.Parameters.GetValue<List<ShowPosOrderItem>>("Orders");
            if (orders != null)
            {
                ShowPosOrders = new ObservableCollection<ShowPosOrderItem>(orders);
                Count = orders.Count;
            }
        }
    }
}
