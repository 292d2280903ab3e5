/*
 * Message window that serves as its own data context. It exposes title and detail text as
 * dependency properties and a command that closes it.
 */
using Prism.Commands;
using System.Windows;


namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// IconMessageWindow.xaml 的交互逻辑
    /// </summary>
    public partial class IconMessageWindow : XWindow
    {
        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register("Message", typeof(string), typeof(IconMessageWindow), new PropertyMetadata(""));

        public string MessageTitle
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public static readonly DependencyProperty MessageDetailProperty =
          DependencyProperty.Register("MessageDetail", typeof(string), typeof(IconMessageWindow), new PropertyMetadata(""));

        /// <summary>
        /// Each read builds a new DelegateCommand whose execution calls Close.
        /// </summary>
        public DelegateCommand CloseWindowCommand => new DelegateCommand(Close);

        public string MessageDetail
        {
            get { return (string)GetValue(MessageDetailProperty); }
            set { SetValue(MessageDetailProperty, value); }
        }

        public IconMessageWindow()
        {
            InitializeComponent();
            // Using the window as its own DataContext lets its XAML bind MessageTitle,
            // MessageDetail and CloseWindowCommand without a separate view model.
            DataContext = this;
        }
    }
}
