/*
 * Reads a queue number typed by the user, trims it, stores it on the shared OrderViewModel and
 * then closes the window with an OK result. Blank input shows a toast instead. The input box is
 * cleared after every attempt, whether it succeeds or not.
 */
using System;
using System.Windows.Input;
using Prism.Commands;
using MiveDor.Cashier.Infrastructure.Extensions;
using System.Windows;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.UI;
using MiveDor.Cashier.Common.Toast;

namespace MiveDor.Cashier.Client.ViewModels
{
    public class QueueNumberViewModel : MiveDorViewModelBase
    {
        /// <summary>
        /// Read from the singleton each time it is used rather than being kept in a field.
        /// </summary>
        private OrderViewModel OrderVM => OrderViewModel.Instance;

        private string _number;
        public string Number
        {
            get { return _number; }
            set
            {
                if (string.Equals(_number, value, StringComparison.Ordinal)) return;
                _number = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(EnterCommand));
            }
        }


        private const string InputTipsPrepare = "请输入牌号";

        /// <summary>
        /// Starts as the prompt text constant.
        /// </summary>
        private string _inputTips = InputTipsPrepare;
        public string InputTips
        {
            get => _inputTips;
            set
            {
                if (string.Equals(_inputTips, value, StringComparison.Ordinal)) return;
                _inputTips = value;
                OnPropertyChanged();
            }
        }

        public ICommand EnterCommand => new DelegateCommand(DoEnter);

        private void DoEnter()
        {
            try
            {
                // Null or whitespace-only input trims to empty and is rejected, so "  " gives a
                // toast and leaves the order unchanged.
                var qrcode = (Number ?? "").Trim();
                if (!qrcode.IsNotNullAndEmpty())
                {
                    Toast.Show("请输入牌号!!!");
                    return;
                }
                OrderVM.QueueNumber = qrcode;
                // The window is closed through the UI-thread dispatch helper, and QueueNumber is
                // already set by that time.
                InvocationHelper.DispatchInUiThreadAsync(() =>
                {
                    CloseWindowOk();
                });
            }
            finally
            {
                // Runs on every path, including the empty-input return and any exception, so the
                // box starts empty on the next attempt.
                Reset();
            }
        }

        private void Reset()
        {
            Number = "";
        }

        public QueueNumberViewModel() : base(null)
        {
            
        }
    }
}
