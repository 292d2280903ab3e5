/*
 * Row whose template check box named "checked" drives selection: checking selects the row and
 * unchecking deselects it. Releasing the left button on the row collapses the PART_BdVisibility
 * panel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// 退货ListBoxItem
    /// </summary>
    public class SaleOrderListBoxItem : ListBoxItem
    {
        public static readonly DependencyProperty PART_BdVisibilityProperty =
            DependencyProperty.Register("PART_BdVisibility", typeof(Visibility), typeof(SaleOrderListBoxItem), new PropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// Default is Collapsed, and this class only ever sets it to Collapsed again.
        /// </summary>
        public Visibility PART_BdVisibility
        {
            get { return (Visibility)GetValue(PART_BdVisibilityProperty); }
            set { SetValue(PART_BdVisibilityProperty, value); }
        }

     
        private CheckBox checkBox;

        public SaleOrderListBoxItem()
        {
            Loaded += CustomListBoxItem_Loaded;
            MouseLeftButtonUp += RefundListBoxItem_MouseLeftButtonDown;
        }
     

        #region Method | 方法

        /// <summary>
        /// 控件加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CustomListBoxItem_Loaded(object sender, RoutedEventArgs e)
        {
            if (checkBox == null)
            {
                // Looked up once; a template without that check box leaves selection to the
                // ListBox's own handling.
                checkBox = this.GetTemplateChild("checked") as CheckBox;
                if (checkBox != null)
                {
                    // The link runs one way: changing IsSelected elsewhere does not update the
                    // check box in this class.
                    checkBox.Checked += CheckBox_Checked;
                    checkBox.Unchecked += CheckBox_Unchecked;
                }
            }
        }

        private void CheckBox_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            IsSelected = false;
        }

        private void CheckBox_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            IsSelected = true;
        }

        /// <summary>
        /// Despite its name, this handler is attached to MouseLeftButtonUp in the constructor.
        /// </summary>
        private void RefundListBoxItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            PART_BdVisibility = Visibility.Collapsed;
        }
        #endregion
    }
}
