/*
 * Row that on Loaded caches a border and an index text block from its template. Any mouse press on
 * the border is reported by handing the row to the static EditPrinterAction.
 */
using System;
using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// 打印机配置ListBoxItem
    /// </summary>
    public class PrinterListBoxItem : ListBoxItem
    {
        /// <summary>
        /// 容器
        /// </summary>
        private Border PART_bd;

        private TextBlock PART_Index;

        public PrinterListBoxItem()
        {
            this.Loaded += PrinterListBoxItem_Loaded;
        }

        private void PrinterListBoxItem_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (PART_bd == null)
            {
                // The template element must be named "bg"; the field's name is not what is looked
                // up.
                PART_bd = this.GetTemplateChild("bg") as Border;
                if (PART_bd != null)
                {
                    PART_bd.MouseDown += PART_bd_MouseDown;
                }
            }

            if (PART_Index == null)
            {
                PART_Index = this.GetTemplateChild("PART_Index") as TextBlock;
            }
        }



        /// <summary>
        /// Static and typed as object, so one callback serves all rows and receives the row itself.
        /// </summary>
        public static Action<object> EditPrinterAction;
        private void PART_bd_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (EditPrinterAction != null)
            {
                EditPrinterAction(this);
            }
        }
    }
}
