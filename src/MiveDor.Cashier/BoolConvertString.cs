/*
 * Maps a boolean binding to one of three pairs of display strings, with the converter parameter's
 * text choosing the pair; the conversion is one-way.
 */
using MiveDor.Cashier.Infrastructure.Extensions;
using System;
using System.Globalization;
using System.Windows.Data;

namespace MiveDor.Cashier
{
    public class BoolConvertString : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var p = parameter.ToString();
            // The first string of each pair is used only when the value converts to true;
            // otherwise the second string is used.
            if (p == h.abj.jzc())
                return value.ToBoolean(false) == true ? h.abj.kap() : h.abj.kao();
            else if (p == h.abj.jyz())
                return value.ToBoolean(false) == true ? h.abj.kar() : h.abj.kaq();
            else if (p == h.abj.jza())
                return value.ToBoolean(false) == true ? h.abj.kat() : h.abj.kas();
            // A parameter that matches none of the three keys yields this fallback string.
            return h.abj.jzn();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
