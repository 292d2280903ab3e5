/*
 * Backs a prompt shown when a member's balance is too small to pay. It carries a message and a
 * recharge command that closes the prompt and then hands off to the multi-payment view model's
 * member recharge. The constructor requires that view model and throws ArgumentNullException
 * without it.
 */
using System;
using System.Windows.Input;
using Prism.Commands;
using MiveDor.Cashier.Infrastructure.Invocation;

namespace MiveDor.Cashier.Client.ViewModels
{
    public class MemberBalanceInsufficientPromptViewModel : MiveDorViewModelBase
    {
        public Action OpenRechargeAction;
        public Action CloseRechargeAction;

        public MemberBalanceInsufficientPromptViewModel(MorePayViewModel morePayViewModel)
        {
            _morePayViewModel = morePayViewModel ?? throw new ArgumentNullException(nameof(morePayViewModel));
        }


        private readonly MorePayViewModel _morePayViewModel;
        private string _message;

        public string Message
        {
            get => _message;
            set
            {
                if (string.Equals(_message, value, StringComparison.Ordinal))
                    return;
                _message = value;
                OnPropertyChanged(nameof(Message));
            }
        }

        #region Commands

        public ICommand GoRechargeCommand => new DelegateCommand(GoRecharge);

        private void GoRecharge()
        {
            // The window is closed first, and the recharge is then queued through the UI-thread
            // dispatch helper.
            CloseWindowOk();
            InvocationHelper.DispatchInUiThread(() =>
            {
                _morePayViewModel.MemberRecharge();
            });
        }

        #endregion
    }
}
