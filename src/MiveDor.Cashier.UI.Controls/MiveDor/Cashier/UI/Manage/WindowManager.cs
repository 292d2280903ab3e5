/*
 * A static holder for the main window, a lookup of the top window used to parent dialogs, and a
 * helper that creates a window and shows it modally over a mask.
 */
using System.Linq;
using System.Windows;
using MiveDor.Cashier.UI.View.Extensions;

namespace MiveDor.Cashier.UI.Manage
{
    /// <summary>
    /// 窗口管理：主界面、最上层窗口、以遮罩方式打开对话框
    /// </summary>
    public static class WindowManager
    {
        /// <summary>
        /// 主界面
        /// </summary>
        public static Window MainWindow { get; private set; }

        /// <summary>
        /// 设置主界面，对话框在主界面最大化时据此居中
        /// </summary>
        public static void SetMainWindow(Window mainWindow)
        {
            MainWindow = mainWindow;
            // WindowExtension keeps its own copy, which its dialog centering uses. Both fields are
            // set here together so they stay the same window.
            WindowExtension.MainWindow = mainWindow;
        }

        /// <summary>
        /// 最上层的窗口：当前激活的窗口，没有时取最后打开的可见窗口，都没有时取主界面
        /// </summary>
        public static Window GetTopmostWindow()
        {
            if (Application.Current == null)
            {
                // Without an Application there is no window list, so the stored main window is
                // used.
                return MainWindow;
            }

            var windows = Application.Current.Windows.OfType<Window>().Where(w => w.IsVisible).ToList();
            // Example: visible windows [Main, A, B] with none active gives B, and with A active
            // gives A. With no visible window it gives MainWindow, which is null if SetMainWindow
            // was never called.
            return windows.FirstOrDefault(w => w.IsActive) ?? windows.LastOrDefault() ?? MainWindow;
        }

        /// <summary>
        /// 创建窗口，以 viewModel 为 DataContext，在最上层窗口上以遮罩方式模态显示
        /// </summary>
        public static bool? ShowDialogTopmostMask<TWindow>(object viewModel) where TWindow : Window, new()
        {
            var window = new TWindow
            {
                DataContext = viewModel
            };
            // Returns the dialog result: true, false or null.
            return window.ShowDialogTopmostMask();
        }
    }
}
