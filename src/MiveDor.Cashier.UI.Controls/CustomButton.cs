using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// 通用按钮，外观由样式决定
    /// </summary>
    public class CustomButton : Button
    {
    }
}
