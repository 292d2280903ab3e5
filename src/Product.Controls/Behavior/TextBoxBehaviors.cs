/*
 * Attached properties that restrict what a WPF TextBox accepts: digits only, ASCII letters and
 * digits, money amounts, bounded decimals, signed decimals with up to four places, or a captured
 * hotkey name. Two others make a Button clear the TextBox that contains it or focus and select a
 * TextBox. Each flag's change callback subscribes its preview handlers when the value becomes true
 * and removes the same handlers when it becomes false. The handlers keep no state of their own:
 * they read the box's current text, selection and the other attached values (AllowDecimal,
 * MaxValue, PointLength) each time, and block input by setting Handled or cancelling the command.
 */
using Product.Controls.Controls;
using Product.Infrastructure.Utils;
using MiveDor.Cashier.Infrastructure.IO.KeyboardInputting;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Product.Controls.Behavior
{
    /// <summary>
    /// All handlers are static and shared by every TextBox they are attached to, so the only
    /// per-box settings are the attached property values read back through the Get methods.
    /// </summary>
    public static class TextBoxBehaviors
    {
        /// <summary>
        /// 只能输入数字
        /// </summary>
        public static readonly DependencyProperty IsNumericProperty =
                         DependencyProperty.RegisterAttached("IsNumeric", typeof(bool),
                                       typeof(TextBoxBehaviors), new UIPropertyMetadata(false, OnIsNumericChanged));

        public static bool GetIsNumeric(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsNumericProperty);
        }

        public static void SetIsNumeric(DependencyObject obj, bool value)
        {
            obj.SetValue(IsNumericProperty, value);
        }

        /// <summary>
        /// 只能输入零和整数
        /// </summary>
        public static readonly DependencyProperty IsMultipleZeroProperty =
                         DependencyProperty.RegisterAttached("IsMultipleZero", typeof(bool),
                                       typeof(TextBoxBehaviors), new UIPropertyMetadata(false, OnIsMultipleZeroChanged));

        /// <summary>
        /// WPF calls this only when the value actually changes, so each switch to true adds the
        /// handlers once and each switch to false removes them. Elements that are not TextBox are
        /// ignored.
        /// </summary>
        private static void OnIsMultipleZeroChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextBox textBox = d as TextBox;
            if (textBox != null)
            {
                if ((bool)e.NewValue)
                {
                    // Digits only, with no check on leading zeros, decimal places or maximum
                    // value, unlike IsNumeric.
                    textBox.PreviewTextInput += OnZeroPreviewTextInput;
                    // Pasting is cancelled outright and copy, cut and paste commands are disabled,
                    // so keyboard typing is the only way text gets in.
                    DataObject.AddPastingHandler(textBox, OnPasting);
                    CommandManager.AddPreviewCanExecuteHandler(textBox, OnPreviewCanExecute);
                }
                else
                {
                    textBox.PreviewTextInput -= OnZeroPreviewTextInput;
                    DataObject.RemovePastingHandler(textBox, OnPasting);
                    CommandManager.RemovePreviewCanExecuteHandler(textBox, OnPreviewCanExecute);
                }
            }
        }

        /// <summary>
        /// The pattern matches any run of characters outside 0-9, so one such character anywhere in
        /// the input rejects all of it; for example "7a" is blocked and "42" passes.
        /// </summary>
        private static void OnZeroPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// Same test as the digits-only handler but also lets ASCII letters through. Letters
        /// outside A-Z, spaces and punctuation are rejected.
        /// </summary>
        private static void OnZeroPreviewTextWithLetterInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^a-zA-Z0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        public static bool GetIsMultipleZero(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMultipleZeroProperty);
        }

        public static void SetIsMultipleZero(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMultipleZeroProperty, value);
        }

        /// <summary>
        ///  只能输入字母和数字
        /// </summary>
        public static readonly DependencyProperty IsMultipleProperty =
                         DependencyProperty.RegisterAttached("IsMultiple", typeof(bool),
                                       typeof(TextBoxBehaviors), new UIPropertyMetadata(false, OnIsMultipleChanged));
        private static void OnIsMultipleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextBox textBox = d as TextBox;
            if (textBox != null)
            {
                if ((bool)e.NewValue)
                {
                    // Letters and digits mode reuses the same paste and command blocking as the
                    // digits-only modes.
                    textBox.PreviewTextInput += OnZeroPreviewTextWithLetterInput;
                    DataObject.AddPastingHandler(textBox, OnPasting);
                    CommandManager.AddPreviewCanExecuteHandler(textBox, OnPreviewCanExecute);
                }
                else
                {
                    textBox.PreviewTextInput -= OnZeroPreviewTextWithLetterInput;
                    DataObject.RemovePastingHandler(textBox, OnPasting);
                    CommandManager.RemovePreviewCanExecuteHandler(textBox, OnPreviewCanExecute);
                }
            }
        }

        public static bool GetIsMultiple(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMultipleProperty);
        }

        public static void SetIsMultiple(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMultipleProperty, value);
        }

        /// <summary>
        /// 只能输入金额,（金额）
        /// </summary>
        public static readonly DependencyProperty IsMoneyProperty =
                         DependencyProperty.RegisterAttached("IsMoney", typeof(bool),
                                       typeof(TextBoxBehaviors), new UIPropertyMetadata(false, OnIsMoneyChanged));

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
            TextBox textBox = d as TextBox;
            if (textBox != null)
            {
                if ((bool)e.NewValue)
                {
                    // Money input uses two stages: the key-down handler rewrites a lone "0" or "."
                    // before the text event arrives, and the text handler then validates the
                    // resulting candidate.
                    textBox.PreviewTextInput += OnPreviewTextInputMoney;
                    textBox.PreviewKeyDown += OnPreviewKeyDownMoney;
                    DataObject.AddPastingHandler(textBox, OnPasting);
                    CommandManager.AddPreviewCanExecuteHandler(textBox, OnPreviewCanExecute);
                }
                else
                {
                    textBox.PreviewTextInput -= OnPreviewTextInputMoney;
                    textBox.PreviewKeyDown -= OnPreviewKeyDownMoney;
                    DataObject.RemovePastingHandler(textBox, OnPasting);
                    CommandManager.RemovePreviewCanExecuteHandler(textBox, OnPreviewCanExecute);
                }
            }
        }

        //是否允许输入小数点
        public static readonly DependencyProperty AllowDecimalProperty =
                       DependencyProperty.RegisterAttached("AllowDecimal", typeof(bool),
                                     typeof(TextBoxBehaviors), new UIPropertyMetadata(false));

        //获取是否允许输入小数点
        public static bool GetAllowDecimal(DependencyObject obj)
        {
            return (bool)obj.GetValue(AllowDecimalProperty);
        }

        //设置是否允许输入小数点
        public static void SetAllowDecimal(DependencyObject obj, bool value)
        {
            obj.SetValue(AllowDecimalProperty, value);
        }

        /// <summary>
        /// 热键
        /// </summary>
        public static readonly DependencyProperty HotKeyInputEnabelProperty =
                         DependencyProperty.RegisterAttached("HotKeyInputEnabel", typeof(bool),
                                       typeof(TextBoxBehaviors), new PropertyMetadata(false, OnHotKeyInputChanged));

        public static bool GetHotKeyInputEnabel(DependencyObject obj)
        {
            return (bool)obj.GetValue(HotKeyInputEnabelProperty);
        }

        public static void SetHotKeyInputEnabel(DependencyObject obj, bool value)
        {
            obj.SetValue(HotKeyInputEnabelProperty, value);
        }

        /// <summary>
        /// IsNumeric routes typed text through OnPreviewTextInput, which in turn applies the
        /// decimal, maximum-value and decimal-place checks in DecimalMatch.
        /// </summary>
        private static void OnIsNumericChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextBox textBox = d as TextBox;
            if (textBox != null)
            {
                if ((bool)e.NewValue)
                {
                    textBox.PreviewTextInput += OnPreviewTextInput;
                    DataObject.AddPastingHandler(textBox, OnPasting);
                    CommandManager.AddPreviewCanExecuteHandler(textBox, OnPreviewCanExecute);
                }
                else
                {
                    textBox.PreviewTextInput -= OnPreviewTextInput;
                    DataObject.RemovePastingHandler(textBox, OnPasting);
                    CommandManager.RemovePreviewCanExecuteHandler(textBox, OnPreviewCanExecute);
                }
            }
        }

        private static void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+");
            // Blocks a second leading zero: if the box holds only "0" (ignoring surrounding
            // spaces), input starting with "0" is rejected and DecimalMatch is skipped.
            if (sender is TextBox textBox && textBox.Text.Trim() == "0" && e.Text.StartsWith("0"))
            {
                e.Handled = true;
                return;
            }
            else
            {
                // This result can still be overwritten, because DecimalMatch assigns e.Handled
                // directly when the candidate contains a point.
                e.Handled = regex.IsMatch(e.Text);
            }

            //小数验证
            DecimalMatch(sender, e);
        }

        #region ---验证---
        /// <summary>
        /// Builds the text as it would look after this input (the selection removed, the new text
        /// inserted at the selection start), parses it as decimal, and rejects it if parsing fails
        /// or it is above MaxValue. It then checks the digits after the point against PointLength.
        /// Example with PointLength 2: "12.3" with the caret at the end and "4" typed gives
        /// "12.34", which passes; typing "5" next gives "12.345", which has 3 places and is
        /// blocked.
        /// </summary>
        private static void DecimalMatch(object sender, TextCompositionEventArgs e)
        {
            //小数验证
            DependencyObject textBox = sender as DependencyObject;
            if (textBox != null)
            {
                Regex decregex = new Regex("[^0-9.]+");

                // Anything other than digits and '.' is rejected here before the candidate is
                // built.
                if (decregex.IsMatch(e.Text)) { e.Handled = true; return; }

                TextBox t = sender as TextBox;
                if (t != null)
                {
                    // A point is accepted only when AllowDecimal is true on this box; its default
                    // is false.
                    if (!GetAllowDecimal(textBox) && e.Text == ".") { e.Handled = true; return; }

                    string srm = (e.OriginalSource as TextBox).Text;

                    string msg = "";
                    // Replacing the selection first matches what the TextBox will do with typed
                    // text, so a selected "99" overwritten by "5" is judged as "5" and not as
                    // "995".
                    srm = srm.Remove(t.SelectionStart, t.SelectionLength);
                    int oLen = srm.Length;

                    // Guard so that Insert is never called with an index beyond the shortened
                    // string.
                    if (t.SelectionStart > oLen) { e.Handled = true; return; };

                    msg = srm.Insert(t.SelectionStart, e.Text);

                    decimal val;
                    // Text that does not parse as decimal is blocked, so an intermediate form that
                    // TryParse rejects cannot be typed.
                    if (!decimal.TryParse(msg, out val)) { e.Handled = true; return; };

                    // MaxValue defaults to decimal.MaxValue, so no upper bound applies unless a
                    // box sets one.
                    if (GetMaxValue(t) < val)
                    {
                        e.Handled = true;

                        // A TextBox that implements ITextBoxCallback can react to over-limit input
                        // through OverMaxAction. The input is still rejected.
                        if (t is ITextBoxCallback cb && cb.OverMaxAction != null)
                        {
                            cb.OverMaxAction();
                        }

                        return;
                    }

                    // Only the first point splits the text. With sarr.Length 1 (no point)
                    // e.Handled keeps what the caller set; otherwise it is replaced by the
                    // place-count test. This is how "." can pass on an IsNumeric box with
                    // AllowDecimal set.
                    string[] sarr = msg.Split('.');
                    if (sarr.Length > 1)
                        e.Handled = sarr[1].Length > GetPointLength(textBox);
                }
            }
        }
        #endregion

        private static void OnPasting(object sender, DataObjectPastingEventArgs e)
        {
            // Cancels every paste regardless of content; IsInputDecimal uses OnPaste instead,
            // which validates the pasted text.
            e.CancelCommand();
        }

        /// <summary>
        /// Disabling the commands at CanExecute time also greys out the context menu entries and
        /// blocks the keyboard shortcuts, not only the paste path.
        /// </summary>
        private static void OnPreviewCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Paste || e.Command == ApplicationCommands.Copy || e.Command == ApplicationCommands.Cut)
            {
                e.CanExecute = false;
                e.Handled = true;
            }
        }

        #region 设置数字最大值和小数点位数

        //设置最大值
        public static readonly DependencyProperty MaxValueProperty =
                        DependencyProperty.RegisterAttached("MaxValue", typeof(decimal),
                                      typeof(TextBoxBehaviors), new PropertyMetadata(decimal.MaxValue));

        public static decimal GetMaxValue(DependencyObject obj)
        {
            return (decimal)obj.GetValue(MaxValueProperty);
        }

        public static void SetMaxValue(DependencyObject obj, decimal value)
        {
            obj.SetValue(MaxValueProperty, value);
        }

        //设置小数点的位数
        public static readonly DependencyProperty PointLengthProperty =
                         DependencyProperty.RegisterAttached("PointLength", typeof(int),
                                       typeof(TextBoxBehaviors), new PropertyMetadata(2));

        /// <summary>
        /// PointLength defaults to 2 and is read only by DecimalMatch, so it affects IsNumeric
        /// boxes and not money or IsInputDecimal boxes.
        /// </summary>
        public static int GetPointLength(DependencyObject obj)
        {
            return (int)obj.GetValue(PointLengthProperty);
        }

        public static void SetPointLength(DependencyObject obj, int value)
        {
            obj.SetValue(PointLengthProperty, value);
        }
        #endregion

        //IsMoney处理事件
        private static void OnPreviewKeyDownMoney(object sender, KeyEventArgs e)
        {
            // Space never produces input in money mode because it is swallowed before any text
            // event.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
                return;
            }

            TextBox textBox = sender as TextBox;
            // With the box holding just "0", any key except the two period keys clears it, so
            // typing "5" yields "5" instead of "05". The period keys keep the zero so "0." can be
            // typed.
            if (textBox.Text == "0" && e.Key != Key.Decimal && e.Key != Key.OemPeriod)
            {
                textBox.Text = string.Empty;
                return;
            }

            // A lone "." is turned into "0." so that the amount has a leading digit.
            if (textBox.Text == ".")
                textBox.Text = "0.";
        }

        //IsMoney处理事件
        private static void OnPreviewTextInputMoney(object sender, TextCompositionEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            // Same zero and point normalisation as the key-down handler, repeated here for text
            // that arrives without a matching key press. It also turns a "." typed into an empty
            // box into "0.".
            if (textBox.Text == "0" && e.Text != ".")
            {
                textBox.Text = string.Empty;
            }
            else if (textBox.Text == ".")
            {
                textBox.Text = "0.";
                // After Text is replaced the caret goes to the end so the next character is added
                // after the point.
                textBox.CaretIndex = textBox.Text.Length;
            }
            else if (string.IsNullOrWhiteSpace(textBox.Text) && e.Text == ".")
            {
                textBox.Text = "0.";
                textBox.CaretIndex = textBox.Text.Length;
            }

            // IsDecimal2 is used when the whole text is selected, and also when the box is empty,
            // since both strings are then empty. Otherwise ValidateDecimal is used. In both cases
            // the candidate is the text as it would be after typing, with the selection replaced
            // by the input at the caret.
            string candidate = textBox.Text.Remove(textBox.SelectionStart, textBox.SelectionLength).Insert(textBox.SelectionStart, e.Text);
            // The candidate is built after any rewrite above, so for "0" followed by "5" the text
            // has already been emptied and the candidate is just "5".
            if (textBox.SelectedText != textBox.Text)
            {
                e.Handled = !ValidatorHelper.ValidateDecimal(candidate);
            }
            else
            {
                e.Handled = !ValidatorHelper.IsDecimal2(candidate);
            }
        }

        #region --香港皮的快捷键--

        public static readonly DependencyProperty IsClearButtonProperty =
                  DependencyProperty.RegisterAttached("IsClearButton", typeof(bool),
                                typeof(TextBoxBehaviors), new PropertyMetadata(false, ClearText));
        public static bool GetIsClearButton(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsClearButtonProperty);
        }

        public static void SetIsClearButton(DependencyObject obj, bool value)
        {
            obj.SetValue(IsClearButtonProperty, value);
        }
        /// <summary>
        /// Removing the handler before adding it keeps at most one subscription, even if the
        /// callback runs more than once with true.
        /// </summary>
        private static void ClearText(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Button button && e.OldValue != e.NewValue)
            {
                button.Click -= new RoutedEventHandler(ClearTextClicked);
                if ((bool)e.NewValue)
                    button.Click += new RoutedEventHandler(ClearTextClicked);
            }
        }
        /// <summary>
        /// Walks up the visual tree from the button to the nearest TextBox ancestor, which is how a
        /// button placed inside a TextBox template finds its box. If no ancestor is a TextBox,
        /// nothing happens.
        /// </summary>
        public static void ClearTextClicked(object sender, RoutedEventArgs e)
        {
            if (sender is Button button)
            {
                DependencyObject parentObject = VisualTreeHelper.GetParent(button);

                while (parentObject != null && !(parentObject is TextBox))
                {
                    parentObject = VisualTreeHelper.GetParent(parentObject);
                }

                if (parentObject is TextBox textBox)
                {
                    textBox.Clear();
                }
            }
        }

        /// <summary>
        /// 拦截小数点输入
        /// </summary>
        public static readonly DependencyProperty InterceptDecimalPointProperty =
                  DependencyProperty.RegisterAttached("InterceptDecimalPoint", typeof(bool),
                                typeof(TextBoxBehaviors), new PropertyMetadata(false, OnInterceptDecimalPointChanged));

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
            TextBox textBox = d as TextBox;
            if (textBox != null)
            {
                if ((bool)e.NewValue)
                {
                    textBox.PreviewTextInput += TextBox_InterceptDecimalPointPreviewTextInput;
                }
                else
                {
                    textBox.PreviewTextInput -= TextBox_InterceptDecimalPointPreviewTextInput;
                }
            }
        }

        /// <summary>
        /// Only an input of exactly "." is blocked; longer compositions, pasted text and other
        /// characters are not checked here.
        /// </summary>
        private static void TextBox_InterceptDecimalPointPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (sender is TextBox && e.Text == ".")
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// 键盘热键输入
        /// </summary>
        private static void OnHotKeyInputChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextBox textBox = d as TextBox;
            if (textBox != null)
            {
                if ((bool)e.NewValue)
                {
                    // In hotkey mode typed characters never reach the text (the text handler
                    // swallows them all); the key-down handler writes the key name instead.
                    textBox.PreviewTextInput += TextBox_PreviewTextInput;
                    textBox.PreviewKeyDown += TextBox_PreviewKeyDown;
                    // When focus arrives, the caret moves to the end so the displayed hotkey is
                    // not partly selected.
                    textBox.GotFocus += TextBox_GotFocus;
                    DataObject.AddPastingHandler(textBox, OnPasting);
                    CommandManager.AddPreviewCanExecuteHandler(textBox, OnPreviewCanExecute);
                }
                else
                {
                    textBox.PreviewTextInput -= TextBox_PreviewTextInput;
                    textBox.PreviewKeyDown -= TextBox_PreviewKeyDown;
                    textBox.GotFocus -= TextBox_GotFocus;
                    DataObject.RemovePastingHandler(textBox, OnPasting);
                    CommandManager.RemovePreviewCanExecuteHandler(textBox, OnPreviewCanExecute);
                }
            }
        }

        private static void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (!string.IsNullOrEmpty(textBox.Text))
            {
                textBox.SelectionStart = textBox.Text.Length;
            }
        }

        #region  -- 输入快捷键事件 --

        /// <summary>
        /// 输入快捷键事件
        /// </summary>
        private static void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (e.Key == Key.None)
            {
                return;
            }

            // When Alt is involved WPF reports Key.System and puts the real key in SystemKey, so
            // this recovers the key that was actually pressed.
            Key key = e.Key == Key.System ? e.SystemKey : e.Key;
            if (key == Key.Tab)
            {
                // Tab is swallowed, so it can neither be recorded as a hotkey nor move focus out
                // of the box.
                e.Handled = true;
                return;
            }

            // A read-only box lets the key pass on without recording anything.
            if (textBox.IsReadOnly)
            {
                return;
            }

            string text = string.Empty;
            // With modifiers held the text starts from the helper's string for them. Without
            // modifiers, only keys that IsFNumberHotKey accepts go on; every other plain key is
            // ignored.
            if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
            {
                text = KeyboardInputHelper.ModifierKeysConvertToString(e.KeyboardDevice.Modifiers);
            }
            else if (!KeyboardInputHelper.IsFNumberHotKey(key))
            {
                return;
            }

            // If the key is not usable but modifiers are held, the text stays as the modifier
            // string alone; otherwise the key name is appended after "+", or used alone when there
            // are no modifiers.
            if (KeyboardInputHelper.IsCanUsableHotKey(key))
            {
                if (!string.IsNullOrEmpty(text))
                {
                    text = text + "+" + KeyboardInputHelper.GetKeyName(key);
                }
                else
                {
                    text = KeyboardInputHelper.GetKeyName(key);
                }
            }

            if (!string.IsNullOrEmpty(text))
            {
                // The whole text is replaced rather than inserted into, so each new combination
                // overwrites the previous one.
                textBox.Text = text;
                textBox.SelectionStart = textBox.Text.Length;
            }
        }
        private static void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = true;
        }
        #endregion

        #endregion

        /// <summary>
        /// 选中
        /// </summary>
        public static readonly DependencyProperty IsSelectProperty =
            DependencyProperty.RegisterAttached("IsSelect", typeof(bool), typeof(TextBoxBehaviors), new PropertyMetadata(false, OnIsSelectChanged));

        /// <summary>
        /// 指定设置IsSelect参数的值
        /// </summary>
        public static void SetIsSelect(DependencyObject element, bool value)
        {
            element.SetValue(IsSelectProperty, value);
        }

        /// <summary>
        /// 指定获取IsSelect参数的值
        /// </summary>
        public static bool GetIsSelect(DependencyObject element)
        {
            return (bool)element.GetValue(IsSelectProperty);
        }

        /// <summary>
        /// 事件
        /// </summary>
        static void OnIsSelectChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is TextBox textBox))
                return;
            // Only a change to true acts; setting the property back to false does nothing.
            if (e.NewValue is bool add && add)
            {
                // Dispatcher.Invoke runs the focus and select-all synchronously on the box's UI
                // thread.
                textBox.Dispatcher.Invoke(() =>
                {
                    textBox.Focus();
                    textBox.SelectAll();
                });
            }
        }

        /// <summary>
        /// 只能输入数字
        /// </summary>
        public static readonly DependencyProperty IsInputDecimalProperty =
             DependencyProperty.RegisterAttached("IsInputDecimal", typeof(bool),
               typeof(TextBoxBehaviors), new PropertyMetadata(false, IsInputDecimalChanged));

        public static bool GetIsInputDecimal(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsInputDecimalProperty);
        }

        public static void SetIsInputDecimal(DependencyObject obj, bool value)
        {
            obj.SetValue(IsInputDecimalProperty, value);
        }

        private static void IsInputDecimalChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextBox textBox = d as TextBox;
            if (textBox != null)
            {
                if ((bool)e.NewValue)
                {
                    // The input method editor is turned off so composed (for example Chinese) text
                    // is not entered through it; it is turned back on when the flag is cleared.
                    InputMethod.SetIsInputMethodEnabled(textBox, false);
                    textBox.PreviewTextInput += OnInputDecimalPreviewTextInput;
                    textBox.PreviewKeyDown += OnPreviewInputDecimalKeyDown;
                    DataObject.AddPastingHandler(textBox, OnPaste);
                }
                else
                {
                    InputMethod.SetIsInputMethodEnabled(textBox, true);
                    textBox.PreviewTextInput -= OnInputDecimalPreviewTextInput;
                    textBox.PreviewKeyDown -= OnPreviewInputDecimalKeyDown;
                    DataObject.RemovePastingHandler(textBox, OnPaste);
                }
            }
        }

        /// <summary>
        /// Two independent checks; the second only ever sets Handled to true, so failing either one
        /// blocks the input.
        /// </summary>
        static void OnInputDecimalPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox textBox = (TextBox)sender;

            // 检查输入是否满足数字和小数点的条件
            if (!IsValidNumericInput(textBox.Text.Remove(textBox.SelectionStart, textBox.SelectionLength).Insert(textBox.SelectionStart, e.Text), true))
            {
                e.Handled = true; // 阻止输入
            }
            // 检查输入是否是中文（只允许数字和英文）
            if (e.Text.Any(c => c > 127)) // 如果输入的字符大于127（即非ASCII字符）
            {
                e.Handled = true; // 阻止输入
            }
        }

        static void OnPreviewInputDecimalKeyDown(object sender, KeyEventArgs e)
        {
            // 禁用空格键
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        static void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            // 检查粘贴的内容是否符合规则
            if (e.DataObject.GetDataPresent(DataFormats.Text))
            {
                string pasteText = (string)e.DataObject.GetData(DataFormats.Text);
                TextBox textBox = (TextBox)sender;
                // The pasted text is merged at the selection exactly as typed text is, so pasting
                // "5" over a selected "12" in "12.3" is judged as "5.3".
                string merged = textBox.Text.Remove(textBox.SelectionStart, textBox.SelectionLength).Insert(textBox.SelectionStart, pasteText);
                if (!IsValidNumericInput(merged, true))
                {
                    e.CancelCommand(); // 阻止粘贴
                }
            }
        }

        /// <summary>
        /// Empty input counts as valid so the box can be cleared. Both callers pass allowDecimal
        /// true.
        /// </summary>
        static bool IsValidNumericInput(string input, bool allowDecimal)
        {
            if (string.IsNullOrEmpty(input))
                return true;

            if (allowDecimal)
            {
                // 正则表达式允许数字、小数点和负号
                return System.Text.RegularExpressions.Regex.IsMatch(input, @"^[-+]?\d*\.?\d{0,4}$|^[-+]?\d+$");
            }
            else
            {
                // 仅允许整数
                return System.Text.RegularExpressions.Regex.IsMatch(input, @"^[-+]?\d+$");
            }
        }
    }
}
