/*
 * Code-behind for a UserControl with no logic; the constructor only loads the XAML markup.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.AIRecognition
{
    /// <summary>
    /// AILearnView.xaml 的交互逻辑
    /// </summary>
    public partial class AILearnView : UserControl
    {
        public AILearnView()
        {
            InitializeComponent();
        }
    }
}
