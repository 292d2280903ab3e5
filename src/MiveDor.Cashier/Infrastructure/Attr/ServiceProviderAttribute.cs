/*
 * Attaches a Type naming a provider implementation to a field. Only one is allowed per field; the
 * constructor sets it and ProviderType can still change it.
 */
using System;

namespace MiveDor.Cashier.Infrastructure.Attr
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public class ServiceProviderAttribute : Attribute
    {
        /// <summary>
        /// 如果自动配置，是指一个服务提供商的实现类类型
        /// </summary>
        public ServiceProviderAttribute(Type providerType)
        {
            ProviderType = providerType;
        }

        public Type ProviderType { get; set; }
    }
}
