/*
 * Code-behind for AiActivateView, whose constructor only loads its XAML.
 */
namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// AiActivateView.xaml 的交互逻辑
    /// </summary>
    public partial class AiActivateView
    {
        public AiActivateView()
        {
            InitializeComponent();
        }
    }
}
