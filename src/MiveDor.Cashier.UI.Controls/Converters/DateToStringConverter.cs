/*
 * A two-way WPF converter between DateTime and text. Convert formats with the binding culture,
 * using the parameter as format when given. ConvertBack first tries an exact parse with that
 * format, then a lenient culture parse.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace MiveDor.Cashier.UI.Controls.Converters
{
    /// <summary>
    /// 日期转文字，ConverterParameter 为格式（如 yyyy-MM-dd），没有格式时用默认格式；不是日期时原样转文字
    /// </summary>
    public class DateToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DateTime date)
            {
                var format = parameter as string;
                // With no parameter, DateTime.ToString(culture) uses that culture's general date
                // and long time pattern.
                return string.IsNullOrEmpty(format) ? date.ToString(culture) : date.ToString(format, culture);
            }
            // A null value becomes an empty string, not null.
            return value?.ToString() ?? string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var format = parameter as string;
            var text = value as string;
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            // The exact parse comes first so text in the parameter's format round-trips precisely;
            // other text still gets the lenient parse below.
            if (!string.IsNullOrEmpty(format) && DateTime.TryParseExact(text, format, culture, DateTimeStyles.None, out var exact))
            {
                return exact;
            }
            // Unparsable text, like empty text, returns null, which clears a bound nullable date.
            return DateTime.TryParse(text, culture, DateTimeStyles.None, out var date) ? date : null;
        }
    }
}
