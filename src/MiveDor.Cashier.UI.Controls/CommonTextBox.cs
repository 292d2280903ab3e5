/*
 * Extends TextBox with three extras: an optional regular-expression filter on typed text,
 * selecting all text when an error flag turns on, and two commands that raise bubbling routed
 * events. The constructor binds the TextClear and More commands to handlers that raise ClearText
 * and More from this control. A template or a parent can then fire them by command and listen for
 * them by event. Filtering runs inside OnTextChanged, after the base class has already told
 * TextChanged listeners about the change.
 */
using MiveDor.Cashier.UI.CustomControlCommands;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Controls
{
    public class CommonTextBox : TextBox
    {
        /// <summary>
        /// Holds the filter pattern; null or empty turns filtering off. It has no default and no
        /// change callback, so a new pattern is only applied at the next text change, not to the
        /// current text.
        /// </summary>
        public static readonly DependencyProperty RegexStrProperty = DependencyProperty.Register("RegexStr", typeof(string), typeof(TextBox), new PropertyMetadata());

        /// <summary>
        /// Defaults to false. Only a change to true has an effect: OnIsErrorChanged selects all the
        /// text, so the next input replaces it. Setting true again while it is already true is no
        /// change, so nothing is selected.
        /// </summary>
        public static readonly DependencyProperty IsErrorProperty = DependencyProperty.Register("IsError", typeof(bool), typeof(TextBox), new PropertyMetadata(false, OnIsErrorChanged));

        /// <summary>
        /// Defaults to false; nothing in this class reads it.
        /// </summary>
        public static readonly DependencyProperty ShowClearButtonProperty = DependencyProperty.Register("ShowClearButton", typeof(bool), typeof(TextBox), new PropertyMetadata(false));

        public CommonTextBox()
        {
            // SetCurrentValue empties the text without replacing any binding set on Text. The text
            // is emptied before ClearText is raised, so handlers already see empty text.
            CommandBindings.Add(new CommandBinding(ControlCommands.TextClear,
               (s, e) =>
               {
                   this.SetCurrentValue(TextBox.TextProperty, "");
                   OnClearTextEvent(new RoutedEventArgs(ClearTextEvent, this));
               }));

            CommandBindings.Add(new CommandBinding(ControlCommands.More,
               (s, e) =>
               {
                   OnMoreEvent(new RoutedEventArgs(MoreEvent, this));
               }));
        }

        /// <summary>
        /// Calls base first, so TextChanged handlers see the rejected text before it is trimmed.
        /// Assigning Text here runs this method again: the shorter text is checked anew, and an
        /// emptied text skips the check. Regex.IsMatch succeeds on a match anywhere, so only an
        /// anchored pattern limits the whole text. Example with pattern ^\d*$: typing 'a' after
        /// '12' gives '12a' at offset 2, which is below length 3. Index 2 is removed, the text goes
        /// back to '12' and the caret moves to the end.
        /// </summary>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (!string.IsNullOrEmpty(RegexStr))
            {
                if (!string.IsNullOrEmpty(Text))
                {
                    if (!Regex.IsMatch(Text, RegexStr))
                    {
                        // A failing change at offset 0 wipes the whole text. Elsewhere only one
                        // character at the change offset is removed, so a paste in mid-text loses
                        // only its first character. A deletion at the end leaves nothing there to
                        // remove, and the text stays as it is.
                        if (e.Changes.First().Offset == 0)
                        {
                            Text = "";
                        }
                        else if (e.Changes.First().Offset < Text.Length)
                        {
                            Text = Text.Remove(e.Changes.First().Offset, 1);
                            SelectionStart = Text.Length;
                        }
                    }
                }
            }

        }

        private static void OnIsErrorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A sender that is not a TextBox is ignored.
            var textBox = d as TextBox;
            if (textBox != null)
            {
                if ((bool)e.NewValue)
                {
                    textBox.SelectAll();
                }
            }
        }

        public string RegexStr
        {
            set { this.SetValue(RegexStrProperty, value); }
            get { return (string)this.GetValue(RegexStrProperty); }
        }

        public bool IsError
        {
            get { return (bool)GetValue(IsErrorProperty); }
            set { SetValue(IsErrorProperty, value); }
        }

        public bool ShowClearButton
        {
            get { return (bool)GetValue(ShowClearButtonProperty); }
            set { SetValue(ShowClearButtonProperty, value); }
        }

        #region 自定义事件 清除文本
        /// <summary>
        /// Bubbles up from this control, so an ancestor can handle it for any CommonTextBox inside
        /// it.
        /// </summary>
        public static readonly RoutedEvent ClearTextEvent = EventManager.RegisterRoutedEvent("ClearText", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CommonTextBox));

        public event RoutedEventHandler ClearText
        {
            add { AddHandler(ClearTextEvent, value); }
            remove { RemoveHandler(ClearTextEvent, value); }
        }
        protected virtual void OnClearTextEvent(RoutedEventArgs e)
        {
            this.RaiseEvent(e);
        }

        #endregion

        #region 自定义事件 更多
        /// <summary>
        /// Raised by the More command binding; it bubbles like ClearText.
        /// </summary>
        public static readonly RoutedEvent MoreEvent = EventManager.RegisterRoutedEvent("More", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CommonTextBox));
        public event RoutedEventHandler More
        {
            add { AddHandler(MoreEvent, value); }
            remove { RemoveHandler(MoreEvent, value); }
        }
        protected virtual void OnMoreEvent(RoutedEventArgs e)
        {
            this.RaiseEvent(e);
        }
        #endregion
    }
}
