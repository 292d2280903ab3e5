/*
 * Shows a payment tips window that can be closed through a bindable command or a button click.
 */
using Prism.Commands;
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// PayTipsView.xaml 的交互逻辑
    /// </summary>
    public partial class PayTipsView : Window
    {
        public DelegateCommand SubTitleBarCloseCommand { get; set; }
        public PayTipsView()
        {
            InitializeComponent();
            // Exposed as a property so the title bar can close the window through a binding.
            SubTitleBarCloseCommand = new DelegateCommand(() => { Close(); }); 
        }

        private void CustomButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
