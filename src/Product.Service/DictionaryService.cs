/*
 * Stores string settings as key/value rows in the pos_product_dic table through an EntityBaseDAL
 * and reads them back as raw strings, ints, bools or JSON-deserialized objects. Every write helper
 * except ReplaceConfig funnels into SaveConfig, which updates the row found by key or else falls
 * back to InsertByKeyValue. ReplaceConfig instead deletes all rows with the key before inserting.
 * Keys that are placed into WHERE text pass through EscapeSql first, while DeleteByKey and
 * ReplaceConfig pass the key as a condition object.
 */
using System;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Data.DAL;
using NLog;
using Newtonsoft.Json;
using Product.Core.Interfaces;
using Product.Infrastructure.Extensions;
using Product.Model;
using Product.Data;
using System.Globalization;

namespace Product.Service
{
    /// <summary>
    ///     字典操作
    /// </summary>
    public class DictionaryService
    {
        /// <summary>
        /// Public, so callers outside the service can also query the dictionary table through this
        /// DAL.
        /// </summary>
        public readonly EntityBaseDAL<pos_product_dic> _dictionaryDal;
        private readonly ILogger _logger;

        public DictionaryService(ILogger logger, EntityBaseDAL<pos_product_dic> dictionaryDal)
        {
            _logger = logger;
            _dictionaryDal = dictionaryDal;
        }

        /// <summary>
        /// 保存配置
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SaveConfig(string key, string value)
        {
            // Upsert by key. A missing row with a null value inserts nothing, because
            // InsertByKeyValue returns early. An existing row with a null value has its Value set
            // to null.
            var model = _dictionaryDal.GetByWhere($"Key='{EscapeSql(key)}'");
            if (model == null)
            {
                InsertByKeyValue(key, value);
            }
            else
            {
                model.Value = value;
                _dictionaryDal.UpdateById(model);
            }
        }

        ///<inheritdoc/>
        public bool IsKeyExist(string key)
        {

            // Only checks whether a row with this key exists. Its value may be null or empty.
            var model = _dictionaryDal.GetByWhere($"Key='{EscapeSql(key)}'");

            return model != null;
        }

        /// <summary>
        ///     保存一个对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SaveConfigJson<T>(string key, T value)
        {
            // A null object is ignored rather than stored as the JSON text "null", so any existing
            // value stays in place.
            if (value == null) return;
            SaveConfig(key, JsonConvert.SerializeObject(value));
        }

        public void SaveStoreConfigJson<T>(long storeId, string key, T value)
        {
            if (value == null) return;
            // The key is scoped to the store by ConfigKeys.GetStoreKey, so the same setting name
            // can hold a different value per store.
            var realKey = ConfigKeys.GetStoreKey(storeId, key);
            SaveConfig(realKey, JsonConvert.SerializeObject(value));
        }

        /// <summary>
        ///     插入字典数据
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        private pos_product_dic InsertByKeyValue(string key, string value)
        {
            // A null value creates no row and returns null. SaveConfig and ReplaceConfig depend on
            // this to skip null writes.
            if (value == null) return null;
            // The row id comes from IdWorker rather than the database, so it is known before
            // Insert runs and is returned with the row.
            var pos_product_dic = new pos_product_dic
            {
                id = IdWorker.Instance.nextId(),
                Key = key,
                Value = value
            };
            _dictionaryDal.Insert(pos_product_dic);
            return pos_product_dic;
        }

        /// <summary>
        ///     按Key删除数据
        /// </summary>
        /// <param name="key"></param>
        public void DeleteByKey(string key)
        {
            // Null is rejected outright. Any other key, including an empty one, deletes every row
            // whose Key equals it.
            if (key == null) throw new ArgumentNullException(nameof(key));
            _dictionaryDal.DeleteByCondition(new { Key = key });
        }


        public void ReplaceConfig(string key, string value)
        {
            // Deleting first removes any duplicates of the key, leaving at most one row
            // afterwards. With a null value the rows are deleted and nothing is inserted, so the
            // key disappears.
            _dictionaryDal.DeleteByCondition(new { Key = key });
            InsertByKeyValue(key, value);
        }

        /// <summary>
        ///     获取字典
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetConfigValue(string key)
        {
            // A blank key returns an empty string, while a key with no row returns null. Callers
            // see these two cases differently.
            if (string.IsNullOrWhiteSpace(key))
                return string.Empty;

            // Key is bracketed, and the placeholder is replaced with the escaped key. For example,
            // it's becomes it''s inside the quotes.
            const string sql = "select * from pos_product_dic where [Key] = '{key}'";
            var result = _dictionaryDal.GetBySql(sql.Replace("{key}", EscapeSql(key)));
            return result?.Value;
        }

        public int GetConfigInt(string key, int defaultValue = 0)
        {
            var v = GetConfigValue(key);
            // The raw string, which may be null or empty, is handed to the ToInt extension with
            // defaultValue as its fallback.
            return v.ToInt(defaultValue, NumberStyles.Integer);
        }

        public bool GetConfigBool(string key)
        {
            string configValue = GetConfigValue(key);
            // false is passed to the ToBool extension as the fallback for a missing or unparsable
            // value.
            return configValue.ToBool(false);
        }

        public T GetConfigModel<T>(string key)
        {
            var jsonStr = GetConfigValue(key);
            // Null or empty text yields default(T), for example null for a class type. Anything
            // else is parsed by Newtonsoft, which throws on malformed JSON.
            if (!string.IsNullOrEmpty(jsonStr))
                return JsonConvert.DeserializeObject<T>(jsonStr);
            return default;
        }

        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value stays inside a quoted SQL literal. Null stays
            // null.
            return value?.Replace("'", "''");
        }
    }
}
