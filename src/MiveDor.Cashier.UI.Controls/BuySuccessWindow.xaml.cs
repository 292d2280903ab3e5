/*
 * Success dialog built on XWindow. Its code-behind only loads the XAML and exposes a bindable Tip
 * string.
 */
using System.Windows;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// BuySuccessWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BuySuccessWindow : XWindow
    {

        public BuySuccessWindow()
        {
            InitializeComponent();

        }

        public string Tip
        {
            get { return (string)GetValue(TipProperty); }
            set { SetValue(TipProperty, value); }
        }

        /// <summary>
        /// Registered with no metadata, so Tip is null until a caller sets it.
        /// </summary>
        public static readonly DependencyProperty TipProperty =
            DependencyProperty.Register(nameof(Tip), typeof(string), typeof(BuySuccessWindow));

    }
}
