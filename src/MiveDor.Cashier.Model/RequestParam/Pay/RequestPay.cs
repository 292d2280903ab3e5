using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Infrastructure.Http.Request;

namespace MiveDor.Cashier.Model.RequestParam.Pay
{
    /// <summary>
    /// Barcode payment. The defaults are pay type "000", version 201 and service "010", so callers
    /// set pay_type for other channels.
    /// </summary>
    [RequestName("pay/open/barcodepay")]
    public class RequestPay : RequestBase
    {
        /// <summary>
        /// 国际统一移动支付标准
        ///001微信
        ///000支付宝
        ///016mpos
        ///090 银联闪付
        /// </summary>
        public string pay_type { get; set; } = "000";

        /// <summary>
        /// 移动支付接口版本号
        /// </summary>
        public int pay_ver { get; set; } = 201;

        /// <summary>
        /// 业务代码
        ///重扫接口：010
        /// </summary>
        public string service_id { get; set; } = "010";

        /// <summary>
        /// 终端流水号，32 位长度
        /// 终端号trace与终端时间两个联合起来不能重复
        /// </summary>
        public string terminal_trace { get; set; }

        /// <summary>
        /// 由终端设备生成，格式 YYYYMMDDHHMMSS
        /// </summary>
        public string terminal_time { get; set; }

        /// <summary>
        /// 二维码客户扫商户的开放平台二维码后，在手机/微信上生成的条码
        ///长度  30
        ///25#135350435186985809 微信
        ///287357724731823138 支付宝
        ///有可能会变，长度也可能改变
        /// </summary>
        public string auth_no { get; set; }

        /// <summary>
        /// 支付交易金额以元为单位
        /// </summary>
        public string total_fee { get; set; }

        /// <summary>
        /// 操作员
        /// </summary>
        public string operator_id { get; set; }

        /// <summary>
        /// 会员信息
        /// </summary>
        public BarCodePayMemberInfo MemberInfo { get; set; }

        /// <summary>
        /// 附加数据，长度 128
        /// 异步通知时，原样返回
        /// </summary>
        public string attach { get; set; }

        /// <summary>
        /// 订单描述，长度 200，发送给银联
        /// </summary>
        public string order_body { get; set; }
    }

  
}
