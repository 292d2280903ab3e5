using MiveDor.Cashier.Infrastructure.Model;

namespace MiveDor.Cashier.Model.RequestParam.Pay
{
    /// <summary>
    /// 手机支付授权码请求参数
    /// </summary>
    public class MobilePayAuthReq
    {
        /// <summary>
        /// 商户号
        /// </summary>
        public string merchant_no { get; set; }

        /// <summary>
        /// 渠道类型
        ///<para> 微信：WX；支付宝：ALI;</para>
        /// </summary>
        public string channel_type { get; set; }

        /// <summary>
        /// 认证类型
        ///<para>申请静态码：08E；中间页模式支付：02E;</para>
        /// </summary>
        public string auth_type { get; set; }

        /// <summary>
        /// 网商富重启时把2个子商户号改为新获取的2个子商户号
        /// </summary>
        public string sub_mch_id { get; set; }

        /// <summary>
        /// 网商富重启时把2个渠道号改为新获取的2个子商户号
        /// </summary>
        public string channel_id { get; set; }

        /// <summary>
        /// 网商富重启时把2个smid改为新获取的2个子商户号
        /// </summary>
        public string smid { get; set; }

        /// <summary>
        /// 网商富重启时把2个pid改为新获取的2个子商户号
        /// </summary>
        public string pid { get; set; }

        /// <summary>
        /// 查询类型
        /// </summary>
        public string query_type { get; set; }
    }

    /// <summary>
    /// Result of the mobile-pay authorisation. qrcode_data is filled only when authorisation
    /// succeeds.
    /// </summary>
    public class MobilePayAuthResult
    {
        /// <summary>
        /// 认证成果状态
        /// </summary>
        public string authentication_status { get; set; }

        /// <summary>
        /// 二维码支付连接
        /// <para>授权成功时返回，微信小程序静态码格式；支付宝为 jsapi 支付</para>
        /// </summary>
        public string qrcode_data { get; set; }

        /// <summary>
        /// 微信下单需要子商户号
        /// </summary>
        public string sub_mch_id { get; set; }

        /// <summary>
        /// 支付渠道id，相当于一个微信子商户号
        /// </summary>
        public string channel_id { get; set; }

        /// <summary>
        /// 支付渠道动态码，跳外部链接
        /// </summary>
        public string pay_channel_static_url { get; set; }
        /// <summary>
        /// 查询标示
        /// </summary>
        public int can_query_status { get; set; }

    }
}
