/*
 * Row for PriceIncreaseList that on Loaded caches its tick toggle, plus and minus buttons and
 * quantity text box. Each tick or untick moves the parent's ItemSelectedCount by one. The
 * quantity's text at first load becomes its ceiling. The buttons step the quantity, and
 * TextChanged clamps any edit into the range 0 to that ceiling.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// 涨价列表行ListBoxItem
    /// </summary>
    public class PriceIncreaseListItem : ListBoxItem
    {
        /// <summary>
        /// 父容器
        /// </summary>
        private PriceIncreaseList parent;

        /// <summary>
        /// 选择按钮
        /// </summary>
        private ToggleButton PART_checked;

        /// <summary>
        /// 加号按钮
        /// </summary>
        private Button PART_increase;

        /// <summary>
        /// 减号按钮
        /// </summary>
        private Button PART_minus;

        /// <summary>
        /// 涨价数量文本输入框
        /// </summary>
        private TextBox PART_limitQty;

        /// <summary>
        /// Taken from the text box's text at first load; if that text does not parse, it stays 0
        /// and every edit is clamped to 0.
        /// </summary>
        private decimal maxValue;

        /// <summary>
        /// Whether the row's tick is on.
        /// </summary>
        internal bool IsTicked
        {
            // False before Loaded finds the toggle, and false when IsChecked is null, so only a
            // definite tick counts.
            get { return PART_checked != null && PART_checked.IsChecked == true; }
        }

        public PriceIncreaseListItem(PriceIncreaseList parent)
        {
            this.parent = parent;
            Loaded += PriceIncreaseListItem_Loaded;
        }

        private void PriceIncreaseListItem_Loaded(object sender, RoutedEventArgs e)
        {
            if (PART_checked == null)
            {
                PART_checked = GetTemplateChild("PART_checked") as ToggleButton;
                if (PART_checked != null)
                {
                    PART_checked.Click += PART_checked_Click;
                }
            }

            if (PART_increase == null)
            {
                PART_increase = GetTemplateChild("PART_increase") as Button;

                if (PART_increase != null)
                {
                    PART_increase.Click += PART_increase_Click;
                }
            }

            if (PART_minus == null)
            {
                PART_minus = GetTemplateChild("PART_minus") as Button;
                if (PART_minus != null)
                {
                    PART_minus.Click += PART_minus_Click;
                }
            }

            if (PART_limitQty == null)
            {
                PART_limitQty = GetTemplateChild("PART_limitQty") as TextBox;
                if (PART_limitQty != null)
                {
                    // The starting value doubles as the ceiling, so initial text "5" allows 0 to
                    // 5.
                    decimal.TryParse(PART_limitQty.Text, out maxValue);
                    PART_limitQty.TextChanged += PART_limitQty_TextChanged;
                }
            }
        }

        /// <summary>
        /// Any edit outside 0..maxValue is clamped and written back, which can raise this handler again
        /// with the clamped text. Example: with a ceiling of 5, typing 8 gives 5.
        /// </summary>
        private void PART_limitQty_TextChanged(object sender, TextChangedEventArgs e)
        {
            decimal count = 0;
            // Unparsable text, such as an empty box or letters, is left exactly as typed.
            if (!decimal.TryParse(PART_limitQty.Text, out count))
                return;
            decimal clamped = count;
            if (clamped < 0)
                clamped = 0;
            if (clamped > maxValue)
                clamped = maxValue;
            // Writing back only when the value changed ends the re-entry: the second call sees an
            // in-range value and returns without writing.
            if (clamped != count)
            {
                PART_limitQty.Text = clamped.ToString();
                // Replacing Text moves the caret, so it is put back after the last character.
                PART_limitQty.CaretIndex = PART_limitQty.Text.Length;
            }
        }

        private void PART_minus_Click(object sender, RoutedEventArgs e)
        {
            decimal qty = 0;
            decimal.TryParse(PART_limitQty.Text, out qty);

            // Floor is 0 here; unparsable text counts as 0 and is rewritten as "0", so for example
            // "abc" becomes "0".
            if (qty > 0)
            {
                qty = qty - 1;
            }
            PART_limitQty.Text = qty.ToString();
        }

        private void PART_increase_Click(object sender, RoutedEventArgs e)
        {
            decimal qty = 0;
            decimal.TryParse(PART_limitQty.Text, out qty);

            // Steps up to maxValue only: with a ceiling of 5, "4" becomes 5 and "5" stays 5.
            if (qty < maxValue)
            {
                qty = qty + 1;
            }

            PART_limitQty.Text = qty.ToString();
        }

        private void PART_checked_Click(object sender, RoutedEventArgs e)
        {
            // The parent's setter clamps the count to 0..Items.Count and sets CheckAll once it
            // equals Items.Count; for example, 2 of 3 ticked plus one more gives 3 and CheckAll
            // true.
            if (PART_checked.IsChecked.Value)
            {
                parent.ItemSelectedCount = parent.ItemSelectedCount + 1;
            }
            else
            {
                parent.ItemSelectedCount = parent.ItemSelectedCount - 1;
            }
        }
    }
}
