using System.Text;

namespace MiveDor.Cashier.Infrastructure.Text
{
    /// <summary>
    /// 字符串编码相关的工具类
    /// </summary>
    public static class CharsetUtil
    {
        /// <summary>
        /// GetEncoding throws on runtimes where these code pages are not registered, so loading
        /// this class would fail there.
        /// </summary>
        public static readonly Encoding GB18030 = Encoding.GetEncoding("GB18030");
        public static readonly Encoding GBK = Encoding.GetEncoding("GBK");
    }
}
