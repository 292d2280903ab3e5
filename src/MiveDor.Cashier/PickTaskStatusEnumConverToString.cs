/*
 * Maps a pick-task status to display text, with one string for each handled PickTaskStatusEnum
 * member: WAITTOPICK, SEALING and SUCCEED.
 */
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model.Enums.PickEnum;
using System;
using System.Globalization;
using System.Windows.Data;

namespace MiveDor.Cashier
{
    public class PickTaskStatusEnumConverToString : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return h.abj.jzn();
            // The value's text is parsed with WAITTOPICK passed as the default.
            var model = Infrastructure.Helper.EnumUtil.Parse<PickTaskStatusEnum>(value.ToString(), PickTaskStatusEnum.WAITTOPICK);
            switch (model)
            {
                case PickTaskStatusEnum.WAITTOPICK:
                    return h.abj.kbc();
                case PickTaskStatusEnum.SEALING:
                    return h.abj.kbd();         
                case PickTaskStatusEnum.SUCCEED:
                    return h.abj.kbe();
            }
            // Any other parsed member returns this fallback string, and null input returns the
            // same string.
            return h.abj.jzn();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
