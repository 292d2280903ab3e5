/*
 * Code-behind for the PurchaseOnceCardView window: construction only calls InitializeComponent,
 * which loads its layout from XAML.
 */
using System.Windows;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// PurchaseOnceCardView.xaml 的交互逻辑：消费会员的次卡
    /// </summary>
    public partial class PurchaseOnceCardView : Window
    {
        public PurchaseOnceCardView()
        {
            InitializeComponent();
        }
    }
}
