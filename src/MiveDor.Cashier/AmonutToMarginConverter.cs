/*
 * Computes a right margin wide enough to clear a piece of text as it would be drawn in a given
 * TextBox's font. Convert takes the text from values[0] and the TextBox from values[1], measures
 * the text with WPF FormattedText in GetTextBoxTextWidth, and adds fixed padding; converting back
 * is not supported.
 */
using MiveDor.Cashier.Infrastructure.Extensions;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace MiveDor.Cashier
{
    public class AmonutToMarginConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Stays 0, giving a zero margin, when fewer than two values arrive, when the second is
            // not a TextBox, or when the first is null.
            double remain = 0;
            if (values.Length > 1)
            {
                var textBox = values[1] as TextBox;
                if (textBox != null)
                {
                    if(values[0] != null)
                    {
                        var text = values[0].ToString();
                        // Adds 10 units of padding to the measured width; for example, text
                        // measuring 40 wide gives a right margin of 50.
                        remain = GetTextBoxTextWidth(text, textBox) + 10;
                    }
                    
                }
            }

            return new Thickness(0, 0, remain, 0);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private double GetTextBoxTextWidth(string str, TextBox textBox)//计算文字长度
        {
            var fontfamily = textBox.FontFamily;
            var fontsize = textBox.FontSize;

            // The typeface uses the TextBox's own family, style, weight and stretch so that the
            // measured width matches what the TextBox renders; the brush colour has no effect on
            // width.
            var typeface = new Typeface(fontfamily, textBox.FontStyle, textBox.FontWeight, textBox.FontStretch);
            var formattedText = new FormattedText(str,
                                                    CultureInfo.CurrentCulture,
                                                    FlowDirection.LeftToRight,
                                                    typeface,
                                                    fontsize,
                                                    System.Windows.Media.Brushes.Black);

            // FormattedText.Width leaves out trailing whitespace, so text that ends in spaces
            // measures narrower than it draws.
            return formattedText.Width;
        }
    }
}
