/*
 * Code-behind for the add-product screen: it receives the navigation region manager through its
 * constructor. It forwards unit-list clicks and purchase-price focus changes to the
 * AddProductViewModel it finds as its DataContext. Each handler does nothing when the DataContext
 * is of another type.
 */
using System.Windows.Controls;
using Prism.Regions;
using System.Windows;
using System.Windows.Controls;
using Product.Main.ViewModel;
using System.Windows.Input;
using Product.Core.Events;
using Prism.Events;
using HandyControl.Controls;
using System.Windows.Shapes;
using Product.Core.Interfaces;
using Path = System.IO.Path;
using HandyControl.Data;
using Product.Core;
using System.IO;
using System.Windows.Media.Animation;
using Product.Model;
using Prism.Commands;
using System.Windows.Controls.Primitives;

namespace Product.Main.Views
{
    /// <summary>
    /// AddProductView.xaml 的交互逻辑
    /// </summary>
    public partial class AddProductView : UserControl
    {
        private readonly INavRegionManager _navRegionManager;
        public AddProductView(INavRegionManager navRegionManager)
        {
            // InitializeComponent loads the XAML and attaches the handlers below, so anything
            // touching named elements must come after it.
            InitializeComponent();

            _navRegionManager = navRegionManager;
        }

        /// <summary>
        /// 单位料表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // With more than six units the normal drop-down is replaced: marking the event handled
            // stops the ComboBox opening its own list, and UnitComboxClick takes over. For
            // example, 7 units take this path, while 6 units or a null Units let the normal
            // drop-down open.
            if (DataContext is AddProductViewModel vm && vm.Units is { Count: > 6 })
            {
                e.Handled = true;
                vm.UnitComboxClick();
            }
        }

        /// <summary>
        /// 鼠标点击采购价输入框，进行选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PurchasePriceTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender is not HandyControl.Controls.TextBox textBox ||
                DataContext is not AddProductViewModel vm)
            {
                return;
            }
            // Passing true asks the view model for the editing form of the price; the LostFocus
            // handler passes false to go back to the formatted display.
            vm.UpdatePurchasePriceDisplay(true);
            textBox.SelectAll();//全选中 目的是为了方便用户直接输入
        }

        /// <summary>
        /// 采购价失去焦点 的时候使用千分位格式化 显示采购价
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PurchasePriceTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (DataContext is not AddProductViewModel vm)
            {
                return;
            }
            vm.UpdatePurchasePriceDisplay(false);
        }
    }
}
