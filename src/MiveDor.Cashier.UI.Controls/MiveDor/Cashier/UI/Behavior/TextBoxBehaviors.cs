/*
 * Attached properties that change how a WPF TextBox accepts input. Each one uses a changed
 * callback that adds its handlers when the value turns true and removes them when it turns false.
 * IsMoney and IsNumeric filter typed characters by testing the text they would produce. Together
 * with HotKeyInputEnabel, they cancel pasting and disable the Copy, Cut and Paste commands. The
 * IsNumeric filter reads AllowDecimal, MaxValue and PointLength at the moment of input, so those
 * can be set in any order. HotKeyInputEnabel swallows typed text and writes the pressed key
 * combination instead; the remaining properties clear the box, block "." or select all.
 */
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.IO.KeyboardInputting;
using MiveDor.Cashier.UI.Controls;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MiveDor.Cashier.UI.Behavior
{
    /// <summary>
    /// 添加TextBox的行为
    /// </summary>
    public static class TextBoxBehaviors
    {
        #region IsNumeric属性 判断输入的是否为数字
        /// <summary>
        /// Default false. A change acts only on a TextBox: true attaches the digit filter and the
        /// paste and clipboard-command blockers, and false detaches them.
        /// </summary>
        public static readonly DependencyProperty IsNumericProperty =
    DependencyProperty.RegisterAttached("IsNumeric", typeof(bool), typeof(TextBoxBehaviors),
      new UIPropertyMetadata(false, OnIsNumericChanged));
        public static bool GetIsNumeric(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsNumericProperty);
        }
        public static void SetIsNumeric(DependencyObject obj, bool value)
        {
            obj.SetValue(IsNumericProperty, value);
        }
        #endregion

        #region IsMoney属性 判断输入的是否为 正整数及小数(金钱专用)

        /// <summary>
        /// Default false. On a TextBox, true attaches the money text filter, its key-down cleanup
        /// and the paste and clipboard-command blockers.
        /// </summary>
        public static readonly DependencyProperty IsMoneyProperty =
        DependencyProperty.RegisterAttached("IsMoney", typeof(bool), typeof(TextBoxBehaviors),
      new UIPropertyMetadata(false, OnIsMoneyChanged));

        public static bool GetIsMoney(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMoneyProperty);
        }

        public static void SetIsMoney(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMoneyProperty, value);
        }

        private static void OnIsMoneyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A dependency property's changed callback runs only when the value really changes, so
            // the add and remove branches alternate and this property never subscribes the same
            // handler twice.
            if (d is TextBox t)
            {
                if ((bool)e.NewValue)
                {
                    t.PreviewTextInput += OnPreviewTextInputMoney;
                    t.PreviewKeyDown += OnPreviewKeyDownMoney;
                    DataObject.AddPastingHandler(t, new DataObjectPastingEventHandler(OnPasting));
                    CommandManager.AddPreviewCanExecuteHandler(t, OnPreviewCanExecute);
                }
                else
                {
                    t.PreviewTextInput -= OnPreviewTextInputMoney;
                    t.PreviewKeyDown -= OnPreviewKeyDownMoney;
                    DataObject.RemovePastingHandler(t, OnPasting);
                    CommandManager.RemovePreviewCanExecuteHandler(t, OnPreviewCanExecute);
                }
            }
        }

        /// <summary>
        /// 当按下Key，且要在该值变成输入值之前(值未更变之前，允许判断值)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnPreviewKeyDownMoney(object sender, KeyEventArgs e)
        {
            //pc触屏刷卡器支付接收0000，这判断下
            if (e.Key == Key.Space)
            {
                e.Handled = true;
                return;
            }
            var t = sender as TextBox;
            // A lone "0" is erased before any key other than the two period keys, so the next
            // digit replaces it. For example, text "0" and key D5 leave the box empty, and the
            // text input then gives "5" rather than "05". Period keys keep the "0" so that "0."
            // can form.
            if (t.Text == "0" && e.Key != Key.Decimal && e.Key != Key.OemPeriod)
            {
                t.Text = string.Empty;
                return;
            }
            // A lone "." becomes "0." before the following character is filtered.
            if (t.Text == ".")
            {
                t.Text = "0.";
            }
        }

        /// <summary>
        /// Typed text is validated as the text it would give: the selection replaced by the input at
        /// the caret.
        /// </summary>
        private static void OnPreviewTextInputMoney(object sender, TextCompositionEventArgs e)
        {
            var t = sender as TextBox;
            // The text is normalised before the candidate is built: "0" is dropped unless "." is
            // typed, and a lone "." or an empty or whitespace box receiving "." becomes "0." with
            // the caret at its end.
            if (t.Text == "0" && e.Text != ".")
            {
                t.Text = string.Empty;
            }
            else if (t.Text == ".")
            {
                t.Text = "0.";
                t.CaretIndex = t.Text.Length;
            }
            else if (string.IsNullOrWhiteSpace(t.Text) && e.Text == ".")
            {
                t.Text = "0.";
                t.CaretIndex = t.Text.Length;
            }

            // The candidate is the current text with the selection replaced by the input at the
            // selection start. For example, "12.3" with "2" selected and "5" typed gives "15.3",
            // and text "." with "5" typed first becomes "0.", giving candidate "0.5".
            var candidate = t.Text.Remove(t.SelectionStart, t.SelectionLength).Insert(t.SelectionStart, e.Text);
            // An empty box with nothing selected also takes the IsDecimal2 branch, since
            // SelectedText and Text are then both empty. Handled = true discards the input.
            if (t.SelectedText != t.Text)
            {
                //当t选中的文本与整个textbox中的文本相等，就表示全选状态
                e.Handled = !ValidatorHelper.ValidateDecimal(candidate);
            }
            else
            {
                e.Handled = !ValidatorHelper.IsDecimal2(candidate);
            }
        }

        #endregion

        #region IsNumeric属性

        /// <summary>
        /// Default false, with no changed callback. DecimalMatch reads it on each keystroke, and
        /// while it is false a typed "." is rejected in IsNumeric boxes.
        /// </summary>
        public static readonly DependencyProperty AllowDecimalProperty =
        DependencyProperty.RegisterAttached("AllowDecimal", typeof(bool), typeof(TextBoxBehaviors),
      new UIPropertyMetadata(false));

        public static bool GetAllowDecimal(DependencyObject obj)
        {
            return (bool)obj.GetValue(AllowDecimalProperty);
        }

        public static void SetAllowDecimal(DependencyObject obj, bool value)
        {
            obj.SetValue(AllowDecimalProperty, value);
        }


        /// <summary>
        /// Default false. On a TextBox, true replaces typing with hot-key capture and attaches the
        /// paste and clipboard-command blockers; false removes all of them.
        /// </summary>
        public static readonly DependencyProperty HotKeyInputEnabelProperty =
       DependencyProperty.RegisterAttached("HotKeyInputEnabel", typeof(bool), typeof(TextBoxBehaviors),
           new PropertyMetadata(false, OnHotKeyInputChanged));

        public static bool GetHotKeyInputEnabel(DependencyObject obj)
        {
            return (bool)obj.GetValue(HotKeyInputEnabelProperty);
        }

        public static void SetHotKeyInputEnabel(DependencyObject obj, bool value)
        {
            obj.SetValue(HotKeyInputEnabelProperty, value);
        }
        private static void OnIsNumericChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TextBox t)
            {
                if ((bool)e.NewValue)
                {
                    t.PreviewTextInput += OnPreviewTextInput;
                    DataObject.AddPastingHandler(t, OnPasting); CommandManager.AddPreviewCanExecuteHandler(t, OnPreviewCanExecute);
                }
                else
                {
                    t.PreviewTextInput -= OnPreviewTextInput;
                    DataObject.RemovePastingHandler(t, OnPasting);
                    CommandManager.RemovePreviewCanExecuteHandler(t, OnPreviewCanExecute);
                }
            }
        }
        private static void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var regex = new Regex("[^0-9]+");
            // Typing "0" when the trimmed text is exactly "0" is rejected wherever the caret is,
            // so "00" cannot form.
            if ((sender is TextBox t) && t.Text.Trim() == "0" && e.Text.StartsWith("0"))
            {
                if (t.Text.Trim() == "0" && e.Text.StartsWith("0"))
                {
                    e.Handled = true;
                    return;
                }
            }
            // This first verdict rejects every non-digit, "." included, but DecimalMatch can
            // overwrite it. When the candidate contains ".", the decimal-place check assigns
            // Handled afresh, which is how "." gets through when AllowDecimal is true.
            e.Handled = regex.IsMatch(e.Text);
            DecimalMatch(sender, e);
        }
        /// <summary>
        /// Rejects input that is not digits or ".", a "." while AllowDecimal is false, a candidate
        /// that fails to parse or exceeds MaxValue, and one with more decimals than PointLength.
        /// The final decimal-place check is the only step that can set Handled to false.
        /// </summary>
        private static void DecimalMatch(object sender, TextCompositionEventArgs e)
        {
            if (sender is DependencyObject t)
            {
                var regex2 = new Regex("[^0-9.]+");
                if (regex2.IsMatch(e.Text))
                {
                    e.Handled = true;
                    return;
                }
                else
                {
                    if (sender is TextBox _textB)
                    {
                        if (!GetAllowDecimal(t) && e.Text == ".")
                        {
                            e.Handled = true;
                            return;
                        }
                        //始终插入光标前，并且先删除选中的文字
                        string str = (e.OriginalSource as TextBox).Text;
                        string result = "";
                        // The selected text is removed first and the input is inserted at the
                        // selection start, giving the text the box would hold. For example, "1.5"
                        // with the caret at 3 and "0" typed gives "1.50".
                        str = str.Remove(_textB.SelectionStart, _textB.SelectionLength);
                        int count = str.Length;//光标前文字长度
                        if (_textB.SelectionStart > count)
                        {
                            e.Handled = true;
                            return;
                        }
                        result = str.Insert(_textB.SelectionStart, e.Text);

                        decimal dResult;
                        // Parsing uses the current culture. With "." as the decimal separator,
                        // "1.2." or a lone "." typed into an empty box fails to parse and is
                        // rejected, so the text cannot start with a point.
                        if (!decimal.TryParse(result, out dResult))
                        {
                            e.Handled = true;
                            return;
                        }
                        // MaxValue defaults to decimal.MaxValue, so without it no candidate is too
                        // large. For example, with MaxValue 100, typing "1" after "10" gives 101,
                        // which is rejected, and OverMaxAction runs if the TextBox itself
                        // implements ITextBoxCallback.
                        if (GetMaxValue(_textB) < dResult)
                        {
                            e.Handled = true;
                            (sender as ITextBoxCallback)?.OverMaxAction?.Invoke();
                            return;
                        }

                        //判断小数点位数
                        var split = result.Split('.');
                        // PointLength defaults to 2, so "1.23" plus "4" gives "1.234", whose three
                        // decimals reject it, while "1.2" plus "3" passes.
                        if (split.Length > 1)
                        {
                            e.Handled = split[1].Length > GetPointLength(t);
                        }
                    }
                }
            }

        }
        private static void OnPasting(object sender, DataObjectPastingEventArgs e)
        {
            // Cancelling the paste keeps clipboard text away entirely, since the filters only see
            // typed input through PreviewTextInput.
            e.CancelCommand();
        }
        private static void OnPreviewCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Copy and Cut are disabled as well as Paste, so text cannot move through the
            // clipboard in either direction; marking the query handled stops it routing further.
            if (e.Command == ApplicationCommands.Paste || e.Command == ApplicationCommands.Copy || e.Command == ApplicationCommands.Cut)
            {
                e.CanExecute = false;
                e.Handled = true;
            }
        }

        public static readonly DependencyProperty MaxValueProperty =
        DependencyProperty.RegisterAttached("MaxValue", typeof(decimal), typeof(TextBoxBehaviors),
            new PropertyMetadata(decimal.MaxValue));

        public static decimal GetMaxValue(DependencyObject obj)
        {
            return (decimal)obj.GetValue(MaxValueProperty);
        }
        public static void SetMaxValue(DependencyObject obj, decimal value)
        {
            obj.SetValue(MaxValueProperty, value);
        }

        public static readonly DependencyProperty PointLengthProperty =
        DependencyProperty.RegisterAttached("PointLength", typeof(int), typeof(TextBoxBehaviors),
            new PropertyMetadata(2));

        public static int GetPointLength(DependencyObject obj)
        {
            return (int)obj.GetValue(PointLengthProperty);
        }
        public static void SetPointLength(DependencyObject obj, int value)
        {
            obj.SetValue(PointLengthProperty, value);
        }

        #endregion

        #region 热键按键输入
        //热键按键
        private static void OnHotKeyInputChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TextBox t)
            {
                if ((bool)e.NewValue)
                {
                    // Every typed character is swallowed, so the text changes only through the
                    // key-down handler, and gaining focus moves the caret to the end.
                    t.PreviewTextInput += TextBox_PreviewTextInput;
                    t.PreviewKeyDown += TextBox_PreviewKeyDown;
                    t.GotFocus += TextBox_GotFocus;
                    DataObject.AddPastingHandler(t, OnPasting); CommandManager.AddPreviewCanExecuteHandler(t, OnPreviewCanExecute);
                }
                else
                {
                    t.PreviewTextInput -= TextBox_PreviewTextInput;
                    t.PreviewKeyDown -= TextBox_PreviewKeyDown;
                    t.GotFocus -= TextBox_GotFocus;
                    DataObject.RemovePastingHandler(t, OnPasting);
                    CommandManager.RemovePreviewCanExecuteHandler(t, OnPreviewCanExecute);
                }
            }
        }

        /// <summary>
        /// 当获取到焦点时，检查内容，并且转移到末尾
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox.Text.IsNotNullAndEmpty())
                textBox.SelectionStart = textBox.Text.Length;
        }

        private static void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (e.Key == Key.None) return;
            // With Alt held, WPF reports Key.System and puts the real key in SystemKey, so Alt
            // combinations are read by their actual key.
            Key key = e.Key == Key.System ? e.SystemKey : e.Key;
            // Tab is swallowed, so in a hot-key box it neither inserts a tab nor moves focus
            // onward.
            if (key == Key.Tab)
            {
                e.Handled = true;
                return;
            }
            if (textBox.IsReadOnly)
            {
                return;
            }
            var str = string.Empty;
            // With a modifier held, the modifier string starts the result. With no modifier, only
            // keys passing IsFNumberHotKey go on, and any other key returns without touching the
            // text.
            if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
            {
                //当其中按下的键包含CTRL等键则判定该键盘行为为热键启动
                str = KeyboardInputHelper.ModifierKeysConvertToString(e.KeyboardDevice.Modifiers);
            }
            //否则判定特殊键("Enter", "ESC", "空格", "切换输入法")热键启动
            else if (!KeyboardInputHelper.IsFNumberHotKey(key))
            {
                return;
            }
            // The key name is appended only for keys passing IsCanUsableHotKey, joined with "+"
            // after any modifier text. A modifier held with a key that fails the check leaves just
            // the modifier text.
            if (KeyboardInputHelper.IsCanUsableHotKey(key))
            {
                if (str.IsNotNullAndEmpty())
                    str += "+" + KeyboardInputHelper.GetKeyName(key);
                else
                    str = KeyboardInputHelper.GetKeyName(key);
            }
            //这里判断下只要按值return，要不然没值会刷为space
            if (str.IsNotNullAndEmpty())
            {
                // The captured text replaces the whole content and the caret moves to its end;
                // e.Handled is left unset here.
                textBox.Text = str;
                textBox.SelectionStart = textBox.Text.Length;
            }
        }

        private static void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = true;
        }
        #endregion

        #region Clear Button
        /// <summary>
        /// Set on a Button: true makes its Click clear the nearest TextBox above it in the visual
        /// tree.
        /// </summary>
        public static readonly DependencyProperty IsClearButtonProperty =
        DependencyProperty.RegisterAttached("IsClearButton", typeof(bool), typeof(TextBoxBehaviors),
            new PropertyMetadata(false, ClearText));

        public static bool GetIsClearButton(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsClearButtonProperty);
        }

        public static void SetIsClearButton(DependencyObject obj, bool value)
        {
            obj.SetValue(IsClearButtonProperty, value);
        }
        private static void ClearText(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Button Clear = d as Button;
            if (d != null && e.OldValue != e.NewValue)
            {
                Clear.Click -= ClearTextClicked;
                if ((bool)e.NewValue)
                    Clear.Click += ClearTextClicked;
            }
        }


        public static void ClearTextClicked(object sender, RoutedEventArgs e)
        {
            if (sender is Button t)
            {
                // Walks up the visual tree from the button until it reaches a TextBox or the root,
                // as for a button inside a TextBox template. With no TextBox ancestor, the click
                // does nothing.
                var parent = VisualTreeHelper.GetParent(t);
                while (parent != null && !(parent is TextBox))
                {
                    parent = VisualTreeHelper.GetParent(parent);
                }
                if (parent is TextBox textBox)
                {
                    textBox.Clear();
                }
            }
        }
        #endregion

        #region 是否禁止输入小数点
        /// <summary>
        /// Default false. On a TextBox, true attaches a filter that rejects a typed "." and leaves
        /// other characters and pasting alone.
        /// </summary>
        public static readonly DependencyProperty InterceptDecimalPointProperty =
        DependencyProperty.RegisterAttached("InterceptDecimalPoint", typeof(bool), typeof(TextBoxBehaviors),
            new PropertyMetadata(false, OnInterceptDecimalPointChanged));

        public static bool GetInterceptDecimalPoint(DependencyObject obj)
        {
            return (bool)obj.GetValue(InterceptDecimalPointProperty);
        }

        public static void SetInterceptDecimalPoint(DependencyObject obj, bool value)
        {
            obj.SetValue(InterceptDecimalPointProperty, value);
        }

        private static void OnInterceptDecimalPointChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TextBox t)
            {
                if ((bool)e.NewValue)
                {
                    t.PreviewTextInput += TextBox_InterceptDecimalPointPreviewTextInput;
                }
                else
                {
                    t.PreviewTextInput -= TextBox_InterceptDecimalPointPreviewTextInput;
                }
            }
        }

        private static void TextBox_InterceptDecimalPointPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (sender is TextBox && e.Text == ".")
            {
                e.Handled = true;
            }
        }
        #endregion

        #region 是否开启全选 “IsSelect”
        //是否开启全选 “IsSelect”
        public static readonly DependencyProperty IsSelectProperty = DependencyProperty.RegisterAttached(
     "IsSelect", typeof(bool), typeof(TextBoxBehaviors), new PropertyMetadata(false, OnIsSelectChanged)
 );
        //设置值方法
        public static void SetIsSelect(DependencyObject element, bool value)
        {
            element.SetValue(IsSelectProperty, value);
        }
        //获取值方法
        public static bool GetIsSelect(DependencyObject element)
        {
            return (bool)element.GetValue(IsSelectProperty);
        }

        //委派方法
        private static void OnIsSelectChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBox = d as TextBox;
            if (textBox != null)
            {
                if (e.NewValue is bool on)
                {
                    // Only a change to true acts, and the callback fires only on a real change, so
                    // the value must be set back to false before a later true focuses and selects
                    // again.
                    if (on == true)
                    {
                        textBox.Dispatcher.Invoke(delegate
                        {
                            textBox.Focus();
                            textBox.SelectAll();
                        });
                    }
                }
            }
        }
        #endregion
    }
}
