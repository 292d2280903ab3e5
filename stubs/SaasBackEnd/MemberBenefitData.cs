// Stand-in for the SaaS back end: what its member benefit services hold (once cards, coupon
// packages, PLUS schemes, the members' coupons). Tests put in what is on sale; what members bought is kept here too,
// and what the program sent is in BackEndData.MemberOperations.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace SaasBackEnd
{
    public sealed class MemberBenefitData
    {
        /// <summary>
        /// The once cards on sale: id, limitedCardName, limitedCardType ("0" once card ...),
        /// effectType ("0" from the day of purchase, "1" from first use), validityDays, salePrice,
        /// limitNumber, enabled ("1"), itemList [{id, itemName, itemNo, buyNumber (0: unlimited)}].
        /// </summary>
        public List<JsonObject> OnceCards { get; } = new List<JsonObject>();

        /// <summary>
        /// The once cards members hold, as the member's card list answers them: id, memberId,
        /// limitedCardId, limitedCardName, orderNo, buyDate, createDate, beginDate, endDate,
        /// buyNumber, useNumber, surplusNumber, itemVos [{id, itemName, itemNo, buyNumber,
        /// useNumber, surplusNumber}].
        /// </summary>
        public List<JsonObject> MemberOnceCards { get; } = new List<JsonObject>();

        /// <summary>
        /// The coupon packages: id, couponsPackageName, quantity, salePrice, enabled, couponOffline,
        /// sale (booleans), couponPackageDetailVos [{couponId, couponName, cmode, faceAmount,
        /// quantity, condition, validity}].
        /// </summary>
        public List<JsonObject> CouponPackages { get; } = new List<JsonObject>();

        /// <summary>
        /// The coupons members hold, with the fields the program reads: id, couponId, memberId,
        /// couponCode, cname, cmode, faceAmount, useCondition, startDate, endDate, effectiveMode,
        /// mcStatus (0 not used, 1 used), and the order a used one paid (orderNo).
        /// </summary>
        public List<JsonObject> MemberCoupons { get; } = new List<JsonObject>();

        /// <summary>
        /// The PLUS schemes with their benefits (the scheme detail): id, schemeNo, schemeName,
        /// sellingPrice, validDay, memberType, enabled ("1"), isMemberPrice, memberPriceType ("0"
        /// VIP price ...), discount (percent), monthlyDiscountLimit, coupons [{couponName,
        /// quantity}], couponPackages [{couponsPackageName, number}] ...
        /// </summary>
        public List<JsonObject> PlusSchemes { get; } = new List<JsonObject>();
    }
}
