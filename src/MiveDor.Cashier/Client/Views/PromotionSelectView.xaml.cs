/*
 * Code-behind for the PromotionSelectView user control: the constructor only calls
 * InitializeComponent, building the control from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// PromotionSelectView.xaml 的交互逻辑
    /// </summary>
    public partial class PromotionSelectView : UserControl
    {
        public PromotionSelectView()
        {
            InitializeComponent();
        }
    }
}
