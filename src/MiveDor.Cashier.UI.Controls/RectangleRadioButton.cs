/*
 * Extends RadioButton into a tab-like option: a label with its font size, brushes for the checked
 * and unchecked underline, an optional image with size and visibility, a shortcut key hint and a
 * command. Every setting here is a dependency property, so all of them can be bound or styled. The
 * class runs no code of its own on check or click.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Controls
{
    public class RectangleRadioButton : RadioButton
    {
        /// <summary>
        /// 标签内容
        /// </summary>
        public string TabContent
        {
            // Defaults to string.Empty, so the label is blank rather than null.
            get { return (string)GetValue(TabContentProperty); }
            set { SetValue(TabContentProperty, value); }
        }

        /// <summary>
        /// 选中下划线底色
        /// </summary>
        public SolidColorBrush ChooseContentBrush
        {
            // The default brush is parsed from a hex string once, when the type's static fields
            // are initialized, and is shared by every instance that sets no brush of its own. A
            // malformed string there would make that initialization throw.
            get { return (SolidColorBrush)GetValue(ChooseContentBrushProperty); }
            set { SetValue(ChooseContentBrushProperty, value); }
        }

        /// <summary>
        /// 非选中下划线底色
        /// </summary>
        public SolidColorBrush NotChooseContentBrush
        {
            // Follows the same default rule as ChooseContentBrush: one shared grey brush, parsed
            // once.
            get { return (SolidColorBrush)GetValue(NotChooseContentBrushProperty); }
            set { SetValue(NotChooseContentBrushProperty, value); }
        }

        /// <summary>
        /// This is separate from the Command property inherited from ButtonBase, so clicking the
        /// button does not run it. Something bound to it, such as a template trigger, has to invoke
        /// it. It reads null until set.
        /// </summary>
        public ICommand TabSwitchCommand
        {
            get { return (ICommand)GetValue(TabSwitchCommandProperty); }
            set { SetValue(TabSwitchCommandProperty, value); }
        }

        /// <summary>
        /// 标签内容的字体大小
        /// </summary>
        public int TabFontsize
        {
            // Typed int with a default of 18, so fractional font sizes cannot be set here.
            get { return (int)GetValue(TabFontsizeProperty); }
            set { SetValue(TabFontsizeProperty, value); }
        }

        #region 图片相关
        /// <summary>
        /// 图片资源
        /// </summary>
        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        /// <summary>
        /// 图片宽度
        /// </summary>
        public double ImageWidth
        {
            // Both image sizes default to 0.0, written as a double because the metadata default
            // must match the property type. An element sized from these values shows nothing until
            // a size is given.
            get { return (double)GetValue(ImageWidthProperty); }
            set { SetValue(ImageWidthProperty, value); }
        }

        /// <summary>
        /// 图片高度
        /// </summary>
        public double ImageHeight
        {
            get { return (double)GetValue(ImageHeightProperty); }
            set { SetValue(ImageHeightProperty, value); }
        }

        /// <summary>
        /// 图片是否显示
        /// </summary>
        public Visibility ShowImage
        {
            // Typed as Visibility rather than bool, so it can feed an element's Visibility
            // directly without a converter. It defaults to Visible.
            get { return (Visibility)GetValue(ShowImageProperty); }
            set { SetValue(ShowImageProperty, value); }
        }
        #endregion

        #region 快捷键
        
        public string ShortcutKey
        {
            // Defaults to an empty string, meaning no key hint.
            get => (string)GetValue(ShortcutKeyProperty);
            set => SetValue(ShortcutKeyProperty,value);
        }

        public int ShortcutFontSize
        {
            // Defaults to 14.
            get => (int)GetValue(ShortcutFontSizeProperty);
            set => SetValue(ShortcutFontSizeProperty, value);
        }
        #endregion
        #region 依赖属性
        /// <summary>
        /// 标签内容属性
        /// </summary>
        public static readonly DependencyProperty TabContentProperty = DependencyProperty.Register("TabContent",
            typeof(string), typeof(RectangleRadioButton), new PropertyMetadata(string.Empty));

        /// <summary>
        /// 选中下划线底色
        /// </summary>
        public static readonly DependencyProperty ChooseContentBrushProperty = DependencyProperty.Register("ChooseContentBrush",
            typeof(SolidColorBrush), typeof(RectangleRadioButton),
            new PropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#157CF6"))));

        /// <summary>
        /// 非选中下划线底
        /// </summary>
        public static readonly DependencyProperty NotChooseContentBrushProperty = DependencyProperty.Register("NotChooseContentBrush",
            typeof(SolidColorBrush), typeof(RectangleRadioButton),
            new PropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#666666"))));

        /// <summary>
        /// Registered without metadata, so the command is null until assigned.
        /// </summary>
        public static readonly DependencyProperty TabSwitchCommandProperty = DependencyProperty.Register("TabSwitchCommand",
            typeof(ICommand), typeof(RectangleRadioButton));

        /// <summary>
        /// 标签内容的字体大小属性
        /// </summary>
        public static readonly DependencyProperty TabFontsizeProperty =
            DependencyProperty.Register("TabFontsize", typeof(int), typeof(RectangleRadioButton), new PropertyMetadata(18));


        /// <summary>
        /// Registered without metadata, so this reads null until an image is set.
        /// </summary>
        public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.Register("ImageSource",
            typeof(ImageSource), typeof(RectangleRadioButton));

        public static readonly DependencyProperty ImageWidthProperty = DependencyProperty.Register("ImageWidth",
            typeof(double), typeof(RectangleRadioButton), new PropertyMetadata(0.0));

        public static readonly DependencyProperty ImageHeightProperty = DependencyProperty.Register("ImageHeight",
            typeof(double), typeof(RectangleRadioButton), new PropertyMetadata(0.0));

        public static readonly DependencyProperty ShowImageProperty = DependencyProperty.Register("ShowImage",
            typeof(Visibility), typeof(RectangleRadioButton), new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// This registration and the next use nameof, so renaming a wrapper keeps the registered
        /// name in step. The registrations above pass literal strings and must be renamed by hand.
        /// </summary>
        public static readonly DependencyProperty ShortcutKeyProperty = DependencyProperty.Register(nameof(ShortcutKey), typeof(string), typeof(RectangleRadioButton), new PropertyMetadata(""));

        
        public static readonly DependencyProperty ShortcutFontSizeProperty = DependencyProperty.Register(nameof(ShortcutFontSize), typeof(int), typeof(RectangleRadioButton), new PropertyMetadata(14));

        #endregion
    }
}
