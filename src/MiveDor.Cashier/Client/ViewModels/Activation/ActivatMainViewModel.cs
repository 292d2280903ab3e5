/*
 * View model for a terminal activation screen, where the user types or pastes a code and sends it
 * to the server. The ActivationCode setter regroups every entered value into blocks of four
 * characters separated by spaces, and spaces are stripped again before validation and sending. The
 * activation command skips straight to the success path when the top bar already reports the
 * terminal as activated. Otherwise it requires 16 characters, then runs ActivationInternal through
 * the loading executor with ActivationSuccess as its callback. A success clears the mask host,
 * sets the shared and top bar activation flags, saves the active status and shows the success
 * dialog.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using MiveDor.Cashier.Client.ViewModels.NavigationBar;
using MiveDor.Cashier.Client.Views.Activation;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Model.Context;
using MiveDor.Cashier.Model.Login;
using MiveDor.Cashier.Service.ServerApi.Model;
using MiveDor.Cashier.UI.Manage.Processing;
using MiveDor.Cashier.UI.View.Extensions;

namespace MiveDor.Cashier.Client.ViewModels.Activation
{
    public class ActivatMainViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// Shows a loading overlay with this tip while ActivationInternal runs.
        /// </summary>
        private readonly LoadingShowExecutor _loadingShowExecutor = new LoadingShowExecutor()
        {
            Tip = "激活中..."
        };
        private readonly IDispatcherService _dispatcherService;
        /// <summary>
        /// 顶部导航栏实例
        /// </summary>
        public MainTopBarViewModel TopBarVM => GlobalContainer.Resolve<MainTopBarViewModel>();

        private string _activationCode;
        public string ActivationCode
        {
            get { return _activationCode; }
            set
            {
                // The incoming raw text is compared with the stored text, which is already
                // grouped. So typing one more character always counts as a change and triggers
                // regrouping.
                if (string.Equals(_activationCode, value, StringComparison.Ordinal)) return;
                if (!string.IsNullOrEmpty(value))
                {
                    // Only the regrouping runs under the lock. The assignment through SetProperty
                    // happens after it is released.
                    lock (lockObj)
                    {
                        var activationCode = value.Replace(" ", "");
                        // Codes of four characters or fewer are stored as typed, minus their
                        // spaces. Example: "ABCDEFGHIJ" has part 2 and remainder 2, giving "ABCD
                        // EFGH IJ".
                        if (activationCode.Length > 4)
                        {
                            var jihuo = string.Empty;
                            int part = activationCode.Length / 4;
                            int partRen = activationCode.Length % 4;
                            for (int i = 0; i < part; i++)
                            {
                                jihuo += activationCode.Substring(i * 4, 4) + " ";
                            }

                            if (partRen > 0)
                                jihuo += activationCode.Substring(part * 4, partRen);
                            // When the length is an exact multiple of four, the loop leaves a
                            // trailing space, which Trim removes. For example, "ABCDEFGH" becomes
                            // "ABCD EFGH".
                            value = jihuo.Trim();
                        }
                    }
                }
                // Any real edit clears the error state, which also turns the border back from red
                // to white.
                HasErr = false;
                SetProperty(ref _activationCode, value); 
            }
        }

        /// <summary>
        /// 提示
        /// </summary>
        private string _activationDesc;
        public string ActivationDesc
        {
            get { return _activationDesc; }
            set
            {
                if (string.Equals(_activationDesc, value, StringComparison.Ordinal)) return;
                _activationDesc = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 错误提示
        /// </summary>
        private string _errText;
        public string ErrText
        {
            get { return _errText; }
            set
            {
                if (string.Equals(_errText, value, StringComparison.Ordinal)) return;
                _errText = value;
                OnPropertyChanged();
            }
        }

        private readonly string ErrTip = "请输入正确的16位激活码";
        private Brush _errBorderBrush;
        public Brush ErrBorderBrush
        {
            get { return _errBorderBrush; }
            set
            {
                if (Equals(_errBorderBrush, value)) return;
                _errBorderBrush = value;
                OnPropertyChanged();
            }
        }

        private bool _hasErr = false;
        public bool HasErr
        {
            get { return _hasErr; }
            set
            {
                if (_hasErr == value)
                    return;
                _hasErr = value;
                OnPropertyChanged();
                // The border brush follows HasErr: red while in error and white otherwise. A new
                // brush is created on each change.
                ErrBorderBrush = _hasErr ? new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000")) : new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));
            }
        }

        /// <summary>
        /// Textbox清除事件
        /// </summary>
        private ICommand _clearTextCommand;
        public ICommand ClearTextCommand
        {
            get { return _clearTextCommand; }
            private set
            {
                if (Equals(_clearTextCommand, value)) return;
                _clearTextCommand = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 激活按钮
        /// </summary>
        private ICommand _activationCmd;
        public ICommand ActivationCmd
        {
            get { return _activationCmd; }
            private set
            {
                if (Equals(_activationCmd, value)) return;
                _activationCmd = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 粘贴按键
        /// </summary>
        private ICommand _pasteCmd;
        public ICommand PasteCmd
        {
            get { return _pasteCmd; }
            private set
            {
                if (Equals(_pasteCmd, value)) return;
                _pasteCmd = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 锁对象
        /// </summary>
        private readonly object lockObj = new object();

        /// <summary>
        /// All three commands are created here, so the private setters only ever receive one value
        /// each.
        /// </summary>
        public ActivatMainViewModel(IDispatcherService dispatcherService)
        {
            _dispatcherService = dispatcherService;
            ActivationCmd = new DelegateCommand(ActivationMethod);
            PasteCmd = new DelegateCommand(PasteMethod);
            ClearTextCommand = new DelegateCommand(ClearTextMethod);
        }

        /// <summary>
        /// 清除文本
        /// </summary>
        private void ClearTextMethod()
        {
            ActivationCode = "";
        }

        /// <summary>
        /// 粘贴
        /// </summary>
        private void PasteMethod()
        {
            try
            {
                // A paste is applied only when the box is empty or whitespace. It never overwrites
                // or appends to a code already entered.
                if (!string.IsNullOrWhiteSpace(ActivationCode))
                    return;
                string text = Clipboard.GetText();
                if (!string.IsNullOrWhiteSpace(text))
                {
                    text = text.Replace(" ", "");
                    // Removes characters in the range U+4E00 to U+9FA5, so labels in that script
                    // copied along with the code are dropped.
                    text = System.Text.RegularExpressions.Regex.Replace(text, @"[\u4e00-\u9fa5]", "");
                    // The text is cut to the 16 characters that validation expects. The setter
                    // then groups them as four blocks of four.
                    if (text.Length > 16)
                        text = text.Substring(0, 16);
                    ActivationCode = text;
                    // The clipboard is emptied once its text has been used.
                    System.Windows.Clipboard.Clear();
                }
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// 激活
        /// </summary>
        private void ActivationMethod()
        {
            // When the terminal is already activated, ActivationSuccess receives null, which it
            // treats as success, and no server call is made.
            if (TopBarVM.ActivationStatus == ActivationStatus.Activation)
            {
                ActivationSuccess(null);
                return;
            }
            // Validation counts characters after removing the grouping spaces. Any length other
            // than 16 shows the fixed hint and stops.
            if (_activationCode.Replace(" ", "").Length != 16)
            {
                HasErr = true;
                ErrText = ErrTip;
                return;
            }

            ActivationAsync();
        }

        /// <summary>
        /// 激活异步
        /// </summary>
        public void ActivationAsync()
        {
            // ActivationInternal does the work and ActivationSuccess handles the outcome.
            _loadingShowExecutor.ExecuteFuncAsync(ActivationInternal, ActivationSuccess, -1);
        }

        /// <summary>
        /// 激活成功
        /// </summary>
        /// <param name="result"></param>
        private void ActivationSuccess(InvokeResult<DefaultApiResponse> result = null)
        {
            // A null result means no server call was needed. It takes the same path as a
            // successful response.
            if (result == null || result.Success)
            {
                _dispatcherService.BeginInvoke(() =>
                {
                    // The mask host content is cleared before the flags are set and the success
                    // dialog is shown over a new topmost mask.
                    GlobalContainer.ClearSubContent("MaskHost");
                    ShareData.IsActivation = true;
                    TopBarVM.IsActivation = true;
                    TopBarVM.ActivationStatus = ActivationStatus.Activation;
                    var successView = GlobalContainer.Resolve<ActivatSuccessView>();
                    var service = new MiveDor.Cashier.Model.Context.UserService();
                    // The active status is saved locally, in addition to the in-memory flags set
                    // above.
                    service.SaveActiveStatus(new DeviceActiveInfo() { activeStatus = true });
                    successView.ShowDialogTopmostMask();
                });
            }
            else
            {
                // The server's error message is shown in place of the fixed length hint. Like the
                // success branch it is queued on the dispatcher: this callback runs on a pool
                // thread, and HasErr makes the border brush.
                _dispatcherService.BeginInvoke(() =>
                {
                    ErrText = result.ErrorMessage;
                    HasErr = true;
                });
            }
        }

        /// <summary>
        /// 激活逻辑
        /// </summary>
        /// <returns></returns>
        private DefaultApiResponse ActivationInternal()
        {
            // The status is checked again here, because the work runs later through the executor.
            // A null return marks the already-activated case.
            if (TopBarVM.ActivationStatus == ActivationStatus.Activation)
            {
                return null;
            }
            else
            {
                // The server receives the code without its grouping spaces, in the same form that
                // was validated.
                return GlobalContainer.Resolve<UserService>().MivedorTerminalActivate(_activationCode.Replace(" ", ""));
            }
        }

        /// <summary>
        /// 导航至激活页面回调
        /// </summary>
        /// <param name="navigationContext"></param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The hint text depends on whether the trial has expired or is still running.
            if (TopBarVM.ActivationStatus == ActivationStatus.ExpireTrading)
            {
                ActivationDesc = "试用已过期，请尽快激活避免影响您的使用！";
            }
            else
            {
                ActivationDesc = "当前为试用状态，请尽快激活避免影响您的使用！";
            }
            // Each visit starts from a clean form. An empty code skips the regrouping in the
            // setter.
            HasErr = false;
            ActivationCode = string.Empty;
        }

        /// <summary>
        /// Returning true lets Prism reuse this instance for every navigation to the view. The
        /// reset in OnNavigatedTo is therefore what clears state left from earlier visits.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Nothing is released or saved when leaving the view.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
    }
}
