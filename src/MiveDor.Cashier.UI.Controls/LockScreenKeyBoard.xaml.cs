/*
 * Holds a text value that on-screen buttons build up. Each click reads the clicked button's
 * Content: "-1" removes the last character, "确定" hands off to the KeyBoardAction callback, and any
 * other label is appended to KeyContent.
 */
using MiveDor.Cashier.UI.Resource.Controls;
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// LockScreenKeyBoard.xaml 的交互逻辑
    /// </summary>
    public partial class LockScreenKeyBoard : UserControl
    {
        public static readonly DependencyProperty KeyContentProperty = DependencyProperty.Register
            ("KeyContent", typeof(string), typeof(LockScreenKeyBoard),new PropertyMetadata(""));
        public string KeyContent
        {
            get { return (string)GetValue(KeyContentProperty); }
            set { SetValue(KeyContentProperty, value); }
        }
        public System.Action<string> KeyBoardAction;

        public LockScreenKeyBoard()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var b = sender as Button;
            // A button labelled "-1" acts as backspace. "123" becomes "12", and an empty
            // KeyContent is left as it is.
            if(b.Content.ToString()=="-1")
            {
                if (KeyContent.Length > 0)
                {
                    KeyContent = KeyContent.Remove(KeyContent.Length - 1, 1);
                }
            }
            else if (b.Content.ToString() == "确定")
            {
                // The callback receives the button's own label "确定", not KeyContent. A listener
                // must read KeyContent itself.
                KeyBoardAction?.Invoke(b.Content.ToString());
            }
            else
            {
                KeyContent += b.Content.ToString();
            }

        }
    }
}
