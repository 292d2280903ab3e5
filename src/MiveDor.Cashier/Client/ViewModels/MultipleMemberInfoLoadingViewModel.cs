/*
 * Tracks a list of matched members and the selected grid row, and moves that selection up or down
 * one row while keeping it inside the list. The move commands call DataGridItemSelectedMove, which
 * writes ItemsSelectedIndex. That setter raises the notifications the view reads to update the
 * grid selection.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Prism.Commands;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model;

namespace MiveDor.Cashier.Client.ViewModels
{
    public class MultipleMemberInfoLoadingViewModel : MiveDorViewModelBase
    {
        private ObservableCollection<QueryMemberModel> _items;
        public ObservableCollection<QueryMemberModel> Items
        {
            get { return _items; }
            set
            {
                if (Equals(_items, value)) return;
                _items = value;
                OnPropertyChanged(nameof(Items));
                // Beyond its own name, this also notifies the IsHaveDataGridItemsSource and
                // IsVisibilityChanged names, so views bound to either re-read when the list
                // changes.
                OnPropertyChanged("IsHaveDataGridItemsSource");

                OnPropertyChanged("IsVisibilityChanged");
            }
        }

        private QueryMemberModel _selctedItems;
        public QueryMemberModel SelctedItems
        {
            get { return _selctedItems; }
            set
            {
                if (Equals(_selctedItems, value)) return;
                _selctedItems = value;
                OnPropertyChanged(nameof(SelctedItems));
            }
        }

        /// <summary>
        /// A value of -1 means no row is selected.
        /// </summary>
        private int _itemsSelectedIndex = -1;
        public int ItemsSelectedIndex
        {
            get => _itemsSelectedIndex;
            set
            {
                if (_itemsSelectedIndex == value) return;
                _itemsSelectedIndex = value;
                // This setter notifies Items, IsHaveDataGridItemsSource and IsSelectChanged rather
                // than its own name.
                OnPropertyChanged(nameof(Items));
                OnPropertyChanged("IsHaveDataGridItemsSource");

                OnPropertyChanged("IsSelectChanged");
            }
        }

        /// <summary>
        /// Each read of a move command builds a new DelegateCommand.
        /// </summary>
        public DelegateCommand MoveUpCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    DataGridItemSelectedMove(true);
                });
            }
        }
        public DelegateCommand MoveDownCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    DataGridItemSelectedMove(false);
                });
            }
        }

        public MultipleMemberInfoLoadingViewModel() : base()
        {

        }

        /// <summary>
        /// 上下更改dataGrid选中行
        /// </summary>
        /// <param name="IsUp"></param>
        public void DataGridItemSelectedMove(bool IsUp)
        {
            int selectIndex = ItemsSelectedIndex;
            // Nothing moves when the list is null or empty.
            if (Items.IsNotNullAndEmpty())
            {
                if (IsUp)
                {
                    // Moving up stops at the first row. For example, from -1 or from 0 the result
                    // is 0.
                    ItemsSelectedIndex = (--selectIndex) < 0 ? 0 : selectIndex;
                }
                else
                {
                    // Moving down stops at the last row. With 3 items, moving down from 2 stays at
                    // 2 (Count - 1), and moving down from -1 goes to 0.
                    ItemsSelectedIndex = (++selectIndex) > Items.Count() - 1 ? Items.Count() - 1 : selectIndex;
                }
            }
        }

    }
}
