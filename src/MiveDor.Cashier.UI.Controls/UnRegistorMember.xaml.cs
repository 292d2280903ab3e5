/*
 * A UserControl whose button click calls the public RegisterAction delegate, so the host decides
 * what happens. If no delegate is assigned, the click does nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// UnRegistorMember.xaml 的交互逻辑
    /// </summary>
    public partial class UnRegistorMember : UserControl
    {
        public UnRegistorMember()
        {
            InitializeComponent();
        }

        public Action RegisterAction;

        private void CustomButton_Click(object sender, RoutedEventArgs e)
        {
            RegisterAction?.Invoke();
        }
    }
}
