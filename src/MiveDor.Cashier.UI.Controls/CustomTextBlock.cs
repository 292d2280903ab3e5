/*
 * Extends Label with LabelContent, a bindable string that defaults to empty and is separate from
 * Label's own Content. The foreground, font size and weight next to it are plain properties, so
 * they cannot be binding targets.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MiveDor.Cashier.UI.Controls
{
    public class CustomTextBlock : Label
    {
        #region 属性
        public string LabelContent
        {
            get => (string)GetValue(LabelContentProperty);
            set => SetValue(LabelContentProperty, value);
        }

        public static readonly DependencyProperty LabelContentProperty = DependencyProperty.Register(nameof(LabelContent),
            typeof(string), typeof(CustomTextBlock), new PropertyMetadata(""));

        public Brush LabelContentForground { get; set; }

        public double LabelFontSize { get; set; }

        public FontWeight TextFontWeight { get; set; }
        #endregion
    }
}
