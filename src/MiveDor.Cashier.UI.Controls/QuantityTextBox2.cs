/*
 * Provides a quantity editor with minus and plus buttons and a weighing mode chosen by weightWay.
 * When weightWay is 1, both buttons run ShowWeightCommand instead of changing the quantity. In
 * that mode a press on the inner text box also runs it, if the box is bound to a
 * PurchaseReceiptDetailListItem or PurchaseReturnDetailListItem. Any other weightWay, including
 * the default 2, makes the buttons step the quantity by one within MinValue and MaxValue. Template
 * parts are found on Loaded, and focus on the control moves into the text box with its text
 * selected.
 */
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model.Purchase;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Controls
{
    public class QuantityTextBox2 : UserControl
    {
        private Button PART_minus;
        private Button PART_increase;
        public TelnenexWateTextBox PART_Quantity;

        /// <summary>
        /// A value of 1 sends button clicks and text-box presses to ShowWeightCommand; every other
        /// value keeps plain stepping.
        /// </summary>
        public static readonly DependencyProperty weightWayProperty
          = DependencyProperty.Register("weightWay", typeof(int), typeof(QuantityTextBox2),
              new PropertyMetadata(2));

        /// <summary>
        /// Every call uses the null-conditional operator, so when no command is bound the weighing
        /// actions do nothing.
        /// </summary>
        public static readonly DependencyProperty ShowWeightCommandProperty
             = DependencyProperty.Register("ShowWeightCommand", typeof(ICommand), typeof(QuantityTextBox2), new PropertyMetadata(null));

        /// <summary>
        /// Read only by Weighing, which converts it with ToIntEx and adds one before passing it on.
        /// </summary>
        public static readonly DependencyProperty CommandParameterProperty
              = DependencyProperty.Register("CommandParameter", typeof(object), typeof(QuantityTextBox2), new PropertyMetadata(null));


        /// <summary>
        /// Held as text and starting empty; ChangeQuantityDelta parses it and writes the stepped
        /// value back as a string.
        /// </summary>
        public static readonly DependencyProperty QuantityProperty
           = DependencyProperty.Register("Quantity", typeof(string), typeof(QuantityTextBox2),
               new PropertyMetadata(""));

        public static readonly DependencyProperty MinValueProperty
           = DependencyProperty.Register("MinValue", typeof(int), typeof(QuantityTextBox2),
               new PropertyMetadata(0));

        /// <summary>
        /// The defaults of 0 and 10000000 bound only the button steps, not typed text.
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty
           = DependencyProperty.Register("MaxValue", typeof(int), typeof(QuantityTextBox2),
               new PropertyMetadata(10000000));

        public static readonly DependencyProperty CornerRadiusProperty
         = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(QuantityTextBox2));

        public static readonly DependencyProperty DataTypeProperty
         = DependencyProperty.Register("DataType", typeof(DataType), typeof(QuantityTextBox2));

        public static readonly DependencyProperty PointEnabledProperty
        = DependencyProperty.Register("PointEnabled", typeof(bool), typeof(QuantityTextBox2));

        public static readonly DependencyProperty PointLengthProperty
         = DependencyProperty.Register("PointLength", typeof(int), typeof(QuantityTextBox2),
            new PropertyMetadata(0));

        public QuantityTextBox2()
        {
            this.Loaded += QuantityTextBox_Loaded;
            this.GotFocus += QuantityTextBox_GotFocus;
        }
        public int weightWay
        {
            get { return (int)GetValue(weightWayProperty); }
            set { SetValue(weightWayProperty, value); }
        }

        public ICommand ShowWeightCommand
        {
            get { return (ICommand)GetValue(ShowWeightCommandProperty); }
            set { SetValue(ShowWeightCommandProperty, value); }
        }


        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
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
        /// Focus events bubble up from children, so this also runs when the inner text box itself
        /// takes focus; selecting all lets new input replace the quantity.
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
        /// The null checks stop repeated Loaded events from attaching the same handlers twice.
        /// Missing buttons are tolerated.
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
        /// The text box is focused first, then the weighing check runs, then the preview event is
        /// marked handled. That order means the command fires after focus has moved in, and the
        /// text box's own mouse-down handling does not clear the selection.
        /// </summary>
        private void TextBoxPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var textobx = sender as TelnenexWateTextBox;
            if (textobx != null)
            {
                textobx.Focus();
                PART_Quantity_MouseDown(sender, e);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Treats the first item in the text box's binding group as the row the box edits. When
        /// weightWay is 1, it passes that row's Number to ShowWeightCommand. The two type checks
        /// are independent, so an item of any other type sends nothing. In stepping mode the
        /// command never runs from here.
        /// </summary>
        private void PART_Quantity_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var thisparent = (sender as TelnenexWateTextBox).BindingGroup.Items[0];
            var p1 = thisparent as PurchaseReceiptDetailListItem;
            if (p1 != null)
            {
                if (weightWay == 1)
                {
                    ShowWeightCommand?.Execute(p1.Number);
                }
            }
            var p2 = thisparent as PurchaseReturnDetailListItem;
            if (p2 != null)
            {
                if (weightWay == 1)
                {
                    ShowWeightCommand?.Execute(p2.Number);
                }
            }
        }

        /// <summary>
        /// Sends CommandParameter plus one. For example, if ToIntEx turns a parameter of 4 into 4,
        /// the command receives 5.
        /// </summary>
        public void Weighing()
        {
            ShowWeightCommand?.Execute(this.CommandParameter.ToIntEx() + 1);
        }

        /// <summary>
        /// In weighing mode a minus click does not lower the quantity; it makes the same weighing
        /// request as the plus button.
        /// </summary>
        void PART_minus_Click(object sender, RoutedEventArgs e)
        {
            if (weightWay == 1)
            {
                Weighing();
            }
            else
            {
                this.ChangeQuantityDelta(-1);
            }                           
        }

        void PART_increase_Click(object sender, RoutedEventArgs e)
        {
            if (weightWay==1)
            {
                Weighing();               
            }
            else
            {
                this.ChangeQuantityDelta(+1);
            }            
        }

        /// <summary>
        /// Stores the stepped value only within MinValue..MaxValue inclusive. For example,
        /// "9999999" plus one gives 10000000, which equals the default MaxValue and is set. A
        /// further plus click would give 10000001 and be ignored.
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
