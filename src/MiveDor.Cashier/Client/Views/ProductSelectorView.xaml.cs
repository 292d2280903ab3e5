/*
 * Code-behind for the product selector view: the constructor loads its XAML, and the
 * ProductDataGridModule Loaded handler is empty.
 */
using System.Windows;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// ProductSelectorView.xaml 的交互逻辑
    /// </summary>
    public partial class ProductSelectorView
    {
        public ProductSelectorView()
        {
            InitializeComponent();
        }

        private void ProductDataGridModule_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
