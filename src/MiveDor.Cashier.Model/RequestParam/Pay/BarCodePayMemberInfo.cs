namespace MiveDor.Cashier.Model.RequestParam.Pay
{
    /// <summary>
    /// Optional member and discount credentials sent with a barcode payment.
    /// </summary>
    public class BarCodePayMemberInfo
    {
        /// <summary>
        /// 会员凭证场景值
        /// </summary>
        public string sence_no { get; set; }

     
        /// <summary>
        /// 会员凭证
        /// </summary>
        public string user_info { get; set; }
        /// <summary>
        /// 优惠凭证
        /// </summary>
        public string discount_credential { get; set; }
    }
}
