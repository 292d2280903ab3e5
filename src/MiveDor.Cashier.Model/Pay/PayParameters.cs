/*
 * Holds the request fields for a payment as plain string properties, with three subclasses that
 * each add one field: an untyped member object, an installment count or a face identifier.
 */
namespace MiveDor.Cashier.Model.Pay
{
    /// <summary>
    /// Amounts and times are kept as strings, so callers must format and parse them; no property
    /// here is checked or given a default.
    /// </summary>
    public class PayParameters
    {
        /// <summary>
        /// 交易金额
        /// </summary>
        public string total_fee { get; set; }

        // 授权码
        public string auth_no { get; set; }

        // 交易说明
        public string order_body { get; set; }

        // 商家自定义字段
        public string attach { get; set; }

        /// <summary>
        /// 终端交易唯一编号
        /// </summary>
        public string terminal_trace { get; set; }

        /// <summary>
        /// 终端交易时间
        /// </summary>
        public string terminal_time { get; set; }

        /// <summary>
        /// 商户请求的url
        /// </summary>
        public string url { get; set; }

        public string operator_id { get; set; }

    }

    public class SancPayParameters : PayParameters
    {
        /// <summary>
        /// Typed as object, so any value can be attached and readers must cast it back.
        /// </summary>
        public object MemberInfo { get; set; }
    }

    public class InstallmentPayParameters : PayParameters
    {
        /// <summary>
        /// 分期数
        /// </summary>
        public int InstallmentCount { get; set; }
    }

    public class FacePayParameters : PayParameters
    {
        /// <summary>
        /// 人脸标识;人脸标识
        /// </summary>
        public string Faceid { get; set; }
    }

}
