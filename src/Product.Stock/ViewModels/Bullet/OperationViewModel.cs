/*
 * Backs a Prism dialog that only asks for confirmation and takes no input. ReturnCommand closes it
 * with Cancel and ConfireCommand closes it with OK, so the caller acts on the ButtonResult alone.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Prism.Commands;
using Prism.Services.Dialogs;

namespace Product.Stock.ViewModels.Bullet
{
    public class OperationViewModel : IDialogAware, INotifyPropertyChanged
    {
        private DelegateCommand _returnCommand;
        public DelegateCommand ReturnCommand
        {
            get => _returnCommand;
            set
            {
                if (Equals(_returnCommand, value))
                    return;
                _returnCommand = value;
                OnPropertyChanged(nameof(ReturnCommand));
            }
        }

        private DelegateCommand _confireCommand;
        public DelegateCommand ConfireCommand
        {
            get => _confireCommand;
            set
            {
                if (Equals(_confireCommand, value))
                    return;
                _confireCommand = value;
                OnPropertyChanged(nameof(ConfireCommand));
            }
        }


        /// <summary>
        /// Commands are created once per instance, and RequestClose carries each click to whoever
        /// opened the dialog.
        /// </summary>
        public OperationViewModel()
        {
            ReturnCommand = new DelegateCommand(ReturnMethod);
            ConfireCommand = new DelegateCommand(ConfireMethod);
        }

        private void ReturnMethod()
        {
            RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
        }

        private void ConfireMethod()
        {
            // Passes null for the parameters, so the result carries only the OK button value and
            // no data.
            RequestClose?.Invoke(new DialogResult(ButtonResult.OK, null));
        }

        /// <summary>
        /// Fixed empty title; with no setter, the view never receives a change notice for it.
        /// </summary>
        public string Title => string.Empty;

        public event Action<IDialogResult> RequestClose;

        public bool CanCloseDialog()
        {
            return true;
        }

        public void OnDialogClosed()
        {
        }

        /// <summary>
        /// Opening parameters are ignored, so every opening looks the same.
        /// </summary>
        public void OnDialogOpened(IDialogParameters parameters)
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
