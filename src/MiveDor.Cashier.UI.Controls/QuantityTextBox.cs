/*
 * Provides a quantity editor whose template supplies an inner text box and minus and plus buttons.
 * The quantity itself is a string dependency property. On Loaded the control finds the named
 * template parts and wires their events. The buttons step the quantity by one within MinValue and
 * MaxValue. Focusing or clicking the control moves focus into the text box with all of its text
 * selected.
 */
using MiveDor.Cashier.Infrastructure.Extensions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Controls
{
    public class QuantityTextBox : UserControl
    {
        private Button PART_minus;
        private Button PART_increase;
        /// <summary>
        /// Stays null until Loaded finds the template part, which is why the focus handler checks
        /// it before use.
        /// </summary>
        public TelnenexWateTextBox PART_Quantity;

        /// <summary>
        /// Held as text and starting empty; ChangeQuantityDelta parses it before stepping and
        /// writes the result back as a string.
        /// </summary>
        public static readonly DependencyProperty QuantityProperty
           = DependencyProperty.Register("Quantity", typeof(string), typeof(QuantityTextBox),
               new PropertyMetadata(""));

        /// <summary>
        /// MinValue and MaxValue (defaults 0 and 10000000) bound only the button steps in this
        /// class; typed text is not checked against them here.
        /// </summary>
        public static readonly DependencyProperty MinValueProperty
           = DependencyProperty.Register("MinValue", typeof(int), typeof(QuantityTextBox),
               new PropertyMetadata(0));

        public static readonly DependencyProperty MaxValueProperty
           = DependencyProperty.Register("MaxValue", typeof(int), typeof(QuantityTextBox),
               new PropertyMetadata(10000000));

        public static readonly DependencyProperty CornerRadiusProperty
         = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(QuantityTextBox));

        public static readonly DependencyProperty DataTypeProperty
         = DependencyProperty.Register("DataType", typeof(DataType), typeof(QuantityTextBox));

        public static readonly DependencyProperty PointEnabledProperty
        = DependencyProperty.Register("PointEnabled", typeof(bool), typeof(QuantityTextBox));
        
        public static readonly DependencyProperty PointLengthProperty
         = DependencyProperty.Register("PointLength", typeof(int), typeof(QuantityTextBox),
            new PropertyMetadata(0));

        public QuantityTextBox()
        {
            this.Loaded += QuantityTextBox_Loaded;
            this.GotFocus += QuantityTextBox_GotFocus;
        }

        public string Quantity
        {
            get { return (string)GetValue(QuantityProperty); }
            set { SetValue(QuantityProperty, value); }
        }

        public int MinValue
        {
            get { return (int)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public int MaxValue
        {
            get { return (int)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public bool PointEnabled
        {
            get { return (bool)GetValue(PointEnabledProperty); }
            set { SetValue(PointEnabledProperty, value); }
        }

        public int PointLength
        {
            get { return (int)GetValue(PointLengthProperty); }
            set { SetValue(PointLengthProperty, value); }
        }

        public DataType DataType
        {
            get { return (DataType)GetValue(DataTypeProperty); }
            set { SetValue(DataTypeProperty, value); }
        }

        /// <summary>
        /// GotFocus bubbles, so this runs when focus lands on the control or on any child; it moves
        /// focus to the text box and selects everything so typing replaces the old quantity.
        /// </summary>
        private void QuantityTextBox_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.PART_Quantity != null)
            {
                this.PART_Quantity.Focus();
                this.PART_Quantity.SelectAll();
            }
        }

        /// <summary>
        /// Loaded can fire more than once, and the null checks make each part get its handler only
        /// once. A missing button is tolerated and just leaves that step unavailable.
        /// </summary>
        private void QuantityTextBox_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (PART_increase == null)
            {
                PART_increase = this.GetTemplateChild("PART_increase") as Button;
                if (PART_increase != null)
                {
                    PART_increase.Click += new RoutedEventHandler(this.PART_increase_Click);
                }
            }

            if (PART_minus == null)
            {
                PART_minus = this.GetTemplateChild("PART_minus") as Button;
                if (PART_minus != null)
                {
                    PART_minus.Click += new RoutedEventHandler(this.PART_minus_Click);
                }
            }

            if (this.PART_Quantity == null)
            {
                this.PART_Quantity = this.GetTemplateChild("PART_Quantity") as TelnenexWateTextBox;
                this.PART_Quantity.PreviewMouseDown += TextBoxPreviewMouseDown;
            }
        }

        /// <summary>
        /// Runs on the tunnelling preview event before the text box sees the press. Focusing here
        /// leads to the select-all in the GotFocus handler. Marking the event handled keeps the
        /// text box's own mouse-down handling from running, so that selection stays.
        /// </summary>
        private void TextBoxPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var textobx = sender as TelnenexWateTextBox;
            if (textobx != null)
            {
                textobx.Focus();
                e.Handled = true;
            }
        }
        
        void PART_minus_Click(object sender, RoutedEventArgs e)
        {
            this.ChangeQuantityDelta(-1);
        }

        void PART_increase_Click(object sender, RoutedEventArgs e)
        {
            this.ChangeQuantityDelta(+1);
        }

        /// <summary>
        /// Adds delta to the parsed quantity and stores it only if it lies within
        /// MinValue..MaxValue inclusive. For example, "3" with a minus click gives 2 and sets "2".
        /// With "0" and the default MinValue of 0, a minus click yields -1 and is ignored.
        /// </summary>
        private void ChangeQuantityDelta(int delta)
        {
            decimal newValue = delta + Quantity.ToDecimal(0m);
            if (newValue >= this.MinValue && newValue <= this.MaxValue)
            {
                this.Quantity = newValue.ToString();
            }
        }
    }
}
