/*
 * Holds process-wide static state: the signed-in user, the main window, cached inventory and
 * product settings, local storage paths and a lock flag. MiveDorHttpClient reads IsLogin and
 * UserInfo to attach the login token to outgoing requests.
 */
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Common.Model.Inventory;
using MiveDor.Cashier.Common.Model.Setting;
using MiveDor.Cashier.Common.Util;
using System;
using System.IO;
using System.Threading;
using System.Windows;

namespace MiveDor.Cashier.Common.Global
{
    public class Global
    {
        /// <summary>
        /// 用户信息
        /// </summary>
        public static UserInfo UserInfo { get; set; }

        /// <summary>
        /// 程序主窗体 MainWindow
        /// </summary>
        public static Window MainWindow { get; set; }

        /// <summary>
        /// 是否登录
        /// </summary>
        public static bool IsLogin => UserInfo != null && !string.IsNullOrWhiteSpace(UserInfo.userId);

        /// <summary>
        /// 盘点
        /// </summary>
        public static InventoryConfigDto InventoryCache { get; set; }

        /// <summary>
        /// 商品是否展示【_permission.Contains(1)】
        /// </summary>
        public static ProductPermission ProductSetting { get; set; }

        /// <summary>
        /// 本地缓存根目录 /AppData/local/MiveDor
        /// </summary>
        public static string LocalAppDataPath => Path.Combine(PathUtil.ApplicationData(), "MiveDor");

        /// <summary>
        /// 本地配置文件路径
        /// </summary>
        public static string LocalConfigPath => Path.Combine(LocalAppDataPath, "Config", "cashier.ini");

        /// <summary>
        /// Set when the class is first used; TryLock and Unlock leave it unchanged.
        /// </summary>
        public static DateTime LockDateTime { get; set; } = DateTime.Now;//IsLocked()
        /// <summary>
        /// Changed only through Interlocked in TryLock and Unlock; 0 means unlocked and 1 means
        /// locked.
        /// </summary>
        private static int _lockStatus = 0; // 0=未锁定 1=已锁定

        #region 加锁方法
        /// <summary>
        /// 尝试锁定
        /// </summary>
        /// <returns>true=锁定成功 false=已被锁定</returns>
        public static bool TryLock()
        {
            // Sets the flag to 1 only if it is still 0, so among concurrent callers exactly one
            // gets true until Unlock runs.
            return Interlocked.CompareExchange(ref _lockStatus, 1, 0) == 0;
        }

        /// <summary>
        /// 解锁方法
        /// </summary>
        public static void Unlock()
        {
            // Resets the flag unconditionally, so any caller can release the lock, not only the
            // one that took it.
            Interlocked.Exchange(ref _lockStatus, 0);
        }
        #endregion
        /// <summary>
        /// 是否启用了智能识别，缓存判断是否使用智能称，没有启用智能识别则
        /// 禁止配置智能称的任何功能，主页面隐藏智能称图标，登录成功后设置值
        /// </summary>
        public static bool IsAiEnabled { get; set; }
        /// <summary>
        /// 获取锁定状态
        /// </summary>
        public static bool IsLocked() => _lockStatus == 1;
    }
}
