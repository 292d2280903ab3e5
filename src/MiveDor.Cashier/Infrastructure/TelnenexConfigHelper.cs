/*
 * Reads and writes appSettings entries in the running executable's configuration file. Each call
 * reopens the file, so ReadConfig sees values written by an earlier SaveConfig.
 */
using System.Configuration;

namespace MiveDor.Cashier.Infrastructure
{
    public class TelnenexConfigHelper
    {
        /// <summary>
        /// 读取配置文件value值
        /// </summary>
        /// <param name="key">要读取的key值</param>
        /// <returns>value值</returns>
        public static string ReadConfig(string key)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // A missing key returns an empty string rather than null, so it cannot be told apart
            // from a key stored with an empty value.
            if (config.AppSettings.Settings[key] == null)
                return "";
            else
                return config.AppSettings.Settings[key].Value;
        }

        /// <summary>
        /// 存储配置文件value值
        /// </summary>
        /// <param name="key">要修改的key值</param>
        /// <param name="value">修改后的value值</param>
        public static void SaveConfig(string key, string value)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // Adds the key if it is absent and updates it otherwise. Save then writes the whole
            // configuration back to disk.
            if (config.AppSettings.Settings[key] == null)
                config.AppSettings.Settings.Add(key, value);
            else
                config.AppSettings.Settings[key].Value = value;
            config.Save();
        }
    }
}
