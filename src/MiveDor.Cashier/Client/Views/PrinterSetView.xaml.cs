/*
 * Shows the printer settings list and receives edit requests from its PrinterListBoxItem entries.
 */
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Print;
using MiveDor.Cashier.UI.Controls;
using System;
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// PrinterSetView.xaml 的交互逻辑
    /// </summary>
    public partial class PrinterSetView : UserControl
    {
        public PrinterSetView()
        {
            InitializeComponent();

            // Assigned through the type name, so this single shared callback is replaced each time
            // a PrinterSetView is constructed.
            PrinterListBoxItem.EditPrinterAction = new Action<object>(this.EditPrinter);
        }
        
        private void EditPrinter(object obj)
        {
            var item = obj as PrinterListBoxItem;
            var vm = DataContext as PrinterSetViewModel;
            // Acts only when exactly one printer is in use. With zero or several, an edit request
            // does nothing here.
            if (vm.UsingPrinters.Count == 1)
            {
                // The item's Content is passed on as the PrinterObject to select.
                vm.SetSelctedUsingPrinter(item.Content as PrinterObject);
            }
        }
        #region Port
        private void dirver_Checked(object sender, RoutedEventArgs e)
        {

        }
        #endregion
    }
}
