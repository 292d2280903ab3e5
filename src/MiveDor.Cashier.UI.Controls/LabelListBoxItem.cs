/*
 * A ListBoxItem subtype whose only member is an empty constructor.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// 小票模板筛选条件ListBoxItem
    /// </summary>
    public class LabelListBoxItem : ListBoxItem
    {
        public LabelListBoxItem()
        {
        }
    }
}
