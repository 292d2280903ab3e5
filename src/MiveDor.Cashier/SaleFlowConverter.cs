/*
 * Binding converter that totals a collection of PosOrder rows, returning the sum of Amount,
 * Discountamount or Receivableamount according to which h.abj key the parameter matches; a null
 * value or an unmatched key gives 0.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier
{
    public class SaleFlowConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return 0;
            }
            // A direct cast, so a non-null value of any other type throws InvalidCastException
            // instead of reaching Sum.
            var model = (System.Collections.ObjectModel.ObservableCollection<PosOrder>)value;
            if (parameter.ToString() == h.abj.jzd())
            {
                return model.Sum(p => p.Amount);
            }
            else if (parameter.ToString() == h.abj.jze())
            {
                return model.Sum(p => p.Discountamount);
            }
            else if (parameter.ToString() == h.abj.jzf())
            {
                return model.Sum(p => p.Receivableamount);
            }
            else
            {
                // A boxed int, whatever type the sums produce.
                return 0;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
