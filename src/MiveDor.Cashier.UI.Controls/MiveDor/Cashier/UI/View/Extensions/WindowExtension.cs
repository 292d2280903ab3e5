/*
 * Extension methods that open WPF windows under an owner and dim that owner with a mask while a
 * modal dialog runs. The opening methods take a parent, either passed in or from
 * WindowManager.GetTopmostWindow. They set it as Owner only when it is loaded and visible, and
 * otherwise center the window on the screen. The mask is XWindow's own ShowMask flag or, for other
 * windows, a named translucent Grid appended to the content panel, with the content wrapped in a
 * new Grid first if needed. ShowMask creates or re-shows that Grid and HideMask collapses it for
 * reuse.
 */
using NLog;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.UI.Controls;
using MiveDor.Cashier.UI.Manage;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MiveDor.Cashier.UI.View.Extensions
{
    /// <summary>
    /// Window相关扩展
    /// </summary>
    public static class WindowExtension
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private static readonly object _locker = new object();

        /// <summary>
        /// 遮盖层的名称
        /// </summary>
        private const string MaskName = "__mask__";

        /// <summary>
        /// 替换原来Content的Root
        /// </summary>
        private const string ReplacedRoot = "__replacedRoot__";

        /// <summary>
        /// 主界面
        /// </summary>
        public static Window MainWindow { get; set; }

        /// <summary>
        /// 显示对话框
        /// </summary>
        /// <param name="window"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static bool? ShowDialog(this Window window, Window parent)
        {
            // Logs, sets the owner or screen centering, and hooks the re-centering handler
            // whenever parent is non-null, even if it was not usable as owner, before blocking in
            // ShowDialog.
            LogOpenStart(window);
            SetWindowParent(window, parent);
            if (parent != null)
            {
                window.Loaded += Window_LoadedOnParent;
            }
            return window.ShowDialog();
        }

        /// <summary>
        /// 以模态对话框的形式显示界面(自动父子关系),主界面被遮盖
        /// </summary>
        /// <param name="window"></param>
        /// <returns></returns>
        public static bool? ShowDialogTopmostMask(this Window window)
        {
            // The current topmost window becomes the masked parent.
            LogOpenStart(window);
            var parent = WindowManager.GetTopmostWindow();
            return ShowInParentMask(window, parent);
        }

        private static void LogOpenStart(Window window)
        {
            // Checked first so the message string is only built when debug logging is on.
            if (_logger.IsDebugEnabled)
            {
                _logger.Debug($"准备打开窗口[{window.GetType().Name}]");
            }
        }

        /// <summary>
        /// 以模态对话框的形式显示界面(自动父子关系，以最后显示的界面作为父)
        /// </summary>
        /// <param name="window"></param>
        /// <returns></returns>
        public static bool? ShowDialogTopmost(this Window window)
        {
            // No log call here because ShowDialog logs.
            var parent = WindowManager.GetTopmostWindow();
            return ShowDialog(window, parent);
        }

        private static bool? ShowInParentMask(this Window window, Window parent)
        {
            // Records whether the mask was shown so that finally hides it only in that case.
            var ownerCanBeParent = false;
            try
            {
                ownerCanBeParent = CanWindowBeParent(parent);
                // 设置父窗口，再调用后者只会使用于该窗口
                if (ownerCanBeParent)
                {
                    // When parent is not usable, none of these four steps run and the dialog opens
                    // with no owner, no mask and its own startup location.
                    window.Owner = parent;
                    window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    ShowMask(parent);
                    window.Loaded += Window_LoadedOnParent;
                }
                return window.ShowDialog();
            }
            finally
            {
                if (ownerCanBeParent)
                {
                    // Runs after the dialog closes or throws, so the parent is not left dimmed.
                    HideMask(parent);
                }
            }
        }

        /// <summary>
        /// 显示界面，自动父子关系(以最后显示的界面作为父)
        /// </summary>
        /// <param name="window"></param>
        public static void ShowTopmost(this Window window)
        {
            // Non-modal: Show returns at once and no mask is used.
            LogOpenStart(window);
            var parent = WindowManager.GetTopmostWindow();
            SetWindowParent(window, parent);
            window.Show();
        }

        private static void SetWindowParent(Window window, Window parent)
        {
            // Owner is only set to a window that is non-null, loaded and visible; otherwise the
            // window centers on the screen without an owner.
            if (CanWindowBeParent(parent))
            {
                window.Owner = parent;
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
        }

        private static bool CanWindowBeParent(Window windowToBeParent)
        {
            return windowToBeParent != null && windowToBeParent.IsLoaded && windowToBeParent.IsVisible;
        }

        /// <summary>
        /// 显示界面(设置父子关系)
        /// </summary>
        public static void ShowTopmost(this Window window, Window parent)
        {
            LogOpenStart(window);
            SetWindowParent(window, parent);
            window.Show();
        }

        /// <summary>
        /// 显示遮挡层
        /// </summary>
        /// <param name="window"></param>
        public static void ShowMask(this Window window)
        {
            // XWindow draws its own mask through its ShowMask flag.
            if (window is XWindow)
            {
                ((XWindow)window).ShowMask = true;
            }
            else
            {
                // Any non-Grid content, including another kind of Panel, is wrapped so the mask
                // can lie over it as a sibling in the same Grid.
                if (!(window.Content is Grid))
                {
                    DecorateVisualRootToGrid(window);
                }
                var panel = window.Content as Panel;
                // 查询遮挡层是否已经创建，不可以每次创建
                var mask = FindAppendedMask(window);
                // Reuses an existing mask found by name, so repeated calls show one element
                // instead of stacking several.
                if (mask != null)
                {
                    mask.Visibility = Visibility.Visible;
                }
                else
                {
                    // An alpha of 0x70 over black gives a partly transparent dark layer; added
                    // last, it draws above the earlier children.
                    var grid = new Grid
                    {
                        Name = MaskName,
                        Background = new SolidColorBrush(Color.FromArgb(0x70, 0, 0, 0))
                    };
                    //如果Content为grid，而且列数或行数不为0，那么遮罩grid也需要设置相同的行数或列数，不然遮罩grid只能遮住content的单行单列
                    if (window.Content is Grid contentGrid && (contentGrid.RowDefinitions.Count + contentGrid.ColumnDefinitions.Count) > 0)
                    {
                        // Example: a content Grid with 3 rows and no columns gives RowSpan 3 and
                        // ColumnSpan Math.Max(1, 0) = 1; Math.Max keeps each span at least 1.
                        Grid.SetRowSpan(grid, Math.Max(1, contentGrid.RowDefinitions.Count));
                        Grid.SetColumnSpan(grid, Math.Max(1, contentGrid.ColumnDefinitions.Count));
                    }
                    panel.Children.Add(grid);
                }
            }
        }

        /// <summary>
        /// 将Window的内容放入Grid中 这样方便替换VisualRoot(第一个子类型)为本方法模块中可识别的__mask__
        /// </summary>
        /// <param name="window"></param>
        private static void DecorateVisualRootToGrid(Window window)
        {
            // 当前应该设置的布局是Grid
            var currentContent = window.Content as UIElement;
            // Content is cleared first because an element can have only one logical parent, so
            // adding it to the new Grid while it is still the window's content would throw.
            window.Content = null;
            var grid = new Grid
            {
                Name = ReplacedRoot,
            };
            if (currentContent != null)
            {
                // Null content still yields an empty wrapper Grid, so ShowMask always ends up with
                // a Panel.
                grid.Children.Add(currentContent);
            }
            // 最外层变为Grid
            window.Content = grid;
        }

        /// <summary>
        /// 隐藏遮挡层(必须先调用showMask)
        /// </summary>
        /// <param name="window"></param>
        public static void HideMask(this Window window)
        {
            // For XWindow only the flag is cleared.
            if (window is XWindow)
            {
                ((XWindow)window).ShowMask = false;
            }
            else
            {
                // Only collapses the mask and keeps it in the tree for the next ShowMask; if no
                // mask was ever created, nothing happens.
                var mask = FindAppendedMask(window);
                if (mask != null)
                {
                    mask.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// 查询追加的遮盖层元素
        /// </summary>
        /// <param name="window"></param>
        /// <returns></returns>
        private static FrameworkElement FindAppendedMask(Window window)
        {
            // Searches only the direct children of the content panel. It returns the first child
            // with the mask name, or null when Content is not a Panel or has no such child.
            var panel = window.Content as Panel;
            FrameworkElement mask = null;
            // 查询遮挡层是否已经创建，不可以每次创建
            if (panel != null && panel.Children.Count > 0)
            {
                for (int i = 0; i < panel.Children.Count; ++i)
                {
                    var element = panel.Children[i] as FrameworkElement;
                    if (element != null && element.Name == MaskName)
                    {
                        mask = element;
                        break;
                    }
                }
            }
            return mask;
        }

        /// <summary>
        /// Same search as FindAppendedMask with a caller-given name; it is not declared as an
        /// extension method, so the window is passed as an ordinary argument.
        /// </summary>
        public static FrameworkElement FindAppendedElement(Window window, string elementName)
        {
            var panel = window.Content as Panel;
            FrameworkElement mask = null;
            // 查询遮挡层是否已经创建，不可以每次创建
            if (panel != null && panel.Children.Count > 0)
            {
                for (int i = 0; i < panel.Children.Count; ++i)
                {
                    var element = panel.Children[i] as FrameworkElement;
                    if (element != null && element.Name == elementName)
                    {
                        mask = element;
                        break;
                    }
                }
            }
            return mask;
        }

        public static void RemoveDialogTopmostMask(this Window window, Window topmost, bool appendMode = true)
        {
            // A null topmost falls back to the window WindowManager reports as topmost.
            if (topmost == null)
            {
                topmost = WindowManager.GetTopmostWindow();
            }
            RemoveDialogParentMask(topmost, appendMode);
        }

        private static void RemoveDialogParentMask(Window nowparent, bool appendMode = true)
        {
            if (nowparent is XWindow)
            {
                ((XWindow)nowparent).ShowMask = false;
            }
            else
            {
                // Append mode removes whichever child is last in the content panel, so that must
                // be the mask or element appended most recently; Content must be a Panel or the
                // cast throws.
                if (appendMode)
                {
                    var parent = (Panel)nowparent.Content;
                    parent.Children.RemoveAt(parent.Children.Count - 1);
                }
                else
                {
                    // This branch works on the current topmost window rather than nowparent. It
                    // takes the wrapper Grid's first visual child, detaches it and restores it as
                    // the window's Content, which reverses DecorateVisualRootToGrid.
                    var topmost = WindowManager.GetTopmostWindow();
                    var grid = topmost.Content as Grid;
                    var othercontent = VisualTreeHelper.GetChild(grid, 0) as FrameworkElement;
                    grid.Children.Remove(othercontent);
                    topmost.Content = othercontent;
                }
            }
        }

        /// <summary>
        /// 追加Content并设置名称
        /// </summary>
        /// <param name="window"></param>
        /// <param name="elementToAppend">要追加的内容</param>
        /// <param name="elementUniqueName">追加内容的名称</param>
        /// <returns></returns>
        public static FrameworkElement AppendContentWithName(this Window window, FrameworkElement elementToAppend, string elementUniqueName)
        {
            // The name must be non-null and non-empty because it is the key that makes repeated
            // calls find the same element.
            Assert.NotNullAndEmpty(elementUniqueName, "元素名称不能为空");
            // Returns null without appending when Content is not a Panel.
            if (!(window.Content is Panel))
            {
                return null;
            }
            var panel = (Panel)window.Content;

            // 循环查询名称已经存在的元素
            foreach (var child in panel.Children)
            {
                var element = (UIElement)child as FrameworkElement;
                // 名称已经存在
                if (element != null && element.Name == elementUniqueName)
                {
                    // A child that already has the name is made visible and returned, and
                    // elementToAppend is ignored, so a second call with a new element still
                    // returns the first one.
                    element.Visibility = Visibility.Visible;
                    return element;
                }
            }

            // 如果面板上没有就追加
            elementToAppend.Name = elementUniqueName;
            // Appended last, so it draws above the earlier children.
            panel.Children.Add(elementToAppend);
            return elementToAppend;
        }

        /// <summary>
        /// 模态对话框居中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void Window_LoadedOnParent(object sender, RoutedEventArgs e)
        {
            //主界面为最大化的时候
            if ((MainWindow != null) && (MainWindow.WindowState == WindowState.Maximized))
            {
                // Only Top changes; Left stays as the startup location set it.
                var window = sender as Window;
                if (window != null)
                {
                    // Centers vertically on the primary screen. A 1080-high screen and a 600-high
                    // window give top 240. A window taller than the screen would give a negative
                    // value, which is clamped to 0 so its top edge stays on screen.
                    var top = (SystemParameters.PrimaryScreenHeight - window.ActualHeight) / 2;
                    if (top < 0)
                    {
                        top = 0;
                    }
                    window.Top = top;
                    // Focus is moved to the re-positioned dialog.
                    window.Focus();
                }
            }
        }
    }
}
