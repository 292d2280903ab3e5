/*
 * View model for choosing a receiving account and proving it with an SMS code before the merchant
 * is bound. OnNavigatedTo, or OnDialogOpened, fills ItemSouce from the "Infos" parameter and
 * pre-checks the first account, and SelectedMethod keeps exactly one item checked. GetCodeMethod
 * sends the SMS for SelectedId, moves Status from 1 to 2 and starts a 60-second countdown.
 * CodeKeyDown then builds a code of up to 4 characters from keypad input, and VerifyCodeMethod
 * submits it. ShowGetCode also acts as the countdown's stop signal, so any code that sets it to
 * true ends a running countdown at its next tick.
 */
using Prism.Commands;
using Prism.Regions;
using Prism.Services.Dialogs;
using Product.Core.Interfaces;
using PropertyChanged;
using MiveDor.Cashier.Common.CommandBase;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.UI;
using MiveDor.Cashier.UI.Controls;
using MiveDor.Cashier.UI.View;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Activation;
using MiveDor.Cashier.Model.Context;
using MiveDor.Cashier.Model.RequestParam.Login;
using MiveDor.Cashier.Service.Interface;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.UI.View.Extensions;
using MiveDor.Cashier.Client.Assests;
using MiveDor.Cashier.Infrastructure.Model.Login;
using System.Threading;

namespace MiveDor.Cashier.Client.ViewModels.Activation
{
    [AddINotifyPropertyChangedInterface]
    public class VerifyReceiptPaymentViewModel : INavigationAware
    {
        /// <summary>
        /// Created here rather than injected; its login history supplies the user id that is masked
        /// into LoginPhone.
        /// </summary>
        private readonly UserService _userService = new UserService();
        /// <summary>
        /// Id of the checked account, sent to both SendSMS and BindMerchant; null until a list with
        /// at least one account has been loaded.
        /// </summary>
        private long? SelectedId;
        private readonly ILoginService _loginService;
        private readonly NavManager _navManager;
        private readonly INavRegionManager _navRegionManager;
        public VerifyReceiptPaymentViewModel(ILoginService loginService, NavManager navManager, INavRegionManager navRegionManager)
        {
            _navRegionManager = navRegionManager;
            _navManager = navManager;
            _loginService = loginService;
            CancelCommand = new DelegateCommand(CancelMethod);
            SelectedCommand = new DelegateCommand<object>(SelectedMethod);
            GetCodeCommand = new DelegateCommandAsync(GetCodeMethod);
            VerifyCodeCommand = new DelegateCommandAsync(VerifyCodeMethod);
            KeyDownCommand = new DelegateCommand<object>(CodeKeyDown);
        }
        public DelegateCommand CancelCommand { get; set; }

        public DelegateCommand<object> SelectedCommand { get; set; }
        public DelegateCommandAsync GetCodeCommand { get; set; }
        public DelegateCommandAsync VerifyCodeCommand { get; set; }
        public DelegateCommand<object> KeyDownCommand { get; set; }



        public ObservableCollection<AccountInfo> ItemSouce { get; set; }

        public string ButtonText { get; set; }
        public bool ShowGetCode { get; set; }

        public string Timer { get; set; }
        public string LoginPhone { get; set; }
        public string Phone { get; set; }
        public string Code { get; set; } = "";

        public bool ShowSMS { get; set; }
        public bool ShowTimer { get; set; }

        public bool ShowVerifyCode { get; set; }

        public bool Failed { get; set; }=true;

        /// <summary>
        /// True only after a countdown runs the full 60 seconds; cleared whenever a new code is
        /// requested or the countdown is stopped early.
        /// </summary>
        public bool Reset { get; set; }

        public string Title => "验证收款账号";
        /// <summary>
        /// 1 means no code has been requested for the current account, and 2 means an SMS was sent.
        /// This value gates keypad input and whether switching accounts needs confirmation.
        /// </summary>
        public int Status { get; set; } = 1;

        public bool CanCloseDialog()
        {
            return true;
        }

        public void OnDialogClosed()
        {

        }
        public void OnDialogOpened(IDialogParameters parameters)
        {
            ButtonText = "获取验证码";
            Status = 1;
            LoginPhone = parameters.GetValue<string>("Phone");

            // Only when a phone parameter is present is it replaced by the masked user id of the
            // first login history entry.
            if (!string.IsNullOrEmpty(LoginPhone))
            {
                var lis = _userService.GetAllLoginHistory();
                LoginPhone = MaskPhoneNumber(lis.FirstOrDefault()?.userid);
            }
            var Receives = parameters.GetValue<List<ReceiveAccountInfoResps>>("Infos");

            var itemsouce = new ObservableCollection<AccountInfo>();
            for (int i = 0; i < Receives.Count; i++)
            {

                var receive = Receives[i];

                var model = new AccountInfo()
                {
                    Accountphone = receive.accountphone,
                    Cardbank = receive.cardbank,
                    Cardnum = receive.cardnum,
                    Id = receive.id,
                    Legalname = receive.legalname,
                    Merchantno = receive.merchantno
                };
                // The first account is pre-selected, so SelectedId and Phone are valid without a
                // click.
                if (i == 0)
                {
                    SelectedId = model.Id;
                    Phone = model.Accountphone;
                    model.IsChecked = true;
                }

                itemsouce.Add(model);

            }
            ItemSouce = itemsouce;

        }
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // All UI state is reset on each arrival because IsNavigationTarget returns true, which
            // lets Prism reuse this same instance with stale values.
            Code = "";
            Failed = false;
            ShowGetCode = true;
            Reset = false;
            ButtonText = "获取验证码";
            Status = 1;
            var list = _userService.GetAllLoginHistory();
            LoginPhone = MaskPhoneNumber(list.FirstOrDefault().userid);
            var Receives = navigationContext.Parameters.GetValue<List<ReceiveAccountInfoResps>>("Infos");
            // A missing "Infos" parameter is treated as an empty list, so no account gets checked.
            if (Receives == null)
            {
                Receives = new List<ReceiveAccountInfoResps>();
            }
            var itemsouce = new ObservableCollection<AccountInfo>();
            for (int i = 0; i < Receives.Count; i++)
            {
                var receive = Receives[i];

                var model = new AccountInfo()
                {
                    Accountphone = receive.accountphone,
                    Cardbank = receive.cardbank,
                    Cardnum = receive.cardnum,
                    Id = receive.id,
                    Legalname = receive.legalname,
                    Merchantno = receive.merchantno,
                    Merchantname = receive.merchantname,
                    SalesmanName = string.IsNullOrEmpty(receive.salesman_name) ? "--" : receive.salesman_name
                };
                if (i == 0)
                {
                    SelectedId = model.Id;
                    Phone = model.Accountphone;
                    model.IsChecked = true;
                }

                itemsouce.Add(model);

            }
            ItemSouce = itemsouce;



        }
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Setting this to true makes a running countdown stop at its next tick.
            ShowGetCode = true;
        }
        private void CancelMethod()
        {
            _navManager.CloseMask("MaskHost");
        }
        private void SelectedMethod(object obj)
        {

            var t = obj as AccountInfo;

            // 如果是当前选中的账户，则不执行任何操作
            if (t.IsChecked)
            {
                return;
            }

            // 检查当前状态是否不是初始状态
            if (Status != 1)
            {
                // 弹出确认切换账户的对话框
                OKCancelDialogResult dialog = new OKCancelDialogResult()
                {
                    CustomTitle = "是否切换?",
                    CustomText = $"切换收款账户后需重新获取验证码",
                    ConfirmText = "确认",
                    CancelText = "取消",
                    CloseVisibility = Visibility.Visible
                };
                dialog.ShowDialogTopmostMask();

                // 如果用户没有确认切换，则直接返回
                if (dialog.DResult != true)
                {
                    return;
                }

                // 重置状态
                Failed = false;
                // Setting this to true stops the countdown that was started for the previous
                // account.
                ShowGetCode = true;
                Status = 1;
            }
            else
            {
                // 重置失败状态
                Failed = false;
                Status = 1;
            }

            // 更新账户列表中的选中状态
            foreach (var item in ItemSouce)
            {
                if (item == obj)
                {
                    // 选择当前账户
                    SelectedId = item.Id;
                    Phone = item.Accountphone;
                    item.IsChecked = true;
                }
                else
                {
                    // 取消选择其他账户
                    item.IsChecked = false;
                }
            }

        }
        private async Task GetCodeMethod()
        {
            Reset = false;
            Failed = false;
            if (!SelectedId.HasValue)
            {
                Toast.Show("请选择有效的商户");
                return;
            }

            if (string.IsNullOrEmpty(Phone))
            {
                Toast.Show("商户手机号为空，请检查是否填写");
                return;
            }
            // The nullable id is sent as its decimal text, for example 42 becomes "42".
            var result = await _loginService.SendSMS(SelectedId.ToString());
            if (result.Success)
            {

                // This call is not awaited, so the countdown keeps running after GetCodeMethod
                // returns.
                Calculagraph();
                ShowSMS = true;
                ShowVerifyCode = true;
                ButtonText = "获取验证码";
                Status = 2;
                Code = "";
            }
            else
            {
                Toast.Show("短信发送失败");
            }

        }
        private async Task VerifyCodeMethod()
        {
            // The keypad caps input at 4 characters, so this check passes only when exactly 4 have
            // been entered.
            if (Code == null || Code.Length < 4)
            {
                Toast.Show("请输入验证码");
                return;
            }
            var param = new BindingMerchant();


            // The checked item supplies the merchant number that is bound together with
            // SelectedId.
            var Detail = ItemSouce.FirstOrDefault(t => t.IsChecked);

            param.AuthCode = Code;
            param.Id = SelectedId.Value;
            param.VelvebexMerchantNo = Detail.Merchantno.ToLong();


            var r = await _loginService.BindMerchant(param);
            // A non-null response counts as a successful bind and closes the mask. Null clears the
            // code and sets Failed so the user can enter it again.
            if (r != null)
            {
                Toast.Show("绑定成功");
                _navManager.CloseMask("MaskHost");
            }
            else
            {
                Code = "";
                Failed = true;
            }
        }
        public void CodeKeyDown(object obj)
        {
            // Keypad presses are ignored until an SMS has been sent, when Status is 2.
            if (Status == 1)
            {
                return;
            }

            // A null key means backspace and removes the last character, for example "123" becomes
            // "12". On an empty code it does nothing.
            if (obj == null)
            {
                if (!string.IsNullOrEmpty(Code)) { Code = Code.Remove(Code.Length - 1); }

                return;
            }

            // A key is appended only while the code is shorter than 4 characters. For example,
            // "123" plus "4" gives "1234", and any further key is ignored.
            if (Code == null || Code.Count() < 4)
            {
                Code += obj;
            }

        }
        private async Task Calculagraph()
        {
            ShowGetCode = false;
            ShowTimer = true;

            // Timer shows 60 down to 1, changing about once a second, which gives roughly a
            // 60-second wait before another request.
            for (int i = 60; i > 0; i--)
            {
                // When the loop is stopped early, Reset stays false so the stop is not shown as a
                // timeout.
                if (ShowGetCode)
                {
                    ShowTimer = false;
                    Reset = false;
                    ShowGetCode = true;
                    return;
                }
                Timer = i.ToString();
                await Task.Delay(1000);
            }

            ShowTimer = false;
            Reset = true;
            ShowGetCode = true;
        }

        /// <summary>
        /// An 11-character number keeps its first 3 and last 4 characters, so "12345678901" becomes
        /// "123****8901". Any other length returns a fixed invalid-number text.
        /// </summary>
        private string MaskPhoneNumber(string phoneNumber)
        {
            if (phoneNumber.Length == 11)
            {
                return phoneNumber.Substring(0, 3) + "****" + phoneNumber.Substring(7);
            }
            else
            {
                return "无效的手机号";
            }
        }
        /// <summary>
        /// Opens the numeric keyboard view in the "Keyboard" region and passes the target control
        /// under the "Control" key.
        /// </summary>
        public void OpenKeyboard(UserControl usercontrol)
        {
            var param = new NavigationParameters();
            param.Add("Control", usercontrol);
            _navRegionManager.NavProductRegion("Keyboard", "", "NumberKeyBoardView", null, null, param);
        }
    }
}
