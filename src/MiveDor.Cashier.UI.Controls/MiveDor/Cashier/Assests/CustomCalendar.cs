using MiveDor.Cashier.UI.Controls;

namespace MiveDor.Cashier.Assests
{
    /// <summary>
    /// 查询日期输入框：文本框加弹出日历与时分秒，SelectedDate 为 "yyyy-MM-dd HH:mm:ss" 文字
    /// </summary>
    public class CustomCalendar : TextBoxCalendar
    {
    }
}
