/*
 * Collects an activation code from the user and submits it through AiManager.Instance.Activate,
 * along with the current store's name, contact and mobile number. An empty code is rejected with a
 * toast before any call is made. Success closes the window with an OK result, while failure leaves
 * it open with the returned error shown so the user can try again.
 */
using System;
using System.Windows.Input;
using Prism.Commands;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Common.Toast;
using System.Windows;
using MiveDor.Cashier.Service.Hub.Ai;
using MiveDor.Cashier.Service.Hub.Ai.Model;

namespace MiveDor.Cashier.Client.ViewModels
{
    public class AiActivateViewModel : MiveDorViewModelBase
    {
        private string _activateCode;
        public string ActivateCode
        {
            get { return _activateCode; }
            set
            {
                if (string.Equals(_activateCode, value, StringComparison.Ordinal)) return;
                _activateCode = value;
                OnPropertyChanged();
                // The ActivateCommand getter builds a new command on each read, so raising this
                // change makes bindings fetch a fresh instance.
                OnPropertyChanged(nameof(ActivateCommand));
            }
        }

        public ICommand ActivateCommand => new DelegateCommand(Activate);

        private void Activate()
        {
            if (ActivateCode.IsNullOrEmpty())
            {
                Toast.Show("激活码不能为空");
                return;
            }

            // Contact and mobile may be null in the store info and are then sent as empty strings;
            // the store name is passed as it is.
            var activateResult = AiManager.Instance.Activate(new AiActivateParam
            {
                ActivateCode = ActivateCode,
                ShopName = Pos.Instance.PosStoreInfo.Sname,
                ShopContact = Pos.Instance.PosStoreInfo.Contacts ?? "",
                ShopContactPhone = Pos.Instance.PosStoreInfo.Mobile ?? ""
            });

            if (activateResult.Success)
            {
                Toast.Show("激活成功");
                CloseWindowOk();
            }
            else
            {
                Toast.Show("激活失败:"+ activateResult.ErrorMessage);
            }
        }

        public AiActivateViewModel() : base(null)
        {
        }
    }
}
