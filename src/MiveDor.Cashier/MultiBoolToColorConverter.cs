/*
 * Picks a brush colour from several boolean bindings: a lighter blue when all of them agree, and
 * the stronger blue otherwise.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;

namespace MiveDor.Cashier
{
    public class MultiBoolToColorConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            Color tblue = Color.FromRgb(49, 137, 198);//道道蓝
            // Any non-bool value, null included, makes both All checks fail and keeps the stronger
            // blue; an empty values array passes All and gives the lighter blue.
            if (values.All(a => a is bool && (bool)a == true) ||
                values.All(a => a is bool && (bool)a == false))
                tblue = Color.FromRgb(137, 187, 224);
            return new SolidColorBrush(tblue);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
