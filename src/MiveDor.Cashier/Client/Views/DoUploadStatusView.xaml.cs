/*
 * Status view bound to the shared Pos.Instance.BarCodeBalanceViewModel. Its button reports false
 * through CloseResultAction, a callback the host assigns to learn how the view closed, and does
 * nothing if no callback is set.
 */
using MiveDor.Cashier.Client.ViewModels;
using System;
using System.Windows;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// DoUploadStatusView.xaml 的交互逻辑
    /// </summary>
    public partial class DoUploadStatusView
    {
        public Action<bool> CloseResultAction;
        public DoUploadStatusView()
        {
            InitializeComponent();
            DataContext = Pos.Instance.BarCodeBalanceViewModel;
        }

        private void CustomButton_Click(object sender, RoutedEventArgs e)
        {
            CloseResultAction?.Invoke(false);
        }
    }
}
