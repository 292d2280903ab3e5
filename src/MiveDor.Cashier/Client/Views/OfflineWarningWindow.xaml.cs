/*
 * Code-behind for the OfflineWarningWindow window: construction only calls InitializeComponent,
 * which loads the layout from XAML.
 */
using System.Windows;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// OfflineWarningWindow.xaml 的交互逻辑
    /// </summary>
    public partial class OfflineWarningWindow : Window
    {
        public OfflineWarningWindow()
        {
            InitializeComponent();
        }
    }
}
