/*
 * Pairs a string key with a count.
 */
namespace MiveDor.Cashier.Dtos.Param
{
    /// <summary>
    /// 以字符串为Id的计数项
    /// </summary>
    public class StringIdCountItemDto
    {
        /// <summary>
        /// A string key, not a long.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Defaults to 0 when unset.
        /// </summary>
        public int ItemCount { get; set; }
    }
}
