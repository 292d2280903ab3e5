using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;

namespace MiveDor.Cashier.UI.Controls
{
    public class HotKeyButton: Button
    {
        public Key key { get; set; }

        public string showKey { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="HotKeyButton"/> class.
        /// </summary>
        public HotKeyButton()
        {
            // Not focusable, so clicking it leaves keyboard focus in the field being typed into.
            Focusable = false;
        }


        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
        }


    }
}
