/*
 * Extends TextBox with a template that can hold plus and minus buttons and an inner text box. The
 * buttons step the decimal in Text up or down by one unit of its last shown decimal place. The
 * result is written back and the caret moves to the end. Focus on the inner text box moves to this
 * control, and this control's focus changes switch its border between two fixed brushes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MiveDor.Cashier.UI.Controls
{
   public class LabelTemplateTextBox:TextBox
    {
        /// <summary>
        /// Plain CLR property that nothing in this class reads.
        /// </summary>
        public Visibility unitVisibility { get; set; }

        /// <summary>
        /// Each template part is looked up and gets its handlers only while its field is still
        /// null. Handlers are therefore attached at most once, and a later template keeps the first
        /// references.
        /// </summary>
        CustomButton PART_Plus;
        CustomButton PART_Reduce;
        TextBox PART_Text;

        /// <summary>
        /// 应用控件模板时执行
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (PART_Plus==null)
            {
                PART_Plus = this.GetTemplateChild("PART_Plus") as CustomButton;
                if (PART_Plus != null)
                    PART_Plus.Click += PART_Plus_Click;
            }
            if (PART_Reduce==null)
            {
                PART_Reduce = this.GetTemplateChild("PART_Reduce") as CustomButton;
                if (PART_Reduce != null)
                    PART_Reduce.Click += PART_Reduce_Click;
            }
            if (PART_Text==null)
            {
                PART_Text = this.GetTemplateChild("PART_Text") as TextBox;
                if (PART_Text != null)
                {
                    PART_Text.GotFocus += PART_Text_GotFocus;
                    PART_Text.LostFocus += PART_Text_LostFocus;
                }
            }
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            this.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF157CF6"));
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            this.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFD0D9E8"));
            base.OnLostFocus(e);
        }

        /// <summary>
        /// If parsing fails, TryParse leaves value at 0. Only a positive value is lowered, so the
        /// minus button never goes below zero from zero. Example: '1.25' steps by 0.01 to 1.24,
        /// while '0' stays 0.
        /// </summary>
        private void PART_Reduce_Click(object sender, RoutedEventArgs e)
        {
            decimal value;
            decimal.TryParse(this.Text, out value);
            if (value > 0)
            {
                value -= GetChangeValue(value);
            }
            SetTextNextInput(value.ToString());
        }

        private void PART_Plus_Click(object sender, RoutedEventArgs e)
        {
            decimal value;
            decimal.TryParse(this.Text, out value);
            // Example: '9' steps by 1 to 10, and '0.5' steps by 0.1 to 0.6.
            value += GetChangeValue(value);
            SetTextNextInput(value.ToString());
        }


        /// <summary>
        /// Counts the digits after the last '.' in the decimal's string and returns 10 to the minus
        /// that count. Decimal keeps its scale, so 2.50 prints as '2.50', has 2 decimals and gives
        /// 0.01. If the current culture's decimal separator is not '.', no dot is found and the
        /// step is 1.
        /// </summary>
        private decimal GetChangeValue(decimal value)
        {
            var valueStr = value.ToString();
            var dotIndex = valueStr.LastIndexOf(".");
            int decimalCount;
            if (dotIndex > -1)
            {
                decimalCount = valueStr.Length - 1 - dotIndex;
            }
            else
            {
                decimalCount = 0;
            }
            return (decimal)Math.Pow(10, decimalCount * -1);
        }

        /// <summary>
        /// Null becomes an empty string. The inner part gets focus before the caret is put at the
        /// end of the text.
        /// </summary>
        public void SetTextNextInput(string text)
        {
            this.Text = text ?? "";
            if (PART_Text != null)
                PART_Text.Focus();
            this.CaretIndex = this.Text.Length;
        }

        /// <summary>
        /// Passes the inner box's focus loss to this control's OnLostFocus, so the border goes back
        /// to its unfocused brush.
        /// </summary>
        private void PART_Text_LostFocus(object sender, RoutedEventArgs e)
        {
            OnLostFocus(e);
        }

        /// <summary>
        /// Moves keyboard focus from the inner text box to this control itself.
        /// </summary>
        private void PART_Text_GotFocus(object sender, RoutedEventArgs e)
        {
            Focus();
        }
    }
}
