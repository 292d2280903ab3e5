/*
 * Fixed prompt texts shown to the cashier, plus the region name prefix that NavManager redirects
 * to the full screen DownData region.
 */
namespace MiveDor.Cashier.Client.Business
{
    /// <summary>
    /// 业务提示文字与区域名
    /// </summary>
    public static class StringLiterals
    {
        /// <summary>
        /// 底层全屏区域的前缀：以它开头的区域名都导航到主界面的DownData区域，后面接发起导航的类名
        /// </summary>
        public const string NAV_DOWN = "DownData:";

        public const string WARNING_TIP = "温馨提示";

        public const string CONTINUE = "继续";

        public const string RETURN = "返回";

        public const string HAVE_NOT_SYNCHRONIZED_ORDERS = "当前有离线订单尚未同步，是否继续？";

        public const string ENQUERY_ACCESSS_STATUS_FAIL = "查询商户接入状态失败：";

        public const string CAN_NOT_OPERA_OFFLINE = "离线模式下不能使用该功能";
    }
}
