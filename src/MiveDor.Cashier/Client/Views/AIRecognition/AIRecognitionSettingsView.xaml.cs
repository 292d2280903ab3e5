/*
 * Code-behind for a settings UserControl that has no logic; its constructor only loads the XAML
 * markup.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.AIRecognition
{
    /// <summary>
    /// AIRecognitionSettingsView.xaml 的交互逻辑
    /// </summary>
    public partial class AIRecognitionSettingsView : UserControl
    {
        public AIRecognitionSettingsView()
        {
            InitializeComponent();
        }
    }
}
