/*
 * Extends RadioButton with a title, a subtitle, an integer hotkey type, a shortcut key label and
 * that label's font size, so a template can show a key hint on each option. The class itself
 * handles no keys.
 */
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls
{
    public class HotKeyRadioButton:RadioButton
    {
        /// <summary>
        /// Collapsed by default. It is a plain property, so setting it after the template is
        /// applied raises no notification.
        /// </summary>
        public Visibility secondVisibility { get; set; } = Visibility.Collapsed;
        public HotKeyRadioButton()
        {
            // Set to false so that clicking the button does not take keyboard focus away from the
            // element that currently holds it.
            Focusable = false;
        }
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            // Unlike SubTitle, Title is a plain property, so it cannot be the target of a binding.
            get; set;
        }

        public static readonly DependencyProperty SubTitleProperty =
           DependencyProperty.Register(nameof(SubTitle), typeof(string), typeof(HotKeyRadioButton), new PropertyMetadata(""));
        /// <summary>
        /// 副标题
        /// </summary>
        public string SubTitle
        {
            get => (string)GetValue(SubTitleProperty);
            set => SetValue(SubTitleProperty, value);
        }

        #region 快捷键
        
        public static readonly DependencyProperty HotkeyTypeProperty = DependencyProperty.Register(nameof(HotkeyType), typeof(int), typeof(HotKeyRadioButton), new PropertyMetadata(0));

        public int HotkeyType
        {
            get=> (int)GetValue(HotkeyTypeProperty);
            set => SetValue(HotkeyTypeProperty,value);
        }
        public static readonly DependencyProperty ShortcutKeyProperty = DependencyProperty.Register(nameof(ShortcutKey), typeof(string), typeof(HotKeyRadioButton), new PropertyMetadata(""));

        public string ShortcutKey
        {
            get => (string)GetValue(ShortcutKeyProperty);
            set => SetValue(ShortcutKeyProperty,value);
        }

        /// <summary>
        /// The font size is typed int and defaults to 14, so fractional sizes cannot be given here.
        /// </summary>
        public static readonly DependencyProperty ShortcutFontSizeProperty = DependencyProperty.Register(nameof(ShortcutFontSize), typeof(int), typeof(HotKeyRadioButton), new PropertyMetadata(14));

        public int ShortcutFontSize
        {
            get => (int)GetValue(ShortcutFontSizeProperty);
            set => SetValue(ShortcutFontSizeProperty, value);
        }
        #endregion
    }
}
