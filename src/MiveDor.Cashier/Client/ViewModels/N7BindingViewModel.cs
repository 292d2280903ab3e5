/*
 * Dialog that lets the user pick one device from the store's list and returns it to the opener.
 * Opening the dialog starts LoadTerminals without awaiting it; LoadTerminals fills Terminals from
 * IN7Service and reports its own failures. Selecting a terminal re-evaluates ConfirmCommand, so
 * confirm stays disabled until something is chosen. Confirm closes with OK and the selection under
 * "result"; cancel closes with Cancel and no parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Services.Dialogs;
using PropertyChanged;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Model.N7HD;
using MiveDor.Cashier.Service.Interface;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// N7绑定：列出门店的N7设备，确定时把选中的设备以"result"返回（HardwareSettingViewModel.OnCallback读取）
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class N7BindingViewModel : IDialogAware
    {
        private readonly IN7Service _n7Service;

        public string Title { get; set; } = "绑定N7";

        public event Action<IDialogResult> RequestClose;

        /// <summary>
        /// 门店的N7设备
        /// </summary>
        public List<ShowN7HDCombox> Terminals { get; set; } = new List<ShowN7HDCombox>();

        /// <summary>
        /// 选中的设备；选中后才能确定
        /// </summary>
        public ShowN7HDCombox SelectedTerminal { get; set; }

        /// <summary>
        /// The PropertyChanged weaver calls this after SelectedTerminal is set, by its
        /// On&lt;Property&gt;Changed naming, so the confirm button re-checks its condition.
        /// </summary>
        public void OnSelectedTerminalChanged()
        {
            ConfirmCommand.RaiseCanExecuteChanged();
        }

        public DelegateCommand CancelCommand { get; }
        public DelegateCommand ConfirmCommand { get; }

        public N7BindingViewModel(IN7Service n7Service)
        {
            _n7Service = n7Service;
            CancelCommand = new DelegateCommand(() => RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel)));
            // The can-execute condition is read when bindings first query it and again on each
            // RaiseCanExecuteChanged call.
            ConfirmCommand = new DelegateCommand(ConfirmMethod, () => SelectedTerminal != null);
        }

        /// <summary>
        /// 查询门店的N7设备
        /// </summary>
        public async Task LoadTerminals()
        {
            try
            {
                var response = await _n7Service.QueryN7HDCode();
                // A null records list gives an empty Terminals. The list is replaced as a whole,
                // so the weaver raises a change for bindings.
                Terminals = (response.records ?? new List<RecordsItem>()).Select(o => new ShowN7HDCombox
                {
                    TerminalModel = o.terminalModel,
                    TerminalNo = o.terminalNo,
                    TerminalMac = o.terminalMac
                }).ToList();
            }
            catch (Exception ex)
            {
                // Any exception from the query or the mapping ends here, and Terminals keeps its
                // previous value.
                ex.Handle("获取N7设备失败");
            }
        }

        private void ConfirmMethod()
        {
            RequestClose?.Invoke(new DialogResult(ButtonResult.OK, new DialogParameters { { "result", SelectedTerminal } }));
        }

        public bool CanCloseDialog()
        {
            return true;
        }

        public void OnDialogClosed()
        {
        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
            // The task is discarded. Because LoadTerminals catches its own exceptions, the dialog
            // opens while loading continues.
            _ = LoadTerminals();
        }
    }
}
