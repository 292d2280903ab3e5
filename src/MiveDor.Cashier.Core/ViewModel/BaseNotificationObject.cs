/*
 * Base class giving models INotifyPropertyChanged plus the IBaseModel marker, so subclasses can
 * travel through SendMessageEvent.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using MiveDor.Cashier.Core.Interface;

namespace MiveDor.Cashier.Core.ViewModel
{
    public class BaseNotificationObject : INotifyPropertyChanged, IBaseModel
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Callers pass the name explicitly; with no handler attached the call does nothing.
        /// </summary>
        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
