/*
 * Returns the current user's local and roaming application data folders through
 * Environment.GetFolderPath; ApplicationData maps to LocalApplicationData, and
 * ApplicationDataRoaming maps to SpecialFolder.ApplicationData.
 */
using System;

namespace MiveDor.Cashier.Common.Util
{
    /// <summary>
    /// 系统目录
    /// </summary>
    public static class PathUtil
    {
        /// <summary>
        /// 本地应用数据目录（AppData/Local）
        /// </summary>
        public static string ApplicationData()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        }

        /// <summary>
        /// 漫游应用数据目录（AppData/Roaming）
        /// </summary>
        public static string ApplicationDataRoaming()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        }
    }
}
