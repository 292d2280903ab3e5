/*
 * A display-only row with two string dependency properties, TypeName and Amount, for its XAML to
 * bind to; it has no logic of its own, so any formatting of the amount is up to the caller.
 */
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// ChangeShiftDataControl.xaml 的交互逻辑
    /// </summary>
    public partial class ChangeShiftDataControl : UserControl
    {
        public ChangeShiftDataControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The default is an empty string rather than null, so bound text shows blank until a value
        /// arrives; Amount below uses the same default.
        /// </summary>
        public static readonly DependencyProperty TypeNameProperty = DependencyProperty.Register("TypeName", typeof(string), typeof(ChangeShiftDataControl), new PropertyMetadata(""));

        public string TypeName
        {
            get { return (string)GetValue(TypeNameProperty); }
            set { SetValue(TypeNameProperty, value); }
        }

        public static readonly DependencyProperty AmountProperty = DependencyProperty.Register("Amount", typeof(string), typeof(ChangeShiftDataControl), new PropertyMetadata(""));

        public string Amount
        {
            get { return (string)GetValue(AmountProperty); }
            set { SetValue(AmountProperty, value); }
        }
    }
}
