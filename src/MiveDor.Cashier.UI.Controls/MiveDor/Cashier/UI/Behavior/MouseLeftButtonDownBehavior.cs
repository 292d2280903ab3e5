/*
 * Marks every left mouse-button press on its element as handled, so the bubbling
 * MouseLeftButtonDown stops there and ancestors get it only through handlers registered for
 * handled events.
 */
using System.Windows;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Behavior
{
    public class MouseLeftButtonDownBehavior : Microsoft.Xaml.Behaviors.Behavior<FrameworkElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.MouseLeftButtonDown += AssociatedObject_MouseLeftButtonDown;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.AssociatedObject.MouseLeftButtonDown -= AssociatedObject_MouseLeftButtonDown;
        }

        private void AssociatedObject_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
    }
}
