using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace TKeyboard.Share.Helper
{
    /// <summary>
    /// 输入法状态
    /// </summary>
    public static class LanguageHelper
    {
        private const int IME_CMODE_NATIVE = 0x0001;

        [DllImport("imm32.dll")]
        private static extern IntPtr ImmGetContext(IntPtr hWnd);

        [DllImport("imm32.dll")]
        private static extern bool ImmReleaseContext(IntPtr hWnd, IntPtr hIMC);

        [DllImport("imm32.dll")]
        private static extern bool ImmGetOpenStatus(IntPtr hIMC);

        [DllImport("imm32.dll")]
        private static extern bool ImmGetConversionStatus(IntPtr hIMC, out int conversion, out int sentence);

        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// 元素所在窗口的输入法是否处于中文输入状态
        /// </summary>
        /// <param name="element">触发键盘的元素，为空时取前台窗口</param>
        public static bool IsChineseImeActive(UIElement element)
        {
            IntPtr hwnd = IntPtr.Zero;
            if (element != null && PresentationSource.FromVisual(element) is HwndSource source)
            {
                hwnd = source.Handle;
            }
            if (hwnd == IntPtr.Zero)
            {
                hwnd = GetForegroundWindow();
            }

            IntPtr himc = ImmGetContext(hwnd);
            if (himc == IntPtr.Zero)
            {
                // No input context means no IME is attached, so input is English.
                return false;
            }
            try
            {
                return ImmGetOpenStatus(himc)
                       && ImmGetConversionStatus(himc, out int conversion, out _)
                       && (conversion & IME_CMODE_NATIVE) != 0;
            }
            finally
            {
                ImmReleaseContext(hwnd, himc);
            }
        }
    }
}
