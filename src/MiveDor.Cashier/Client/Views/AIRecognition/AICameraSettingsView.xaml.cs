/*
 * Code-behind for a UserControl that holds no logic; its constructor only loads the control's XAML
 * markup.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.AIRecognition
{
    /// <summary>
    /// AICameraSettingsView.xaml 的交互逻辑
    /// </summary>
    public partial class AICameraSettingsView : UserControl
    {
        public AICameraSettingsView()
        {
            InitializeComponent();
        }
    }
}
