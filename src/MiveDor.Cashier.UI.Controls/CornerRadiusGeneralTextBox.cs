/*
 * Adds two plain CLR properties, CornerRadius and BorderThiness, that raise no change notification
 * and cannot be bound as targets.
 */
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls
{
    public class CornerRadiusGeneralTextBox:TextBox
    {
        public CornerRadius CornerRadius { get; set; }
        public Thickness BorderThiness { get; set; }
    }
}
