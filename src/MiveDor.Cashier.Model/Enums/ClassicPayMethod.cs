/*
 * Payment methods numbered by position, Cash 0 through BestPay 7.
 */
namespace MiveDor.Cashier.Model.Enums
{
    public enum ClassicPayMethod
    {
        Cash,
        Alipay,
        Wechat,
        Bank,
        Pre,
        YunShanFu,
        MemberCard,
        BestPay
    }
}
