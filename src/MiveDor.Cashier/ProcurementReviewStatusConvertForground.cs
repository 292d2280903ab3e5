/*
 * Colours a confirm-status value for display: completed gets sea green, while refunding and any
 * other status get red. The value's text is parsed into Model.EnumConfirmStatus before the choice
 * is made.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace MiveDor.Cashier
{
    public class ProcurementReviewStatusConvertForground : IValueConverter
    {
        /// <summary>
        /// Both brushes are created once per converter instance and returned on every call, so
        /// every element bound through the same instance shares the same brush objects.
        /// </summary>
        SolidColorBrush greenBrush = new SolidColorBrush(Colors.SeaGreen);
        SolidColorBrush redBrush=new SolidColorBrush(Colors.Red);
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return this.redBrush;
            // completed is passed as the parse default.
            var status = Infrastructure.Helper.EnumUtil.Parse<Model.EnumConfirmStatus>(value.ToString(), Model.EnumConfirmStatus.completed);
            switch (status)
            {
                case Model.EnumConfirmStatus.refunding:
                    return this.redBrush;
                case Model.EnumConfirmStatus.completed:
                    return this.greenBrush;
            }
            // Members other than the two handled cases fall through to red, and null input is red
            // as well.
            return this.redBrush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
