/*
 * Declares attached properties for showing a hotkey hint on an element: an on/off flag, the hotkey
 * text, a margin and a font size. Each property has a static Get/Set pair for XAML. Only the flag
 * and the font size have explicit defaults (false and 12).
 */
using System.Windows;

namespace Product.Controls.Attach
{
    public class HotKeyElement
    {
        #region - IsOpenHotKey -
        public static readonly DependencyProperty IsOpenHotKeyProperty =
            DependencyProperty.RegisterAttached("IsOpenHotKey", typeof(bool), typeof(HotKeyElement), new PropertyMetadata(false));

        public static bool GetIsOpenHotKey(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsOpenHotKeyProperty);
        }

        public static void SetIsOpenHotKey(DependencyObject obj, bool value)
        {
            obj.SetValue(IsOpenHotKeyProperty, value);
        }

        #endregion

        #region - HotkeyStr -
        /// <summary>
        /// An empty PropertyMetadata gives a reference type the default null, so GetHotkeyStr
        /// returns null until the property is set.
        /// </summary>
        public static readonly DependencyProperty HotkeyStrProperty =
           DependencyProperty.RegisterAttached("HotkeyStr", typeof(string), typeof(HotKeyElement), new PropertyMetadata());

        public static string GetHotkeyStr(DependencyObject obj)
        {
            return (string)obj.GetValue(HotkeyStrProperty);
        }

        public static void SetHotkeyStr(DependencyObject obj, string value)
        {
            obj.SetValue(HotkeyStrProperty, value);
        }
        #endregion

        #region - HotkeyMargin -
        /// <summary>
        /// The margin is registered as a string rather than a Thickness, so the getter returns the
        /// text as given, or null when unset.
        /// </summary>
        public static readonly DependencyProperty HotkeyMarginProperty =
           DependencyProperty.RegisterAttached("HotkeyMargin", typeof(string), typeof(HotKeyElement), new PropertyMetadata());

        public static string GetHotkeyMargin(DependencyObject obj)
        {
            return (string)obj.GetValue(HotkeyMarginProperty);
        }

        public static void SetHotkeyMargin(DependencyObject obj, string value)
        {
            obj.SetValue(HotkeyMarginProperty, value);
        }
        #endregion

        #region - HotkeyFontSize-
        /// <summary>
        /// The cast to double is required so the boxed default matches the registered type; an int
        /// 12 would be rejected.
        /// </summary>
        public static readonly DependencyProperty HotkeyFontSizeProperty =
            DependencyProperty.RegisterAttached("HotkeyFontSize", typeof(double), typeof(HotKeyElement), new PropertyMetadata((double)12));

        public static double GetHotkeyFontSize(DependencyObject obj)
        {
            return (double)obj.GetValue(HotkeyFontSizeProperty);
        }

        public static void SetHotkeyFontSize(DependencyObject obj, double value)
        {
            obj.SetValue(HotkeyFontSizeProperty, value);
        }

        #endregion
    }
}
