/*
 * Extends ItemsControl with grid-size, display-toggle and item-height settings held as dependency
 * properties, each wrapped by a plain CLR property. Defaults are 4 rows, 6 columns and picture
 * mode off, with price, bar code and unit shown and an item height of 110.
 */
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.Modules.Resources.Assests
{
    public class PosProductItems : ItemsControl
    {
        /// <summary>
        /// No validation or coercion callback is registered for Rows or Columns, so zero or
        /// negative counts are stored as given.
        /// </summary>
        public static readonly DependencyProperty RowsProperty = DependencyProperty.Register(nameof(Rows), typeof(int), typeof(PosProductItems), new PropertyMetadata(4));

        public static readonly DependencyProperty ColumnsProperty = DependencyProperty.Register(nameof(Columns), typeof(int), typeof(PosProductItems), new PropertyMetadata(6));

        public static readonly DependencyProperty ShowPictureModeProperty = DependencyProperty.Register(nameof(ShowPictureMode), typeof(bool), typeof(PosProductItems), new PropertyMetadata(false));

        public static readonly DependencyProperty ShowPriceProperty = DependencyProperty.Register(nameof(ShowPrice), typeof(bool), typeof(PosProductItems), new PropertyMetadata(true));

        public static readonly DependencyProperty ShowBarCodeProperty = DependencyProperty.Register(nameof(ShowBarCode), typeof(bool), typeof(PosProductItems), new PropertyMetadata(true));

        public static readonly DependencyProperty ShowUnitProperty = DependencyProperty.Register(nameof(ShowUnit), typeof(bool), typeof(PosProductItems), new PropertyMetadata(true));

        /// <summary>
        /// This is separate from the ItemHeightProperty of PosCategoryItems because the owner type
        /// differs, which lets this one default to 110 instead of 58.
        /// </summary>
        public static readonly DependencyProperty ItemHeightProperty = DependencyProperty.Register(nameof(ItemHeight), typeof(int), typeof(PosProductItems), new PropertyMetadata(110));

        public int Rows
        {
            // The unboxing cast holds because the property system throws on SetValue when the
            // value is not an int.
            get { return (int)GetValue(RowsProperty); }
            set { SetValue(RowsProperty, value); }
        }

        public int Columns
        {
            get { return (int)GetValue(ColumnsProperty); }
            set { SetValue(ColumnsProperty, value); }
        }

        public bool ShowPictureMode
        {
            get { return (bool)GetValue(ShowPictureModeProperty); }
            set { SetValue(ShowPictureModeProperty, value); }
        }

        public bool ShowPrice
        {
            get { return (bool)GetValue(ShowPriceProperty); }
            set { SetValue(ShowPriceProperty, value); }
        }

        public bool ShowBarCode
        {
            get { return (bool)GetValue(ShowBarCodeProperty); }
            set { SetValue(ShowBarCodeProperty, value); }
        }

        public bool ShowUnit
        {
            get { return (bool)GetValue(ShowUnitProperty); }
            set { SetValue(ShowUnitProperty, value); }
        }

        public int ItemHeight
        {
            get { return (int)GetValue(ItemHeightProperty); }
            // XAML and bindings set the value through SetValue directly and skip this setter, so
            // logic added here would not run for them.
            set { SetValue(ItemHeightProperty, value); }
        }
    }
}
