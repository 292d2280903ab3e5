/*
 * Sets focus on a TelnenexWateTextBox on request. When IsActive becomes true, it focuses the box,
 * puts the caret after the last character and resets IsActive to false, so the next true triggers
 * again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using MiveDor.Cashier.UI.Controls;

namespace MiveDor.Cashier.UI.Behavior
{
    public class FocusAndCaretBehavior : Microsoft.Xaml.Behaviors.Behavior<TelnenexWateTextBox>
    {
        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register("IsActive", typeof(bool), typeof(FocusAndCaretBehavior), new PropertyMetadata(false, OnIsActiveChanged));
        public bool IsActive
        {
            get => (bool)GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }

        private static void OnIsActiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var behavior = d as FocusAndCaretBehavior;
            // If the behavior is not attached yet, a true value does nothing and stays true. A
            // change to false never acts.
            if (behavior?.AssociatedObject != null && (bool)e.NewValue)
            {
                // The work is queued at Render priority rather than run inline, so the focus
                // change happens on a later dispatcher pass.
                behavior.AssociatedObject.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    behavior.AssociatedObject.Focus();
                    behavior.AssociatedObject.CaretIndex = behavior.AssociatedObject.Text.Length;
                    behavior.IsActive = false;
                }), DispatcherPriority.Render);
            }
        }
    }
}
