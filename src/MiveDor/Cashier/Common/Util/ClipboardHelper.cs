/*
 * Puts text on the clipboard, turning null into an empty string, and by default confirms with a
 * toast; Clipboard.SetText needs an STA thread.
 */
using System.Windows;

namespace MiveDor.Cashier.Common.Util
{
    /// <summary>
    /// 剪贴板
    /// </summary>
    public static class ClipboardHelper
    {
        /// <summary>
        /// 复制文本到剪贴板；showTip为true时提示复制成功
        /// </summary>
        public static void Copy(string text, bool showTip = true)
        {
            Clipboard.SetText(text ?? string.Empty);
            if (showTip)
            {
                Toast.Toast.Show("复制成功");
            }
        }
    }
}
