using System.Windows;
using System.Windows.Controls.Primitives;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// When enabled on an item container, keyboard focus reaching it or any descendant marks it
    /// selected through Selector.IsSelected. Focusing a text box inside a list item therefore
    /// selects that item.
    /// </summary>
    public class AutoSelectWhenAnyChildGetsFocus
    {
        #region Properties

        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached(
            "Enabled",
            typeof(bool),
            typeof(AutoSelectWhenAnyChildGetsFocus),
            new UIPropertyMetadata(false, Enabled_Changed));

        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }

        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        #endregion

        #region Event Handling

        private static void Enabled_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {

            bool isEnabled = (bool)e.NewValue;
            // The target must be a UIElement; any other type fails this cast.
            var uiElement = (UIElement)sender;

            if (isEnabled)
                uiElement.IsKeyboardFocusWithinChanged += TargetUiElement_IsKeyboardFocusWithinChanged;
            else
                uiElement.IsKeyboardFocusWithinChanged -= TargetUiElement_IsKeyboardFocusWithinChanged;
        }

        private static void TargetUiElement_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var uiElement = (UIElement)sender;

            // Only gaining focus selects; losing focus leaves the selection as it is.
            if (uiElement.IsKeyboardFocusWithin)
                Selector.SetIsSelected(uiElement, true);
        }

        #endregion
    }
}
