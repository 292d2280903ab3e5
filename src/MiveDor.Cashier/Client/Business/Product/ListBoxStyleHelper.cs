/*
 * Recolours item borders in a ListBox around its selection. The element named BorderControl gets
 * one brush on the item just above the selected one, another on the selected item and a third on
 * all others. When an item container has not been generated, the pass is retried later on the
 * dispatcher.
 */
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Media;
using MiveDor.Cashier.UI;

namespace MiveDor.Cashier.Client.Business.Product
{
    public class ListBoxStyleHelper
    {
        public static void ListBoxSelectionChanged(ListBox sender, int count = 0)
        {
            // count tracks retries. Calls with count 0 to 3 do the work, and a null container
            // raises count and reschedules. So at most four passes run before the call with count
            // 4 returns at once.
            if (count > 3)
            {
                return;
            }

            // With no selection (SelectedIndex -1) the brushes are left unchanged.
            if (sender != null && sender.SelectedIndex >= 0)
            {
                for (var i = 0; i <= sender.Items.Count; i++)
                {
                    var listBoxItem = sender.ItemContainerGenerator.ContainerFromIndex(i);
                    if (listBoxItem == null)
                    {
                        count++;
                        // ContinueWith runs off the UI thread, so the rerun is sent back through
                        // the ListBox's Dispatcher after 200 ms.
                        Task.Delay(200).ContinueWith(_ => sender.Dispatcher.Invoke(() => ListBoxSelectionChanged(sender, count)));
                        return;
                    }

                    var border = listBoxItem.FindVisualChildItem<Border>("BorderControl");
                    if (border == default)
                    {
                        // An item without a BorderControl child ends the whole pass, so later
                        // items are not recoloured.
                        break;
                    }

                    if (i == sender.SelectedIndex - 1)
                    {
                        border.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#DFAB00"));
                    }
                    else if (i == sender.SelectedIndex)
                    {
                        border.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFD348"));
                    }
                    else
                    {
                        border.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FEE497"));
                    }
                }
            }
        }
    }
}
