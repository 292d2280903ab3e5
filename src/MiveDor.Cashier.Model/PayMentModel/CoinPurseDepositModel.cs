/*
 * Deposit request holding a decimal amount, a member id, and the order given both as a long id and
 * as a text number.
 */
namespace MiveDor.Cashier.Model.PayMentModel
{
    public class CoinPurseDepositModel
    {
        public decimal amount { get; set; }
        public string memberId { get; set; }
        public long orderId { get; set; }
        public string orderNo { get; set; }
    }
}
