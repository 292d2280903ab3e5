using System;
using System.Collections.Generic;
using MiveDor.Cashier.Infrastructure.Monitoring;
using MiveDor.Cashier.Infrastructure.IO;
using MiveDor.Cashier.Infrastructure.Security;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Text;
using NLog;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Logging;
using MiveDor.Cashier.Infrastructure.Extensions;
using Environment = System.Environment;
using LogManager = MiveDor.Cashier.Infrastructure.Logging.LogManager;
using Newtonsoft.Json;

namespace MiveDor.Cashier.Infrastructure.Interop.SysHosting 
{
    /// <summary>
    /// 本机信息
    /// </summary>
    public class LocalInfo 
    {
        /// <summary>
        /// Placeholder returned by every probe that cannot read its value; because it is non-empty,
        /// a cached "None" still passes Init's completeness check and is not re-queried.
        /// </summary>
        private const string None = "None";
        private static readonly ILogger s_logger = NLog.LogManager.GetCurrentClassLogger();

        public string ComputerName { get; set; }

        public string HardDiskId { get; set; }

        public string CpuId { get; set; }

        public string MacAddress { get; set; }

        /// <summary>
        /// Re-read on each Init, whether or not the other values come from the cache.
        /// </summary>
        public string Ip { get; set; }

        public string MotherboardSn { get; set; }

        public string SmBiosId { get; set; }

        /// <summary>
        /// Result of Md5Util.Md5 on MotherboardSn, CpuId, HardDiskId and SmBiosId joined with "+",
        /// set by GenerateDeviceId.
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// 操作系统位数，32或64, 失败则为0
        /// </summary>
        public int OsBits { get; set; }
        
        /// <summary>
        /// Fills this instance, preferring the cache; the probes run only when the cache is
        /// missing, unreadable, or lacks one of the required identifiers.
        /// </summary>
        public void Init()
        {
            PeriodStopwatch stopwatch = new PeriodStopwatch("获取设备信息");
            stopwatch.Start();
            
            //按计划不再实时更新。仅当初始化失败时，重试初始化。 T0003-3809
            bool loadedFromCache = LoadFromCache();
            stopwatch.AddPeriodAndSetNextStart("尝试从缓存加载（含IP获取）");
            // MotherboardSn, MacAddress, ComputerName and OsBits are not checked, so a cache
            // missing only those is still accepted.
            if (string.IsNullOrEmpty(HardDiskId)
                || string.IsNullOrEmpty(CpuId)
                || string.IsNullOrEmpty(SmBiosId)
                || string.IsNullOrEmpty(DeviceId)
            )
            {
                //缓存信息有缺失，从缓存加载失败
                loadedFromCache = false;
            }
            
            // The probes run in this order because GenerateDeviceId reads MotherboardSn, CpuId,
            // HardDiskId and SmBiosId, so all four must be set before it. The whole set is
            // re-gathered even if only one cached field was empty.
            if (!loadedFromCache)
            {
                ComputerName = GetComputerName();
                stopwatch.AddPeriodAndSetNextStart("获取计算机名称");

                //获取CPU 序列号
                CpuId = GetCpuId();
                stopwatch.AddPeriodAndSetNextStart("获取CPU ID"); 

                //获取硬盘ID 
                HardDiskId = GetHardDiskId();
                stopwatch.AddPeriodAndSetNextStart("获取硬盘 序列号");

                //获取主板序列号
                MotherboardSn = GetMotherboardSn();
                stopwatch.AddPeriodAndSetNextStart("获取主板序列号");

                //获取SMBIOS
                SmBiosId = GetSmBiosId();
                stopwatch.AddPeriodAndSetNextStart("获取SMBIOS");

                //获取操作系统位数
                OsBits = GetOsBits();
                stopwatch.AddPeriodAndSetNextStart("获取操作系统位数");

                //取得设备mac地址
                MacAddress = GetMacAddress();
                stopwatch.AddPeriodAndSetNextStart("获取网卡地址");

                //获取IP
                Ip = GetLocalIp();
                stopwatch.AddPeriodAndSetNextStart("获取IP");

                //获取设备唯一标识
                DeviceId = GenerateDeviceId();
                stopwatch.AddPeriodAndSetNextStart("获取设备ID");
                
                // Written only after a fresh probe, so a successful cache load never rewrites the
                // file.
                SaveDeviceInfo();
                stopwatch.AddPeriodAndSetNextStart("保存设备信息");
            }
            
            stopwatch.StopAndLog();
        }

        /// <summary>
        /// Serializes the whole instance, Ip included, to the cache path; a write failure goes to
        /// ExceptionHandler and Init carries on with the values it has.
        /// </summary>
        private void SaveDeviceInfo()
        {
            try
            {
                string cacheFilePath = GetCacheFilePath();
                FileUtil.SaveText(cacheFilePath, JsonConvert.SerializeObject(this));
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(e, "保存设备信息出错");
            }
        }

        /// <summary>
        /// Returns true only when the file exists and deserializes to a non-null object; the cached
        /// values are then copied onto this instance by CopyPropertiesTo and Ip is replaced by a
        /// fresh lookup. A missing file, a JSON literal null, or an exception while reading or
        /// parsing returns false, so Init re-probes.
        /// </summary>
        private bool LoadFromCache()
        {
            bool loaded = false;
            try
            {
                string cacheFilePath = GetCacheFilePath();
                if (File.Exists(cacheFilePath))
                {
                    string text = FileUtil.ReadText(cacheFilePath);
                    LocalInfo cacheInfo = JsonConvert.DeserializeObject<LocalInfo>(text);
                    if (cacheInfo != null)
                    {
                        loaded = true;
                        s_logger.Info("从缓存读取设备信息成功，缓存的信息（json格式）：" + text);
                        cacheInfo.CopyPropertiesTo(this);
                        //增加： Ip（临时的，不写入缓存）
                        Ip = GetLocalIp();
                        s_logger.Info("获取本机IP地址结果，IP: " + Ip + "，数据将以该IP记录");
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "从缓存加载设备信息出错");
            }
            return loaded;
        }

        /// <summary>
        /// Resolves to device-info.json inside a tranpos folder under the user profile, creating
        /// that folder if needed so both the loader and SaveDeviceInfo can use the path directly.
        /// </summary>
        private static string GetCacheFilePath()
        {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "tranpos");
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            return Path.Combine(dir, "device-info.json");
        }

        public static string GetLocalIp()
        {
            try
            {
                var ip = Dns.GetHostEntry(Dns.GetHostName()).AddressList.FirstOrDefault(a => a.AddressFamily.ToString().Equals("InterNetwork"));
                return ip != null ? ip.ToString() : "0.0.0.0";
            }
            catch (Exception e)
            {
                s_logger.Warn("获取本地IP出错：" + e.Message);
                return "0.0.0.0";
            }
        }

        /// <summary>
        /// Only the first Win32_Processor instance is read, as GetWmiPropertyWithDefault stops at
        /// the first one.
        /// </summary>
        private string GetCpuId()
        {
            return GetWmiPropertyWithDefault("Win32_Processor", "ProcessorId");
        }

        /// <summary>
        /// With several disks, only the first Win32_PhysicalMedia instance enumerated supplies the
        /// serial.
        /// </summary>
        private string GetHardDiskId()
        {
            return GetWmiPropertyWithDefault("Win32_PhysicalMedia", "SerialNumber");
        }

        /// <summary>
        /// Yields None for absent keys, matching the value GetWmiProperties uses for null
        /// properties.
        /// </summary>
        private static string GetValue(Dictionary<string, string> dictionary, string key)
        {
            if (!dictionary.ContainsKey(key))
            {
                return None;
            }

            return dictionary[key];
        }

        /// <summary>
        /// Joins the four identifiers in fixed order with "+" before hashing; for example SN1,
        /// CPU1, DISK1 and UUID1 give "SN1+CPU1+DISK1+UUID1". A failed probe contributes "None", so
        /// the ID stays stable while the same probes keep failing; changing the order or the
        /// separator changes every DeviceId.
        /// </summary>
        private string GenerateDeviceId()
        {
            //截取多个信息生成设备信息,确保唯一
            StringBuilder builder = new StringBuilder();
            builder.Append(MotherboardSn);
            builder.Append("+")
                .Append(CpuId);
            builder.Append("+")
                .Append(HardDiskId);
            builder.Append("+")
                .Append(SmBiosId);  //紧跟着最后一个
            string s = builder.ToString();
            string ss = Md5Util.Md5(s, true);
            if (s_logger.IsDebugEnabled) {
                s_logger.Debug("本机DeviceId=" + ss + ", 用于生成DeviceId的原始串：" + s);
            }
            return ss;
        }

        public string GetComputerName()
        {
            return Environment.MachineName;
        }

        private string GetMotherboardSn()
        {
            return GetWmiPropertyWithDefault("WIN32_BaseBoard", "SerialNumber");
        }

        /// <summary>
        /// Runs wmic through cmd.exe and scans the output for a line that is exactly "UUID" once
        /// trimmed and upper-cased, returning the line after it. Any other line containing UUID,
        /// such as one holding the command text, does not match.
        /// </summary>
        private string GetSmBiosId()
        {
            try
            {
                string smBiosId = ProcessManager.RunConsoleCmd("wmic csproduct get UUID");
                // Splitting on both CR and LF with RemoveEmptyEntries turns each CRLF into a
                // single break, so the value sits at i + 1.
                var smbios = smBiosId.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < smbios.Length; i++)
                {
                    if (smbios[i].Trim().ToUpper() == "UUID" && (i + 1) < smbios.Length)
                    {
                        return smbios[i+1].Trim();
                    }
                }
                // No header line, or a header that is the last line, yields None.
                return None;
            }
            catch (Exception e)
            {
                s_logger.Warn("获取SMBIOS出错：" + e.Message);
                return None;
            }
        }

        /// <summary>
        /// Returns 64 or 32 from Environment.Is64BitOperatingSystem, or 0 if reading it throws.
        /// </summary>
        private static int GetOsBits()
        {
            try //兼容性更好
            {
                return Environment.Is64BitOperatingSystem ? 64 : 32;
            }
            catch (Exception e)
            {
                s_logger.Warn("获取操作系统位数出错：" + e.Message);  //执行一次失败，不重试。（即构造函数被调用时，之后就不再调用本方法）
                return 0;
            }
        }

        //取得设备mac地址
        private string GetMacAddress()
        {
            // Tries three parsers in turn, each only if the previous one gave null or empty:
            // English ipconfig labels under code page 437, Chinese labels under code page 936,
            // then the older English-only scan. The legacy scan returns None rather than empty
            // when it finds nothing.
            try
            {
                string mac = GetMacAddressSmart();
                if (mac.IsNullOrEmpty())
                {
                    mac = GetMacAddressSmart(useEnglish: false);
                }

                if (mac.IsNullOrEmpty())
                {
                    mac = GetMacAddressLegacy();
                }

                return mac;
            }
            catch (Exception e)
            {
                LogManager.WriteLog("mac错误" + e.Message);
                return None;
            }
        }

        /// <summary>
        /// Parses ipconfig /all into one NetworkCardItem per adapter block and returns the MAC of
        /// the best-ranked one: Ethernet (-5), then wireless LAN (-4), then Bluetooth (-3), then
        /// the rest by the line index where their block started. Returns null when no adapter has a
        /// MAC and "" on any exception; GetMacAddress treats either result as a miss.
        /// </summary>
        private string GetMacAddressSmart(bool useEnglish = true)
        {
            try
            {
                // chcp sets the console code page before ipconfig runs; 437 is the US OEM page,
                // paired here with English labels, and 936 the Simplified Chinese page, paired
                // with Chinese labels.
                var codePage = 437;
                string pAdapterName = "Physical Address";
                string ethernetAdapterName = "Ethernet adapter";
                string lanAdapterName = "Wireless LAN adapter";
                string desAdapterName = "Description";
                string vbAdapterName = "Bluetooth Device";
                
                if (!useEnglish)
                {
                    codePage = 936;
                    pAdapterName = "物理地址";
                    ethernetAdapterName = "以太网适配器";
                    lanAdapterName = "无线局域网适配器";
                    desAdapterName = "描述";
                    vbAdapterName = "Bluetooth Device";
                }
                
                List<NetworkCardItem> networkCardItems = new List<NetworkCardItem>();
                // A run longer than the 15-second limit throws TimeoutException, which the catch
                // below turns into "".
                string rawOutput = ProcessManager.RunConsoleCmdAsync($"chcp {codePage}&&ipconfig/all"); 
                if (s_logger.IsTraceEnabled)
                {
                    s_logger.Trace("ipconfig输出:" + Environment.NewLine + rawOutput);
                }
                var outLines = rawOutput.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                NetworkCardItem currNetworkCardItem = new NetworkCardItem();
                for (int i = 0; i < outLines.Length; i++)
                {
                    
                    string outLine = outLines[i];
                    string trimmedLine = outLine.Trim();
                    // ipconfig prints adapter headers at column zero and their fields indented, so
                    // a line that Trim leaves unchanged starts a new block.
                    bool isTopLevelItem = outLine == trimmedLine;   //原行首未去空白
                    if (!string.IsNullOrEmpty(trimmedLine))
                    {
                        if (isTopLevelItem)
                        {
                            //进入识别到一个新的卡
                            if (currNetworkCardItem != null && currNetworkCardItem.MacAddress.IsNotNullAndEmpty())
                            {
                                // The block being closed is kept only if it yielded a MAC, so
                                // top-level lines without a Physical Address field are dropped.
                                networkCardItems.Add(currNetworkCardItem);
                            }

                            currNetworkCardItem = new NetworkCardItem();
                            currNetworkCardItem.Name = outLine;
                            
                            if (outLine.StartsWith(ethernetAdapterName))
                            {
                                //以太网（Ethernet adapter）优先级最高，到达前面
                                currNetworkCardItem.Sort = -5;
                            }
                            else if (outLine.StartsWith(lanAdapterName))
                            {
                                //无线局域网（Wireless LAN adapter）次之
                                currNetworkCardItem.Sort = -4;
                            }
                            else
                            {
                                //其它情况，依次排在后面
                                currNetworkCardItem.Sort = i;
                            }
                        }

                        if (trimmedLine.StartsWith(pAdapterName))
                        {
                            var macAddress = GetIpConfigLineValue(trimmedLine);
                            // Values shorter than 17 characters are ignored and longer ones are
                            // cut to 17, the length of six hex pairs with five separators, such as
                            // 00-1A-2B-3C-4D-5E.
                            if (macAddress.IsNotNullAndEmpty() && macAddress.Length >= 17)
                            {
                                macAddress = macAddress.Substring(0, 17);
                                currNetworkCardItem.MacAddress = macAddress;    
                            }
                        }
                        else if (trimmedLine.StartsWith(desAdapterName))
                        {
                            //识别到蓝牙，需要降低优先级
                            string description = GetIpConfigLineValue(trimmedLine);
                            currNetworkCardItem.Description = description;
                            // A Bluetooth description moves the block to -3 even when its header
                            // already matched Ethernet and set -5. It then ranks below real
                            // Ethernet and wireless adapters but above unlisted ones.
                            if (description.IsNotNullAndEmpty() && description.StartsWith(vbAdapterName))
                            {
                                currNetworkCardItem.Sort = -3;
                            }
                        }
                    }
                }


                // The last block is never closed inside the loop because no later header follows
                // it, so it is added here under the same MAC condition.
                if (!networkCardItems.Contains(currNetworkCardItem) 
                    && currNetworkCardItem != null
                    && currNetworkCardItem.MacAddress.IsNotNullAndEmpty())
                {
                    //兼容没有以空白开头的情况
                    networkCardItems.Add(currNetworkCardItem);
                }

                //虚拟机
                networkCardItems.RemoveAll(o => o.Description != null && o.Description.Contains(" NDIS "));
                // Ascending Sort, with the MAC text as a tie-break, so equal ranks still give a
                // repeatable pick.
                var orderedNetworkCardItems = networkCardItems.OrderBy(o => o.Sort).ThenBy(o => o.MacAddress);
                if (s_logger.IsDebugEnabled)
                {
                    s_logger.Debug("解析到的网卡信息：" + JsonConvert.SerializeObject(orderedNetworkCardItems));
                }
                // FirstOrDefault is null when no adapter qualified, which makes the result null.
                return orderedNetworkCardItems.FirstOrDefault()?.MacAddress;
            }
            catch (Exception e)
            {
                LogManager.WriteLog("mac错误" + e.Message);
                return "";
            }
        }

        /// <summary>
        /// Returns the trimmed text after the first colon, or "" when there is none; for "Physical
        /// Address. . . : 00-1A-2B-3C-4D-5E" it returns "00-1A-2B-3C-4D-5E".
        /// </summary>
        private static string GetIpConfigLineValue(string line)
        {
            //描述 . . . . . . . . . . . . . . . : USB RNDIS 无线以太网适配器
            int splitIndex = line.IndexOf(":");
            if (splitIndex > -1)
            {
                return line.Substring(splitIndex + 1).Trim();
            }

            return "";
        }

        /// <summary>
        /// English-only fallback that collects every Physical Address value with text after its
        /// label. It returns the most recent one as soon as a later NetBIOS line reports Enabled;
        /// otherwise it returns the first collected value, or None.
        /// </summary>
        private string GetMacAddressLegacy()
        {
            try
            {
                List<string> macCandidates = new List<string>();
                //网络适配器分为本地连接和无线连接，我们消费者真正记录的是本地连接的物理地址
                string[] rl = ProcessManager.RunConsoleCmd("chcp 437&&ipconfig/all")
                                            .Split(Environment.NewLine.ToCharArray(),
                                                   StringSplitOptions.RemoveEmptyEntries);

                foreach (string line in rl.Select(l => l.Trim()))
                {
                    if (!string.IsNullOrEmpty(line))
                    {
                        if (line.StartsWith("Physical Address"))
                        {
                            if (!string.IsNullOrEmpty(line.Replace(". ", "").Replace("Physical Address:", "")))
                            {
                                macCandidates.Add(line.Substring(36));
                            }
                        }
                        else if (macCandidates.Count > 0 && line.StartsWith("NetBIOS") && line.Contains("Enabled"))
                        {
                            return macCandidates.Last();
                        }
                    }
                }

                return macCandidates.FirstOrDefault() ?? None;
            }
            catch (Exception e)
            {
                LogManager.WriteLog("mac错误" + e.Message);
                return None;
            }
        }

        /// <summary>
        /// Reads one property from the first instance of a WMI class. A null or whitespace value
        /// becomes None with a warning, an empty instance list becomes None silently, and an
        /// exception becomes None with a warning.
        /// </summary>
        private static string GetWmiPropertyWithDefault(string managementClass, string propertyName)
        {
            try
            {
                using (ManagementClass cimobject = new ManagementClass(managementClass))
                {
                    using (ManagementObjectCollection moc = cimobject.GetInstances())
                    {
                        foreach (ManagementObject mo in moc)
                        {
                            object obj = mo.GetPropertyValue(propertyName);
                            string result = null;
                            if (obj != null)
                            {
                                result = obj.ToString().Trim();
                            }

                            if (result.IsNullOrEmpty())
                            {
                                s_logger.Warn("获取到的值[" + managementClass + "." + propertyName + "]为空白字符串");
                                result = None;
                            }
                            
                            // Returns inside the loop, so later instances are never examined.
                            return result;
                        }

                        return None;
                    }
                }
            }
            catch (Exception e)
            {
                s_logger.Warn("获取"+managementClass+":"+propertyName+"出错：" + e.Message);
                return None;
            }
        }

        /// <summary>
        /// Reads several properties from the first instance only, mapping null values to None. With
        /// no instances or on error it returns whatever was filled so far, possibly nothing, and
        /// GetValue then supplies None for absent keys.
        /// </summary>
        private static Dictionary<string, string> GetWmiProperties(string managementClass, string[] properties)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            try
            {
                using (ManagementClass mcBios = new ManagementClass(managementClass))
                {
                    using (ManagementObjectCollection mocBios = mcBios.GetInstances())
                    {
                        foreach (ManagementObject mo in mocBios)
                        {
                            foreach (string propertyName in properties)
                            {
                                string val = mo[propertyName]!=null?mo[propertyName].ToString():None;
                                dic[propertyName] = val;
                            }

                            return dic;
                        }

                        return dic; //全默认
                    }
                }
            }
            catch (Exception e)
            {
                s_logger.Warn($"获取{managementClass}:{properties}出错：" + e.Message);
                return dic; //全默认
            }
        }
    }

    /// <summary>
    /// One adapter block parsed from ipconfig output; in GetMacAddressSmart the lowest Sort wins.
    /// </summary>
    public class NetworkCardItem {
        public string Name { get; set; }
        public string Description { get; set; }
        public string MacAddress { get; set; }
        public int Sort { get; set; }
    }
}
