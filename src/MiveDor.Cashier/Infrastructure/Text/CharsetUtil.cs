using System.Text;

namespace MiveDor.Cashier.Infrastructure.Text
{
    /// <summary>
    /// 字符串编码相关的工具类
    /// </summary>
    public static class CharsetUtil
    {
        /// <summary>
        /// These code pages come from CodePagesEncodingProvider, which CodePagesRegistration
        /// registers when the program assembly loads.
        /// </summary>
        public static readonly Encoding GB18030 = Encoding.GetEncoding("GB18030");
        public static readonly Encoding GBK = Encoding.GetEncoding("GBK");
    }
}
