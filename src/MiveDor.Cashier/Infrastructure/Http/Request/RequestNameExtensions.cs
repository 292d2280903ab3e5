/*
 * Reads the request path from a type's RequestName attribute, such as the runtime type returned by
 * RequestBase.MethodName.
 */
using System;
using System.Reflection;
using MiveDor.Cashier.Common.Extens;

namespace MiveDor.Cashier.Infrastructure.Http.Request
{
    /// <summary>
    /// 读取请求类型上的RequestName特性
    /// </summary>
    public static class RequestNameExtensions
    {
        /// <summary>
        /// 请求接口路径，无特性时为空字符串
        /// </summary>
        public static string GetRequestName(this Type type)
        {
            // Inherited attributes count; without one, the default attribute's name is used.
            return type.GetCustomAttribute<RequestNameAttribute>(true)?.RequestName ?? RequestNameAttribute.Default.RequestName;
        }
    }
}
