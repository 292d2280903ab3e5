/*
 * Totals payment statistics for display, summing either Count or PaidAmount across an
 * ObservableCollection<PayModelSaticsModel>, with the converter parameter choosing which.
 */
using MiveDor.Cashier.Model;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace MiveDor.Cashier
{
    public class PayModelStaticaConver:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null binding shows 0 instead of an empty field.
            if (value == null)
                return 0;
            ObservableCollection<PayModelSaticsModel> paymodelSaticsInfo = value as ObservableCollection<PayModelSaticsModel>;

            // The parameter's text picks the column: one key totals Count, a second key totals
            // PaidAmount, and any other key gives 0.
            if (parameter.ToString() == h.abj.jzp())
            {
                // Sum over an empty collection returns 0.
                return paymodelSaticsInfo.Sum(m => m.Count);
            }
            else if (parameter.ToString() == h.abj.jzd())
            {
                return paymodelSaticsInfo.Sum(m => m.PaidAmount);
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
