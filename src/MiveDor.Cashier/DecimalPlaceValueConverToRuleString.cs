/*
 * Produces the fractional digits of a numeric value as display text, prefixed with a separator
 * string, but only when the parameter converts to true; when the parameter is false, every path
 * returns an empty string. A null or non-numeric value gives a fixed placeholder string when the
 * symbol is requested.
 */
using MiveDor.Cashier.Infrastructure.Extensions;
using System;
using System.Globalization;
using System.Windows.Data;

namespace MiveDor.Cashier
{
    public class DecimalPlaceValueConverToRuleString : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool showmoneysymbol= parameter.ToBoolean(false);
            if (value == null)
                if (showmoneysymbol == true)
                    return h.abj.kaz();
                else
                    return string.Empty;
            decimal result;
            if (decimal.TryParse(value.ToString(), out result))
            {
                // Values whose floor is 10000 or more return a separate fixed string before any
                // formatting is done.
                if((int)Math.Floor(result)>=10000)
                    return h.abj.kba();   
                // Formats the value with a fixed format string, then keeps everything after the
                // first '.'; if the formatted text has no dot, IndexOf returns -1 and Substring(0)
                // keeps the whole text.
                var resultstring= result.ToString(h.abj.kbb());
                var index= resultstring.IndexOf('.');
                string temp=resultstring.Substring(index+1);
                if (showmoneysymbol == true)
                    return h.abj.kal()+temp;
                else
                    return string.Empty;
            }
            if (showmoneysymbol == true)
                return h.abj.kaz();
            else
                return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
