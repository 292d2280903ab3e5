using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// 涨价列表ListBox
    /// </summary>
    public class PriceIncreaseList : ListBox
    {
        public static readonly DependencyProperty CheckAllProperty =
            DependencyProperty.Register("CheckAll", typeof(bool), typeof(PriceIncreaseList), new PropertyMetadata(false));


        public bool CheckAll
        {
            get { return (bool)GetValue(CheckAllProperty); }
            set { SetValue(CheckAllProperty, value); }
        }

        /// <summary>
        /// 全选择按钮
        /// </summary>
        private ToggleButton PART_CheckAll;

        /// <summary>
        /// 全选状态变化事件
        /// </summary>
        public Action<bool> CheckAllEvent;

        /// <summary>
        /// 选择项的个数
        /// </summary>
        private int itemSelectedCount;

        /// <summary>
        /// Clamped to 0..Items.Count. CheckAll is true only when every item is counted, which
        /// includes an empty list at 0. Example: with 3 items, setting 4 gives 3 and CheckAll true.
        /// </summary>
        public int ItemSelectedCount
        {
            get
            {
                return itemSelectedCount;
            }
            set
            {
                if (value < 0)
                    value = 0;
                else if (value > Items.Count)
                    value = Items.Count;

                itemSelectedCount = value;
                if (value < Items.Count)
                {
                    CheckAll = false;
                }
                else if (value == Items.Count)
                {
                    CheckAll = true;
                }
            }
        }

        public PriceIncreaseList()
        {
            this.Loaded += PriceIncreaseList_Loaded;
        }

        private void PriceIncreaseList_Loaded(object sender, RoutedEventArgs e)
        {
            if (PART_CheckAll == null)
            {
                PART_CheckAll = this.GetTemplateChild("PART_CheckAll") as ToggleButton;
                if (PART_CheckAll != null)
                {
                    PART_CheckAll.Click += ImgToggleButton_Click;
                }
            }
        }

        /// <summary>
        /// Sets the field directly, so CheckAll is not updated here; CheckAllEvent passes the new
        /// state to whoever applies it to the rows.
        /// </summary>
        private void ImgToggleButton_Click(object sender, RoutedEventArgs e)
        {
            if (PART_CheckAll.IsChecked.Value)
            {
                itemSelectedCount = Items.Count;
            }
            else
                itemSelectedCount = 0;
            if (CheckAllEvent != null)
                CheckAllEvent(PART_CheckAll.IsChecked.Value);
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new PriceIncreaseListItem(this);
        }

        /// <summary>
        /// The item whose row was ticked when its row was last cleared.
        /// </summary>
        private object tickedClearedItem;

        /// <summary>
        /// A removed item's row is cleared before OnItemsChanged runs, so its tick is noted here.
        /// </summary>
        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            tickedClearedItem = (element as PriceIncreaseListItem)?.IsTicked == true ? item : null;
            base.ClearContainerForItemOverride(element, item);
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            // Removing a ticked row lowers the count by one, clamped at 0, and Items already
            // reflects the removal, so CheckAll is recomputed either way. Example: 2 of 3 ticked,
            // remove the unticked one, gives 2 of 2 and CheckAll true.
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                ItemSelectedCount = Equals(e.OldItems[0], tickedClearedItem) ? ItemSelectedCount - 1 : ItemSelectedCount;
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                ItemSelectedCount = 0;
            }

            // An emptied list also unticks the header toggle.
            if(PART_CheckAll!=null&& Items.Count==0)
            {
                PART_CheckAll.IsChecked = false;

            }


            base.OnItemsChanged(e);
        }
    }
}
