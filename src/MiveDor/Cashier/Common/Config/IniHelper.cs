/*
 * Reads and writes single values in UTF-8 ini files through the IniParser library, parsing the
 * whole file on every call.
 */
using System.IO;
using System.Text;
using IniParser;
using IniParser.Model;

namespace MiveDor.Cashier.Common.Config
{
    /// <summary>
    /// ini配置文件读写
    /// </summary>
    public class IniHelper
    {
        /// <summary>
        /// The lock is static, so all IniHelper instances share it. It serializes access only
        /// within this process, not across processes.
        /// </summary>
        private static readonly object _lock = new object();

        /// <summary>
        /// 读取值，文件、节或键不存在时返回空字符串
        /// </summary>
        public string GetValue(string section, string key, string path)
        {
            lock (_lock)
            {
                if (!File.Exists(path))
                {
                    return string.Empty;
                }

                var data = new FileIniDataParser().ReadFile(path, Encoding.UTF8);
                return data[section][key] ?? string.Empty;
            }
        }

        /// <summary>
        /// 写入值，文件不存在时创建
        /// </summary>
        public void WriteValue(string section, string key, string value, string path)
        {
            lock (_lock)
            {
                var parser = new FileIniDataParser();
                // This is a read-modify-write under the lock: the whole file is loaded, one key is
                // set and the whole file is rewritten. Holding the lock throughout keeps
                // concurrent writers in this process from losing each other's changes.
                var data = File.Exists(path) ? parser.ReadFile(path, Encoding.UTF8) : new IniData();
                data[section][key] = value;
                parser.WriteFile(path, data, Encoding.UTF8);
            }
        }
    }
}
