/*
 * Backs a dialog for picking sale orders. InitData loads the paid orders of the current shift,
 * found by ShiftViewModel.PosShiftLog.ID, as items that each hold a reference back to this model.
 * A change to any item's check calls OnItemChecked, which keeps SelectAll in step. CheckedAll sets
 * every item at once. ConfirmCommand closes the window with true only when at least one order is
 * checked, and the opener then reads SelectedOrders.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Prism.Commands;
using Prism.Mvvm;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Service.SaleOrder;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 选择销售单：列出当前班次已付款的销售单，可勾选多张，确定后由打开窗口的一方读取 SelectedOrders
    /// </summary>
    public class ChoiceSaleOrderModel : MiveDorViewModelBase
    {
        private readonly SaleOrderService _saleOrderService = new SaleOrderService();

        public ChoiceSaleOrderModel() : base(null)
        {
        }

        private ObservableCollection<ChoiceSaleOrderItem> _saleOrders = new ObservableCollection<ChoiceSaleOrderItem>();

        /// <summary>
        /// 可选的销售单
        /// </summary>
        public ObservableCollection<ChoiceSaleOrderItem> SaleOrders
        {
            get { return _saleOrders; }
            set
            {
                // Setting the same instance again raises no change notification.
                if (Equals(_saleOrders, value)) return;
                _saleOrders = value;
                OnPropertyChanged(nameof(SaleOrders));
            }
        }

        private bool _selectAll;

        /// <summary>
        /// 全选
        /// </summary>
        public bool SelectAll
        {
            get { return _selectAll; }
            set
            {
                if (_selectAll == value) return;
                _selectAll = value;
                OnPropertyChanged(nameof(SelectAll));
            }
        }

        /// <summary>
        /// 勾选的销售单
        /// </summary>
        public List<PosOrder> SelectedOrders => SaleOrders.Where(o => o.IsChecked).Select(o => o.Order).ToList();

        /// <summary>
        /// 确定：至少勾选一张
        /// </summary>
        public ICommand ConfirmCommand => new DelegateCommand(() =>
        {
            if (!SaleOrders.Any(o => o.IsChecked))
            {
                ShowToast("请选择销售单");
                return;
            }
            CloseWindow(true);
        });

        /// <summary>
        /// 加载当前班次已付款的销售单
        /// </summary>
        public override void InitData()
        {
            var orders = _saleOrderService.GetOrdersByShiftId(ShiftViewModel.PosShiftLog.ID);
            SaleOrders = new ObservableCollection<ChoiceSaleOrderItem>(orders.Select(o => new ChoiceSaleOrderItem(o, this)));
            // New items start unchecked, so the select-all box is reset to match.
            SelectAll = false;
        }

        /// <summary>
        /// 全选或全不选
        /// </summary>
        public void CheckedAll(bool isChecked)
        {
            // Each item change calls OnItemChecked, which recomputes SelectAll partway through.
            // When checking three items, SelectAll stays false after the first two, turns true
            // after the third, and the assignment below then changes nothing.
            foreach (var item in SaleOrders)
            {
                item.IsChecked = isChecked;
            }
            SelectAll = isChecked;
        }

        /// <summary>
        /// 单张勾选变化后，全选框跟随是否全部勾选
        /// </summary>
        internal void OnItemChecked()
        {
            // The Count check makes an empty list give false, since All on an empty list is true.
            SelectAll = SaleOrders.Count > 0 && SaleOrders.All(o => o.IsChecked);
        }
    }

    /// <summary>
    /// 可勾选的一张销售单
    /// </summary>
    public class ChoiceSaleOrderItem : BindableBase
    {
        private readonly ChoiceSaleOrderModel _owner;

        public ChoiceSaleOrderItem(PosOrder order, ChoiceSaleOrderModel owner)
        {
            Order = order;
            _owner = owner;
        }

        public PosOrder Order { get; }

        private bool _isChecked;

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                // SetProperty returns true only when the value actually changes, so setting an
                // unchanged state does not notify the owner.
                if (SetProperty(ref _isChecked, value))
                {
                    _owner.OnItemChecked();
                }
            }
        }
    }
}
