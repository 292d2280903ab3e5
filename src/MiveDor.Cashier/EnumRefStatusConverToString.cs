/*
 * Maps a refund status value to display text, with one string for each handled EnumRefStatus
 * member: refunded, refunding, auditing and completed.
 */
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model;
using System;
using System.Globalization;
using System.Windows.Data;

namespace MiveDor.Cashier
{
    public class EnumRefStatusConverToString : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return h.abj.jzn();
            // The value's text is parsed with completed passed as the default.
            var model = Infrastructure.Helper.EnumUtil.Parse<EnumRefStatus>(value.ToString(), EnumRefStatus.completed);
            switch (model)
            {
                case EnumRefStatus.refunded:
                    return h.abj.kau();
                case EnumRefStatus.refunding:
                    return h.abj.kav();
                case EnumRefStatus.auditing:
                    return h.abj.kaw();
                case EnumRefStatus.completed:
                    return h.abj.kax();
            }
            // Reached when the parsed value is outside the four cases; null input returns the same
            // string.
            return h.abj.jzn();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
