// Stand-in for HandyControl (HandyControl.Controls.TitleElement): the attached title that
// MainInfoElement (src/MiveDor.Cashier.UI.Controls) and InfoElement build on.
using System.Windows;

namespace HandyControl.Controls
{
    public class TitleElement
    {
        /// <summary>
        /// The title shown with an input element.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.RegisterAttached("Title", typeof(string), typeof(TitleElement), new PropertyMetadata(default(string)));

        public static void SetTitle(DependencyObject element, string value)
        {
            element.SetValue(TitleProperty, value);
        }

        public static string GetTitle(DependencyObject element)
        {
            return (string)element.GetValue(TitleProperty);
        }
    }
}
