/*
 * Request body for using up part of a member's limited card, naming the order, terminal and card,
 * with per-item usage in limitedCardDetails.
 */
using System.Collections.Generic;

namespace MiveDor.Cashier.Model.Member.OnceCard
{
    public class OnceConsumeReq
    {
        public List<LimitedCardDetailsItem> limitedCardDetails { get; set; }
        public string memberId { get; set; }
        public string memberLimitedCardId { get; set; }
        public string memo { get; set; }
        public string orderNo { get; set; }
        public string posNo { get; set; }
        public int useNumber { get; set; }
    }
}
