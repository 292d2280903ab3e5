/*
 * Restricts a TextBox to values of its DataType by keeping the last accepted text in oldText and,
 * on each change, either accepting the new text or writing oldText back. With LONG the text must
 * parse as a long within MinValue..MaxValue, while STRING accepts any text. Blank text is always
 * accepted and resets the memory to empty. Writing oldText back re-enters OnTextChanged, where the
 * text now equals oldText, so that call only moves the caret and returns.
 */
using System;
using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls
{
    public class NoborderTetxBox : TextBox
    {

        private string oldText = "";
        public DataType DataType
        {
            get;
            set;
        }
        /// <summary>
        /// MaxValue and MinValue both default to 0, so a LONG box accepts only 0 until they are
        /// set.
        /// </summary>
        public int MaxValue
        {
            get;
            set;
        }
        public int MinValue
        {
            get;
            set;
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            try
            {
                if (this.oldText == this.Text)
                {
                    base.Select(base.Text.Length, base.Text.Length);
                    return;
                }
                if (this.Text.Trim() == "")
                {
                    this.oldText = "";
                    return;
                }
                switch (this.DataType)
                {
                    case DataType.LONG:
                        {
                            long parsedValue;
                            if (long.TryParse(this.Text, out parsedValue))
                            {
                                long value = long.Parse(this.Text);
                                if (value <= this.MaxValue && value >= this.MinValue)
                                {
                                    this.oldText = this.Text;
                                }
                                else
                                {
                                    // With bounds 1..99 and oldText "12", typing a 3 gives "123",
                                    // which is out of range, so Text goes back to "12".
                                    this.Text = this.oldText;
                                }
                            }
                            else
                            {
                                this.Text = this.oldText;
                            }
                            break;
                        }
                    case DataType.STRING:
                        this.oldText = this.Text;
                        break;
                }
                this.Select(this.Text.Length, 0);
            }
            catch (Exception)
            {
            }
        }
    }
}
