/*
 * Holds one public string constant, its value wrapped in double underscores, for a container name.
 */
using System.Runtime.CompilerServices;
using System.Timers;

namespace MiveDor.Cashier.UI.Manage
{
    public static class UIContainerNames
    {
        /// <summary>
        /// 新趣拿单处理
        /// </summary>
        public const string NewMallOrderNotices = "__NewMallOrderNotices__";
    }
}
