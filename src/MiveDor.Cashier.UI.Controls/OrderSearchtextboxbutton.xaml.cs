using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// OrderSearchTextBoxButton.xaml 的交互逻辑
    /// </summary>
    public partial class OrderSearchTextBoxButton : UserControl
    {
        /// <summary>
        /// Text and Watermark default to an empty string, and SearchCommand defaults to null. The
        /// class only holds these values and runs no search itself.
        /// </summary>
        public OrderSearchTextBoxButton()
        {
            InitializeComponent();
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(nameof(Text), typeof(string), typeof(OrderSearchTextBoxButton), new PropertyMetadata(""));

        public ICommand SearchCommand
        {
            get { return (ICommand)GetValue(SearchCommandProperty); }
            set { SetValue(SearchCommandProperty, value); }
        }

        public static readonly DependencyProperty SearchCommandProperty =
            DependencyProperty.Register(nameof(SearchCommand), typeof(ICommand), typeof(OrderSearchTextBoxButton), new PropertyMetadata(null));

        public string Watermark
        {
            get { return (string)GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        public static readonly DependencyProperty WatermarkProperty =
            DependencyProperty.Register(nameof(Watermark), typeof(string), typeof(OrderSearchTextBoxButton), new PropertyMetadata(""));
    }
}
