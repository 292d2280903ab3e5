/*
 * Product-selection view that shares Pos.Instance.BarCodeBalanceViewModel. The host learns the
 * outcome through SelectedResultAction. The close button passes false to it and the confirm button
 * passes true. Neither button does anything if the callback is unset.
 */
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Dtos;
using System;
using System.Windows;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// SelectBalanceProductView.xaml 的交互逻辑
    /// </summary>
    public partial class SelectBalanceProductView
    {
        public Action<bool> SelectedResultAction;
        public SelectBalanceProductView()
        {
            InitializeComponent();
            DataContext = Pos.Instance.BarCodeBalanceViewModel;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            SelectedResultAction?.Invoke(false);
        }

        private void CustomButton_Click(object sender, RoutedEventArgs e)
        {
            SelectedResultAction?.Invoke(true);
        }

        private void tvProperties_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
        }
    }
}
