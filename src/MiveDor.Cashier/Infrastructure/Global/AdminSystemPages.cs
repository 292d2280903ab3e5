/*
 * Builds admin menu paths by joining page names with the "-->" separator; for example,
 * ClientDownloadPage yields "商户后台-->前台POS下载".
 */
using System.Collections.Generic;
using System.Linq;

namespace MiveDor.Cashier.Infrastructure.Global
{
    /// <summary>
    /// 后台的系统菜单列表
    /// </summary>
    public static class AdminSystemPages
    {

        public const string PathConnector = "-->";

        /// <summary>
        /// 客户端下载页面
        /// </summary>
        public static string ClientDownloadPage => BuildPath("商户后台", "前台POS下载");

        private static string BuildPath(params string[] segments)
        {
            // A null segment array returns an empty path instead of reaching string.Join.
            if(segments == null || !segments.Any())
            {
                return "";
            }

            return JoinToString(segments, PathConnector);
        }

        /// <summary>
        /// 聚合整个Enumerable的内容，使用指定的分隔符和值的字符串表示形式来联接Enumerable项
        /// </summary>
        /// <typeparam name="T">Enumerable中的源元素的类型</typeparam>
        /// <param name="enumerable">System.Collections.Generic.IEnumerable，其中包含要联接的项</param>
        /// <param name="connector">分隔符</param>
        /// <param name="enclosedBy">包围符</param>
        /// <returns></returns>
        public static string JoinToString<T>(IEnumerable<T> enumerable, string connector, string enclosedBy = "")
        {
            // Each item is wrapped in enclosedBy, and a null connector joins items with nothing
            // between them.
            return string.Join(connector ?? "", enumerable.Select(o => $"{enclosedBy}{o}{enclosedBy}"));
        }


    }
}
