/*
 * Gives read-only access to settings. Service addresses, MaxOfflineSeconds and the debug switches
 * are read through ConfigUtils.GetConfig on every property access, not stored in fields.
 * MaxOfflineSeconds falls back to 259200 (72×60×60) when its value is missing or not an integer.
 * LogSql reads the bare key LogSql, while the nested Debug switches use keys prefixed with
 * "Debug.". ConnectionString turns backslashes in the app-data path into forward slashes and
 * enables WAL journaling and pooling. Urls holds fixed relative endpoint paths.
 */
using System;
using MiveDor.Cashier.Data.Provider;

namespace MiveDor.Cashier.Common.Config
{
    /// <summary>
    /// 程序配置：后台服务地址取自程序配置文件（appSettings）中与属性同名的键，
    /// 未配置时为空，不使用内置地址。
    /// </summary>
    public static class ApplicationConfig
    {
        /// <summary>
        /// 登录、接入查询服务地址
        /// </summary>
        public static string ServerLoginAddress => ConfigUtils.GetConfig(nameof(ServerLoginAddress));

        /// <summary>
        /// 商品服务地址
        /// </summary>
        public static string GoodsAddress => ConfigUtils.GetConfig(nameof(GoodsAddress));

        /// <summary>
        /// 支付服务地址
        /// </summary>
        public static string Pay => ConfigUtils.GetConfig(nameof(Pay));

        /// <summary>
        /// 订单服务地址
        /// </summary>
        public static string OrderAddress => ConfigUtils.GetConfig(nameof(OrderAddress));

        /// <summary>
        /// 副屏广告服务地址
        /// </summary>
        public static string AdvertisingAddress => ConfigUtils.GetConfig(nameof(AdvertisingAddress));

        /// <summary>
        /// 版本检查服务地址
        /// </summary>
        public static string VersionCheckAddress => ConfigUtils.GetConfig(nameof(VersionCheckAddress));

        /// <summary>
        /// 统计服务地址
        /// </summary>
        public static string StatisticalAddress => ConfigUtils.GetConfig(nameof(StatisticalAddress));

        /// <summary>
        /// 商品文件（OSS）地址，以/结尾
        /// </summary>
        public static string Goods_OSS_Address => ConfigUtils.GetConfig(nameof(Goods_OSS_Address));

        /// <summary>
        /// 商品接口版本
        /// </summary>
        public const string GoodsApiVer = "131";

        /// <summary>
        /// 商品库存查询接口版本
        /// </summary>
        public const string GoodsV3FunApiVer = "130";

        /// <summary>
        /// 离线登录最长可用时间（秒），配置键MaxOfflineSeconds，默认72小时
        /// </summary>
        public static int MaxOfflineSeconds => int.TryParse(ConfigUtils.GetConfig(nameof(MaxOfflineSeconds)), out var seconds) ? seconds : 72 * 60 * 60;

        /// <summary>
        /// 是否记录执行的SQL（配置键LogSql）
        /// </summary>
        public static bool LogSql => Debug.ReadBool(nameof(LogSql));

        /// <summary>
        /// 本地数据库连接串
        /// </summary>
        public static string ConnectionString => "Data Source=" + Global.Global.LocalAppDataPath.Replace("\\", "/")
            + "/" + DbConstants.DbFilePath + ";Journal Mode=Wal;Pooling=True;";

        /// <summary>
        /// 调试开关，取自配置文件中的 Debug.开关名
        /// </summary>
        public static class Debug
        {
            /// <summary>
            /// 是否打印SQL
            /// </summary>
            public static bool IsPrintSql => ReadBool("Debug." + nameof(IsPrintSql));

            /// <summary>
            /// 是否全屏显示，未配置时全屏
            /// </summary>
            public static bool ShowFullScreen => ReadBool("Debug." + nameof(ShowFullScreen), true);

            /// <summary>
            /// 是否允许http请求走系统代理
            /// </summary>
            public static bool AllowHttpProxy => ReadBool("Debug." + nameof(AllowHttpProxy));

            /// <summary>
            /// 打印是否输出到文件
            /// </summary>
            public static bool PrintToFile => ReadBool("Debug." + nameof(PrintToFile));

            /// <summary>
            /// 是否发布版本，未配置时为发布版本
            /// </summary>
            public static bool IsRelease => ReadBool("Debug." + nameof(IsRelease), true);

            /// <summary>
            /// 是否在数据下载出错时中断
            /// </summary>
            public static bool BreakDownData => ReadBool("Debug." + nameof(BreakDownData));

            /// <summary>
            /// This method is internal, so the outer class's LogSql can share it. ShowFullScreen
            /// and IsRelease pass true as the default, so they stay on unless configured otherwise.
            /// </summary>
            internal static bool ReadBool(string key, bool defaultValue = false)
            {
                var value = ConfigUtils.GetConfig(key);
                // A missing, empty or whitespace-only value returns defaultValue.
                if (string.IsNullOrWhiteSpace(value))
                {
                    return defaultValue;
                }

                // Only an exact "1" or a value bool.TryParse reads as true (case-insensitive, such
                // as "True") gives true. Anything else, such as "0", "yes" or " 1", gives false
                // even when defaultValue is true, so an unrecognised value turns IsRelease off.
                return "1".Equals(value) || bool.TryParse(value, out var result) && result;
            }
        }

        /// <summary>
        /// 商品服务接口路径
        /// </summary>
        public static class Urls
        {
            /// <summary>
            /// 员工列表
            /// </summary>
            public const string UserList = "/open/base/user/list";

            /// <summary>
            /// 商品改价
            /// </summary>
            public const string UpdatePrice = "/open/product/price/update";

            /// <summary>
            /// 商品调价记录
            /// </summary>
            public const string PriceChangeList = "/open/product/price/changeList";

            /// <summary>
            /// 库存数量查询
            /// </summary>
            public const string InventoryQueryQuantity = "/open/inventory/queryQuantity";

            /// <summary>
            /// 删除商品
            /// </summary>
            public const string DeleteProducts = "/open/product/delete";

            /// <summary>
            /// 批量上下架
            /// </summary>
            public const string BatchUpdateStatus = "/open/product/batchUpdateStatus";
        }
    }
}
