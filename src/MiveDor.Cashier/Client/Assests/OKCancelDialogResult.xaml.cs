/*
 * A modal confirm/cancel prompt. The display texts, icon and button brush are plain properties set
 * by the caller. Each button handler records the choice in DResult and sets DialogResult, which
 * closes a window opened with ShowDialog.
 */
using MiveDor.Cashier.UI.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace MiveDor.Cashier.Client.Assests
{
    /// <summary>
    /// 确认/取消提示框：确认返回true，取消或关闭返回false
    /// </summary>
    public partial class OKCancelDialogResult : XWindow
    {
        public OKCancelDialogResult()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 标题
        /// </summary>
        public string CustomTitle { get; set; }

        /// <summary>
        /// 提示内容
        /// </summary>
        public string CustomText { get; set; }

        /// <summary>
        /// 确认按钮文字
        /// </summary>
        public string ConfirmText { get; set; } = "确定";

        /// <summary>
        /// 取消按钮文字
        /// </summary>
        public string CancelText { get; set; } = "取消";

        /// <summary>
        /// 关闭按钮是否显示
        /// </summary>
        public Visibility CloseVisibility { get; set; } = Visibility.Collapsed;

        /// <summary>
        /// 图标是否显示
        /// </summary>
        public Visibility ShowIcon { get; set; } = Visibility.Collapsed;

        /// <summary>
        /// 图标
        /// </summary>
        public ImageSource CustomIcon { get; set; }

        /// <summary>
        /// 确认按钮背景，未设置时用样式的颜色
        /// </summary>
        public Brush ConfirmButtonBackground { get; set; }

        /// <summary>
        /// 选择的结果：确认为true，取消或关闭为false，未选择为null
        /// </summary>
        public bool? DResult { get; private set; }

        /// <summary>
        /// DResult is written only by these three handlers, so a window closed any other way leaves
        /// it null.
        /// </summary>
        private void ConfirmClick(object sender, RoutedEventArgs e)
        {
            DResult = true;
            // Setting DialogResult closes the window. WPF throws InvalidOperationException if the
            // window was not opened with ShowDialog.
            DialogResult = true;
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            DResult = false;
            DialogResult = false;
        }

        /// <summary>
        /// Wired to a mouse button event rather than a click, and counted the same as cancel.
        /// </summary>
        private void CloseClick(object sender, MouseButtonEventArgs e)
        {
            DResult = false;
            DialogResult = false;
        }
    }
}
