/*
 * Row whose template supplies minus and plus buttons, a quantity text box and a refund-quantity
 * button. On Loaded it caches the parts once and takes the text box's starting text as the maximum
 * quantity and its Tag as the weighing mode. It may then show the PART_BdVisibility panel straight
 * away. Minus and plus share Button_Click to step an integer count between 1 and the maximum. The
 * refund-quantity button selects the row and checks again whether the panel should show.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// 退货ListBoxItem
    /// </summary>
    public class RefundListBoxItem : ListBoxItem
    {
        /// <summary>
        /// Starts Collapsed; only ShowPart_Visibility changes it, and only to Visible.
        /// </summary>
        public static readonly DependencyProperty PART_BdVisibilityProperty =
            DependencyProperty.Register("PART_BdVisibility", typeof(Visibility), typeof(RefundListBoxItem), new PropertyMetadata(Visibility.Collapsed));

        public Visibility PART_BdVisibility
        {
            get { return (Visibility)GetValue(PART_BdVisibilityProperty); }
            set { SetValue(PART_BdVisibilityProperty, value); }
        }

        /// <summary>
        /// 减号按钮
        /// </summary>
        private Button PART_minus;

        /// <summary>
        /// 加号按钮
        /// </summary>
        private Button PART_increase;

        /// <summary>
        /// 退货按钮
        /// </summary>
        private Button PART_quantity;

        /// <summary>
        /// 限制数量
        /// </summary>
        private TextBox PART_limitQty;

        /// <summary>
        /// 最大退货数量
        /// </summary>
        private decimal maxQuantity;

        /// <summary>
        ///  计数方式
        /// </summary>
        private string weightWay;

        public RefundListBoxItem()
        {
            Loaded += CustomListBoxItem_Loaded;
            MouseLeftButtonUp += RefundListBoxItem_MouseLeftButtonDown;
            Unselected += RefundListBoxItem_Unselected;
        }

        #region Method | 方法

        private void RefundListBoxItem_Unselected(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 控件加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CustomListBoxItem_Loaded(object sender, RoutedEventArgs e)
        {
            if (PART_minus == null)
            {
                PART_minus = GetTemplateChild("PART_minus") as Button;
                if (PART_minus != null)
                {
                    PART_minus.Click += Button_Click;
                }
            }

            if (PART_increase == null)
            {
                PART_increase = GetTemplateChild("PART_increase") as Button;
                if (PART_increase != null)
                {
                    PART_increase.Click += Button_Click;
                }
            }

            if (PART_limitQty == null)
            {
                PART_limitQty = GetTemplateChild("PART_limitQty") as TextBox;
                // Failures are reported and swallowed. Non-numeric or empty text makes
                // decimal.Parse throw, and a null Tag throws on ToString. Either way, the fields
                // not yet set keep their defaults and the panel check is skipped.
                try
                {
                    if (PART_limitQty != null)
                    {
                        // The starting text doubles as the ceiling; for example, "3" allows counts
                        // 1 to 3.
                        maxQuantity = decimal.Parse(PART_limitQty.Text);
                        weightWay = PART_limitQty.Tag.ToString();
                        ShowPart_Visibility();
                    }
                }
                catch (Exception ex)
                {
                    MiveDor.Cashier.Infrastructure.ExceptionHandling.ExceptionHandler.Handle(ex, "");
                }
            }

            if (PART_quantity == null)
            {
                // The template element is named "PART_refundQuantity", not the field's name.
                PART_quantity = this.GetTemplateChild("PART_refundQuantity") as Button;
                if (PART_quantity != null)
                {
                    PART_quantity.Click += PART_quantity_Click;
                }
            }
        }

        private void RefundListBoxItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void PART_quantity_Click(object sender, RoutedEventArgs e)
        {
            IsSelected = true;

            ShowPart_Visibility();
            // Marked handled so the click stops bubbling past the row.
            e.Handled = true;
        }

        /// <summary>
        /// 控件按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            int qty;
            // Counts are integers here: text such as "2.5" fails to parse and is reset to "1", as
            // is an empty box.
            if (int.TryParse(PART_limitQty.Text, out qty))
            {
                Button btn = sender as Button;
                if (btn.Name == "PART_minus")
                {
                    // Floor is 1, so a count of 1 stays 1.
                    if (qty > 1) qty--;
                }
                else
                {
                    if (btn.Name == "PART_increase")
                    {
                        // With a ceiling of 3, a count of 2 becomes 3 and a count of 3 stays 3.
                        if (qty < maxQuantity)
                        {
                            qty++;
                        }
                    }
                }

                PART_limitQty.Text = qty.ToString();
            }
            else
                PART_limitQty.Text = "1";
        }

        private void ShowPart_Visibility()
        {
            // Shown only when the Tag string is "0" and the maximum exceeds one; a maximum of 1 or
            // a null weighing mode keeps the panel collapsed.
            if (weightWay == "0" && maxQuantity > Decimal.One)
            {
                PART_BdVisibility = Visibility.Visible;

                // An empty box is seeded with "1" so the stepper starts from a valid count.
                PART_limitQty.Text = string.IsNullOrEmpty(PART_limitQty.Text) ? "1" : PART_limitQty.Text;
            }
        }
        #endregion
    }
}
