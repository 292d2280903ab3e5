/*
 * Code-behind for a UserControl with no logic; the constructor only loads its XAML markup.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.FreshWeight.Pay
{
    /// <summary>
    /// FW_MergePayView.xaml 的交互逻辑
    /// </summary>
    public partial class FW_MergePayView : UserControl
    {
        public FW_MergePayView()
        {
            InitializeComponent();
        }
    }
}
