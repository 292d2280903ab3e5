/*
 * Extends RadioButton with images, brushes and text for a selectable tile, such as a payment
 * method or a recharge amount. Only the two images, Txt and the two recharge strings are
 * dependency properties, so only they can be bound or styled. The sizes, brushes, corner radius,
 * separator settings, Logo and ProductPrice are plain properties, and changing them raises no
 * notification. The class holds no logic; any switch between normal and selected values is left to
 * a template.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// 自定义单选按钮
    /// </summary>
    public class CustomRadionButton : RadioButton
    {
        /// <summary>
        /// 普通状态的图片
        /// </summary>
        public ImageSource NomalImageSource
        {
            // Both image properties are registered without metadata, so each reads null until it
            // is set.
            get { return (ImageSource)GetValue(NomalImageSourceProperty); }
            set { SetValue(NomalImageSourceProperty, value); }
        }

        /// <summary>
        /// 选中状态的图片
        /// </summary>
        public ImageSource SelectedImageSource
        {
            get { return (ImageSource)GetValue(SelectedImageSourceProperty); }
            set { SetValue(SelectedImageSourceProperty, value); }
        }

        /// <summary>
        /// 图片宽
        /// </summary>
        public int ImageWidth { get; set; } = 14;

        /// <summary>
        /// 图片高
        /// </summary>
        public int ImageHeight { get; set; } = 14;

        /// <summary>
        /// 文本宽度
        /// </summary>
        public int TextWidth { get; set; } = 44;
        /// <summary>
        /// 微信、支付宝、其他支付方式的图片
        /// </summary>
        public ImageSource Logo { get; set; }

        /// <summary>
        /// button背景色普通状态
        /// </summary>
        public Brush RadioButtonNomalBackground
        {
            // This and the other brush, size, radius and separator auto-properties are plain CLR
            // properties. They can be assigned in XAML or code, but they cannot be the target of a
            // binding, and a change made after the template is applied raises no notification.
            get; set;
        }

        /// <summary>
        /// button背景色选中状态
        /// </summary>
        public Brush RadioButtonSelectedBackground { get; set; }

        /// <summary>
        /// button字体背景色普通状态
        /// </summary>
        public Brush RadioButtonNomalForground { get; set; }

        /// <summary>
        /// button字体背景色选中状态
        /// </summary>
        public Brush RadioButtonSelectedForground { get; set; }
        /// <summary>
        /// button圆角
        /// </summary>
        public CornerRadius RadioButonCR { get; set; } = new CornerRadius(12);

        /// <summary>
        /// 选中时的边线厚度
        /// </summary>
        public Thickness SelectedThickness { get; set; }

        /// <summary>
        /// button border选中色
        /// </summary>
        public Brush SelectedBorderBrush { get; set; }

        /// <summary>
        /// 选中时的分割线状态
        /// </summary>
        public Visibility LineVisibility { get; set; }

        /// <summary>
        /// 分割线距button底部的高度
        /// </summary>
        public int SubContentHeight { get; set; }

        /// <summary>
        /// 按钮自定义内容
        /// </summary>
        public string Txt
        {
            // Defaults to an empty string rather than null.
            get { return (string)GetValue(TxtProperty); }
            set { SetValue(TxtProperty, value); }
        }

        /// <summary>
        /// 充值金额
        /// </summary>
        public string RechargAmount
        {
            // Held as a ready-made display string, not a number, so any currency formatting must
            // be done before it is assigned.
            get { return (string)GetValue(RechargAmountProperty); }
            set { SetValue(RechargAmountProperty, value); }
        }

        /// <summary>
        /// 充值赠送
        /// </summary>
        public string RechargGiveInfo
        {
            // Defaults to an empty string, so this stays blank unless a value is assigned.
            get { return (string)GetValue(RechargGiveInfoProperty); }
            set { SetValue(RechargGiveInfoProperty, value); }
        }


        /// <summary>
        /// 商品单价
        /// </summary>
        public decimal ProductPrice { get; set; }

        #region 依赖属性

        /// <summary>
        /// 普通状态图片
        /// </summary>
        public static readonly DependencyProperty NomalImageSourceProperty = DependencyProperty.Register("NomalImageSource",
            typeof(ImageSource), typeof(CustomRadionButton));

        /// <summary>
        /// 选中状态图片
        /// </summary>
        public static readonly DependencyProperty SelectedImageSourceProperty = DependencyProperty.Register("SelectedImageSource",
            typeof(ImageSource), typeof(CustomRadionButton));

        /// <summary>
        /// 按钮自定义内容
        /// </summary>
        public static readonly DependencyProperty TxtProperty = DependencyProperty.Register("Txt",
            typeof(string), typeof(CustomRadionButton), new PropertyMetadata(""));

        /// <summary>
        /// The default is the literal text ￥0.00, so a button with no amount assigned still
        /// displays a zero amount rather than nothing.
        /// </summary>
        public static readonly DependencyProperty RechargAmountProperty = DependencyProperty.Register("RechargAmount",
            typeof(string), typeof(CustomRadionButton), new PropertyMetadata("￥0.00"));

        /// <summary>
        /// Uses the same empty-string default as Txt.
        /// </summary>
        public static readonly DependencyProperty RechargGiveInfoProperty = DependencyProperty.Register("RechargGiveInfo",
           typeof(string), typeof(CustomRadionButton), new PropertyMetadata(""));

        #endregion
    }
}
