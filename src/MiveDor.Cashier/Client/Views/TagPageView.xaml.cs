/*
 * Code-behind for the TagPageView user control: the constructor only calls InitializeComponent to
 * build it from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// TagPageView.xaml 的交互逻辑
    /// </summary>
    public partial class TagPageView : UserControl
    {
        public TagPageView()
        {
            InitializeComponent();
        }
    }
}
