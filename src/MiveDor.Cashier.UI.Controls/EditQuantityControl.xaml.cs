/*
 * Hosts a quantity editor whose corner radius, border brush and border thickness are plain
 * properties, read without any change notification.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// EditQuantityControl.xaml 的交互逻辑
    /// </summary>
    public partial class EditQuantityControl : UserControl
    {
        public CornerRadius CornerRadius { get; set; }
        public Brush QuantityBorderBrush { get; set; }

        public Thickness QuantityThiness { get; set; }

        public EditQuantityControl()
        {
            InitializeComponent();
           
        }
    }
}
