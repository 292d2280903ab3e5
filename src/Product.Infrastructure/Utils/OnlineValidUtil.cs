/*
 * Gates server-bound actions on GlobalData.Instance.IsOnline, read at call time. It shows the
 * offline toast itself, so callers only need to return on false.
 */
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Toast;

namespace Product.Infrastructure.Utils
{
    /// <summary>
    /// 在线校验：需要访问服务端的操作在离线时提示并拦截
    /// </summary>
    public static class OnlineValidUtil
    {
        /// <summary>
        /// 在线时返回true；离线时提示并返回false
        /// </summary>
        public static bool RequireOnline()
        {
            if (GlobalData.Instance.IsOnline)
            {
                return true;
            }
            Toast.Show("当前为离线状态，请联网后再操作");
            return false;
        }
    }
}
