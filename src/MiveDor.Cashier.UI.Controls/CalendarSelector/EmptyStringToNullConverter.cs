/*
 * A binding converter that passes non-empty strings through and turns empty strings into null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace MiveDor.Cashier.UI.Controls.CalendarSelector
{
    public class EmptyStringToNullConverter : IValueConverter
    {
        public object Convert(object value, Type t, object p, CultureInfo c)
        {
            // The `as` cast yields null for any non-string value, so numbers and other objects
            // also convert to null, while "abc" passes through unchanged.
            return string.IsNullOrEmpty(value as string) ? null : value;
        }

        public object ConvertBack(object value, Type t, object p, CultureInfo c)
        {
            // Passes the value back unchanged, with no reverse mapping from null.
            return value;
        }
    }
}
