/*
 * Backs a Prism confirmation dialog that holds no data and only turns a button press into a dialog
 * result. Each of the three commands raises RequestClose with a different ButtonResult: OK for
 * confirm, Cancel for return, and None for close. The caller can tell how the dialog ended only by
 * reading that result. Parameters passed when the dialog opens are ignored.
 */
using System;
using System.ComponentModel;
using Prism.Commands;
using Prism.Services.Dialogs;

namespace Product.Stock.ViewModels.Bullet
{
    public class RegistrationViewModel : IDialogAware, INotifyPropertyChanged
    {
        public RegistrationViewModel()
        {
            // The setters raise PropertyChanged here, but nothing can have subscribed yet, so the
            // commands are simply in place before the view binds to them.
            ReturnCommand = new DelegateCommand(ReturnMethod);
            ConfireCommand = new DelegateCommand(ConfireMethod);
            CloseCommand = new DelegateCommand(CloseMethod);
        }

        private DelegateCommand returnCommand;
        public DelegateCommand ReturnCommand
        {
            get { return returnCommand; }
            set
            {
                // Assigning the same command instance again is a no-op and raises no
                // PropertyChanged.
                if (Equals(returnCommand, value)) return;
                returnCommand = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ReturnCommand)));
            }
        }

        private DelegateCommand confireCommand;
        public DelegateCommand ConfireCommand
        {
            get { return confireCommand; }
            set
            {
                if (Equals(confireCommand, value)) return;
                confireCommand = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ConfireCommand)));
            }
        }

        private DelegateCommand closeCommand;
        public DelegateCommand CloseCommand
        {
            get { return closeCommand; }
            set
            {
                if (Equals(closeCommand, value)) return;
                closeCommand = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(CloseCommand)));
            }
        }

        /// <summary>
        /// The dialog window gets an empty title.
        /// </summary>
        public string Title => string.Empty;

        /// <summary>
        /// Prism's dialog service subscribes to this event; with no subscriber, the ?.Invoke calls
        /// below do nothing and the dialog stays open.
        /// </summary>
        public event Action<IDialogResult> RequestClose;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool CanCloseDialog()
        {
            // Always true, so no close request is ever vetoed.
            return true;
        }

        public void OnDialogClosed()
        {

        }

        public void OnDialogOpened(IDialogParameters parameters)
        {

        }

        private void ReturnMethod()
        {
            // Return maps to Cancel, unlike CloseMethod, which reports None.
            RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
        }

        private void ConfireMethod()
        {
            RequestClose?.Invoke(new DialogResult(ButtonResult.OK));
        }

        private void CloseMethod()
        {
            // None lets a caller tell a window close apart from an explicit return (Cancel) or
            // confirm (OK).
            RequestClose?.Invoke(new DialogResult(ButtonResult.None));
        }

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(this, eventArgs);
        }
    }
}
