/*
 * Reads and writes point-of-sale settings as JSON entries in the local dictionary store, using one
 * key for each setting group. Save methods reject a null argument and write the whole object.
 * Several getters return an in-memory default that is not saved when no entry exists. Saving the
 * sale config also sets the global online flag, so SaveOfflineMode goes through GetSaleConfig and
 * SaveSaleConfig to keep the stored flag and the runtime state in step. Price tag settings are
 * kept per store, and a legacy global entry is moved to the first store that reads it.
 */
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Sys.Ai;
using System;
using System.Drawing;
using System.Windows.Media;

namespace MiveDor.Cashier.Service.Sys.Setting
{
    /// <summary>
    /// 系统设置
    /// </summary>
    public class PosSettingService
    {
        /// <summary>
        /// Each service instance gets its own dictionary store object, and every read and write in
        /// this class goes through it.
        /// </summary>
        private readonly DictionaryService _dictionaryService = new DictionaryService();
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 获取销售配置
        /// </summary>
        public SaleConfig GetSaleConfig()
        {
            // Stored under the key "payParament", which SaveSaleConfig writes as well.
            var config = _dictionaryService.GetConfigModel<SaleConfig>("payParament");
            if (config == null)
            {
                // Fallback when nothing is stored: grocery edition with weight type "0". It is
                // returned but not persisted until something calls SaveSaleConfig.
                config = new SaleConfig
                {
                    BusinessVersion = BusinessVersion.GroceryVersion,
                    WeightType = "0"
                };
            }
            return config;
        }
        /// <summary>
        /// 保存销售配置
        /// </summary>
        public void SaveSaleConfig(SaleConfig payParameter)
        {
            // The whole config is serialized with Newtonsoft.Json and replaces the stored entry.
            _dictionaryService.SaveConfig("payParament", Newtonsoft.Json.JsonConvert.SerializeObject(payParameter));
            // Runtime online state is the inverse of the saved offline flag, for example
            // IsOfflineMode = true gives IsOnline = false. It changes only after the write above
            // returns.
            GlobalData.Instance.IsOnline = !payParameter.IsOfflineMode;
            _logger.Info("切换在线状态 IsOnline：" + GlobalData.Instance.IsOnline);
        }
        /// <summary>
        /// 保存离线模式
        /// </summary>
        public void SaveOfflineMode(bool isOffline)
        {
            // The network access counter is reset only when switching to online mode, and this
            // happens before the config is written.
            if (!isOffline)
            {
                // 重置离线计数器
                NetworkAccessCounter.Instance.ReMonitor();
            }
            // Read-modify-write, so the other sale settings keep their stored values. If nothing
            // was stored, the defaults from GetSaleConfig are saved together with the new flag.
            var config = GetSaleConfig();
            config.IsOfflineMode = isOffline;
            SaveSaleConfig(config);
        }

        /// <summary>
        /// 保存拍照设置
        /// </summary>
        /// <param name="setting"></param>
        public void SaveCameraSetting(Rectangle? setting)
        {
            // A null rectangle throws before anything is written.
            if (setting == null) throw new Exception(nameof(setting));
            _dictionaryService.SaveConfigJson("CameraSetting", setting);
        }
        /// <summary>
        /// 获取拍照设置
        /// </summary>
        /// <returns></returns>
        public Rectangle? GetCameraSetting()
        {
            // No default is applied here; the result is whatever GetConfigModel yields for an
            // absent key.
            return _dictionaryService.GetConfigModel<Rectangle?>("CameraSetting");
        }
        /// <summary>
        /// 保存选框设置
        /// </summary>
        /// <returns></returns>
        public void SaveSelectImg(PointCollection setting)
        {
            if (setting == null) throw new Exception(nameof(setting));
            _dictionaryService.SaveConfigJson("SelectImg", setting);
        }
        /// <summary>
        /// 获取选框设置
        /// </summary>
        /// <returns></returns>
        public PointCollection GetSelectImg()
        {
            return _dictionaryService.GetConfigModel<PointCollection>("SelectImg");
        }
        /// <summary>
        ///  保存Ai设置
        /// </summary>
        /// <returns></returns>
        public void SaveAiSetting(AiSetting setting)
        {
            if (setting == null) throw new ArgumentNullException(nameof(setting));
            _dictionaryService.SaveConfigJson("AiSetting", setting);
        }

        /// <summary>
        ///  保存指定门店的Ai设置
        /// </summary>
        /// <returns></returns>
        public void SaveAi(AiSetting setting, long storeId)
        {
            if (setting == null) throw new ArgumentNullException(nameof(setting));
            // Writes to the same "AiSetting" key that SaveAiSetting writes and GetAiSetting reads.
            _dictionaryService.SaveConfigJson("AiSetting", setting);
        }
        /// <summary>
        /// 获取AI设置
        /// </summary>
        /// <returns></returns>
        public AiSetting GetAiSetting(bool useDefault = true)
        {
            var model = _dictionaryService.GetConfigModel<AiSetting>("AiSetting");
            // With useDefault false, a missing entry comes back as null, so callers can tell an
            // unsaved setting from one saved as disabled.
            if (model == null && useDefault)
            {
                model = new AiSetting
                {
                    Enabled = false,
                    Vendor = AiVendor.UnDefined,
                };
            }
            return model;
        }

        public PriceTagSetting GetPriceTagSetting(long storeId, bool useDefault = true)
        {
            // Per-store key built from storeId. The legacy entry is read from the bare
            // "ElecPriceTag" key below.
            var key = ConfigKeys.GetStoreKey(storeId, "ElecPriceTag");
            var model = _dictionaryService.GetConfigModel<PriceTagSetting>(key);

            //-------------- 旧的版本是全局的，现在是按门店设置 兼容操作-------------------------
            if (model == null)
            {
                //转移为 当前门店的设置，并删除旧设置
                model = _dictionaryService.GetConfigModel<PriceTagSetting>("ElecPriceTag");
                if (model != null)
                {
                    // The legacy global entry is copied to this store and then deleted, so only
                    // the first store whose read finds it inherits it. For example, if store 12
                    // reads first it takes the entry, and a later read for store 15 finds neither
                    // key and gets the default.
                    SavePriceTagSetting(storeId, model);
                    _logger.Info($"发现全局的电子价签设置，已转移为门店{storeId}的设置");
                    _dictionaryService.DeleteByKey("ElecPriceTag");
                }
            }
            // The fallback has brand None and is not saved.
            if (model == null && useDefault)
            {
                model = new PriceTagSetting
                {
                    TagBrand = PriceTagBrand.None,
                };
            }
            return model;
        }

        public void SavePriceTagSetting(long storeId, PriceTagSetting setting)
        {
            if (setting == null) throw new ArgumentNullException(nameof(setting));
            _dictionaryService.SaveStoreConfigJson(storeId, "ElecPriceTag", setting);
        }

        /// <summary>
        /// 获取AI识别设置
        /// </summary>
        /// <returns></returns>
        public AIRecognitionSetting GetAIRecognitionSetting(bool useDefault = true)
        {
            var model = _dictionaryService.GetConfigModel<AIRecognitionSetting>("AIRecognitionSetting");
            if (model == null && useDefault)
            {
                // Default when nothing is stored: IsEfficient on and MinimumWeighingWeight 20. It
                // is not persisted.
                model = new AIRecognitionSetting
                {
                    IsEfficient = true,
                    MinimumWeighingWeight = 20
                };
            }
            return model;
        }
        /// <summary>
        /// 保存AI识别设置
        /// </summary>
        /// <returns></returns>
        public void SaveAIRecognitionSetting(AIRecognitionSetting setting)
        {
            if (setting == null) throw new ArgumentNullException(nameof(setting));
            _dictionaryService.SaveConfigJson("AIRecognitionSetting", setting);
        }
    }
}
