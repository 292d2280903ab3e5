/*
 * Code-behind for a WPF product display control with a scrollable first-level category list and
 * up/down arrows. On load it sets the arrow panel's visibility from the list height and, if the
 * DataContext is a ProductShowViewModel, passes itself to that view model as its container. Arrow
 * clicks move the list 48 units at a time, and every scroll change re-enables or disables the
 * arrows at the ends.
 */
using System.Windows;
using System.Windows.Controls;
using MiveDor.Cashier.Modules.ViewModels;
using MiveDor.Cashier.Model.Enums;
using System.Windows.Input;
using MiveDor.Cashier.Dtos;
using System.Windows.Media.Animation;
using MiveDor.Cashier.Modules.Resources.Assests;
using MiveDor.Cashier.UI.Controls;
using MiveDor.Cashier.Infrastructure;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// ProductShowView.xaml 的交互逻辑
    /// </summary>
    public partial class ProductShowView : UserControl
    {
        /// <summary>
        /// Assigned only in the Loaded handler, and stays null when the DataContext is not a
        /// ProductShowViewModel.
        /// </summary>
        ProductShowViewModel _productShowViewModel;

        public ProductShowView()
        {
            this.InitializeComponent();
            this.Loaded += ProductShowView_Loaded;
        }

        private void ProductShowView_Loaded(object sender, RoutedEventArgs e)
        {
            // The size handler ignores its arguments, so nulls are passed. It runs before the
            // DataContext check, so arrow visibility is set even with no view model.
            this.oneLevelScroll_SizeChanged(null,null);
            _productShowViewModel = this.DataContext as ProductShowViewModel;
            if (_productShowViewModel == null) return;
            ///初始化产品展示界面容器
            _productShowViewModel.InitProductShowContainer(this);
            this.NaveShowMode();
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            return base.ArrangeOverride(arrangeBounds);
        }
        /// <summary>
        /// 设置导航展示模式（大小图标）
        /// </summary>
        public void NaveShowMode()
        {

        }

        private void Up_Click(object sender, MouseButtonEventArgs e)
        {
            // The ScrollChanged handler then updates the button states for the new offset.
            this.oneLevelScroll.ScrollToVerticalOffset(oneLevelScroll.VerticalOffset - 48);
        }

        private void Down_Click(object sender, MouseButtonEventArgs e)
        {
            this.oneLevelScroll.ScrollToVerticalOffset(oneLevelScroll.VerticalOffset + 48);
        }
        /// <summary>
        /// 设置上下控制按钮显示状态
        /// </summary>
        /// <param name="offset">滑块位置</param>
        private void SetUpDownStatus(double offset)
        {
            // For example, with ScrollableHeight 100, an offset of 100 disables Down, while an
            // offset of 52 leaves both buttons enabled.
            if (offset >= oneLevelScroll.ScrollableHeight)
            {
                DownBtn.IsEnabled = false;
            }
            else
            {
                DownBtn.IsEnabled = true;
            }
            // Offset 0 is the top, so Up is disabled there.
            if (offset <= 0)
            {
                UpBtn.IsEnabled = false;
            }
            else
            {
                UpBtn.IsEnabled = true;
            }
        }

        private void oneLevelScroll_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            SetUpDownStatus(oneLevelScroll.VerticalOffset);
        }

        private void oneLevelScroll_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            bdScroll.Visibility =  Visibility.Collapsed;

            // A height strictly above 96 shows the arrows. A height of exactly 96 hides them.
            if (this.firstCategory.ActualHeight > 96)
            {
                bdScroll.Visibility =Visibility.Visible;
               
            }
            else
            {
                bdScroll.Visibility = Visibility.Collapsed;
            }
        }

       
    }

}
