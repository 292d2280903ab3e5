/*
 * A quantity entry control built around the PurPricetxt text box. Two mouse-up handlers step the
 * string Value down or up by one and recolour the add and minus elements at the limits. Text input
 * is filtered so that only digits and at most Digit decimal places get in. WeightWay switches
 * between whole-number mode, with the stepper grids shown, and three-decimal mode, with them
 * collapsed. Presses on the control defer focus and select-all to idle time, then run
 * PreviewMouseLeftButtonCommand with the control as parameter.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Product.Controls.Controls
{
    /// <summary>
    /// Interaction logic for TextBoxWithAddition.xaml
    /// </summary>
    public partial class TextBoxWithAddition : UserControl
    {
        /// <summary>
        /// Reaching it exactly paints the minus element in the lighter #D0D9E8; the decrement
        /// handler itself only refuses results of zero or less.
        /// </summary>
        public static readonly DependencyProperty MinValueProperty =
            DependencyProperty.Register("MinValue", typeof(decimal), typeof(TextBoxWithAddition), new PropertyMetadata(decimal.One));

        public decimal MinValue
        {
            get { return (decimal)GetValue(MinValueProperty); }
            set
            {
                SetValue(MinValueProperty, value);
            }
        }

        /// <summary>
        /// Null, the default, means the increment handler has no upper limit.
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register("MaxValue", typeof(decimal?), typeof(TextBoxWithAddition));

        public decimal? MaxValue
        {
            get { return (decimal?)GetValue(MaxValueProperty); }
            set
            {
                SetValue(MaxValueProperty, value);
            }
        }

        /// <summary>
        /// Kept as a string and parsed as int by both step handlers, so a value such as "1.5" is
        /// never stepped.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(string), typeof(TextBoxWithAddition), new PropertyMetadata("1"));


        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Only a change fires ShowText. While WeightWay stays at its default of 0, Digit keeps its
        /// own default of 2 and the grids keep the visibility set in markup.
        /// </summary>
        public static readonly DependencyProperty WeightWayProperty =
            DependencyProperty.Register("WeightWay", typeof(int), typeof(TextBoxWithAddition), new PropertyMetadata(OnWeightWayChanged));

        public int WeightWay
        {
            get { return (int)GetValue(WeightWayProperty); }
            set { SetValue(WeightWayProperty, value); }
        }

        public static readonly DependencyProperty UnitProperty =
            DependencyProperty.Register("Unit", typeof(string), typeof(TextBoxWithAddition),new PropertyMetadata());

        public string Unit
        {
            get { return (string)GetValue(UnitProperty); }
            set { SetValue(UnitProperty, value); }
        }

        private static void OnWeightWayChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as TextBoxWithAddition).ShowText();
        }

        /// <summary>
        /// Maximum digits allowed after the point while typing; ShowText overwrites it with 0 or 3.
        /// </summary>
        public static readonly DependencyProperty DigitProperty =
            DependencyProperty.Register("Digit", typeof(int), typeof(TextBoxWithAddition), new PropertyMetadata(2));

        public int Digit
        {
            get { return (int)GetValue(DigitProperty); }
            set { SetValue(DigitProperty, value); }
        }

        // Using a DependencyProperty as the backing store for PreviewMouseLeftButtonCommand.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty PreviewMouseLeftButtonCommandProperty =
            DependencyProperty.Register("PreviewMouseLeftButtonCommand", typeof(System.Windows.Input.ICommand), typeof(TextBoxWithAddition), new PropertyMetadata(null));

        public System.Windows.Input.ICommand PreviewMouseLeftButtonCommand
        {
            get { return (System.Windows.Input.ICommand)GetValue(PreviewMouseLeftButtonCommandProperty); }
            set { SetValue(PreviewMouseLeftButtonCommandProperty, value); }
        }

        public TextBoxWithAddition()
        {
            InitializeComponent();
        }

        private void VipPricetxt_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selects the inner text box's content whichever element raised the focus event.
            PurPricetxt.SelectAll();
        }

        private void Grid_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Decrement: "5" becomes "4". "1" would become 0, which fails the value > 0 check, so
            // nothing changes. Text that isn't a whole number leaves Value alone.
            int value = 0;
            if (int.TryParse(Value, out value))
            {
                value--;
                if (value > 0)
                {
                    // After a decrement there is room to go up again, so the add element returns
                    // to the normal #999999.
                    add.Foreground = CovertorBrush("#999999");
                    if (value == MinValue)
                    {
                        minus.Foreground = CovertorBrush("#D0D9E8");
                    }
                    else
                    {
                        minus.Foreground = CovertorBrush("#999999");
                    }
                    Value = value.ToString();
                }

            }
            // Marked handled even when nothing changed, so the click never bubbles further.
            e.Handled = true;
        }

        private void Grid_MouseLeftButtonUp_1(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Increment: with MaxValue 10, "9" becomes "10" and lightens the add element, while
            // "10" would give 11 and is dropped.
            int value;
            if (int.TryParse(Value, out value))
            {
                value = value + 1;
                // The minus colour resets before the limit check, even when the step is then
                // refused.
                minus.Foreground = CovertorBrush("#999999");
                if (MaxValue != null && value <= MaxValue)
                {
                    if (value == MaxValue)
                    {
                        add.Foreground = CovertorBrush("#D0D9E8");
                    }
                    else
                    {
                        add.Foreground = CovertorBrush("#999999");
                    }
                    Value = value.ToString();
                }
                else if (MaxValue == null)
                {
                    Value = value.ToString();
                }

            }


        }

        private void main_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Queued at ApplicationIdle so focusing, selecting and the command run after the
            // current mouse input has been processed; the command receives this control.
            this.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                PurPricetxt.Focus();
                PurPricetxt.SelectAll();
                PreviewMouseLeftButtonCommand?.Execute(this);
            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
            // Handled so the press does not also reach parent elements.
            e.Handled = true;
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private void ShowText()
        {
            // 0 selects whole numbers with the steppers shown; any other value allows three
            // decimals and collapses both grids.
            if (WeightWay == 0)
            {
                Digit = 0;
                grid1.Visibility = System.Windows.Visibility.Visible;
                grid2.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                Digit = 3;
                grid1.Visibility = System.Windows.Visibility.Collapsed;
                grid2.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        private SolidColorBrush CovertorBrush(string value)
        {
            // Parses a #RRGGBB string into an opaque brush, building a new brush on each call.
            return new SolidColorBrush((Color)ColorConverter.ConvertFromString(value));
        }

        private void PurPricetxt_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Same deferred focus, select-all and command as main_MouseDown, but the press is not
            // marked handled, so the text box still receives it.
            this.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                PurPricetxt.Focus();
                PurPricetxt.SelectAll();
                PreviewMouseLeftButtonCommand?.Execute(this);
            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);

        }
        /// <summary>
        /// 阻止数量输入框双击放大
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void main_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private void PurPricetxt_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            Regex re = new Regex("[^0-9]+");
            // A second leading zero is refused: with text "0", typing "0" changes nothing.
            if (sender is TextBox t && t.Text.Trim() == "0" && e.Text.StartsWith("0"))
            {
                e.Handled = true;
                return;
            }

            // DecimalMatch can overwrite this digits-only verdict. A point is first refused here,
            // then accepted there when the result parses and stays within Digit decimals.
            e.Handled = re.IsMatch(e.Text);
            DecimalMatch(sender, e);
        }
        private void DecimalMatch(object sender, TextCompositionEventArgs e)
        {
            if (!(sender is DependencyObject)) return;

            var re = new Regex("[^0-9.]+");
            if (re.IsMatch(e.Text))
            {
                e.Handled = true;
                return;
            }
            if (sender is TextBox txt)
            {
                // Builds the text that would result by removing the selection and inserting the
                // typed text at the caret. With "12" and "2" selected, typing "3" gives "13".
                string text = (e.OriginalSource as TextBox).Text;
                string res = "";
                text = text.Remove(txt.SelectionStart, txt.SelectionLength);
                int lastTextLength = text.Length;

                if (txt.SelectionStart > lastTextLength)
                {
                    e.Handled = true;
                    return;
                }


                res = text.Insert(txt.SelectionStart, e.Text);
                // Anything that does not parse as a decimal in the current culture, such as a lone
                // "." or a second point, is refused.
                if (!decimal.TryParse(res, out _))
                {
                    e.Handled = true;
                    return;
                }

                // At most Digit digits after the point: with Digit 2, "12" plus "." gives "12." and
                // is accepted, while "1.23" plus "5" gives "1.235" and is refused.
                string[] arr = res.Split('.');
                if (arr.Length > 1)
                {
                    e.Handled = arr[1].Length > Digit;
                }
            }
        }

        private void PurPricetxt_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Space is refused at key level.
            if (e.Key == System.Windows.Input.Key.Space)
            {
                e.Handled = true;
                return;
            }

            var textBox = sender as TextBox;
            // A lone "0" is cleared before any key other than the two point keys, navigation keys
            // included. So typing 5 yields "5" instead of "05", while "." keeps the zero and
            // yields "0.".
            if (textBox.Text == "0" && e.Key != System.Windows.Input.Key.Decimal && e.Key != System.Windows.Input.Key.OemPeriod)
            {
                textBox.Text = string.Empty;
                return;
            }

            // A lone point is rewritten as "0." before the key is processed.
            if (textBox.Text == ".")
            {
                textBox.Text = "0.";
            }
        }
    }
}
