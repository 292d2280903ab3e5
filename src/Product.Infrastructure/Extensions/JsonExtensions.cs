/*
 * Makes JSON conversion available as extensions in this namespace by forwarding each call to
 * MiveDor.Cashier extension classes. Serialization and ToObject go through ObjectExtensions, while
 * GetObject goes through that library's StringExtensions, so the two deserializers come from
 * different helpers and may treat empty input differently.
 */
using MiveDor.Cashier.Infrastructure.Extensions;

namespace Product.Infrastructure.Extensions
{
    /// <summary>
    /// json扩展
    /// </summary>
    public static class JsonExtensions
    {
        /// <summary>
        /// 把当前对象转换为json字符串，null为空字符串
        /// </summary>
        public static string ToJson(this object obj)
        {
            return ObjectExtensions.ToJson(obj);
        }

        /// <summary>
        /// json转对象，空字符串返回默认值
        /// </summary>
        public static T GetObject<T>(this string json)
        {
            return MiveDor.Cashier.Infrastructure.Extensions.StringExtensions.GetObject<T>(json);
        }

        /// <summary>
        /// json转对象
        /// </summary>
        public static T ToObject<T>(this string json)
        {
            return ObjectExtensions.ToObject<T>(json);
        }
    }
}
