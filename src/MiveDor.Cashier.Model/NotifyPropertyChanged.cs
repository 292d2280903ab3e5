/*
 * Base type that raises PropertyChanged. CallerMemberName fills in the name when a property calls
 * without an argument, and ?. skips raising when nothing is subscribed.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MiveDor.Cashier.Model
{
    public class NotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
