/*
 * Code-behind for a quick product entry form. Left presses on a border are marked handled, and
 * typed input into a text box is capped at 60 GBK bytes. The input check adds the byte count of
 * the current text to that of the incoming text and blocks input that would pass the limit.
 */
using System;
using System.Text;
using System.Windows.Controls;
using System.Windows.Input;
using Product.Infrastructure.Utils;

namespace Product.Main.Views
{
    /// <summary>
    /// FastAddProductView.xaml 的交互逻辑
    /// </summary>
    public partial class FastAddProductView : UserControl
    {
        public FastAddProductView()
        {
            InitializeComponent();
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// GBK stores ASCII in one byte and Chinese characters in two, so the limit of 60 means,
        /// for example, 60 letters or 30 Chinese characters.
        /// </summary>
        private static readonly Encoding encoding = Encoding.GetEncoding("gbk");

        private void HcMiveDorTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox textBox = e.OriginalSource as TextBox;

            if (textBox == null)
                return;

            int len1 = encoding.GetByteCount(textBox.Text);
            int len2 = encoding.GetByteCount(e.Text);
            // Chinese input that already appears in the box is counted as adding no bytes.
            if (ValidatorHelper.hasChinese(e.Text) && textBox.Text.Contains(e.Text))
                len2 = 0;
            if (len1 + len2 > 60)
            {
                e.Handled = true;
                // With len2 at 0, the input is taken to sit just before the caret in txt, so it is
                // cut out and the caret moved back. For example, with the caret at 10 and 2
                // characters of input, characters 8 and 9 are removed and the caret goes to 8.
                if (len2 == 0)
                {
                    // Remove throws if the computed index is negative or runs past the text; the
                    // exception is swallowed and the text is left unchanged.
                    try
                    {
                        int a = txt.CaretIndex;
                        int Cur_Index = txt.CaretIndex - e.Text.Length;
                        txt.Text = textBox.Text.Remove(Cur_Index, e.Text.Length);

                        txt.CaretIndex = Cur_Index;
                    }
                    catch
                    {
                        //有时候回清空
                    }
                }
            }
        }
    }
}
