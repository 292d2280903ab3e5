/*
 * An ItemsControl that exposes Rows, Columns and ItemHeight as dependency properties, with
 * defaults of 3, 6 and 150, so styles and templates can bind to them. The class itself reads none
 * of them.
 */
using System.Windows;
using System.Windows.Controls;

namespace Product.Data.Modules
{
    public class MivedorItems : ItemsControl
    {

        /// <summary>
        /// The wrapper only calls GetValue and SetValue. Bindings and styles set the dependency
        /// property directly, so any logic added here would be skipped.
        /// </summary>
        public int Rows
        {
            get { return (int)GetValue(RowsProperty); }
            set { SetValue(RowsProperty, value); }
        }

        /// <summary>
        /// Registered with MivedorItems as owner, so it is independent of PosProductItems.Rows.
        /// </summary>
        public static readonly DependencyProperty RowsProperty =
            DependencyProperty.Register("Rows", typeof(int), typeof(MivedorItems), new PropertyMetadata(3));




        public int Columns
        {
            get { return (int)GetValue(ColumnsProperty); }
            set { SetValue(ColumnsProperty, value); }
        }

        /// <summary>
        /// Values are not validated, so zero or negative column counts are accepted.
        /// </summary>
        public static readonly DependencyProperty ColumnsProperty =
            DependencyProperty.Register("Columns", typeof(int), typeof(MivedorItems), new PropertyMetadata(6));



        public int ItemHeight
        {
            get { return (int)GetValue(ItemHeightProperty); }
            set { SetValue(ItemHeightProperty, value); }
        }

        /// <summary>
        /// The default must be an int literal to match typeof(int). A value such as 150.0 would
        /// make registration throw.
        /// </summary>
        public static readonly DependencyProperty ItemHeightProperty =
            DependencyProperty.Register("ItemHeight", typeof(int), typeof(MivedorItems), new PropertyMetadata(150));





    }
}
