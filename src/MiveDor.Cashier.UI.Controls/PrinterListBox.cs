/*
 * A ListBox whose rows are always PrinterListBoxItem. Other items are wrapped in a new one, and
 * PrinterListBoxItem items serve as their own rows.
 */
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// 打印机列表，每行为 PrinterListBoxItem（点击行经 PrinterListBoxItem.EditPrinterAction 编辑）
    /// </summary>
    public class PrinterListBox : ListBox
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new PrinterListBoxItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is PrinterListBoxItem;
        }
    }
}
