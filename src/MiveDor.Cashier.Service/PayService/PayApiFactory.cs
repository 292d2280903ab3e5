/*
 * Creates payment channel APIs by channel sign. The singleton factory has FactoryBase resolve a
 * type named by the sign within the configured assembly and namespace. It then applies the store's
 * config items and wraps the result in a PayApiProxy. An empty sign or an unsupported channel
 * becomes a ServiceException with a readable message.
 */
using System;
using System.Collections.Generic;
using MiveDor.Cashier.Infrastructure.DesignPatterns;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Service.Hub.PayProvider;

namespace MiveDor.Cashier.Service.PayService
{
    public class PayApiFactory : FactoryBase<IPayApi>
    {
        public static PayApiFactory Instance => Singleton<PayApiFactory>.Instance;
        protected override string AssemblyName => "MiveDor.Cashier.UI";

        protected override string TypeNamespace => "MiveDor.Cashier.Service.Hub.PayProvider.Channel";

        private const string AliasSpliter = "@";

        public IPayApi GetPayApi(string rawChannelSign, IDictionary<string, string> payConfigItems)
        {
            if (rawChannelSign.IsNullOrEmpty())
            {
                throw new ServiceException("当前门店未配置移动支付");
            }

            // Everything after the first @ is an alias and is dropped, so "Abc@2" resolves as
            // "Abc".
            int aliasIndex = rawChannelSign.IndexOf(AliasSpliter);
            string channelSign = aliasIndex > -1 ? rawChannelSign.Substring(0, aliasIndex) : rawChannelSign;
            try
            {
                IPayApi payApi = Instance.Create(channelSign);
                payApi.Config(payConfigItems);
                return new PayApiProxy(payApi);
            }
            catch (MissingMemberException)
            {
                // A MissingMemberException raised while creating or configuring the API is
                // reported as an unsupported channel. The message uses the PayChannelEnum
                // description when the sign parses as that enum, and the raw sign otherwise.
                string channelName = channelSign;
                if (Enum.TryParse<PayChannelEnum>(channelSign, out PayChannelEnum payChannel))
                {
                    channelName = payChannel.GetDescription();
                }
                throw new ServiceException("暂未对接该支付通道：" + channelName);
            }
        }

        public IPayApi GetPayApi(ChannelPayConfig payConfig)
        {
            // A null config is rejected before its sign and items are read.
            ValidationUtil.RequireNotNull(payConfig, "未配置移动支付");
            return GetPayApi(payConfig.ChannelSign, payConfig.ConfigItems);
        }
    }
}
