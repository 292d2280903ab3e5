using System;
using MiveDor.Cashier.Common.Global;

namespace MiveDor.Cashier.Common.Config
{
    /// <summary>
    /// 当前收银终端信息
    /// </summary>
    public static class PosInfo
    {
        /// <summary>
        /// 设备类型，收银机为2
        /// </summary>
        public static int DeviceType { get; set; } = 2;

        /// <summary>
        /// 程序版本
        /// </summary>
        public static Version Version { get; set; }

        /// <summary>
        /// 程序版本，如6.6.4.0
        /// </summary>
        public static string AppVersion => Version?.ToString();

        /// <summary>
        /// 程序版本号，去掉分隔符的版本，如6640
        /// </summary>
        public static int AppVersionCode => Version == null ? 0 : int.Parse(Version.ToString().Replace(".", string.Empty));

        /// <summary>
        /// 程序签名
        /// </summary>
        public static string AppSign { get; set; }

        /// <summary>
        /// 商户号
        /// </summary>
        public static string MerchantNo => Global.Global.UserInfo?.merchantNo;

        /// <summary>
        /// 终端号
        /// </summary>
        public static string TerminalNo => Global.Global.UserInfo?.terminalNo;

        /// <summary>
        /// 收银机编号
        /// </summary>
        public static string PosNo { get; set; }

        /// <summary>
        /// 终端令牌（登录后由terminalToken解密）
        /// </summary>
        public static string Token { get; set; }

        /// <summary>
        /// 收银机令牌（登录后由posToken解密）
        /// </summary>
        public static string PosToken { get; set; }

        /// <summary>
        /// 是否支持OEM
        /// </summary>
        public static bool SupportOem { get; set; }

        /// <summary>
        /// 是否需要下载同步数据
        /// </summary>
        public static bool ShouldDownloadSync { get; set; }

        /// <summary>
        /// 是否支持离线模式
        /// </summary>
        public static bool SupportOfflineMode { get; set; }
    }
}
