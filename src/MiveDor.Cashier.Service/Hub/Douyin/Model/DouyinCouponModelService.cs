/*
 * Plain data classes for the requests and responses of the Douyin coupon endpoints called by
 * DouyinCouponApi and filled or read by DouyinCouponService.
 */
using Newtonsoft.Json;
using MiveDor.Cashier.Model.MemberModel;
using System.Collections.Generic;

namespace MiveDor.Cashier.Service.Hub.Douyin.Model
{
    /// <summary>
    /// extra carries the platform error_code and description that CheckAndGetResult checks; a
    /// nonzero code means failure.
    /// </summary>
    public class DouYinCouponResult
    {
        public DouYinData data { get; set; }
        public string errMsg { get; set; }
        public DouYinExtra extra { get; set; }
        public bool success { get; set; }
    }

    /// <summary>
    /// Integer amounts; original_amount is the one PrepareCoupons turns into the coupon's Amount
    /// through Fen2Yuan.
    /// </summary>
    public class DouYinAmount
    {
        public int coupon_pay_amount { get; set; }
        public int merchant_ticket_amount { get; set; }
        public int original_amount { get; set; }
        public int pay_amount { get; set; }
        public int payment_discount_amount { get; set; }
    }

    public class DouYinSku
    {
        public string account_id { get; set; }
        /// <summary>
        /// PrepareCoupons maps 1 and 2 to coupon modes and ignores other values.
        /// </summary>
        public int groupon_type { get; set; }
        public int market_price { get; set; }
        public string sku_id { get; set; }
        public int sold_start_time { get; set; }
        public string third_sku_id { get; set; }
        public string title { get; set; }
    }

    public class DouYinCertificatesItem
    {
        public DouYinAmount amount { get; set; }
        public string encrypted_code { get; set; }
        /// <summary>
        /// A Unix timestamp that PrepareCoupons converts to the coupon's valid date string.
        /// </summary>
        public int expire_time { get; set; }
        public DouYinSku sku { get; set; }
    }

    public class Times_card_amount
    {
        public int amount { get; set; }
    }

    public class Verify_amount_info
    {
        public Times_card_amount times_card_amount { get; set; }
    }

    public class Verify_resultsItem
    {
        public string account_id { get; set; }
        public string certificate_id { get; set; }
        public string certificate_no { get; set; }
        public string code { get; set; }
        public string id_card { get; set; }
        public string msg { get; set; }
        public string order_id { get; set; }
        public string origin_code { get; set; }
        public string project_id { get; set; }
        public string qrcode { get; set; }
        /// <summary>
        /// 0 means the certificate verified; any other value makes CheckCouponResult raise with
        /// msg.
        /// </summary>
        public int result { get; set; }
        public Verify_amount_info verify_amount_info { get; set; }
        public string verify_id { get; set; }
    }

    /// <summary>
    /// Serves as the prepare response body (certificates and verify_token), the verify response
    /// body (verify_results), and the Tag handed back to VerifyCoupon.
    /// </summary>
    public class DouYinData
    {
        public List<DouYinCertificatesItem> certificates { get; set; }
        public string description { get; set; }
        public int error_code { get; set; }
        public List<Verify_resultsItem> verify_results { get; set; }
        public string verify_token { get; set; }
    }

    public class DouYinExtra
    {
        public string description { get; set; }
        public int error_code { get; set; }
        public string logid { get; set; }
    }


    /// <summary>
    /// DouYinVerifyAndExchangeData
    /// </summary>
    public class DouYinVerifyAndExchangeData
    {
       
        /// <summary>
        /// 符合兑换礼品条件的券部分返回这个字段
        /// </summary>
        public List<MemberCouponItem> coupons { get; set; }
    }



    public class DouYinVerifyParam
    {
        /// <summary>
        /// Holds full certificate items rather than bare codes, copied from a prepared DouYinData.
        /// </summary>
        public List<DouYinCertificatesItem> encryptedCodes { get; set; }
        public string poiId { get; set; }
        public string verifyToken { get; set; }

        /// <summary>
        /// Only VerifyAndExchange sets this; plain verification leaves it 0.
        /// </summary>
        public long memberId { get; set; }
    }


    /// <summary>
    /// PrepareCoupons sets exactly one of these: encrypted_data from a link's object_id, or code
    /// otherwise.
    /// </summary>
    public class DouYinVerifyPrepareParam
    {
        public string code { get; set; }
        public string encrypted_data { get; set; }

    }
}
