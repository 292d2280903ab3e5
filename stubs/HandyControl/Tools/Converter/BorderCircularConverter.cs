// Stand-in for HandyControl (HandyControl.Tools.Converter.BorderCircularConverter): turns a
// border's actual width and height into the corner radius that makes it round (half the shorter
// side). MainUIBorderElement.Circular binds Border.CornerRadius through it.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace HandyControl.Tools.Converter
{
    public class BorderCircularConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Length == 2 && values[0] is double width && values[1] is double height)
            {
                var radius = Math.Min(width, height) / 2;
                return new CornerRadius(double.IsNaN(radius) || radius < 0 ? 0 : radius);
            }
            return DependencyProperty.UnsetValue;
        }

        /// <summary>
        /// The radius is only ever computed from the size; the binding is one-way.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
