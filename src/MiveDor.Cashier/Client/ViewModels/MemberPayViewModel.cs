/*
 * Pays part or all of an amount from a member's balance, using a proportional split configured in
 * system settings.
 */
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Member.Pay;
using MiveDor.Cashier.Model.Member.Setting;
using MiveDor.Cashier.Service.Member;
using MiveDor.Cashier.Service.Member.Balance.Pay;

namespace MiveDor.Cashier.Client.ViewModels
{
    public class MemberPayViewModel : MiveDorViewModelBase
    {
        public BalanceDeductResult TryPay(decimal amountToPay, QueryMemberModel currentMember)
        {
            // Both raw settings are read on every call and parsed together into options for the
            // proportional payer. The payer's result is returned as is.
            var setting = Pos.Instance.GetSystemSetting("force_balance_pay_accounts_proportional");
            var settingValue = Pos.Instance.GetSystemSetting("force_balance_pay_accounts_proportional_value");
            var o = _proportionalPay.ParseProportionalSetting(setting, settingValue);
            return _proportionalPay.TryPay(amountToPay, currentMember, o);
        }

        private readonly MemberBalanceProportionalPay _proportionalPay = new MemberBalanceProportionalPay();

        public MemberPayViewModel() : base()
        {

        }
    }
}
