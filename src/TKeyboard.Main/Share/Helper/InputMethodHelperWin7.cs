using System;
using System.Runtime.InteropServices;

namespace TKeyboard.Share.Helper
{
    /// <summary>
    /// Win7下的输入法切换
    /// </summary>
    public static class InputMethodHelperWin7
    {
        private static readonly IntPtr HKL_NEXT = new IntPtr(1);

        [DllImport("user32.dll")]
        private static extern IntPtr ActivateKeyboardLayout(IntPtr hkl, uint flags);

        /// <summary>
        /// 切换到下一个已安装的输入法
        /// </summary>
        public static void SwitchInputMethod()
        {
            ActivateKeyboardLayout(HKL_NEXT, 0);
        }
    }
}
