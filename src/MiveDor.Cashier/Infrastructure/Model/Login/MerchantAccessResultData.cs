using System.Collections.Generic;


namespace MiveDor.Cashier.Infrastructure.Model.Login
{
    /// <summary>
    /// Holds the reply data of a merchant access application; property names are lower camel case
    /// so they match the JSON keys as they arrive.
    /// </summary>
    public class MerchantAccessResultData
    {
        /// <summary>
        /// 当前进件状态
        /// </summary>
        public int accessStatus { get; set; }

        /// <summary>
        ///  进件链接
        /// </summary>
        public string accessUrl { get; set; }

        /// <summary>
        /// 设备编号
        /// </summary>
        public string deviceName { get; set; }

        /// <summary>
        /// 设备密码
        /// </summary>
        public string deviceSecret { get; set; }

        /// <summary>
        /// Read together with deviceName and deviceSecret as the device's identity; no description
        /// comes with it here.
        /// </summary>
        public string productKey { get; set; }

        /// <summary>
        /// 商户号
        /// </summary>
        public string merchantNo { get; set; }

        /// <summary>
        /// 设备Id
        /// </summary>
        public string terminalNo { get; set; }

        /// <summary>
        /// token
        /// </summary>
        public string terminalToken { get; set; }

        /// <summary>
        /// 商户名称
        /// </summary>
        public string merchantName { get; set; }

        /// <summary>
        /// 商户收款账户信息
        /// </summary>
        public List<ReceiveAccountInfoResps> receiveAccountInfoResps { get; set; }

        /// <summary>
        /// 注册手机号
        /// </summary>
        public string phone { get; set; }

        /// <summary>
        /// 驳回原因
        /// </summary>
        public string handleReason { get; set; }
    }

    /// <summary>
    /// One entry per collection account of the merchant; the lower case names follow the JSON keys
    /// of the reply, not C# style.
    /// </summary>
    public class ReceiveAccountInfoResps
    {
        /// <summary>
        /// Kept as long so that large record identifiers from the reply do not overflow.
        /// </summary>
        public long id { get; set; }

        /// <summary>
        /// Spelled differently from merchantNo in the parent class, so each binds only to its own
        /// JSON key.
        /// </summary>
        public string merchantno { get; set; }

        /// <summary>
        /// 法人姓名
        /// </summary>
        public string legalname { get; set; }

        /// <summary>
        /// 预留手机号
        /// </summary>
        public string accountphone { get; set; }

        /// <summary>
        /// 开户行  工商银行,农业银行,中国银行,建设银行,交通银行,邮政储蓄银行,招商银行,浦发银行,兴业银行,民生银行,光大银行,广发银行,中信银行,平安银行,中国邮政
        /// </summary>
        public string cardbank { get; set; }

        /// <summary>
        /// 银行卡号
        /// </summary>
        public string cardnum { get; set; }

        /// <summary>
        /// 业务员
        /// </summary>
        public string salesman_name { get; set; }

        /// <summary>
        /// 商户名称
        /// </summary>
        public string merchantname { get; set; }
    }
}
