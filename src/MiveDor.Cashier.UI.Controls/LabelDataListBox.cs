/*
 * A ListBox whose generated item containers are LabelDataListBoxItem instances, with their Parent
 * set to this list. Items that already are of that type serve as their own containers.
 */
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// 标签数据列表，每行为 LabelDataListBoxItem
    /// </summary>
    public class LabelDataListBox : ListBox
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new LabelDataListBoxItem { Parent = this };
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is LabelDataListBoxItem;
        }
    }
}
