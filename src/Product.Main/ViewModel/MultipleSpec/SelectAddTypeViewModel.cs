using System;
using System.Windows.Input;
using Prism.Commands;
using Prism.Services.Dialogs;
using Product.Infrastructure.Enums;
using Product.Model;

namespace Product.Main.ViewModel.MultipleSpec
{
    /// <summary>
    /// Dialog that asks whether to change the master item or add spec items to a multi-spec
    /// relation, and returns the choice in the "type" parameter.
    /// </summary>
    public class SelectAddTypeViewModel : ProductBaseViewModel, IDialogAware
    {
        private DelegateCommand masterAddCommand;
        public ICommand MasterAddCommand => masterAddCommand ?? (masterAddCommand = new DelegateCommand(() => Select(MultiSpecType.MasterAdd)));

        private DelegateCommand slaveAddCommand;
        public ICommand SlaveAddCommand => slaveAddCommand ?? (slaveAddCommand = new DelegateCommand(() => Select(MultiSpecType.SlaveAdd)));

        private DelegateCommand closeCommand;
        public ICommand CloseCommand => closeCommand ?? (closeCommand = new DelegateCommand(Close));

        public string Title { get; }

        public event Action<IDialogResult> RequestClose;

        public bool CanCloseDialog()
        {
            return true;
        }

        public void OnDialogClosed()
        {
        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
        }

        private void Select(MultiSpecType type)
        {
            IDialogParameters d = new DialogParameters();
            d.Add("type", type);
            RequestClose?.Invoke(new DialogResult(ButtonResult.OK, d));
        }

        /// <summary>
        /// The caller acts only on OK, so closing leaves the relation as it is.
        /// </summary>
        private void Close()
        {
            RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
        }
    }
}
