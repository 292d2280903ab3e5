/*
 * Binding converter that totals daily sale report rows, choosing Quantity or ReceivedAmount by
 * matching the parameter against two h.abj keys; a null value or an unmatched key gives 0.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using MiveDor.Cashier.Model;

namespace MiveDor.Cashier
{
    public class DailyReportStaticaConver : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return 0;
            }
            var model = value as System.Collections.ObjectModel.ObservableCollection<SaleDailyReportModel>;
            // A null parameter throws here; a value of another type becomes null through as, so
            // Sum then throws ArgumentNullException.
            if (parameter.ToString() == h.abj.jzo())
            {
                return model.Sum(p => p.Quantity);
            }
            else if (parameter.ToString() == h.abj.jzd())
            {
                return model.Sum(p => p.ReceivedAmount);
            }
            else
            {
                return 0;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
