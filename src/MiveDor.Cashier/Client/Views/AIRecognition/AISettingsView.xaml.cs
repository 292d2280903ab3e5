/*
 * Code-behind with no logic of its own; the constructor only loads the XAML that defines the tabs.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.AIRecognition
{
    /// <summary>
    /// AISettingsView.xaml 的交互逻辑：AI设置的三个页签，页签内容在AiSetting区域
    /// </summary>
    public partial class AISettingsView : UserControl
    {
        public AISettingsView()
        {
            InitializeComponent();
        }
    }
}
