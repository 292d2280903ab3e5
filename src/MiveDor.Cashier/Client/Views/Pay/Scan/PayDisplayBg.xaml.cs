/*
 * Code-behind for a user control with no logic of its own; the constructor only loads the content
 * declared in its XAML.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using Image = System.Windows.Controls.Image;

namespace MiveDor.Cashier.Client.Views.Pay.Scan
{
    /// <summary>
    /// PayDisplayBg.xaml 的交互逻辑
    /// </summary>
    public partial class PayDisplayBg : UserControl
    {
        public PayDisplayBg()
        {
            InitializeComponent();
        }
    }
}
