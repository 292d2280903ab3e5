// Stand-in for HandyControl (HandyControl.Controls.InfoElement): the attached placeholder text
// (hc:InfoElement.Placeholder) that TextBoxExtendBaseStyle shows while the box is empty.
using System.Windows;

namespace HandyControl.Controls
{
    public class InfoElement : TitleElement
    {
        /// <summary>
        /// Hint text shown in an empty input box.
        /// </summary>
        public static readonly DependencyProperty PlaceholderProperty =
            DependencyProperty.RegisterAttached("Placeholder", typeof(string), typeof(InfoElement), new PropertyMetadata(default(string)));

        public static void SetPlaceholder(DependencyObject element, string value)
        {
            element.SetValue(PlaceholderProperty, value);
        }

        public static string GetPlaceholder(DependencyObject element)
        {
            return (string)element.GetValue(PlaceholderProperty);
        }
    }
}
