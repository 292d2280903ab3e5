/*
 * Builds the XAML-defined view and resets the button panel's width.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.Pay.Merge
{
    /// <summary>
    /// MergePayView.xaml 的交互逻辑
    /// </summary>
    public partial class MergePayView
    {
        public MergePayView()
        {
            InitializeComponent();
            // NaN means Auto width in WPF, so the panel sizes to its buttons.
            ButtonWrapPanel.Width = double.NaN;
        }
    }
}
