/*
 * Keeps a fixed table of display texts in one process-wide instance and looks texts up by key.
 */
using System.Collections.Generic;

namespace MiveDor.Cashier.Common.Services
{
    /// <summary>
    /// 按键取界面与日志文本
    /// </summary>
    public class LangManager
    {
        /// <summary>
        /// Created once when the type is initialised; the private constructor keeps every caller on
        /// this instance.
        /// </summary>
        private static readonly LangManager _instance = new LangManager();

        /// <summary>
        /// 键对应的文本
        /// </summary>
        private readonly Dictionary<string, string> _langs = new Dictionary<string, string>
        {
            { "Local_logs_and_cache_data_cleaning_is_enabled", "已启用本地日志和缓存数据清理" },
            { "Local_log_cache_cleaning", "本地日志缓存清理" },
            { "cache_deleted", "已删除缓存" },
            { "last_modified_date", "最后修改日期" },
            { "execute", "执行" },
            { "Clean_up_history_logs_and_cache_failed", "清除历史日志和缓存失败。" },
            { "the_parameters_of_the_judicial_block_are_not_empty", "验证方块的参数不能为空。" },
        };

        private LangManager()
        {
        }

        public static LangManager GetInstance()
        {
            return _instance;
        }

        /// <summary>
        /// 取键对应的文本，没有该键时返回键本身
        /// </summary>
        public string GetLangByKey(string key)
        {
            // The null check comes first because Dictionary.TryGetValue throws on a null key; a
            // null or unknown key comes back unchanged, so the caller shows the raw key.
            if (key != null && _langs.TryGetValue(key, out var value))
            {
                return value;
            }
            return key;
        }
    }
}
