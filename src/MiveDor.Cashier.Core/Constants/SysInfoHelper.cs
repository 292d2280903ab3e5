using System;

namespace MiveDor.Cashier.Core.Constants
{
    /// <summary>
    /// 系统信息
    /// </summary>
    public static class SysInfoHelper
    {
        /// <summary>
        /// 操作系统版本号，如10.0.19045
        /// </summary>
        public static string GetVersionOS()
        {
            var version = Environment.OSVersion.Version;
            // Revision is dropped: 10.0.19045.0 gives 10.0.19045.
            return $"{version.Major}.{version.Minor}.{version.Build}";
        }
    }
}
