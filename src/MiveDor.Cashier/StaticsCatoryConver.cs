/*
 * Two binding converters total summary rows, one over category rows and one over brand rows, each
 * returning the sum of one of nine quantity or amount columns chosen by matching the parameter
 * against h.abj keys. Both share the same key-to-column mapping, so one binding parameter selects
 * the matching column in either. They differ only when no key matches: the category version
 * returns 0 while the brand version returns h.abj.jzn(). Neither converts back.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using MiveDor.Cashier.Model;

namespace MiveDor.Cashier
{
    public class StaticsCatoryConver : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return 0;
            }
            // as leaves model null for any other type, and Sum on null throws
            // ArgumentNullException; a null parameter throws at ToString.
            var model = value as ObservableCollection<CatorySummaryModel>;
            // Keys are tested in order and the first match wins, so the first four branches yield
            // quantity totals.
            if (parameter.ToString() == h.abj.jyz())
            {
                return model.Sum(p => p.SaleQuantity);
            }
            else if (parameter.ToString() == h.abj.jza())
            {
                return model.Sum(p => p.RefundQuantity);
            }
            else if (parameter.ToString() == h.abj.jzg())
            {
                return model.Sum(p => p.GiftQuantity);
            }
            else if (parameter.ToString() == h.abj.jzh())
            {
                return model.Sum(p => p.TotalQuantity);
            }
            //金额
            else if (parameter.ToString() == h.abj.jzi())
            {
                return model.Sum(p => p.OrigalAmount);
            }
            else if (parameter.ToString() == h.abj.jzj())
            {
                return model.Sum(p => p.SaleAmount);
            }
            else if (parameter.ToString() == h.abj.jzk())
            {
                return model.Sum(p => p.DisCountAmount);
            }
            else if (parameter.ToString() == h.abj.jzl())
            {
                return model.Sum(p => p.RefundAmount);
            }
            else if (parameter.ToString() == h.abj.jzm())
            {
                return model.Sum(p => p.TotalAmount);
            }
            else
            {
                // Unmatched keys fall through to a boxed int 0.
                return 0;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    /// <summary>
    /// Same key-to-column mapping as StaticsCatoryConver, applied to BrandSummaryModel rows.
    /// </summary>
    public class StaticsBrandConver : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return 0;
            }
            // As in the category converter, another value type makes model null and Sum throws.
            var model = value as ObservableCollection<BrandSummaryModel>;
            if (parameter.ToString() == h.abj.jyz())
            {
                return model.Sum(p => p.SaleQuantity);
            }
            else if (parameter.ToString() == h.abj.jza())
            {
                return model.Sum(p => p.RefundQuantity);
            }
            else if (parameter.ToString() == h.abj.jzg())
            {
                return model.Sum(p => p.GiftQuantity);
            }
            else if (parameter.ToString() == h.abj.jzh())
            {
                return model.Sum(p => p.TotalQuantity);
            }
            //金额
            else if (parameter.ToString() == h.abj.jzi())
            {
                return model.Sum(p => p.OrigalAmount);
            }
            else if (parameter.ToString() == h.abj.jzj())
            {
                return model.Sum(p => p.SaleAmount);
            }
            else if (parameter.ToString() == h.abj.jzk())
            {
                return model.Sum(p => p.DisCountAmount);
            }
            else if (parameter.ToString() == h.abj.jzl())
            {
                return model.Sum(p => p.RefundAmount);
            }
            else if (parameter.ToString() == h.abj.jzm())
            {
                return model.Sum(p => p.TotalAmount);
            }
            else
            {
                // Unlike the category converter, an unmatched key returns the value of h.abj.jzn()
                // rather than 0.
                return h.abj.jzn();
            }
        }
        /// <summary>
        /// Bindings using this converter must be one-way; pushing a value back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
