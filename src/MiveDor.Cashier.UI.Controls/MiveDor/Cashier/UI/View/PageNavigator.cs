using System;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace MiveDor.Cashier.UI.View
{
    /// <summary>
    /// 界面导航器
    /// </summary>
    public static class PageNavigator
    {
        /// <summary>
        /// A single frame serves the whole process. SetFrame must run before any navigation,
        /// otherwise GetFrameForced throws ServiceException.
        /// </summary>
        private static Frame _frame;

        /// <summary>
        /// 导航框架
        /// </summary>
        public static Frame Frame
        {
            get { return _frame; }
        }

        /// <summary>
        /// 设置导航框架
        /// </summary>
        /// <param name="frame"></param>
        public static void SetFrame(Frame frame)
        {
            // Null is rejected here, so once _frame is set it never goes back to null.
            _frame = frame ?? throw new ArgumentNullException(nameof(frame));
        }

        /// <summary>
        /// 导航到目标界面
        /// </summary>
        /// <param name="page">目标界面对象</param>
        public static void Navigate(Page page)
        {
            GetFrameForced().Navigate(page);
        }

        /// <summary>
        /// 导航到目标界面(传入参数为界面类型，必要时可以传入ViewModel作为DataContext)
        /// </summary>
        /// <typeparam name="TPage">界面类型</typeparam>
        /// <param name="viewModel">ViewModel</param>
        /// <param name="resetStack">是否重置导航</param>
        [Obsolete("需要优化")]
        public static void Navigate<TPage>(object viewModel = null, bool resetStack = false)
        {
            // TPage must derive from Page and have a public parameterless constructor, because
            // Activator creates it with no arguments.
            var target = Activator.CreateInstance(typeof(TPage)) as Page;
            if (viewModel != null)
            {
                target.DataContext = viewModel;
            }
            var frame = GetFrameForced();
            // With resetStack, every back entry is removed once the navigation has loaded, so earlier
            // pages can no longer be reached with GoBack.
            if (resetStack)
            {
                LoadCompletedEventHandler handler = null;
                handler = (s, e) =>
                {
                    frame.LoadCompleted -= handler;
                    while (frame.CanGoBack)
                    {
                        frame.RemoveBackEntry();
                    }
                };
                frame.LoadCompleted += handler;
            }
            frame.Navigate(target);
        }

        private static Frame GetFrameForced()
        {
            return _frame ?? throw new ServiceException("尚未设置导航框架");
        }

        /// <summary>
        /// 是否可以后退
        /// </summary>
        public static bool CanGoBack
        {
            get { return GetFrameForced().CanGoBack; }
        }

        /// <summary>
        /// 后退一步
        /// </summary>
        public static void GoBack()
        {
            var frame = GetFrameForced();
            // With no history this does nothing, rather than letting the Frame throw.
            if (frame.CanGoBack)
            {
                frame.GoBack();
            }
        }
    }
}
