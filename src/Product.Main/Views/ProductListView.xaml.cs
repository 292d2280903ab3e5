/*
 * Code-behind for a product list that keeps the search box focused and the list at its top, closes
 * the tip popup on outside clicks, and shows a list button while the pointer is near the top
 * right. The _initialRenderDone flag is the state shared by the visibility handler and OnRender.
 * The visibility handler clears the flag, so the next render pass scrolls to the top and focuses
 * the search box once. Scrolling near the bottom asks the view model for the next page. The
 * category strips show their shadow elements when their content does not fit.
 */
using Product.Core.Events;
using Product.Main.ViewModel;
using Prism.Events;
using MiveDor.Cashier.Common.Event;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Product.Main.Views
{
    /// <summary>
    /// ProductListView.xaml 的交互逻辑
    /// </summary>
    public partial class ProductListView : UserControl
    {
        /// <summary>
        /// False means the next OnRender call scrolls the list to the top and focuses the search
        /// box. OnRender sets it back to true right after doing so.
        /// </summary>
        private bool _initialRenderDone;

        public ProductListView()
        {
            InitializeComponent();
            tipButton.MouseDown += TipButton_MouseDown;
            PreviewMouseLeftButtonDown += PayPendingView_PreviewMouseLeftButtonDown;
            // The view is reused across navigations, so each time it is shown again the next
            // render pass moves the list to the top and focuses the search box once more.
            IsVisibleChanged += (s, e) => { if ((bool)e.NewValue) _initialRenderDone = false; };
            // The focus and scroll-to-top events are subscribed only if, at construction, the
            // DataContext already is a ProductListViewModel and the control is Visible. Otherwise
            // this view never receives those events.
            if (this.DataContext is ProductListViewModel viewModel && this.Visibility== Visibility.Visible)
            {
                viewModel._eventAggregator.GetEvent<GoodGetFocusEvent>().Subscribe(OnModulesGetFocus);
                viewModel._eventAggregator.GetEvent<RefreshScorllerEvent>().Subscribe(RefreshScorller);
            }
        }

        private void RefreshScorller()
        {
            // The ScrollViewer is found by searching the listbox's visual tree, which can yield
            // null (for example before the template exists), hence the null check.
            ScrollViewer scrollViewer = FindScrollViewer(listbox);
            ScarchText.Focus();
            if (scrollViewer != null)
            {
                scrollViewer.ScrollToTop();
            }
        }

        /// <summary>
        /// Does the same scroll-to-top and search-box focus as RefreshScorller, but only when
        /// passed true. False does nothing.
        /// </summary>
        private void RefrashSingleProduct(bool obj)
        {
            if (obj)
            {
                ScrollViewer scrollViewer = FindScrollViewer(listbox);
                ScarchText.Focus();
                if (scrollViewer != null)
                {
                    scrollViewer.ScrollToTop();
                }
            }
        }

        private void OnModulesGetFocus()
        {
            ScarchText.Focus();
        }

        private void TipButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Toggling here works with the preview handler below, which leaves the popup alone
            // when the pointer is over tipButton, so this toggle alone decides.
            tipPopup.IsOpen = !tipPopup.IsOpen;
        }
        private void PayPendingView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Preview runs before child handlers, so a click anywhere outside the tip popup closes
            // it. Clicks over the popup keep it open, and clicks on the tip button are left to its
            // toggle.
            if (tipPopup.IsOpen && !tipPopup.IsMouseOver && !tipButton.IsMouseOver)
            {
                tipPopup.IsOpen = false;
            }
        }

        private void productButton_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void productButton_MouseMove(object sender, MouseEventArgs e)
        {
            // The button is made visible on any move over the product button. OnMouseMove
            // collapses it again once the pointer leaves the hot area.
            listbutton.Visibility = Visibility.Visible;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // The hot area is 120 wide and 140 tall, anchored 140 in from the right edge and 16
            // down. For example, with ActualWidth 800 it spans x 660–780 and y 16–156.
            Rect rect = new Rect(this.ActualWidth - (140), 16, 120, 140);
            if (!rect.Contains(Mouse.GetPosition(this)))
            {
                listbutton.Visibility = Visibility.Collapsed;
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            // Leaving the control always hides the button, since OnMouseMove no longer fires to
            // check the area.
            listbutton.Visibility = Visibility.Collapsed;
            base.OnMouseLeave(e);
        }
        private void ProductDatagrid_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            double offset = e.VerticalOffset; // 已滚动的距离
            double viewportHeight = e.ViewportHeight; // 可视区域的高度
            double extentHeight = e.ExtentHeight; // 可滚动内容的总高度

            // 检查是否滚动到了底部
            if (offset + viewportHeight + 5 >= extentHeight)
            {
                // The 5-unit margin counts as the bottom, for example offset 995, viewport 400 and
                // extent 1400 gives 1400 >= 1400. Content shorter than the viewport also qualifies
                // (0 + 400 + 5 >= 300). Each such ScrollChanged calls NextPage again.
                if (DataContext is ProductListViewModel viewModel)
                {
                    viewModel.NextPage();
                }
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // The shadow appears when the strip renders no wider than it wants, meaning its
            // content does not fit. For example, desired 600 and rendered 500 shows it, and equal
            // widths show it too.
            if (OneLevelCategory.RenderSize.Width <= OneLevelCategory.DesiredSize.Width)
            {
                OneLevelSharder.Visibility = Visibility.Visible;
            }
            else
            {
                OneLevelSharder.Visibility = Visibility.Hidden;
            }
            // Only the first render pass after the view is shown moves the list to the top and
            // takes focus into the search box.
            if (!_initialRenderDone)
            {
                _initialRenderDone = true;
                // Same steps as RefreshScorller, run here only on the first render after the view
                // is shown.
                ScrollViewer scrollViewer = FindScrollViewer(listbox);
                ScarchText.Focus();
                if (scrollViewer != null)
                {
                    scrollViewer.ScrollToTop();
                }
            }
            base.OnRender(drawingContext);
        }

        /// <summary>
        /// A depth-first walk that returns the first ScrollViewer below obj in child order, without
        /// checking obj itself. It returns null when none is found.
        /// </summary>
        private ScrollViewer FindScrollViewer(DependencyObject obj)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);

                if (child is ScrollViewer)
                {
                    return (ScrollViewer)child;
                }
                else
                {
                    ScrollViewer scrollViewer = FindScrollViewer(child);
                    if (scrollViewer != null)
                    {
                        return scrollViewer;
                    }
                }
            }
            return null;
        }

        private void ScarchText_LostFocus(object sender, RoutedEventArgs e)
        {

        }


        private void SecondLevelCategory_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A width of 0 (collapsed or not yet laid out) always hides the shadow, so a hidden
            // strip shows no shadow.
            if (SecondLevelCategory.RenderSize.Width > 0)
            {
                if (SecondLevelCategory.RenderSize.Width <= SecondLevelCategory.DesiredSize.Width)
                {
                    SecondLevelSharder.Visibility = Visibility.Visible;
                }
                else
                {
                    SecondLevelSharder.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                SecondLevelSharder.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Repeats the visibility handler's rule so that resizing the strip updates the shadow as
        /// well.
        /// </summary>
        private void SecondLevelCategory_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (SecondLevelCategory.RenderSize.Width > 0)
            {
                if (SecondLevelCategory.RenderSize.Width <= SecondLevelCategory.DesiredSize.Width)
                {
                    SecondLevelSharder.Visibility = Visibility.Visible;
                }
                else
                {
                    SecondLevelSharder.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                SecondLevelSharder.Visibility = Visibility.Hidden;
            }
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Handling the boundary feedback stops WPF from shifting the window when a touch pan
            // reaches the end of a scroll area.
            e.Handled = true;
        }
    }
}
