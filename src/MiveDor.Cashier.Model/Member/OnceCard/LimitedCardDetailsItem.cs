/*
 * One item's usage entry for a limited card, sent in OnceConsumeReq.limitedCardDetails, with
 * bought, used and remaining counts.
 */
namespace MiveDor.Cashier.Model.Member.OnceCard
{
    public class LimitedCardDetailsItem
    {
        /// <summary>
        /// 购买次数
        /// </summary>
        public int buyNumber { get; set; }
        /// <summary>
        /// id, itemId and tenantId are strings here, while OnceCardProjectList keeps tenantId as an
        /// int.
        /// </summary>
        public string id { get; set; }
        public string itemId { get; set; }
        /// <summary>
        /// 剩余次数
        /// </summary>
        public int surplusNumber { get; set; }
        public string tenantId { get; set; }
        public string type { get; set; }
        /// <summary>
        /// 当前使用次数
        /// </summary>
        public int useNumber { get; set; }
    }
}
