/*
 * Attached property that, when set to true on a Control, focuses it once it has loaded and, if it
 * is a TextBox, also selects all its text. The work waits for the Loaded event because the control
 * needs to be in the visual tree before it can take focus.
 */
using System.Windows;
using System.Windows.Controls;

namespace Product.Controls.Behavior
{
    public static class FocusBehavior
    {
        /// <summary>
        ///进入页面默认设置焦点
        /// </summary>
        public static readonly DependencyProperty SetFocusProperty =
           DependencyProperty.RegisterAttached("SetFocus", typeof(bool), typeof(FocusBehavior),
               new PropertyMetadata(false, OnSetFocusChanged));

        public static bool GetSetFocus(Control control)
        {
            return (bool)control.GetValue(SetFocusProperty);

        }

        public static void SetSetFocus(Control control, bool value)
        {
            control.SetValue(SetFocusProperty, value);
        }

        private static void OnSetFocusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a change to true attaches a Loaded handler. Setting the property back to false
            // does not detach a handler that was already added.
            if (d is Control control && (bool)e.NewValue)
            {
                control.Loaded += (sender, args) =>
                {

                    control.Focus();


                    if (control is TextBox && sender is TextBox) ((TextBox)sender).SelectAll();
                };



            }
        }
    }
}
