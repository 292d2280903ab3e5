/*
 * Code-behind for a UserControl with no logic; the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.Cashier
{
    /// <summary>
    /// MeanView.xaml 的交互逻辑
    /// </summary>
    public partial class MeanView : UserControl
    {
        public MeanView()
        {
            InitializeComponent();
        }
    }
}
