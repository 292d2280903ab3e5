/*
 * Shows an amount as a negative number: positive values are negated, and zero or negative values
 * pass through unchanged. Text that ends in a dot is converted up to the dot and then has a suffix
 * string appended. ConvertBack hands back the entered text as a string.
 */
using MiveDor.Cashier.Infrastructure.Extensions;
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace MiveDor.Cashier
{
    public class AmountValueConvertNegativeValue : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return string.Empty;
            var temp = value.ToString();
            if (temp.IsNullOrEmpty())
                return string.Empty;
            // A value equal to this one comparison string also yields empty output.
            if(temp==h.abj.kak())
                return string.Empty;
            int dotindex = temp.IndexOf('.');
            string tempstring = string.Empty;
            // Applies when the text ends in '.' after at least one character: the part before the
            // dot is parsed, with 0 if parsing fails, and then negated; for example, "12." gives
            // -12 followed by the appended string.
            if (dotindex > 0 && dotindex == (temp.Length - 1))
            {
                var tempdecimal = temp.Substring(0, dotindex).ToDecimal(0);
                tempstring = tempdecimal > 0 ? (-tempdecimal).ToString() : tempdecimal.ToString();
                tempstring += h.abj.kal();
            }
            else if (dotindex == 0)
            {
                // A leading dot, as in ".5", gives empty output.
                return string.Empty;
            }
            else
            {
                // Any other text is converted whole, including text with an inner dot such as 3.5,
                // which gives -3.5; a value that cannot be parsed becomes 0.
                var tempdecimal = value.ToDecimal(0);
                tempstring = tempdecimal > 0 ? (-tempdecimal).ToString() : tempdecimal.ToString();
            }
            return tempstring;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;
            return value.ToString();
        }
    }
}
