/*
 * An ItemsControl for product tiles that exposes layout and display switches as dependency
 * properties. Rows, Columns and ItemHeight default to 4, 6 and 110. ShowPictureMode defaults to
 * false, while ShowPrice, ShowBarCode and ShowUnit default to true. The class reads none of these
 * values itself; they only reach the screen through styles or templates that bind to them.
 */
using System.Windows;
using System.Windows.Controls;

namespace Product.Data.Modules
{
    public class PosProductItems : ItemsControl
    {

        /// <summary>
        /// Bindings and styles set the dependency property directly and bypass this wrapper, so
        /// logic placed in the setter would not run.
        /// </summary>
        public int Rows
        {
            get { return (int)GetValue(RowsProperty); }
            set { SetValue(RowsProperty, value); }
        }

        /// <summary>
        /// Registered with PosProductItems as owner, so it is separate from MivedorItems.Rows and
        /// has its own default of 4.
        /// </summary>
        public static readonly DependencyProperty RowsProperty =
            DependencyProperty.Register("Rows", typeof(int), typeof(PosProductItems), new PropertyMetadata(4));




        public int Columns
        {
            get { return (int)GetValue(ColumnsProperty); }
            set { SetValue(ColumnsProperty, value); }
        }

        /// <summary>
        /// No validation callback is registered, so any int, including 0, is stored.
        /// </summary>
        public static readonly DependencyProperty ColumnsProperty =
            DependencyProperty.Register("Columns", typeof(int), typeof(PosProductItems), new PropertyMetadata(6));


        public bool ShowPictureMode
        {
            get { return (bool)GetValue(ShowPictureModeProperty); }
            set { SetValue(ShowPictureModeProperty, value); }
        }

        /// <summary>
        /// Defaults to false, so picture mode is off until it is set.
        /// </summary>
        public static readonly DependencyProperty ShowPictureModeProperty =
            DependencyProperty.Register("ShowPictureMode", typeof(bool), typeof(PosProductItems), new PropertyMetadata(false));



        public bool ShowPrice
        {
            get { return (bool)GetValue(ShowPriceProperty); }
            set { SetValue(ShowPriceProperty, value); }
        }

        /// <summary>
        /// Boolean defaults must be bool values. Registration checks the default's type against
        /// typeof(bool).
        /// </summary>
        public static readonly DependencyProperty ShowPriceProperty =
            DependencyProperty.Register("ShowPrice", typeof(bool), typeof(PosProductItems), new PropertyMetadata(true));

        public bool ShowBarCode
        {
            get { return (bool)GetValue(ShowBarCodeProperty); }
            set { SetValue(ShowBarCodeProperty, value); }
        }

        public static readonly DependencyProperty ShowBarCodeProperty =
            DependencyProperty.Register("ShowBarCode", typeof(bool), typeof(PosProductItems), new PropertyMetadata(true));

        public bool ShowUnit
        {
            get { return (bool)GetValue(ShowUnitProperty); }
            set { SetValue(ShowUnitProperty, value); }
        }

        public static readonly DependencyProperty ShowUnitProperty =
            DependencyProperty.Register("ShowUnit", typeof(bool), typeof(PosProductItems), new PropertyMetadata(true));


        public int ItemHeight
        {
            get { return (int)GetValue(ItemHeightProperty); }
            set { SetValue(ItemHeightProperty, value); }
        }

        /// <summary>
        /// The default of 110 differs from MivedorItems' 150 because each class registers its own
        /// ItemHeight.
        /// </summary>
        public static readonly DependencyProperty ItemHeightProperty =
            DependencyProperty.Register("ItemHeight", typeof(int), typeof(PosProductItems), new PropertyMetadata(110));





    }
}
