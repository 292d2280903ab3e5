/*
 * Formats the MAC address of one network adapter and checks whether a string is all digits.
 */
using System.Linq;
using System.Net.NetworkInformation;

namespace MiveDor.Cashier.Common.Util
{
    /// <summary>
    /// 网卡地址
    /// </summary>
    public static class MacAddressHelper
    {
        /// <summary>
        /// 第一块已启用的物理网卡地址，如"00-1A-2B-3C-4D-5E"，没有时为空字符串
        /// </summary>
        public static string GetMacAddress()
        {
            // Loopback and tunnel adapters are skipped and adapters that are up sort first,
            // keeping enumeration order; the first with a six-byte address wins, so a down adapter
            // is used only if no up adapter has one.
            var networkInterface = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback
                            && n.NetworkInterfaceType != NetworkInterfaceType.Tunnel)
                .OrderByDescending(n => n.OperationalStatus == OperationalStatus.Up)
                .FirstOrDefault(n => n.GetPhysicalAddress().GetAddressBytes().Length == 6);
            if (networkInterface == null)
            {
                return string.Empty;
            }
            return string.Join("-", networkInterface.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")));
        }

        /// <summary>
        /// 是否全为数字
        /// </summary>
        public static bool IsPureNumber(string value)
        {
            // char.IsDigit also accepts other Unicode digits such as full-width ones; null or
            // empty gives false.
            return !string.IsNullOrEmpty(value) && value.All(char.IsDigit);
        }
    }
}
