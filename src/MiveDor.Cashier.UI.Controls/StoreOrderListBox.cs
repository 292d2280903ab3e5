/*
 * Provides base list and line classes for store orders, counting ticked lines so a select-all flag
 * stays in step. Lines report tick clicks to the parent's SelectedItemsCount, whose setter sets
 * SelectedAll when the count equals the item count. OnItemsChanged adjusts the count for removals,
 * and when InitSelected is on it counts added lines, and all lines after a Reset, as ticked. Each
 * line also edits a quantity text with add and reduce buttons, shows a quantity border on demand,
 * and passes its DataContext to DoublickEvent on an order-number double-click. Exceptions in the
 * list's item-change handling go to ExceptionHandler.Handle and are not rethrown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;

namespace MiveDor.Cashier.UI.Controls
{
    public class StoreOrderListBoxBase : ListBox
    {
        public static readonly DependencyProperty SelectedAllProperty =
           DependencyProperty.Register("SelectedAll", typeof(bool), typeof(StoreOrderListBoxBase),
                  new PropertyMetadata(false));
        public bool SelectedAll
        {
            get { return (bool)GetValue(SelectedAllProperty); }
            set { SetValue(SelectedAllProperty, value); }
        }

        public static readonly DependencyProperty RefDispatchOutOrderProperty =
     DependencyProperty.Register("RefDispatchOutOrder", typeof(Visibility), typeof(StoreOrderListBoxBase),
            new PropertyMetadata(Visibility.Collapsed));
        public Visibility RefDispatchOutOrder   
        {
            get { return (Visibility)GetValue(RefDispatchOutOrderProperty); }
            set { SetValue(RefDispatchOutOrderProperty, value); }
        }

        /// <summary>
        /// Receives a line's DataContext when its order-number button is double-clicked; null means
        /// the double-click is ignored.
        /// </summary>
        public Action<object> DoublickEvent;

        /// <summary>
        /// When true, every added line counts as already ticked, and so does every line after a
        /// Reset.
        /// </summary>
        public bool InitSelected { get; set; } = true;
        
        /// <summary>
        /// Receives the PART_Select toggle's state after each click; the list does not tick lines
        /// itself.
        /// </summary>
        public Action<bool> SelectAllEvent;

        private int selectedItemsCount;

        private ToggleButton PART_Select;

        /// <summary>
        /// SelectedAll follows the value as passed, then the stored count is clamped to
        /// 0..Items.Count. With 4 items, 4 sets SelectedAll true, and 3 or -2 set it false, with -2
        /// stored as 0. A value of 6 leaves SelectedAll unchanged and stores 4.
        /// </summary>
        public int SelectedItemsCount
        {
            get { return selectedItemsCount; }
            set
            {
                selectedItemsCount = value;

                if (value < Items.Count || Items.Count == 0)
                {
                    SelectedAll = false;
                }
                else if (value == Items.Count)
                {
                    SelectedAll = true;
                }

                if (value < 0)
                {
                    value = 0;
                }
                else if (value > Items.Count)
                {
                    value = Items.Count;
                }
                selectedItemsCount = value;
            }
        }
 
        public StoreOrderListBoxBase()
        {
            Loaded += StoreOrderListBoxBase_Loaded;
        }

        /// <summary>
        /// PART_Select exists only after the template is applied, so it is looked up on Loaded,
        /// once.
        /// </summary>
        void StoreOrderListBoxBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (PART_Select == null)
            {
                PART_Select = GetTemplateChild("PART_Select") as ToggleButton;
                if (PART_Select != null)
                {
                    PART_Select.Click += PART_Select_Click;
                }
            }
        }

        void PART_Select_Click(object sender, RoutedEventArgs e)
        {
            if (SelectAllEvent != null)
            {
                SelectAllEvent(PART_Select.IsChecked.Value);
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
            // Reads PART_checked through its public property; a line whose template never loaded
            // has no toggle and counts as unticked.
            tickedClearedItem = (element as StoreOrderListBoxItemBase)?.PART_checked?.IsChecked == true ? item : null;
            base.ClearContainerForItemOverride(element, item);
        }

        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Exceptions from the count updates or from the base call are passed to
            // ExceptionHandler.Handle and not rethrown; one thrown before base.OnItemsChanged
            // means the base call does not run for that change.
            try
            {
                // Removing a ticked line lowers the count by one, and either way the count is set
                // again, so SelectedAll is recomputed.
                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
                {
                    SelectedItemsCount = Equals(e.OldItems[0], tickedClearedItem) ? SelectedItemsCount - 1 : SelectedItemsCount;
                }
                else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add || e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
                {
                    // An Add raises the count by one, and a Reset sets it to the number of items.
                    if (InitSelected)
                    {
                        // A Reset leaving 5 items sets the count to 5 and SelectedAll true. An Add
                        // after 1 counted line of 1 gives 2 of 2 and SelectedAll true. With
                        // InitSelected false, neither action changes the count.
                        SelectedItemsCount = e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset ? Items.Count : SelectedItemsCount + 1;
                    }
                }

                if (Items.Count == 0)
                {
                    SelectedAll = false;
                    SelectedItemsCount = 0;
                }

                base.OnItemsChanged(e);
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "");
                return;
            }
        }
    }

    public class StoreOrderListBoxItemBase : ListBoxItem
    {
        /// <summary>
        /// Set from the constructor; tick clicks and double-clicks are reported to this list.
        /// </summary>
        public StoreOrderListBoxBase parent
        {
            get;
            set;
        }
        private Button PART_OrderNo;
        private Button QuantityButton;
        private Border PART_quantityBorder;
        private Button PART_reduce;
        private Button PART_add;
        private TextBox PART_quantity;
        /// <summary>
        /// Public so the list can read the tick when the line is cleared.
        /// </summary>
        public ToggleButton PART_checked
        {
            get;
            set;
        }

        public StoreOrderListBoxItemBase(StoreOrderListBoxBase outOrderProduct)
        {
            parent = outOrderProduct;
            this.Loaded += StoreOrderListBoxItemBase_Loaded;
            this.MouseLeftButtonUp += DispatchOutOrderProductItem_MouseLeftButtonUp;
        }

        /// <summary>
        /// A left mouse release on the line hides the quantity border; the null check covers
        /// templates without that part.
        /// </summary>
        void DispatchOutOrderProductItem_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (PART_quantityBorder != null)
                PART_quantityBorder.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Each part is looked up once after the template is applied. A missing part stays null and
        /// its feature stays off, and the null guards stop a later Loaded from adding handlers
        /// twice.
        /// </summary>
        void StoreOrderListBoxItemBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (PART_checked == null)
            {
                // The as-cast accepts only an ImgToggleButton; any other toggle named PART_checked
                // yields null, leaving the line without tick counting.
                PART_checked = GetTemplateChild("PART_checked") as ImgToggleButton;
                if (PART_checked != null)
                {
                    PART_checked.Click += PART_checked_Click;
                }
            }

            if (QuantityButton == null)
            {
                QuantityButton = GetTemplateChild("QuantityButton") as Button;
                if (QuantityButton != null)
                {
                    QuantityButton.Click += QuantityButton_Click;
                }
            }

            if (PART_reduce == null)
            {
                PART_reduce = GetTemplateChild("PART_reduce") as Button;
                if (PART_reduce != null)
                {
                    PART_reduce.Click += PART_reduce_Click;
                }
            }

            if (PART_add == null)
            {
                PART_add = GetTemplateChild("PART_add") as Button;
                if (PART_add != null)
                {
                    PART_add.Click += PART_add_Click;
                }
            }

            if (PART_quantity == null)
            {
                PART_quantity = GetTemplateChild("PART_quantity") as TextBox;
            }

            if (PART_quantityBorder == null)
            {
                PART_quantityBorder = GetTemplateChild("PART_quantityBorder") as Border;
            }

            if (PART_OrderNo == null)
            {
                PART_OrderNo = GetTemplateChild("PART_OrderNo") as Button;
                if (PART_OrderNo != null)
                {
                    PART_OrderNo.MouseDoubleClick += PART_OrderNo_MouseDoubleClick;
                }
            }
        }

        void PART_OrderNo_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            parent.DoublickEvent?.Invoke(DataContext);
        }

        /// <summary>
        /// Parsing uses the current culture, and unreadable text parses as 0, so it becomes 1; 2.5
        /// becomes 3.5.
        /// </summary>
        private void PART_add_Click(object sender, RoutedEventArgs e)
        {
            decimal orderSupply = 0;
            decimal.TryParse(PART_quantity.Text, out orderSupply);

            orderSupply++;
            PART_quantity.Text = orderSupply.ToString();
        }

        /// <summary>
        /// The text is always rewritten: 3 becomes 2, 0 stays 0, and unreadable text is written
        /// back as 0.
        /// </summary>
        private void PART_reduce_Click(object sender, RoutedEventArgs e)
        {
            decimal orderSupply = 0;
            decimal.TryParse(PART_quantity.Text, out orderSupply);
            if (orderSupply > 0)
            {
                orderSupply--;
            }
            PART_quantity.Text = orderSupply.ToString();
        }

        /// <summary>
        /// Shows the quantity border; the line's mouse-release handler collapses it again.
        /// </summary>
        private void QuantityButton_Click(object sender, RoutedEventArgs e)
        {
            PART_quantityBorder.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Click is raised after the toggle flips, so IsChecked is the new state; each click moves
        /// the parent's count by one.
        /// </summary>
        private void PART_checked_Click(object sender, RoutedEventArgs e)
        {
            if (PART_checked.IsChecked.Value)
            {
                parent.SelectedItemsCount++;
            }
            else
            {
                parent.SelectedItemsCount--;
            }
        }
    }
}
