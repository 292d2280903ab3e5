/*
 * Code-behind for a UserControl with no logic; the constructor only loads its XAML markup.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.Goods
{
    /// <summary>
    /// SelectGoodsView.xaml 的交互逻辑
    /// </summary>
    public partial class SelectGoodsView : UserControl
    {
        public SelectGoodsView()
        {
            InitializeComponent();
        }
    }
}
