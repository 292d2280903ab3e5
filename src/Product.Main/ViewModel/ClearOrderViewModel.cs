/*
 * Dialog view model for a two-button confirmation shown through Prism's dialog service. The return
 * command closes the dialog with Cancel, and the confirm command closes it with OK. The caller
 * reads that ButtonResult from the close callback.
 */
using Prism.Commands;
using Prism.Services.Dialogs;
using System;

namespace Product.Main.ViewModel
{
    public class ClearOrderViewModel : IDialogAware
    {
        public string Title => string.Empty;

        /// <summary>
        /// Raised by both commands; the ?. check avoids an exception if no one is subscribed yet.
        /// </summary>
        public event Action<IDialogResult> RequestClose;

        public DelegateCommand ReturnCommand { get; set; }

        public DelegateCommand ConfireCommand { get; set; }

        public ClearOrderViewModel()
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
            // OK is sent with null parameters, so the caller gets no extra data beyond the button
            // result.
            RequestClose?.Invoke(new DialogResult(ButtonResult.OK, null));
        }


        public bool CanCloseDialog()
        {
            // Returning true lets the dialog close at any time.
            return true;
        }

        public void OnDialogClosed()
        {
           
        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
           
        }
    }
}
