using System.Globalization;
using System.Linq;
using System.Windows.Input;

namespace TKeyboard.Share.Helper
{
    /// <summary>
    /// 输入法切换
    /// </summary>
    public static class InputMethodHelper
    {
        /// <summary>
        /// 切换到已安装的中文输入语言
        /// </summary>
        /// <returns>系统未安装中文输入语言时返回false</returns>
        public static bool SwitchToChinese()
        {
            var manager = InputLanguageManager.Current;
            var available = manager.AvailableInputLanguages?.Cast<CultureInfo>().ToList();
            var chinese = available?.FirstOrDefault(o => o.Name.StartsWith("zh", System.StringComparison.OrdinalIgnoreCase));
            if (chinese == null)
            {
                return false;
            }
            manager.CurrentInputLanguage = chinese;
            return true;
        }
    }
}
