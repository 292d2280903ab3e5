using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls
{ 
    public class RemarkLabel:Label
    {
        /// <summary>
        /// Extra text that the label carries for templates and bindings. It defaults to an empty
        /// string, not null.
        /// </summary>
        public string Remark
        {
            get { return (string)GetValue(RemarkProperty); }
            set { SetValue(RemarkProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Remark.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty RemarkProperty =
            DependencyProperty.Register("Remark", typeof(string), typeof(RemarkLabel), new PropertyMetadata(""));


    }
}
