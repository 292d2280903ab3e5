/*
 * Row whose template supplies reduce, plus, print-count and delete parts. On Loaded it looks each
 * part up once by name and wires the buttons. Plus and reduce both go through TryChangeValue,
 * which steps the print count within the text box's own MinValue and MaxValue. Delete hands the
 * row to the static DeletItemAction callback.
 */
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Validation;
using System;
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls
{
    public class LabelDataListBoxItem : ListBoxItem
    {
        public LabelDataListBox Parent { get; set; }
        private Button PART_Reduce;
        private Button PART_Plus;
        private TelnenexWateTextBox PART_PrintCount;
        private Button PART_Delet;
        public LabelDataListBoxItem()
        {
            this.Loaded += LabelDataListBoxItem_Loaded;
            // Rows never take keyboard focus themselves, though clicks still reach the template's
            // buttons.
            this.Focusable = false;
        }



        private void LabelDataListBoxItem_RequestBringIntoView(object sender, System.Windows.RequestBringIntoViewEventArgs e)
        {
            e.Handled = false;
        }

        private void LabelDataListBoxItem_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Loaded can fire again when the row re-enters the visual tree, so each part is
            // fetched only while its field is still null.
            if (PART_Reduce == null)
            {
                PART_Reduce = this.GetTemplateChild("PART_Reduce") as Button;
                if (PART_Reduce != null)
                {
                    // Detaching before attaching keeps a single Click subscription even if this
                    // runs twice for the same button.
                    PART_Reduce.Click -= PART_Reduce_Click;
                    PART_Reduce.Click += PART_Reduce_Click;
                }
            }
            if (PART_Plus == null)
            {
                PART_Plus = this.GetTemplateChild("PART_Plus") as Button;
                if (PART_Plus != null)
                {
                    PART_Plus.Click -= PART_Plus_Click;
                    PART_Plus.Click += PART_Plus_Click;
                }
            }
            if (PART_PrintCount == null)
            {
                PART_PrintCount = this.GetTemplateChild("PART_PrintCount") as TelnenexWateTextBox;
            }
            if (PART_Delet == null)
            {
                PART_Delet = this.GetTemplateChild("PART_Delet") as Button;
                if (PART_Delet != null)
                {
                    PART_Delet.Click -= PART_Delet_Click;
                    PART_Delet.Click += PART_Delet_Click;
                }
            }
        }

        /// <summary>
        /// Static, so one callback serves every row; with none assigned, the delete click does
        /// nothing.
        /// </summary>
        public static Action<LabelDataListBoxItem> DeletItemAction;

        private void PART_Delet_Click(object sender, RoutedEventArgs e)
        {
            // Any exception thrown by the callback is reported through ExceptionHandler instead of
            // escaping the click handler.
            try
            {
                if (DeletItemAction != null)
                {
                    DeletItemAction(this);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, String.Empty);
            }
        }

        private void PART_Plus_Click(object sender, RoutedEventArgs e)
        {
            TryChangeValue(true);
        }
        private void TryChangeValue(bool isIncreasing)
        {
            string outValue;
            // Writes the validator's output only when it returns true; this needs PART_PrintCount
            // to have been found on Loaded.
            if (ValidationUtil.LimitInRangeForIncreasingOrDecreasing(isIncreasing, PART_PrintCount.MinValue, PART_PrintCount.MaxValue, PART_PrintCount.Text, out outValue))
            {
                PART_PrintCount.SetTextNextInput(outValue);
            }
        }

        private void PART_Reduce_Click(object sender, RoutedEventArgs e)
        {
            TryChangeValue(false);
        }
    }
}
