/*
 * Code-behind for the PricingScaleSettingControl user control: the constructor only calls
 * InitializeComponent, building the control from its XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// PricingScaleSettingControl.xaml 的交互逻辑
    /// </summary>
    public partial class PricingScaleSettingControl : UserControl
    {
        public PricingScaleSettingControl()
        {
            InitializeComponent();
        }
    }
}
