using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// TextBackground raises PropertyChanged so bindings to it update. CornerRadius is plain,
    /// defaults to 4, and sends no notification.
    /// </summary>
    public class PosTextButton : Button, System.ComponentModel.INotifyPropertyChanged
    { 
        public CornerRadius CornerRadius { get; set; } = new CornerRadius(4.0);
        private Brush textBackground;
        public Brush TextBackground
        {
            get { return textBackground; }
            set
            {
                textBackground = value;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("TextBackground"));
            }
        }
        static PosTextButton() { }

        public PosTextButton()
        {
            Focusable = true;
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }
}
