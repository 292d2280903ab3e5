using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// CustomTextBox.xaml 的交互逻辑
    /// </summary>
    public partial class CustomTextBox : UserControl
    {

        #region Dependency Property
        /// <summary>
        /// Icon size defaults to 0 in both dimensions.
        /// </summary>
        public static readonly DependencyProperty IcoHeightProperty = DependencyProperty.Register(nameof(IcoHeight), typeof(int), typeof(CustomTextBox), new PropertyMetadata(0));
        public static readonly DependencyProperty IcoWidthProperty = DependencyProperty.Register(nameof(IcoWidth), typeof(int), typeof(CustomTextBox), new PropertyMetadata(0));
        public static readonly DependencyProperty CustomBorderThicknessProperty = DependencyProperty.Register(nameof(CustomBorderThickness), typeof(Thickness), typeof(CustomTextBox), new PropertyMetadata(new Thickness(1)));
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(nameof(CornerRadius), typeof(CornerRadius), typeof(CustomTextBox), new PropertyMetadata(new CornerRadius(6)));
        public static readonly DependencyProperty IcoProperty = DependencyProperty.Register(nameof(Ico), typeof(ImageSource), typeof(CustomTextBox));
        public static readonly DependencyProperty TipForgroundProperty = DependencyProperty.Register(nameof(TipForground), typeof(Brush), typeof(CustomTextBox));

        /// <summary>
        /// TipContent and TelnenexContent both default to empty. With an empty TelnenexContent, the
        /// load handler shows the hint.
        /// </summary>
        public static readonly DependencyProperty TipContentProperty = DependencyProperty.Register(nameof(TipContent), typeof(string), typeof(CustomTextBox), new PropertyMetadata(""));
        public static readonly DependencyProperty TelnenexContentProperty = DependencyProperty.Register(nameof(TelnenexContent), typeof(string), typeof(CustomTextBox), new PropertyMetadata(""));

        public static readonly DependencyProperty TipContentTxtProperty = DependencyProperty.Register(nameof(TipContentTxt), typeof(string), typeof(CustomTextBox), new PropertyMetadata(""));

        /// <summary>
        /// The default margin is 10 on the left only.
        /// </summary>
        public static readonly DependencyProperty ImageThicknessProperty = DependencyProperty.Register(nameof(ImageThickness), typeof(Thickness), typeof(CustomTextBox), new PropertyMetadata(new Thickness(10, 0, 0, 0)));

        #endregion

        #region Property

        /// <summary>
        /// Ico高度
        /// </summary>
        public int IcoHeight {
            get => (int)GetValue(IcoHeightProperty);
            set => SetValue(IcoHeightProperty, value);
        }
        /// <summary>
        /// Ico宽度
        /// </summary>
        public int IcoWidth {
            get => (int)GetValue(IcoWidthProperty);
            set => SetValue(IcoWidthProperty, value);
        }

        /// <summary>
        /// 边框宽度
        /// </summary>
        public Thickness CustomBorderThickness {
            get => (Thickness)GetValue(CustomBorderThicknessProperty);
            set => SetValue(CustomBorderThicknessProperty, value);
        }

        /// <summary>
        /// 边框的圆角
        /// </summary>
        public CornerRadius CornerRadius {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        /// <summary>
        /// Ico的图片资源
        /// </summary>
        public ImageSource Ico
        {
            get => (ImageSource)GetValue(IcoProperty);
            set => SetValue(IcoProperty, value);
        }

        /// <summary>
        /// 提示文字的颜色
        /// </summary>
        public Brush TipForground
        {
            get => (Brush)GetValue(TipForgroundProperty);
            set => SetValue(TipForgroundProperty, value);
        }

        /// <summary>
        /// 提示文字的内容
        /// </summary>
        public string TipContent
        {
            get => (string)GetValue(TipContentProperty);
            set => SetValue(TipContentProperty, value);
        }

        /// <summary>
        /// 触发
        /// </summary>
        public string TelnenexContent
        {
            get => (string)GetValue(TelnenexContentProperty);
            set => SetValue(TelnenexContentProperty, value);
        }

        /// <summary>
        /// 提示文字的主题
        /// </summary>
        public string TipContentTxt
        {
            get => (string)GetValue(TipContentTxtProperty);
            set => SetValue(TipContentTxtProperty, value);
        }

        /// <summary>
        /// 图片的边缘间距
        /// </summary>
        public Thickness ImageThickness
        {
            get => (Thickness)GetValue(ImageThicknessProperty);
            set => SetValue(ImageThicknessProperty, value);
        }


        /// <summary>
        /// 最小值
        /// </summary>
        public int MinValue { get; set; }

        /// <summary>
        /// 最大值
        /// </summary>
        public int MaxValue { get; set; } = 100000000;

        /// <summary>
        /// 最大的输入字符
        /// </summary>
        public int MaxLength { get; set; } = 100;

        /// <summary>
        /// 是否使用输入法
        /// </summary>
        public bool IsInputMethod { get; set; } = true;

        /// <summary>
        ///  是否启动小数点
        /// </summary>
        public bool PointEnable { get; set; } = true;

        /// <summary>
        ///  清除的图标大小
        /// </summary>
        public int ClearImgHeight { get; set; } = 32;

        /// <summary>
        ///  Clear图片的宽度
        /// </summary>
        public int ClearWidth { get; set; } = 32;
        #endregion
        /// <summary>
        /// Text box with a placeholder hint and a clear button. TelnenexContent decides which one is
        /// visible.
        /// </summary>
        public CustomTextBox()
        {
            InitializeComponent();
            // GotFocus bubbles, so this also fires when the inner box itself takes focus. Calling
            // Focus on an already focused box does not raise it again.
            this.GotFocus += CustomTextBox_GotFocus;
        }

        private void CustomTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Forwards focus from the user control to the inner box, so typing goes there.
            this.txtBox.Focus();
        }



        /// <summary>
        /// Null or empty TelnenexContent shows the hint; otherwise the hint is hidden and the clear
        /// button shown. Emptying the text afterwards raises TextChanged when it held text, which
        /// reruns the same visibility logic.
        /// </summary>
        private void root_Loaded(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(TelnenexContent))
            {
                this.tipTxt.Visibility = Visibility.Visible;
            }
            else
            {
                this.tipTxt.Visibility = Visibility.Collapsed;
                this.ClearBtn.Visibility = Visibility.Visible;
            }
            txtBox.Focus();
            this.txtBox.Text = string.Empty;
        }

        private void ClearBtn_Click(object sender, RoutedEventArgs e)
        {
            // Set to empty, not null. TextChanged skips null entirely but treats empty as "show
            // hint, hide clear button".
            this.TelnenexContent = "";
            this.tipTxt.Visibility = Visibility.Visible;
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Whitespace-only content counts as empty, so the hint stays visible.
            if (!string.IsNullOrWhiteSpace(this.TelnenexContent))
            {
                this.tipTxt.Visibility = Visibility.Collapsed;
            }
            // With IsInputMethod off, the space key is marked handled here, so the box never
            // processes it. With it on, spaces pass through.
            if (!this.IsInputMethod && e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A null TelnenexContent skips every update, including the caret move.
            if (this.TelnenexContent != null)
            {
                // Whitespace-only content is treated like empty.
                if (!string.IsNullOrWhiteSpace(this.TelnenexContent))
                {
                    this.tipTxt.Visibility = Visibility.Collapsed;
                    this.ClearBtn.Visibility = Visibility.Visible;
                }
                else
                {
                    this.tipTxt.Visibility = Visibility.Visible;
                    this.ClearBtn.Visibility = Visibility.Collapsed;
                }
                // Puts the caret after the last character of TelnenexContent, e.g. "12.5" sets it
                // to 4, so typing continues at the end.
                this.txtBox.SelectionStart = this.TelnenexContent.Length;
            }
        }
    }
}
