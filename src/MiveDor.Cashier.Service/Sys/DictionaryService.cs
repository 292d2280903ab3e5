/*
 * Stores settings as key/value rows in dictionary_table and reads them back as strings, numbers,
 * booleans or JSON objects. SaveConfig is the single write path: it looks up the row by key and
 * either inserts a new row with a generated id or overwrites the value. The JSON savers serialize
 * first and then call it. Every reader goes through GetConfigValue, which returns null for a
 * missing key, before extension helpers convert the text with a caller-supplied default. The
 * operation-menu methods choose a settings key by business version, load the saved menu list or
 * fall back to the built-in default, and drop the entries hidden for that version.
 */
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace MiveDor.Cashier.Service.Sys
{
    public class DictionaryService
    {
        /// <summary>
        /// One DAL instance serves every method here. It is public, so other code can reach the
        /// table through it directly.
        /// </summary>
        public readonly EntityBaseDAL<dictionary_table> DictionaryDal = new EntityBaseDAL<dictionary_table>();

        /// <summary>
        /// 保存键值对
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SaveConfig(string key, string value)
        {
            // The lookup is built as literal WHERE text, so single quotes are doubled: a key of
            // O'Neil becomes Key='O''Neil'.
            dictionary_table dic = DictionaryDal.GetByWhere($"Key='{key?.Replace("'", "''")}'");
            // A new key is inserted and an existing one is updated in place. Saving null therefore
            // writes nothing for a new key, because InsertByKeyValue skips null values, but sets
            // an existing row's Value to null.
            if (dic == null)
            {
                InsertByKeyValue(key, value);
            }
            else
            {
                dic.Value = value;
                DictionaryDal.UpdateById(dic);
            }
        }

        /// <summary>
        /// 检查Key是否存在
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool IsKeyExist(string key)
        {
            var dic = DictionaryDal.GetByWhere($"Key='{key?.Replace("'", "''")}'");
            // True when at least one row matches the key; the same quoted text filter as
            // SaveConfig is used.
            return dic == null ? false : true;
        }
        
        /// <summary>
        /// 保存对象转Json
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SaveConfigJson<T>(string key, T value)
        {
            // A null object leaves any stored value untouched rather than clearing it.
            if (value == null)
            {
                return;
            }
            var jsonValue = JsonConvert.SerializeObject(value);
            SaveConfig(key, jsonValue);
        }

        /// <summary>
        /// 保存门店配置项
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="storeId"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SaveStoreConfigJson<T>(long storeId, string key, T value)
        {
            if (value == null)
            {
                return;
            }

            // The stored key is derived from the store id and key by ConfigKeys.GetStoreKey, so
            // the same setting name gets a separate row for each store.
            var configKey = ConfigKeys.GetStoreKey(storeId, key);
            var jsonValue = JsonConvert.SerializeObject(value);
            SaveConfig(configKey, jsonValue);
        }

        /// <summary>
        /// This method does not check whether the key already exists. SaveConfig looks the key up
        /// first and ReplaceConfig deletes it first. A null value inserts nothing and returns null.
        /// </summary>
        private dictionary_table InsertByKeyValue(string key, string value)
        {
            if (value == null)
            {
                return null;
            }

            dictionary_table dic = new dictionary_table()
            {
                id = IdWorker.Instance.nextId(),
                Key = key,
                Value = value
            };
            DictionaryDal.Insert(dic);
            return dic;
        }

        public void DeleteByKey(string key)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            // Every row whose Key matches is deleted, not just the first.
            DictionaryDal.DeleteByCondition(new { Key = key });
        }

        /// <summary>
        /// The key is deleted and then inserted, so the row gets a new id. A null value leaves the
        /// key removed.
        /// </summary>
        public void ReplaceConfig(string key, string value)
        {
            DictionaryDal.DeleteByCondition(new { Key = key });
            InsertByKeyValue(key, value);
        }

        /// <summary>
        /// 根据key获取配置项的值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetConfigValue(string key)
        {
            // A key that fails the IsNullOrEmpty check throws before any query runs.
            if (key.IsNullOrEmpty())
            {
                throw new ArgumentNullException(nameof(key));
            }
            // Unlike the text filters above, the key here is passed as a query parameter.
            string sql = "select * from dictionary_table where [Key] = @key";
            dictionary_table dic = DictionaryDal.GetBySql(sql, new { key });
            return dic?.Value;
        }

        /// <summary>
        /// 根据配置key得到配置值int
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public int GetConfigInt(string key, int defaultValue = 0)
        {
            var configValue = GetConfigValue(key);
            // A missing row reaches ToInt as null, and ToInt is given the caller's default.
            return configValue.ToInt(defaultValue);
        }

        /// <summary>
        /// 根据key返回bool
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public bool GetConfigBool(string key, bool defaultValue = false)
        {
            var configValue = GetConfigValue(key);
            return configValue.ToBoolean(defaultValue);
        }

        /// <summary>
        /// 根据key返回long
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public long GetConfigLong(string key, long defaultValue = 0)
        {
            var configValue = GetConfigValue(key);
            return configValue.ToLong(defaultValue);
        }

        /// <summary>
        /// 根据key获取配置实体
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <returns></returns>
        public T GetConfigModel<T>(string key)
        {
            var configValue = GetConfigValue(key);
            // A null or empty stored value gives default(T), which is null for reference types.
            // Anything else must be valid JSON for T.
            return !string.IsNullOrEmpty(configValue) ? JsonConvert.DeserializeObject<T>(configValue) : default(T);
        }

        /// <summary>
        /// 迁移并读取配置值
        /// </summary>
        /// <param name="keyString"></param>
        /// <returns></returns>
        public bool MigrationLoaclConfigValueToDB(string keyString)
        {
            if (keyString.IsNullOrEmpty())
            {
                return false;
            }

            // On the first call for a key, the value from TelnenexConfigHelper.ReadConfig is
            // copied into the table and returned as a bool. Later calls read only the table. If
            // ReadConfig returns null, nothing is inserted, so the copy is attempted again next
            // time.
            if (!IsKeyExist(keyString))
            {
                var newValue = TelnenexConfigHelper.ReadConfig(keyString);
                SaveConfig(keyString, newValue);
                return newValue.ToBoolean(false);
            }

            return GetConfigValue(keyString).ToBoolean(false);
        }

        /// <summary>
        /// 获取操作面板菜单设置
        /// </summary>
        /// <returns></returns>
        public List<OperationMenus> GetOperationMenus()
        {
            // Retail uses "OperationSort" and every other version uses "OperationSort_Fw", so each
            // version keeps its own saved order.
            var configPanelKey = GlobalObject.SaleConfig.BusinessVersion == BusinessVersion.Retail ? "OperationSort" : "OperationSort_Fw";
            var configPanelValue = GetConfigValue(configPanelKey);

            // With no saved value, the default list arrives with the same entries already removed,
            // and the removals below then find nothing.
            List<OperationMenus> operationMenus = string.IsNullOrEmpty(configPanelValue)
                ? GetDefaultMenu()
                : configPanelValue.ToObject<List<OperationMenus>>();

            //默认菜单输出
            operationMenus.Remove(OperationMenus.顾客管理);

            operationMenus.Remove(OperationMenus.未完成订单);

            operationMenus.Remove(OperationMenus.充值);
            // List.Remove drops only the first occurrence, so a saved list containing duplicates
            // keeps the later copies.
            if (configPanelKey == "OperationSort")
            {
                operationMenus.Remove(OperationMenus.卡券);
            }
            else
            {
                operationMenus.Remove(OperationMenus.新会员);
            }

            //兼容老版本快捷菜单没有结算选项，手动添加结算菜单
            if (!operationMenus.Exists(f => f == OperationMenus.结算))
            {
                // A missing settle entry is appended at the end, so it shows last in older saved
                // lists.
                operationMenus.Add(OperationMenus.结算);
            }

            return operationMenus;
        }

        /// <summary>
        /// 获取默认设置菜单
        /// </summary>
        /// <returns></returns>
        public List<OperationMenus> GetDefaultMenu()
        {
            // The field is copied so that the removals below do not shrink the shared default. For
            // retail, the 11 defaults minus 充值, 未完成订单 and 卡券 leave 8 entries starting with 换效期查询,
            // 订单查询 and 新会员. Other versions drop 新会员 and keep 卡券.
            var list = _operationDefaultMenu.ToList();
            var operationPanel = GlobalObject.SaleConfig.BusinessVersion == BusinessVersion.Retail ? "OperationSort" : "OperationSort_Fw";
            //默认菜单输出
            list.Remove(OperationMenus.顾客管理);
            list.Remove(OperationMenus.未完成订单);
            list.Remove(OperationMenus.充值);
            if (operationPanel == "OperationSort")
            {
                list.Remove(OperationMenus.卡券);
            }
            else
            {
                list.Remove(OperationMenus.新会员);
            }

            return list;
        }

        /// <summary>
        /// Built-in menu order used when no saved order exists. It already contains 结算, so
        /// GetOperationMenus never needs to append it for defaults.
        /// </summary>
        private readonly List<OperationMenus> _operationDefaultMenu = new List<OperationMenus>()
        {
            OperationMenus.换效期查询,
            OperationMenus.订单查询,
            OperationMenus.新会员,
            OperationMenus.充值,
            OperationMenus.当班汇总,
            OperationMenus.结算,
            OperationMenus.未完成订单,
            OperationMenus.收银设置,
            OperationMenus.国家补贴,
            OperationMenus.卡券,
            OperationMenus.下单
        };
    }
}
