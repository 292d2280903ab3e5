/*
 * Shows the member registration panel within the pay flow and hands closing back to the owner
 * through a callback.
 */
using MiveDor.Cashier.Client.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// PayRegisterMemberView.xaml 的交互逻辑
    /// </summary>
    public partial class PayRegisterMemberView : UserControl
    {
        /// <summary>
        /// Set by the owning code; if it is null, the close button does nothing.
        /// </summary>
        public Action ExitRegister;

        public PayRegisterMemberView()
        {
            InitializeComponent();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            ExitRegister?.Invoke();
        }
    }
}
