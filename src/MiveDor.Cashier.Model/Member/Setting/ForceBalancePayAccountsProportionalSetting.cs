/*
 * Two integer proportions, one for the general account and one for the gift account.
 */
namespace MiveDor.Cashier.Model.Member.Setting
{
    public class ForceBalancePayAccountsProportionalSetting
    {
        public int generalAccountProportion { get; set; }
        public int giftAccountProportion { get; set; }
    }
}
