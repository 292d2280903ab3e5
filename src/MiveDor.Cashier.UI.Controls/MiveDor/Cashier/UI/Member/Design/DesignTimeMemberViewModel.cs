/*
 * Supplies fixed sample member data (a logged-in flag, a masked phone number, a balance and a
 * score) for designers to bind against; nothing here changes or checks them.
 */
namespace MiveDor.Cashier.UI.Member.Design
{
    public class DesignTimeMemberViewModel
    {
        public bool IsLogin
        {
            get;
            set;
        } = true;
        public string MenberPhoneNumber
        {
            get;
            set;
        } = "155****6658";
        public decimal MemberMoney
        {
            get;
            set;
        } = 9999.99m;
        public int MemberScore
        {
            get;
            set;
        } = 999999;
    }
}
