/*
 * Balance settings view that has its data context prepare itself when the view loads. Pressing
 * Return in the text box saves the scale setting through ElectronicBalanceViewModel.
 */
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.UI.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// ElectronicBalanceView.xaml 的交互逻辑
    /// </summary>
    public partial class ElectronicBalanceView
    {
        public ElectronicBalanceView()
        {
            InitializeComponent();
            Loaded += ElectronicBalanceView_Loaded;
        }

        private void ElectronicBalanceView_Loaded(object sender, RoutedEventArgs e)
        {
            // InitData runs on every Loaded event, but only when the data context is a
            // LibViewModelBase; any other data context is left untouched.
            LibViewModelBase libViewModelBase = this.DataContext as LibViewModelBase;
            if (libViewModelBase!=null)
            {
                libViewModelBase.InitData();
            }
        }

        private void TelnenexWateTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                (DataContext as ElectronicBalanceViewModel).SaveScaleSetting();
            }
        }
    }
}
