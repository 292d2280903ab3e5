/*
 * Wraps a text box for entered amounts, with prefix and suffix labels exposed as dependency
 * properties that the control's XAML can bind to. On every Loaded event the control moves keyboard
 * focus into its inner text box. Each text change pushes the caret to the end, so digits keep
 * appending. Every string property defaults to an empty string, and the suffix brush defaults to
 * one static brush shared by all instances.
 */
using HandyControl.Data;
using MiveDor.Cashier.Infrastructure.Extensions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// CalculationTextControl.xaml 的交互逻辑
    /// </summary>
    public partial class CalculationTextControl : UserControl
    {
        /// <summary>
        /// Built once per type from a fixed hex color and used as the PostContentBrush metadata
        /// default, so every instance that never sets the property draws with this same brush
        /// object.
        /// </summary>
        private static SolidColorBrush NomalBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(("#F33B04")));
        public CalculationTextControl()
        {
            InitializeComponent();
            // Loaded can fire again whenever the control is re-added to a visual tree, so focus is
            // taken again each time, not only on first display.
            this.Loaded += CalculationTextControl_Loaded;
        }

        private void CalculationTextControl_Loaded(object sender, RoutedEventArgs e)
        {
            SetFocus();
        }

        /// <summary>
        /// Like the other string properties here, this defaults to string.Empty rather than null
        /// through its registered metadata.
        /// </summary>
        public string Placeholder
        {
            get { return (string)GetValue(PlaceholderProperty); }
            set { SetValue(PlaceholderProperty, value); }
        }

        public string CContent
        {
            get { return (string)GetValue(CContentProperty); }
            set { SetValue(CContentProperty, value); }
        }

        /// <summary>
        /// 前缀提示
        /// </summary>
        public string PrefixTipContent
        {
            get { return (string)GetValue(PrefixTipContentProperty); }
            set { SetValue(PrefixTipContentProperty, value); }
        }

        /// <summary>
        /// 前缀标记
        /// </summary>
        public string PrefixSymbolContent
        {
            get { return (string)GetValue(PrefixSymbolContentProperty); }
            set { SetValue(PrefixSymbolContentProperty, value); }
        }

        /// <summary>
        /// 后缀内容
        /// </summary>
        public string PostContent
        {
            get { return (string)GetValue(PostContentProperty); }
            set { SetValue(PostContentProperty, value); }
        }

        /// <summary>
        /// 后缀提示
        /// </summary>
        public string PostTipContent
        {
            get { return (string)GetValue(PostTipContentProperty); }
            set { SetValue(PostTipContentProperty, value); }
        }

        /// <summary>
        /// 后缀内容的前景色
        /// </summary>
        public Brush PostContentBrush
        {
            get { return (Brush)GetValue(PostContentBrushProperty); }
            set { SetValue(PostContentBrushProperty, value); }
        }

        public static readonly DependencyProperty PlaceholderProperty =
            DependencyProperty.Register(nameof(Placeholder), typeof(string), typeof(CalculationTextControl), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty CContentProperty =
            DependencyProperty.Register(nameof(CContent), typeof(string), typeof(CalculationTextControl), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty PrefixTipContentProperty =
            DependencyProperty.Register(nameof(PrefixTipContent), typeof(string), typeof(CalculationTextControl), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty PrefixSymbolContentProperty =
            DependencyProperty.Register(nameof(PrefixSymbolContent), typeof(string), typeof(CalculationTextControl), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty PostContentProperty =
            DependencyProperty.Register(nameof(PostContent), typeof(string), typeof(CalculationTextControl), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty PostTipContentProperty =
            DependencyProperty.Register(nameof(PostTipContent), typeof(string), typeof(CalculationTextControl), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty PostContentBrushProperty =
            DependencyProperty.Register(nameof(PostContentBrush), typeof(Brush), typeof(CalculationTextControl), new PropertyMetadata(NomalBrush));

        /// <summary>
        /// Ignores senders that are not a TextBox. For text that passes the extension check it
        /// moves the caret after the last character, so typing continues at the end; for example,
        /// text "12.5" sets SelectionStart to 4.
        /// </summary>
        private void textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!(sender is TextBox textBox))
            {
                return;
            }

            if (textBox.Text.IsNotNullAndEmpty())
            {
                textBox.SelectionStart = textBox.Text.Length;
            }
        }
        /// <summary>
        /// Public so a hosting view can move focus back into the input, besides the automatic call
        /// from the Loaded handler.
        /// </summary>
        public void SetFocus()
        {
            textbox.Focus();
        }
    }
}
