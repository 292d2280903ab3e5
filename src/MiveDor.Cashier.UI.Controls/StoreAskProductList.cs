/*
 * Lists product lines, each with a tick and a quantity editor. Each line holds the list and moves
 * its ItemSelectedCount when the tick is clicked. The setter keeps CheckAll true only when the
 * count equals the item count, and OnItemsChanged adjusts the count for removals, additions and an
 * emptied list. A line's quantity text goes up or down by one through its add and reduce buttons.
 * Its quantity button shows a quantity border, which a left mouse release over the line collapses
 * again. The header toggle's state goes to CheckAllEvent.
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
    public class StoreAskProductList : ListBox
    {
        public static readonly DependencyProperty checkedStatusVisiProperty =
            DependencyProperty.Register("checkedStatusVisi", typeof(Visibility), typeof(StoreAskProductList),
                   new PropertyMetadata(Visibility.Visible));
        public Visibility checkedStatusVisi
        {
            get { return (Visibility)GetValue(checkedStatusVisiProperty); }
            set { SetValue(checkedStatusVisiProperty, value); }
        }

        public static readonly DependencyProperty CheckAllProperty =
           DependencyProperty.Register("CheckAll", typeof(bool), typeof(StoreAskProductList),
                  new PropertyMetadata(false));
        public bool CheckAll
        {
            get { return (bool)GetValue(CheckAllProperty); }
            set { SetValue(CheckAllProperty, value); }
        }

        private ToggleButton PART_CheckAll;
        /// <summary>
        /// Set by the owner to receive the header toggle's state after each click; the list ticks
        /// no lines itself.
        /// </summary>
        public Action<bool> CheckAllEvent;

        protected override System.Windows.DependencyObject GetContainerForItemOverride()
        {
            // Each line gets the list so its tick can move ItemSelectedCount.
            return new StoreAskProductListItem(this);
        }

        private int itemSelectedCount;
        /// <summary>
        /// CheckAll follows the unclamped value, then the stored count is clamped to
        /// 0..Items.Count. With 2 items, 2 gives CheckAll true, 1 gives false, and 5 leaves
        /// CheckAll unchanged and stores 2.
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

        public StoreAskProductList()
        {
            Loaded += StoreAskProductList_Loaded;
        }

        /// <summary>
        /// Finds the header toggle once the template is applied; the null check stops repeated
        /// Loaded events from adding its handler again.
        /// </summary>
        void StoreAskProductList_Loaded(object sender, RoutedEventArgs e)
        {
            if (PART_CheckAll == null)
            {
                PART_CheckAll = GetTemplateChild("PART_CheckAll") as ToggleButton;
                if (PART_CheckAll != null)
                {
                    PART_CheckAll.Click += ImgToggleButton_Click;
                }
            }
        }

        void ImgToggleButton_Click(object sender, RoutedEventArgs e)
        {
            if (CheckAllEvent != null)
            {
                CheckAllEvent(PART_CheckAll.IsChecked.Value);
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
            tickedClearedItem = (element as StoreAskProductListItem)?.IsTicked == true ? item : null;
            base.ClearContainerForItemOverride(element, item);
        }

        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Removing a ticked line lowers the count by one and each Add raises it, all through
            // the property, so CheckAll is recomputed either way. Reset, Replace and Move leave
            // the count alone.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                ItemSelectedCount = Equals(e.OldItems[0], tickedClearedItem) ? ItemSelectedCount - 1 : ItemSelectedCount;
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                // Each Add goes through the setter, so an added line counts as ticked and CheckAll
                // is recomputed: 2 counted of 2, then one added line, gives 3 against 3 items and
                // CheckAll true.
                ItemSelectedCount++;
            }

            if (Items.Count == 0)
            {
                ItemSelectedCount = 0;
                CheckAll = false;

            }
            base.OnItemsChanged(e);
        }
    }


    public class StoreAskProductListItem : ListBoxItem
    {
        private Border PART_quantityBorder;
        private Button PART_reduce;
        private Button PART_add;
        private TextBox PART_quantity;
        private Button QuantityButton;
        private ToggleButton PART_checked;
        private StoreAskProductList parent;

        /// <summary>
        /// Whether the line's tick is on.
        /// </summary>
        internal bool IsTicked
        {
            // Reads the tick directly; false before the template part is found.
            get { return PART_checked != null && PART_checked.IsChecked == true; }
        }

        /// <summary>
        /// Keeps the owning list for tick counting and wires loading and mouse-release handling.
        /// </summary>
        public StoreAskProductListItem(StoreAskProductList storeAskProduct)
        {
            this.parent = storeAskProduct;

            Loaded += StoreAskProductListItem_Loaded;
            MouseLeftButtonUp += StoreAskProductListItem_MouseLeftButtonUp;
        }

        /// <summary>
        /// A left mouse release anywhere on the line hides the quantity border opened by
        /// QuantityButton.
        /// </summary>
        void StoreAskProductListItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            PART_quantityBorder.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Looks up each template part once; the null checks keep later Loaded events from
        /// subscribing handlers a second time.
        /// </summary>
        void StoreAskProductListItem_Loaded(object sender, RoutedEventArgs e)
        {
            if (PART_quantityBorder == null)
            {
                PART_quantityBorder = GetTemplateChild("PART_quantityBorder") as Border;
            }

            if (PART_reduce == null)
            {
                PART_reduce = GetTemplateChild("PART_reduce") as Button;
                PART_reduce.Click += PART_reduce_Click;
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

            if (QuantityButton == null)
            {
                QuantityButton = GetTemplateChild("QuantityButton") as Button;
                if (QuantityButton != null)
                {
                    QuantityButton.Click += QuantityButton_Click;
                }
            }

            if (PART_checked == null)
            {
                PART_checked = GetTemplateChild("PART_checked") as ToggleButton;
                if (PART_checked != null)
                {
                    PART_checked.Click += PART_checked_Click;
                }
            }
        }

        /// <summary>
        /// Click is raised after the toggle flips, so IsChecked is the new state; each click moves
        /// the parent count by exactly one.
        /// </summary>
        void PART_checked_Click(object sender, RoutedEventArgs e)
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

        void QuantityButton_Click(object sender, RoutedEventArgs e)
        {
            PART_quantityBorder.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Parses the text as a decimal in the current culture; unreadable text parses as 0, so it
        /// becomes 1, and 2.5 becomes 3.5.
        /// </summary>
        void PART_add_Click(object sender, RoutedEventArgs e)
        {
            decimal orderSupply = 0;
            decimal.TryParse(PART_quantity.Text, out orderSupply);

            PART_quantity.Text = ((orderSupply + 1)).ToString();
        }

        /// <summary>
        /// Lowers by one only when the parsed value is above zero: 3 becomes 2, while 0 or
        /// unreadable text leaves the text as it was.
        /// </summary>
        void PART_reduce_Click(object sender, RoutedEventArgs e)
        {
            decimal orderSupply = 0;
            decimal.TryParse(PART_quantity.Text, out orderSupply);

            if (orderSupply>0)
            {
                PART_quantity.Text = ((orderSupply - 1)).ToString();
            }
        }
    }
}
