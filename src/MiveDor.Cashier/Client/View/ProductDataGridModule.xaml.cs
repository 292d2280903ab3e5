/*
 * Code-behind for a user control whose constructor only loads the XAML-defined content; it holds
 * no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.View
{
    /// <summary>
    /// ProductDataGridModule.xaml 的交互逻辑
    /// </summary>
    public partial class ProductDataGridModule : UserControl
    {
        public ProductDataGridModule()
        {
            InitializeComponent();
        }
    }
}
