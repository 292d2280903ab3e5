/*
 * Result returned after buying a limited card: the purchase record with its validity window, used
 * and remaining counts, payment, guide and store details.
 */
namespace MiveDor.Cashier.Model.Member.OnceCard.ResponseParameter
{
    public class BuyOnceCardResponseModel
    {
        /// <summary>
        /// 期初时间
        /// </summary>
        public string beginDate { get; set; }
        /// <summary>
        /// 购买时间
        /// </summary>
        public string buyDate { get; set; }
        /// <summary>
        /// 购买次数
        /// </summary>
        public int buyNumber { get; set; }
        public string createDate { get; set; }
        public string createUser { get; set; }
        public int createUserId { get; set; }
        /// <summary>
        /// 期效结束时间
        /// </summary>
        public string endDate { get; set; }
        public int id { get; set; }
        /// <summary>
        /// 次卡ID
        /// </summary>
        public int limitedCardId { get; set; }
        /// <summary>
        /// memberId is an int here, while PurchaseOnceCardReq sends memberId as a long.
        /// </summary>
        public int memberId { get; set; }
        public string memo { get; set; }
        public string orderNo { get; set; }
        /// <summary>
        /// 实付金额，与请求一样带角分
        /// </summary>
        public decimal paidAmount { get; set; }
        /// <summary>
        /// 方式类型
        /// </summary>
        public string paymentMethodType { get; set; }
        /// <summary>
        /// posNo, shoppingGuide and shoppingGuideId share names with request fields, but
        /// shoppingGuideId is an int here rather than a long, and paymentMethodType above is a
        /// string rather than an int.
        /// </summary>
        public string posNo { get; set; }
        public string shoppingGuide { get; set; }
        public int shoppingGuideId { get; set; }
        /// <summary>
        /// 购买的门店id
        /// </summary>
        public int storeId { get; set; }
        public string storeName { get; set; }
        public string storeNo { get; set; }
        /// <summary>
        /// 当前卡内剩余次数
        /// </summary>
        public int surplusNumber { get; set; }
        public int tenantId { get; set; }
        /// <summary>
        /// 当前卡内已使用次数
        /// </summary>
        public int useNumber { get; set; }
    }






}
