/*
 * Shows a single date string and switches which of two XAML buttons is visible depending on
 * whether that string is empty.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Product.Controls.Controls
{
    /// <summary>
    /// ShortDatePickerTextBox.xaml 的交互逻辑
    /// </summary>
    public partial class ShortDatePickerTextBox : UserControl
    {
        /// <summary>
        /// 单个输入控件
        /// </summary>
        public ShortDatePickerTextBox()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty SelectDateCommandProperty =
           DependencyProperty.Register("SelectDateCommand", typeof(ICommand), typeof(ShortDatePickerTextBox), new PropertyMetadata(null));

        public ICommand SelectDateCommand
        {
            get { return (ICommand)GetValue(SelectDateCommandProperty); }
            set { SetValue(SelectDateCommandProperty, value); }
        }
        /// <summary>
        /// The default date is computed once for the whole type. WPF does not run
        /// OnShortDateTextChanged for a default value, so the buttons keep their XAML visibility
        /// until the text first changes.
        /// </summary>
        public static readonly DependencyProperty ShortDateTextProperty =
           DependencyProperty.Register("ShortDateText", typeof(string), typeof(ShortDatePickerTextBox), new PropertyMetadata(( DateTime.Now.ToString("yyyy-MM-dd")),OnShortDateTextChanged));

        public string ShortDateText
        {
            get { return (string)GetValue(ShortDateTextProperty); }
            set { SetValue(ShortDateTextProperty, value); }
        }

        private static void OnShortDateTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ShortDatePickerTextBox).IsNullString();
        }
        private void IsNullString()
        {
            // Null or empty text shows button2 and hides button1, and any other text does the
            // reverse; Collapsed also frees the hidden button's layout space.
            if (string.IsNullOrEmpty(ShortDateText))
            {
                button1.Visibility = Visibility.Collapsed;
                button2.Visibility = Visibility.Visible;
            }
            else
            {
                button1.Visibility = Visibility.Visible;
                button2.Visibility = Visibility.Collapsed;

            }
        }
    }
}
