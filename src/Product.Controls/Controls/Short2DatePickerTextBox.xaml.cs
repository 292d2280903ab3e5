/*
 * Backs a date-range box defined in XAML, exposing start and end dates as yyyy-MM-dd strings
 * together with one command for each end. A left-button release on the element wired to
 * bd_MouseLeftButtonUp executes StartTimeCommand. The text values and commands are supplied from
 * outside the control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Product.Controls.Controls
{
    /// <summary>
    /// Short2DatePickerTextBox.xaml 的交互逻辑
    /// </summary>
   
    public partial class Short2DatePickerTextBox : UserControl
    {
        /// <summary>
        /// 列表输入时间控件
        /// </summary>
        public Short2DatePickerTextBox()
        {
            InitializeComponent();
        }


        /// <summary>
        /// With the null default, a click does nothing until a command is assigned.
        /// </summary>
        public static readonly DependencyProperty StartTimeCommandProperty =
            DependencyProperty.Register("StartTimeCommand", typeof(ICommand), typeof(Short2DatePickerTextBox), new PropertyMetadata(null));
        public ICommand StartTimeCommand
        {
            get { return (ICommand)GetValue(StartTimeCommandProperty); }
            set { SetValue(StartTimeCommandProperty, value); }
        }
        public static readonly DependencyProperty EndTimeCommandProperty =
            DependencyProperty.Register("EndTimeCommand", typeof(ICommand), typeof(Short2DatePickerTextBox), new PropertyMetadata(null));

        public ICommand EndTimeCommand
        {
            get { return (ICommand)GetValue(EndTimeCommandProperty); }
            set { SetValue(EndTimeCommandProperty, value); }
        }
        /// <summary>
        /// 开始时间
        /// </summary>
        public static readonly DependencyProperty StartTimeProperty =
          DependencyProperty.Register("StartTime", typeof(string), typeof(Short2DatePickerTextBox), new PropertyMetadata((DateTime.Now.ToString("yyyy-MM-dd"))));

        /// <summary>
        /// The default string is computed once, when the property is registered, so every instance
        /// defaults to the date on which the type was first used, not the date the instance was
        /// created; EndTime works the same way.
        /// </summary>
        public string StartTime
        {
            get { return (string)GetValue(StartTimeProperty); }
            set { SetValue(StartTimeProperty, value); }
        }
        /// <summary>
        /// 结束时间
        /// </summary>
        public static readonly DependencyProperty EndTimeProperty =
          DependencyProperty.Register("EndTime", typeof(String), typeof(Short2DatePickerTextBox), new PropertyMetadata(( DateTime.Now.ToString("yyyy-MM-dd"))));
        public String EndTime
        {
            get { return (String)GetValue(EndTimeProperty); }
            set { SetValue(EndTimeProperty, value); }
        }

        private void bd_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Executes with a null parameter, and the null-conditional call skips it when no
            // command is set.
            StartTimeCommand?.Execute(null);
        }
    }
}
