/*
 * Builds the XAML-defined view and gives the search box keyboard focus once the view has loaded.
 */
using System.Windows;

namespace MiveDor.Cashier.Client.Views.Pay.Conpon
{
    /// <summary>
    /// ConponsMainView.xaml 的交互逻辑
    /// </summary>
    public partial class ConponsMainView
    {
        public ConponsMainView()
        {
            InitializeComponent();
            // Focus waits for Loaded, when the box is part of a live visual tree.
            Loaded += (sender, e) =>
            {
                SearchTextBox.Focus();
            };
        }
    }
}
