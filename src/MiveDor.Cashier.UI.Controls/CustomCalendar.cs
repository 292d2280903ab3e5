using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// 日历，外观由样式决定
    /// </summary>
    public class CustomCalendar : Calendar
    {
    }
}
