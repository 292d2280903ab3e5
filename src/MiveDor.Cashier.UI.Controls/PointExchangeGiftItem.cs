/*
 * Row whose template offers an exchange-quantity button, minus and plus buttons, a
 * maximum-quantity text and a TelnenexWateTextBox for the chosen count. On Loaded it caches those
 * parts once, reads the ceiling from the maximum-quantity text and copies it into the text box's
 * MaxValue. The exchange button shows the PART_BdVisibility panel, and releasing the left button
 * on the row hides it. Minus and plus share Button_Click to step the count between 1 and the
 * ceiling.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MiveDor.Cashier.Infrastructure.Extensions;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// 积分换购赠品ListBoxItem
    /// </summary>
    public class PointExchangeGiftItem : ListBoxItem
    {
        /// <summary>
        /// 兑换数量按钮
        /// </summary>
        private Button PART_ExchangeQuantity;

        /// <summary>
        /// 减号按钮
        /// </summary>
        private Button PART_minus;

        /// <summary>
        /// 加号按钮
        /// </summary>
        private Button PART_increase;

        /// <summary>
        /// 最大兑换数量
        /// </summary>
        private TextBlock PART_maxQuantity;

        /// <summary>
        /// 兑换数量
        /// </summary>
        private TelnenexWateTextBox PART_limitQty;

        /// <summary>
        /// 最大数量时的数值
        /// </summary>
        private long maxValue;

        public static readonly DependencyProperty PART_BdVisibilityProperty =
            DependencyProperty.Register("PART_BdVisibility", typeof(Visibility), typeof(PointExchangeGiftItem), new PropertyMetadata(Visibility.Collapsed));

        public Visibility PART_BdVisibility
        {
            get { return (Visibility)GetValue(PART_BdVisibilityProperty); }
            set { SetValue(PART_BdVisibilityProperty, value); }
        }

        public static readonly DependencyProperty IsCheckedProperty =
           DependencyProperty.Register("IsChecked", typeof(Boolean), typeof(PointExchangeGiftItem), new PropertyMetadata(false));

        public Boolean IsChecked
        {
            get { return (Boolean)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public PointExchangeGiftItem()
        {
            Loaded += PointExchangeGiftItem_Loaded;
            MouseLeftButtonUp += PointExchangeGiftItem_MouseLeftButtonUp;
        }

        private void PointExchangeGiftItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            PART_BdVisibility = Visibility.Collapsed;
        }

        private void PointExchangeGiftItem_Loaded(object sender, RoutedEventArgs e)
        {
            if (PART_ExchangeQuantity == null)
            {
                // A direct cast, so a template part of another type throws InvalidCastException
                // here instead of leaving the field null.
                PART_ExchangeQuantity = (Button)this.GetTemplateChild("PART_ExchangeQuantity");
                if (PART_ExchangeQuantity != null)
                {
                    PART_ExchangeQuantity.Click += PART_ExchangeQuantity_Click;
                }
            }

            if (PART_minus == null)
            {
                PART_minus = (Button)this.GetTemplateChild("PART_minus");
                if (PART_minus != null)
                {
                    PART_minus.Click += Button_Click;
                }
            }

            if (PART_increase == null)
            {
                PART_increase = (Button)this.GetTemplateChild("PART_increase");
                if (PART_increase != null)
                {
                    PART_increase.Click += Button_Click;
                }
            }

            if (PART_maxQuantity == null)
            {
                PART_maxQuantity = (TextBlock)this.GetTemplateChild("PART_maxQuantity");
                if (PART_maxQuantity != null)
                {
                    // The ceiling is read once, from the text present at first load; unparsable
                    // text leaves maxValue at 0.
                    long.TryParse(PART_maxQuantity.Text, out maxValue);
                }
            }

            // Zero, whether from a missing part, a failed parse or a literal 0, falls back to 999;
            // for example "abc" gives 999 and "5" gives 5.
            if (maxValue == 0)
            {
                maxValue = 999;
            }


            if (PART_limitQty == null)
            {
                PART_limitQty = (TelnenexWateTextBox)this.GetTemplateChild("PART_limitQty");
                if (PART_limitQty != null)
                {
                    // Runs after the fallback, so the text box never receives a ceiling of 0.
                    PART_limitQty.MaxValue = maxValue;
                }
            }
        }


        /// <summary>
        /// 控件按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            int qty = PART_limitQty.Text.ToInt();

            Button btn = sender as Button;
            // Both buttons share this handler, so the template names must match these literals;
            // any other sender leaves the count unchanged but still rewrites the text.
            if (btn.Name == "PART_minus")
            {
                // Floor is 1, so a count of 1 stays 1.
                if (qty > 1) qty--;
            }
            else if (btn.Name == "PART_increase")
            {
                // Ceiling is maxValue: with 999, a count of 999 stays 999 and 998 becomes 999.
                if (qty < maxValue)
                {
                    qty++;
                }
            }

            PART_limitQty.SetTextNextInput(qty.ToString());
        }

        private void PART_ExchangeQuantity_Click(object sender, RoutedEventArgs e)
        {
            PART_BdVisibility = Visibility.Visible;
            // Marks the click handled so it stops bubbling past this row.
            e.Handled = true;
        }
    }
}
