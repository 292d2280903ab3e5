/*
 * Defines PayType, an attached property that tags any WPF element with a MiveDorPaymentMethod. It
 * is registered with Inherits, so a value set on a container flows down to every descendant that
 * has no value of its own.
 */
using System.Windows;
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.UI.Controls
{
    public class ButtonElements
    {
        public static readonly DependencyProperty PayTypeProperty =
          DependencyProperty.RegisterAttached("PayType", typeof(MiveDorPaymentMethod), typeof(ButtonElements),
              new FrameworkPropertyMetadata(MiveDorPaymentMethod.None, FrameworkPropertyMetadataOptions.Inherits));
        public static void SetPayType(DependencyObject element, MiveDorPaymentMethod value)
        {
            element.SetValue(PayTypeProperty, value);
        }

        /// <summary>
        /// Returns None for an element that has no value of its own and none inherited from an
        /// ancestor.
        /// </summary>
        public static MiveDorPaymentMethod GetPayType(DependencyObject element)
        {
            return (MiveDorPaymentMethod)element.GetValue(PayTypeProperty);
        }
    }
}
