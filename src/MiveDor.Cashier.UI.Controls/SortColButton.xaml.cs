/*
 * Code-behind for a sortable column header user control. It declares dependency properties for
 * sort state, sort command, header text, font size and foreground, and loads its XAML. Nothing in
 * this class reads these properties; they only hold values for the XAML content and for callers to
 * set or bind.
 */
using MiveDor.Cashier.Model.Enums;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// SortColButton.xaml 的交互逻辑
    /// </summary>
    public partial class SortColButton : UserControl
    {
        /// <summary>
        /// Defaults to SortType.Default and has no change callback, so a new value triggers nothing
        /// in this class.
        /// </summary>
        public static readonly DependencyProperty SortTypeProperty = DependencyProperty.Register("SortType", typeof(SortType), typeof(SortColButton), new PropertyMetadata(SortType.Default));

        /// <summary>
        /// Defaults to null; nothing in this class executes the command.
        /// </summary>
        public static readonly DependencyProperty SortCommandProperty = DependencyProperty.Register("SortCommand", typeof(ICommand), typeof(SortColButton), new PropertyMetadata(null));

        /// <summary>
        /// Default header text shown until ColName is set.
        /// </summary>
        public static readonly DependencyProperty ColNameProperty = DependencyProperty.Register("ColName", typeof(string), typeof(SortColButton), new PropertyMetadata("列名"));

        /// <summary>
        /// The default is written as 16.0 so it is a double that matches the property type; WPF
        /// rejects a default whose type does not match.
        /// </summary>
        public static readonly DependencyProperty ColFontSizeProperty = DependencyProperty.Register("ColFontSize", typeof(double), typeof(SortColButton), new PropertyMetadata(16.0));

        /// <summary>
        /// No default is given, so the value is null until it is set or styled.
        /// </summary>
        public static readonly DependencyProperty ColForegroundProperty = DependencyProperty.Register("ColForeground", typeof(Brush), typeof(SortColButton), new PropertyMetadata());

        /// <summary>
        /// InitializeComponent must run first so the XAML content exists before any property bound
        /// to it is used.
        /// </summary>
        public SortColButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 排序方式
        /// </summary>
        public SortType SortType
        {
            get { return (SortType)GetValue(SortTypeProperty); }
            set { SetValue(SortTypeProperty, value); }
        }
        /// <summary>
        /// 排序的命令
        /// </summary>
        public ICommand SortCommand
        {
            get { return (ICommand)GetValue(SortCommandProperty); }
            set { SetValue(SortCommandProperty, value); }
        }
        /// <summary>
        /// 列头名称
        /// </summary>
        public string ColName
        {
            get { return (string)GetValue(ColNameProperty); }
            set { SetValue(ColNameProperty, value); }
        }
        /// <summary>
        /// 字体大小
        /// </summary>
        public double ColFontSize
        {
            get { return (double)GetValue(ColFontSizeProperty); }
            set { SetValue(ColFontSizeProperty, value); }
        }
        /// <summary>
        /// 字体颜色
        /// </summary>
        public Brush ColForeground
        {
            get { return (Brush)GetValue(ColForegroundProperty); }
            set { SetValue(ColForegroundProperty, value); }
        }
    }
}
