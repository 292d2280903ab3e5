using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.UI.Controls;
using Prism.Commands;
using MiveDor.Cashier.Model;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// SelectLabelPrintView.xaml 的交互逻辑
    /// </summary>
    public partial class SelectLabelPrintView
    {
        public SelectLabelPrintView()
        {
            InitializeComponent();
            // Each Resolve call here is assumed to return the same PayMentViewModel; the close
            // command is put on the instance that is the data context.
            DataContext = GlobalContainer.Resolve<PayMentViewModel>();
            // This replaces any close command set before, so the subtitle bar closes whichever
            // such view was opened most recently.
            GlobalContainer.Resolve<PayMentViewModel>().SubTitleBarCloseCommand = new DelegateCommand(() => { CloseMe(); });
        }
        private void CloseMe()
        {
            Close();
        }

        private void TelnenexWateTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Marked handled so Escape stops here once the view has closed.
                e.Handled = true;
                CloseMe();
            }
        }
        private void PosTextButton_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            CloseMe();
        }
    }
}
