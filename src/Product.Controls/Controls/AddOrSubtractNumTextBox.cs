/*
 * A WPF TextBox that holds a number and steps it by one through HandyControl's Add and Sub routed
 * commands, which the constructor binds to OnAdd and OnSub. Stepping works only after
 * OnApplyTemplate has found the matching template button, and it stays inside MaxValue and
 * MinValue. OnApplyTemplate also attaches the numeric or decimal text behaviour that ValueType
 * selects. Digit keys are caught in OnPreviewKeyDown and appended to the parsed value instead of
 * being typed at the caret. Focusing selects all text, and a mouse press runs SelectedCommand with
 * the pointer position.
 */
using HandyControl.Interactivity;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Product.Controls.Controls
{
    /// <summary>
    /// 加减按钮的数字控件
    /// </summary>
    public class AddOrSubtractNumTextBox : TextBox
    {
        /// <summary>
        /// Run by OnMouseDown on every press; its parameter is a Point relative to the
        /// application's main window, not this control.
        /// </summary>
        public static readonly DependencyProperty SelectedCommandProperty =
            DependencyProperty.Register("SelectedCommand", typeof(ICommand), typeof(AddOrSubtractNumTextBox), new PropertyMetadata(null));
        public ICommand SelectedCommand
        {
            get { return (ICommand)GetValue(SelectedCommandProperty); }
            set { SetValue(SelectedCommandProperty, value); }
        }
        /// <summary>
        /// Read when the template is applied, to attach the numeric-only behaviour (Nun, the
        /// default) or the decimal behaviour (Dec); changing it later attaches nothing until the
        /// template is applied again.
        /// </summary>
        public static readonly DependencyProperty ValueTypeProperty =
            DependencyProperty.Register("ValueType", typeof(ValueType)
            , typeof(AddOrSubtractNumTextBox)
            , new PropertyMetadata(ValueType.Nun));
        public ValueType ValueType
        {
            get { return (ValueType)GetValue(ValueTypeProperty); }
            set { SetValue(ValueTypeProperty, value); }
        }
        /// <summary>
        /// Lower bound checked only by OnSub.
        /// </summary>
        public static readonly DependencyProperty MinValueProperty =
            DependencyProperty.Register("MinValue", typeof(int), typeof(AddOrSubtractNumTextBox), new PropertyMetadata(0));
        public int MinValue
        {
            get { return (int)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        /// <summary>
        /// Upper bound checked only by OnAdd.
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register("MaxValue", typeof(int), typeof(AddOrSubtractNumTextBox), new PropertyMetadata(10000000));
        public int MaxValue
        {
            get { return (int)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }
        /// <summary>
        /// 绑定值
        /// </summary>
        static AddOrSubtractNumTextBox()
        {
            // Text binds two way by default, so a plain binding on Text receives values written by
            // stepping and by the key handler.
            TextProperty.OverrideMetadata(typeof(AddOrSubtractNumTextBox), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        }

        /// <summary>
        /// Template part names; a missing part leaves its button field null and disables that
        /// direction of stepping.
        /// </summary>
        private readonly string PART_AddBtn = "PART_AddBtn";
        private readonly string PART_SubBtn = "PART_SubBtn";
        private Button _addBtn;
        private Button _subBtn;
        public AddOrSubtractNumTextBox()
        {
            // Add and Sub commands that reach this control are handled here rather than by any
            // outside handler.
            CommandBindings.Add(new CommandBinding(ControlCommands.Add, (s, e) =>
            {
                OnAdd();
            }));
            CommandBindings.Add(new CommandBinding(ControlCommands.Sub, (s, e) =>
            {
                OnSub();
            }));
        }

        private void OnAdd()
        {
            // Without the template's add button the command does nothing.
            if (_addBtn == null) return;

            // Convert turns empty or unparseable text into zero, so "abc" with MaxValue 10 becomes
            // "1". A step past MaxValue is dropped, not clamped: 9.5 with MaxValue 10 stays 9.5.
            if (Convert() + decimal.One <= MaxValue)
            {
                // SetCurrentValue leaves any binding on Text in place; the caret then moves to the
                // end.
                SetCurrentValue(TextProperty, (Convert() + decimal.One).ToString());
                Select(Text.Length, 0);
            }
        }

        private void OnSub()
        {
            if (_subBtn == null) return;
            var num = Convert();
            // Both the value and the result are checked: with MinValue 0, 1 becomes 0 but 0.5
            // stays. A value of zero or below is never decremented, whatever MinValue is.
            if (num > decimal.Zero && num - decimal.One >= MinValue)
            {
                SetCurrentValue(TextProperty, (Convert() - decimal.One).ToString());
                Select(Text.Length, 0);
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _addBtn = this.GetTemplateChild(PART_AddBtn) as Button;
            _subBtn = this.GetTemplateChild(PART_SubBtn) as Button;

            // Any other ValueType attaches neither behaviour.
            if (ValueType == ValueType.Nun)
            {
                Behavior.TextBoxBehaviors.SetIsNumeric(this, true);
            }

            if (ValueType == ValueType.Dec)
            {
                Behavior.TextBoxBehaviors.SetAllowDecimal(this, true);
            }
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            Focus();
            SelectAll();
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            this.SelectedCommand?.Execute(Mouse.GetPosition(Application.Current.MainWindow));
            base.OnMouseDown(e);
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            Focus();
            SelectAll();
        }

        /// <summary>
        /// Parses with the current culture and returns zero for empty or unparseable text. A
        /// decimal keeps its scale, so "1.50" comes back as 1.50 and prints the same way.
        /// </summary>
        public decimal Convert()
        {
            if (string.IsNullOrEmpty(Text)) return decimal.Zero;
            if (!decimal.TryParse(Text.ToString(), out _)) return decimal.Zero;
            return decimal.Parse(Text.ToString());
        }

        public bool IsNumber()
        {
            // True only for the two kinds that OnApplyTemplate attaches a behaviour for.
            return ValueType == ValueType.Dec || ValueType == ValueType.Nun;
        }

        public bool IsClickButton(MouseButtonEventArgs e)
        {
            // Hit-tests at the press position and walks up from the visual hit; true only when
            // that element lies inside a Button.
            var hitTestResult = System.Windows.Media.VisualTreeHelper.HitTest(this, e.GetPosition(this));
            if (hitTestResult == null) return false;
            if (Helper.UiComponentHelper.FindAncestor<Button>(hitTestResult.VisualHit) == null) return false;
            return true;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Each digit is appended to the normalized value, not inserted at the caret, and a
                // selection is not replaced. "12" plus 3 gives "123". Empty or unparseable text
                // plus 5 gives "05", which the next digit turns into "5" followed by that digit.
                case Key.D0:
                case Key.NumPad0:
                    SetCurrentValue(TextProperty, (Convert().ToString() + "0").ToString());
                    break;

                case Key.D1:
                case Key.NumPad1:
                    SetCurrentValue(TextProperty, (Convert().ToString() + "1").ToString());
                    break;

                case Key.D2:
                case Key.NumPad2:
                    SetCurrentValue(TextProperty, (Convert().ToString() + "2").ToString());
                    break;

                case Key.D3:
                case Key.NumPad3:
                    SetCurrentValue(TextProperty, (Convert().ToString() + "3").ToString());
                    break;

                case Key.D4:
                case Key.NumPad4:
                    SetCurrentValue(TextProperty, (Convert().ToString() + "4").ToString());
                    break;

                case Key.D5:
                case Key.NumPad5:
                    SetCurrentValue(TextProperty, (Convert().ToString() + "5").ToString());
                    break;

                case Key.D6:
                case Key.NumPad6:
                    SetCurrentValue(TextProperty, (Convert().ToString() + "6").ToString());
                    break;

                case Key.D7:
                case Key.NumPad7:
                    SetCurrentValue(TextProperty, (Convert().ToString() + "7").ToString());
                    break;

                case Key.D8:
                case Key.NumPad8:
                    SetCurrentValue(TextProperty, (Convert().ToString() + "8").ToString());
                    break;

                case Key.D9:
                case Key.NumPad9:
                    SetCurrentValue(TextProperty, (Convert().ToString() + "9").ToString());
                    break;

                // Backspace drops the last character whatever the caret position.
                case Key.Back:
                    if (!string.IsNullOrEmpty(Text))
                    {
                        SetCurrentValue(TextProperty, Text.Remove(Text.Length - 1).ToString());
                    }
                    break;
            }
            // Digit keys are marked handled so the base TextBox does not insert the typed
            // character a second time after the append above.
            if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9))
            {
                e.Handled = true;
            }
            base.OnPreviewKeyDown(e);
        }
    }
}
