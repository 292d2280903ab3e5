using MiveDor.Cashier.Model.Enums;
using System;
using System.Collections.Generic;

namespace MiveDor.Cashier.Model.Pay
{
    /// <summary>
    /// 渠道支付配置模型
    /// </summary>
    public class ChannelPayConfig
    {
        /// <summary>
        /// 支付标识（如：wexin_native）
        /// </summary>
        public string ChannelSign { get; set; }
        /// <summary>
        /// 支付渠道
        /// </summary>
        public PayChannelEnum Channel { get; set; }
        /// <summary>
        /// 支付渠道名
        /// </summary>
        public string ChannelName { get; set; }
        /// <summary>
        /// 配置项
        /// 以下参数继续保存在此：
        /// 微信：Token（WeixinInfoDto.WeixinToken）、AppId（WeixinInfoDto.WeChatAppId）、Key
        /// 支付宝：Key、appId（AliPayInfoDto.appId）
        /// 富友：AccessToken（FuIouInfoDto.AccessToken）,MerId（FuIouInfoDto.MerId）
        /// 汇福通：CallCenterCode
        /// </summary>
        [Obsolete("全部改为聚合支付参数")]
        public IDictionary<string, string> ConfigItems { get; set; }
    }
}
