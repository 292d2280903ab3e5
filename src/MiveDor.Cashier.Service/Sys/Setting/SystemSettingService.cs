/*
 * Reads and writes rows of the pos_system_setting table through EntityBaseDAL, by baseKey,
 * skipping rows with deleteFlag set. Keys and values are put straight into SQL text with single
 * quotes doubled. Reason and courier lists are rows whose parentId is the ID of a parent row found
 * by key; they are converted with ToUploadSubjectInfoModeList. GetConfigModel treats a key's
 * baseValue as JSON and deserializes it.
 */
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Data.DAL;
using DapperExtensions;
using Newtonsoft.Json;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using System.Collections.Generic;
using System.Linq;
using MiveDor.Cashier.Model.Common.Converter;

namespace MiveDor.Cashier.Service.Sys.Setting
{
    public class SystemSettingService
    {
        readonly EntityBaseDAL<SystemSetting> _systemSettingDal = new EntityBaseDAL<SystemSetting>();
        
        public SystemSetting GetSystemSettingByKey(string key)
        {
            // Doubling quotes turns a'b into a''b inside the literal. A null key becomes an empty
            // literal, so it matches baseKey=''.
            return _systemSettingDal.GetByWhere($"baseKey='{key?.Replace("'", "''")}' and deleteFlag=0 ");
        }
        
        public int SetSystemSettingByKey(string baseKey,string baseValue)
        {
            // Returns the affected row count and inserts nothing, so an unknown key gives 0.
            // deleteFlag is not checked here, and a null baseValue is stored as an empty string.
            string sql = "update pos_system_setting set baseValue='" + baseValue?.Replace("'", "''") + "' where baseKey ='" + baseKey?.Replace("'", "''") + "' ";

            return _systemSettingDal.ExecuteNonQuery(sql);
        }
        
        public List<SystemSetting> GetAllSystemSettings()
        {
            // Loads every row, then drops deleted ones in memory.
            return _systemSettingDal.GetAll().Where(o => !o.DeleteFlag).ToList();
        }
        
        public List<SystemSetting> GetSystemSettingsByParentKey(string parentKey)
        {
            var ss = GetSystemSettingByKey(parentKey);
            // A missing parent key gives an empty list, not null.
            if (ss != null)
                return _systemSettingDal.GetListByWhere(
                    $"parentId={ss.ID} and deleteFlag=0 ");
            return new List<SystemSetting>();
        }

        /// <summary>
        /// 获取赠送原因
        /// </summary>
        /// <returns></returns>
        public List<UploadSubjectInfoMode> GetGiftReasons()
        {
            return GetDataDictionary("reasons_for_gift");
        }

        /// <summary>
        /// 获取退货原因
        /// </summary>
        /// <returns></returns>
        public List<UploadSubjectInfoMode> GetReturnReasons()
        {
            return GetDataDictionary("reasons_for_return");
        }

        /// <summary>
        /// 获取商城拒绝原因
        /// </summary>
        /// <returns></returns>
        public List<UploadSubjectInfoMode> GetMallRejectReasons()
        {
            return GetDataDictionary("mall_reasons_for_return");
        }
        /// <summary>
        /// The parameter takes any parent key, not only the gift one.
        /// </summary>
        private List<UploadSubjectInfoMode> GetDataDictionary(string giftReason)
        {
           return GetSystemSettingsByParentKey(giftReason).ToUploadSubjectInfoModeList();
        }

        /// <summary>
        /// 获取物流公司
        /// </summary>
        /// <returns></returns>
        public List<UploadSubjectInfoMode> GetCourierCompanys()
        {
            return GetDataDictionary("courier_services_company");
        }
        
        /// <summary>
        /// 系统配置键
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <returns></returns>
        public T GetConfigModel<T>(string key)
        {
            var myJsonStr = GetConfigValue(key);
            // A missing row or an empty value gives default(T), which is null for reference types.
            if (!string.IsNullOrEmpty(myJsonStr))
                return JsonConvert.DeserializeObject<T>(myJsonStr);
            return default;
        }

        public string GetConfigValue(string key)
        {
            // Unlike GetSystemSettingByKey, a null or empty key throws here.
            if (key.IsNullOrEmpty()) throw new System.ArgumentNullException(nameof(key));
            var sql = "select * from pos_system_setting where [baseKey] = '" + key.Replace("'", "''") + "' and deleteFlag=0 ";
            var data = _systemSettingDal.GetBySql(sql);
            // Null when no undeleted row has this key.
            return data?.baseValue;
        }
    }
}
