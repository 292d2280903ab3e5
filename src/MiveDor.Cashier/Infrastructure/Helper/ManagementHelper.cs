/*
 * Builds a device id by reading processor ids, disk serial numbers and BIOS serial numbers through
 * WMI. It joins them with "|" separators and hashes the result with Md5Helper.GetMD5Hash into a
 * 32-character uppercase hex string. A successful result is cached in a static property and
 * returned by later calls. Each reader catches its own errors and returns an empty part, so one
 * failed query changes the hash instead of stopping it.
 */
using MiveDor.Cashier.Infrastructure.Logging;
using System;
using System.Management;

namespace MiveDor.Cashier.Infrastructure.Helper
{
    /// <summary>
    /// 获取Cpu，硬盘等信息并生成设备码
    /// </summary>
    public class ManagementHelper : LogBase
    {
        /// <summary>
        /// Process-wide cache; it stays empty until a call reaches the hash, and only that
        /// assignment sets it.
        /// </summary>
        private static string deviceId { get; set; }

        public static string GetDeviceId()
        {
            string uniqueId = "";
            if (!string.IsNullOrEmpty(deviceId))
            {
                return deviceId;
            }
            try
            {
                ManagementClass mc = new ManagementClass("win32_Processor");
                ManagementObjectCollection moc = mc.GetInstances();

                // Win32_Processor
                string cpuId = GetCpuId(mc, moc);

                string physicalMedia = GetPhysicalMedia(mc, moc);

                string bios = GetBiosInfo(mc, moc);

                moc.Dispose();
                mc.Dispose();
                // Parts are joined in the fixed order CPU, disk, BIOS, e.g. "id|" + "sn1|sn2|" +
                // "bios|"; reordering them or changing the separators changes every device id.
                uniqueId = cpuId + physicalMedia + bios;

                uniqueId = Md5Helper.GetMD5Hash(uniqueId);

                deviceId = uniqueId;
                return uniqueId;

            }
            catch (Exception ex)
            {
                // On failure the empty uniqueId is returned and nothing is cached, so the next
                // call queries again.
                LogManager.WriteError("获取唯一设备号出错", ex);
            }
            return uniqueId;
        }

        /// <summary>
        /// 获取CPU序列号
        /// </summary>
        /// <returns></returns>
        private static string GetCpuId(ManagementClass managementClass, ManagementObjectCollection managementObjectCollection)
        {
            string cpuId = "";
            try
            {
                managementClass = new ManagementClass("win32_Processor");
                managementObjectCollection = managementClass.GetInstances();

                foreach (ManagementObject mo in managementObjectCollection)
                {
                    // A processor without a ProcessorId makes ToString throw, which turns the
                    // whole CPU part into an empty string.
                    cpuId += mo["ProcessorId"].ToString().Trim() + "|";
                }
                return cpuId;
            }
            catch (Exception ex)
            {
                LogManager.WriteError("获取CPU序列号出错", ex);
            }
            return "";
        }

        /// <summary>
        /// 获取硬盘信息
        /// </summary>
        /// <returns></returns>
        private static string GetPhysicalMedia(ManagementClass managementClass, ManagementObjectCollection managementObjectCollection)
        {
            string serialNumber = "";
            try
            {
                managementClass.Path = new ManagementPath("Win32_PhysicalMedia");
                managementObjectCollection = managementClass.GetInstances();
                if (managementObjectCollection == null)
                {
                    _logger.Warn("获取硬盘信息失败，管理对象集合为空");
                }
                foreach (ManagementObject mo in managementObjectCollection)
                {
                    var serialNumberObj = mo["SerialNumber"];
                    if (serialNumberObj == null)
                    {
                        _logger.Warn("获取硬盘序列号失败，SerialNumber为空");
                        // Disks without a serial number are skipped with a warning, and the
                        // remaining disks still contribute.
                        continue;
                    }
                    serialNumber += serialNumberObj.ToString().Trim() + "|";
                }
                return serialNumber;
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "获取硬盘信息出错");
            }
            return "";
        }

        /// <summary>
        /// 获取BIOS版本
        /// </summary>
        /// <returns></returns>
        private static string GetBiosInfo(ManagementClass managementClass, ManagementObjectCollection managementObjectCollection)
        {
            string serialNumber = "";
            try
            {
                managementClass.Path = new ManagementPath("win32_BIOS");
                managementObjectCollection = managementClass.GetInstances();

                foreach (ManagementObject mo in managementObjectCollection)
                {
                    // Unlike the disk reader, a missing BIOS serial throws and empties the whole
                    // BIOS part.
                    serialNumber += mo["SerialNumber"].ToString().Trim() + "|";
                }
                return serialNumber;
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "获取Bios信息出错");
            }
            return "";
        }
    }
}
