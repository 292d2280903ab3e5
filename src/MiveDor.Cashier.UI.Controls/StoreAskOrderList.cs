/*
 * Keeps an order list's header check box in step with the ticks on its lines. Each line container
 * holds a reference to the list, and ticking or unticking a line raises or lowers the list's
 * ItemSelectedCount. That setter turns CheckAll on when the count equals the number of items.
 * Removals use the tick noted as the line was cleared, and an emptied list resets both values. The
 * header toggle only reports its state through SelectAllEvent, and a double-click on a line's
 * order number hands the line's data to DoubleClickAction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// 采购需求单 listbox
    /// </summary>
    public class StoreAskOrderList : ListBox
    {
        public static readonly DependencyProperty CheckAllProperty =
           DependencyProperty.Register("CheckAll", typeof(bool), typeof(StoreAskOrderList),
                  new PropertyMetadata(false));
        public bool CheckAll
        {
            get { return (bool)GetValue(CheckAllProperty); }
            set { SetValue(CheckAllProperty, value); }
        }

        /// <summary>
        /// Set by the owner; receives the header toggle's new state after each click. The list
        /// itself ticks no lines when it fires.
        /// </summary>
        public Action<bool> SelectAllEvent;
        private ToggleButton PART_CheckAll;
        /// <summary>
        /// Called with a line's DataContext when its order-number button is double-clicked; left
        /// null, a double-click does nothing.
        /// </summary>
        public Action<Object> DoubleClickAction;

        private int itemSelectedCount;
        /// <summary>
        /// CheckAll is computed from the value as passed, before clamping to 0..Items.Count. With 3
        /// items: 3 sets CheckAll true, 2 sets it false, -1 sets it false and stores 0, and 4
        /// leaves CheckAll as it was and stores 3.
        /// </summary>
        public int ItemSelectedCount
        {
            get { return itemSelectedCount; }
            set
            {
                itemSelectedCount = value;

                if (value < Items.Count || Items.Count == 0)
                {
                    CheckAll = false;
                }
                else if (value == Items.Count)
                {
                    CheckAll = true;
                }

                if (value < 0)
                {
                    value = 0;
                }
                else if (value > Items.Count)
                {
                    value = Items.Count;
                }
                itemSelectedCount = value;
            }
        }


        public StoreAskOrderList()
        {
            Loaded += StoreAskProductList_Loaded;
        }

        /// <summary>
        /// Template parts exist only once the template is applied, so the header toggle is looked
        /// up on Loaded; the null check keeps a later Loaded from adding the Click handler twice.
        /// </summary>
        void StoreAskProductList_Loaded(object sender, RoutedEventArgs e)
        {
            if (PART_CheckAll == null)
            {
                PART_CheckAll = GetTemplateChild("PART_CheckAll") as ToggleButton;
                if (PART_CheckAll != null)
                {
                    PART_CheckAll.Click += PART_CheckAll_Click;
                }
            }
        }

        void PART_CheckAll_Click(object sender, RoutedEventArgs e)
        {
            if (SelectAllEvent != null)
            {
                SelectAllEvent(PART_CheckAll.IsChecked.Value);
            }
        }


        /// <summary>
        /// The item whose line was ticked when its line was last cleared.
        /// </summary>
        private object tickedClearedItem;

        /// <summary>
        /// A removed item's line is cleared before OnItemsChanged runs, so its tick is noted here.
        /// </summary>
        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            tickedClearedItem = (element as StoreAskOrderListItem)?.IsTicked == true ? item : null;
            base.ClearContainerForItemOverride(element, item);
        }

        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Removing a ticked line lowers the count by one, and either way the count is set
            // again, so CheckAll is recomputed. Example: 2 of 3 ticked, remove the unticked one,
            // gives 2 of 2 and CheckAll true.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                // Only the first entry of OldItems is compared with the item noted when its line
                // was cleared.
                ItemSelectedCount = Equals(e.OldItems[0], tickedClearedItem) ? ItemSelectedCount - 1 : ItemSelectedCount;
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                // Raises the backing field directly, so an Add neither clamps nor recomputes
                // CheckAll until the count is next set through the property.
                itemSelectedCount++;
            }

            // An empty list always ends with count 0 and CheckAll false, whatever the branches
            // above left.
            if (Items.Count == 0)
            {
                CheckAll = false;
                ItemSelectedCount = 0;
            }

            base.OnItemsChanged(e);
        }
        protected override System.Windows.DependencyObject GetContainerForItemOverride()
        {
            // Passes the list in so each line can update ItemSelectedCount when its tick is
            // clicked.
            return new StoreAskOrderListItem(this);
        }
    }

    public class StoreAskOrderListItem : ListBoxItem
    {
        StoreAskOrderList parent;
        private Button PART_OrderNo;
        private Border PART_ItemContentBackground;
        public bool selected { get; set; }
        private ToggleButton PART_checked;

        /// <summary>
        /// Whether the line's tick is on.
        /// </summary>
        internal bool IsTicked
        {
            // False until the template part is found, so a line cleared before loading counts as
            // unticked.
            get { return PART_checked != null && PART_checked.IsChecked == true; }
        }

        public StoreAskOrderListItem(StoreAskOrderList parent)
        {
            Loaded += StoreAskProductListItem_Loaded;
            this.parent = parent;
        }


        /// <summary>
        /// Looks up the line's template parts once; a repeated Loaded finds them set and skips
        /// subscribing again.
        /// </summary>
        void StoreAskProductListItem_Loaded(object sender, RoutedEventArgs e)
        {
            if (PART_OrderNo == null)
            {
                PART_OrderNo = GetTemplateChild("PART_OrderNo") as Button;
                if (PART_OrderNo != null)
                {
                    PART_OrderNo.MouseDoubleClick += PART_OrderNo_MouseDoubleClick;
                }
            }
            if (PART_ItemContentBackground == null)
            {
                PART_ItemContentBackground = GetTemplateChild("PART_ItemContentBackground") as Border;
            }
            if (PART_checked == null)
            {
                PART_checked = GetTemplateChild("PART_checked") as ToggleButton;
                PART_checked.Click += PART_checked_Click;
            }
        }

        /// <summary>
        /// Click is raised after the toggle has flipped, so IsChecked is already the new state: on
        /// means one more ticked line, off means one fewer.
        /// </summary>
        private void PART_checked_Click(object sender, RoutedEventArgs e)
        {
            if (PART_checked.IsChecked.Value)
            {
                parent.ItemSelectedCount++;
            }
            else
            {
                parent.ItemSelectedCount--;
            }
        }

        private void PART_OrderNo_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            parent.DoubleClickAction?.Invoke(DataContext);
        }
    }

}
