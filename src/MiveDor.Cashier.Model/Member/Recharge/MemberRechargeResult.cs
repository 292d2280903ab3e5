/*
 * Top-up result carrying only the resulting order number.
 */
namespace MiveDor.Cashier.Model.Member.Recharge
{
    public class MemberRechargeResult
    {
        public string OrderNo { get; set; }
    }

}
