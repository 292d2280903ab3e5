using System.Windows;
using System.Windows.Controls;
namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// Attached behaviour that keeps the selected item of a ListBox in view. It scrolls the
    /// template's ScrollViewer named "PARM_ScrollViewer".
    /// </summary>
    public static class ListBoxAttachProperties
    {

        public static readonly DependencyProperty IsEnableScrollToSelectedProperty =
            DependencyProperty.RegisterAttached("IsEnableScrollToSelected",
                typeof(bool),
                typeof(ListBoxAttachProperties),
                new PropertyMetadata(false, new PropertyChangedCallback(OnPropertyChange))
            );

        /// <summary>
        ///  listboxItemHeight 绑定控件的Item高度值
        /// </summary>
        private static double ListboxItemHeight { get; set; }
        public static bool GetIsEnableScrollToSelected(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsEnableScrollToSelectedProperty);
        }

        public static void SetIsEnableScrollToSelected(DependencyObject obj, bool value)
        {
            obj.SetValue(IsEnableScrollToSelectedProperty, value);
        }

        /// <summary>
        /// The new value is not read here, so any change to the property attaches the handler.
        /// Removing it before adding it keeps one handler per ListBox, however often the property
        /// changes.
        /// </summary>
        private static void OnPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

            if (d == null) return;
            ListBox listbox = d as ListBox;
            if (listbox != null)
            {
                listbox.SelectionChanged -= Lisbox_SelectionChanged;
                listbox.SelectionChanged += Lisbox_SelectionChanged;
            }

        }

        private static void Lisbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox listbox = sender as ListBox;
            // 获得滚动条
            ScrollViewer sv = UiComponentHelper.FindVisualChildItem<ScrollViewer>(listbox, "PARM_ScrollViewer");

            if (sv != null && listbox.SelectedItems != null)
            {
                //  选中的位置距离滚动条的偏移量

                sv.ScrollToVerticalOffset(GetListBoxSelectedOffset(listbox, sv.VerticalOffset));
            }
        }

        /// <summary>
        ///  观察选项的位置
        ///  如果选中不可见，修改滚动条显示
        /// </summary>
        /// <param name="listBox">listbox控件</param>
        /// <param name="currentVertialOffset">当前滚动条所在SCrollViewer位置</param>
        /// <returns>滚动条发生滚动时返回偏移量</returns>
        private static double GetListBoxSelectedOffset(ListBox listBox, double currentVertialOffset)
        {
            // Starts from the current offset, so the view stays where it is unless the selected
            // row is out of sight.
            double ndOffset = currentVertialOffset;

            if (listBox.SelectedItems.Count == 1)
            {
                //  项集合总数量
                int itemCout = listBox.Items.Count;
                //  列数量长度
                int uniformColumn = GetUniformGridColumns(listBox);

                //  当前选中项的下标
                int selectedIndex = listBox.SelectedIndex;
                // Row height is read from the first item's container. It is kept in a static that
                // every ListBox using this property shares. A zero height (not yet measured) keeps
                // the last stored value.
                ListBoxItem firstContainer = listBox.ItemContainerGenerator
                    .ContainerFromItem(listBox.Items[0]) as ListBoxItem;
                double tempHeight = firstContainer != null ? firstContainer.ActualHeight : 0;
                if (tempHeight > 0)
                {
                    // 获得每个项的平均高度
                    ListboxItemHeight = tempHeight;
                }

                // Rows can only be worked out for a UniformGrid panel (columns > 0) with a known
                // row height, a selection and more than one item.
                if (uniformColumn > 0 && ListboxItemHeight > 0 && selectedIndex >= 0 && itemCout > 1)
                {
                    // Example: 4 columns, index 9, row height 50 gives row 2, whose bottom is at
                    // 150 minus the current offset.
                    int row = selectedIndex / uniformColumn;
                    double selectedItemBottom = (row + 1) * ListboxItemHeight - currentVertialOffset;
                    // If the row's bottom is below the visible height, or the row is partly above
                    // the top, the row is scrolled to the top. In the example that is offset 100.
                    if (selectedItemBottom > listBox.ActualHeight || selectedItemBottom < ListboxItemHeight)
                    {
                        ndOffset = row * ListboxItemHeight;
                    }
                }
            }

            return ndOffset;
        }

        /// <summary>
        /// ListBox Panel 模板中的 ItemsPresent 是UniformGrid控件， 该方法用于获得 UniformGrid控件的
        /// Column属性
        /// </summary>
        /// <param name="listBox">需要寻找的DependencyObject 对象</param>
        /// <returns>返回寻找的Column列数，若找不到，返回-1</returns>
        private static int GetUniformGridColumns(ListBox listBox)
        {
            // Returns -1 when "PARM_Panel" is not found or its type is not exactly UniformGrid; a
            // subclass does not match.
            Panel itemParent = UiComponentHelper.FindVisualChildItem<System.Windows.Controls.Panel>(listBox, "PARM_Panel");
            if (itemParent != null && itemParent.GetType() == typeof(System.Windows.Controls.Primitives.UniformGrid))
            {
                return (itemParent as System.Windows.Controls.Primitives.UniformGrid).Columns;
            }

            return -1;
        }
    }
}
