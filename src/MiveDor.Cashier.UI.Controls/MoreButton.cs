using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// Plain CLR properties, not dependency properties. They are set from XAML, but later changes
    /// do not reach bindings.
    /// </summary>
    public class MoreButton : Button
    {
        public Brush MoreBorderBrush { get; set; }
        public CornerRadius CornerRadius { get; set; }
        public Thickness MoreBorderThickness { get; set; }
        public Brush MoreBackground { get; set; }
        static MoreButton() { }
    }
}
