/*
 * Gathers app-wide values: the server and statistics addresses set at runtime, a flag for which
 * SQL to use, fixed dates and a one-day span, the local path of the province and city data file,
 * navigation parameter and region names, and the two keys used around login. PayPopup and
 * PayResult hold the same region name, so a payment result appears in the region the payment popup
 * used. CityAreaLocal is rebuilt on each read from Global.LocalAppDataPath, so it follows that
 * value if it changes.
 */
using System;
using System.IO;
using MiveDor.Cashier.Common.Config;

namespace MiveDor.Cashier.Common.Share
{
    /// <summary>
    /// 全局常量与运行时地址
    /// </summary>
    public static class Consts
    {
        /// <summary>
        /// 业务服务器地址，登录后取配置BusinessAddress或登录返回的apiUrl
        /// </summary>
        public static string ServerAddress { get; set; }

        /// <summary>
        /// 统计服务地址，登录后取配置StatisticsAddress或ApplicationConfig.StatisticalAddress
        /// </summary>
        public static string StatisticsAddress { get; set; }

        /// <summary>
        /// 是否使用CG的sql，默认是
        /// </summary>
        public static bool IsCGsql { get; set; } = true;

        /// <summary>
        /// 空时间，表示未设置的时间（同步从此时间开始即全量下载）
        /// </summary>
        public static readonly DateTime NullDateTime = new DateTime(1970, 1, 1);

        /// <summary>
        /// unix时间戳的起点（本地时间）
        /// </summary>
        public static readonly DateTime UnixTimestampStartLocal =
            TimeZoneInfo.ConvertTimeFromUtc(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc), TimeZoneInfo.Local);

        /// <summary>
        /// 一天
        /// </summary>
        public static readonly TimeSpan OneDayTimeSpan = TimeSpan.FromDays(1);

        /// <summary>
        /// 省市区数据本地文件
        /// </summary>
        public static string CityAreaLocal => Path.Combine(Global.Global.LocalAppDataPath, "data", "ProvincesMunicipalities.csv");

        /// <summary>
        /// 导航参数：商品条码
        /// </summary>
        public const string ProductBarCode = "ProductBarCode";

        /// <summary>
        /// 导航参数：是否弱网
        /// </summary>
        public const string IS_WEAK_NETWORK = "IsWeakNetwork";

        /// <summary>
        /// 刷新token请求头
        /// </summary>
        public const string MQTT_AUTH_TOKEN = "Authorization";

        /// <summary>
        /// 凭据管理器中保存静默登录密码的凭据名
        /// </summary>
        public const string CREDENTIAL_TARGET_NAME = "MiveDorLoginSilent";

        /// <summary>
        /// 登录密码加密公钥
        /// </summary>
        public const string LOGIN_PASSWORD = "MIIBIjANBgkqhkiG9w0IDSQMWODMAO8WYCMEDjKVVBKKaQR3e+TYEZNuN1JT0DLRunGj+mKBVZCYRTcx8X6bUG6cAHMbv0Vjl3mp6TQwmL9Pr5L8GqcumHT/v6FuEHMU6fEPofBeF30KFIABhdYHszcRmhd7EDUBQZ6Z1jhpFGm+ORueeL/135UYhntakSzBEDMY6Z8lsKFB3zNLdtf+UqJo095DDJ7v/oVaQl6iq0T6ktdEjL4dQQKDyZHi54A0NHqcaMbNPdd1QcFdITgNZaFX9+O+1ULfe7gm0OOPq3UUhhdMshSP/saLYGbI+y+CSMAm6YPljoecKi4MI4uDbTUk2sgIXoSv250JS0qhK/QNcRVyPEvGfHQvNzOO3DHOjAYCFLVJ";

        /// <summary>
        /// 支付弹窗所在的蒙版区域
        /// </summary>
        public const string PayPopup = "MaskHost";

        /// <summary>
        /// 支付结果区域：支付弹窗关闭后结果显示在同一蒙版区域
        /// </summary>
        public const string PayResult = "MaskHost";

        /// <summary>
        /// 副屏支付结果区域
        /// </summary>
        public const string SubRegionResult = "SubRegionResult";

        /// <summary>
        /// 金额超过上限的提示
        /// </summary>
        public const string PayAmountExceeded = "金额不能超过99999999.99";

        /// <summary>
        /// 登录签名加密公钥
        /// </summary>
        public static string GetPublicKey()
        {
            // Returns the fixed public key held in LOGIN_PASSWORD, so changing that constant
            // changes what login encryption uses.
            return LOGIN_PASSWORD;
        }

        /// <summary>
        /// 登录返回数据验签私钥，取自程序配置LoginSignPrivateKey
        /// </summary>
        public static string GetPrivateKey()
        {
            // Read from configuration on every call and not cached, so a changed
            // LoginSignPrivateKey setting is seen on the next call; what a missing key gives
            // depends on ConfigUtils.GetConfig.
            return ConfigUtils.GetConfig("LoginSignPrivateKey");
        }
    }
}
