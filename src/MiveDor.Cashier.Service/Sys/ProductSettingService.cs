/*
 * Reads and writes product and category display settings through DictionaryService. Most settings
 * are stored as JSON or text under fixed keys, and the category order is stored under a per-store
 * key. GetProductShowInfo and SaveProductShowInfo also copy GoodsShowType and IsFastRecord into
 * static ProductSetting fields. GetProductShowInfo registers UpdateIsFastRecord as
 * ProductSetting's callback when none is set, so other code can change fast-record mode and have
 * it persisted through this service.
 */
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Model;
using System.Collections.Generic;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Data.Sql;
using MiveDor.Cashier.Model.CategoryModel;
using MiveDor.Cashier.Model.DbEntity;
using Newtonsoft.Json;
using MiveDor.Cashier.Service.Common.Context;
using System.Collections.ObjectModel;

namespace MiveDor.Cashier.Service.Sys
{
	/// <summary>
	/// 类目与商品关联关系设置
	/// </summary>
	public class ProductSettingService
	{
		private static readonly NLog.Logger s_logger = NLog.LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Each instance uses its own DictionaryService.
		/// </summary>
		private readonly DictionaryService _dictionaryService = new DictionaryService();

        public ProductSettingService()
		{
		}

		/// <summary>
		/// 获取门店前台类目展示顺序设置
		/// </summary>
		/// <returns></returns>
		public List<ShowingCategory> GetCategoryShow()
		{
			// The key is scoped to the current store by UserContextHelper. Only entries with
			// IsShow set are returned, in their saved order, and a missing value gives an empty
			// list.
			var key = UserContextHelper.GetStoreKey("categoryChecked");
			var configValue = _dictionaryService.GetConfigValue(key);
			return !string.IsNullOrEmpty(configValue)
				? JsonConvert.DeserializeObject<List<ShowingCategory>>(configValue).FindAll(o => o.IsShow)
				: new List<ShowingCategory>();
		}

		/// <summary>
		/// 保存门店前台展示顺序
		/// </summary>
		public void SaveCategoryShow(List<ShowingCategory> categories)
		{
			// A null or empty list returns without saving, so the stored order cannot be cleared
			// through this method.
			if (categories.IsNullOrEmpty())
			{
				return;
			}

			var key = UserContextHelper.GetStoreKey("categoryChecked");
			_dictionaryService.SaveConfig(key, JsonConvert.SerializeObject(categories));
		}

		/// <summary>
		/// 获取商品展示属性设置
		/// </summary>
		/// <returns></returns>
		public ProductShowInfo GetProductShowInfo()
		{
			// When nothing is stored, a default with showPrice on and GoodsShowType "0" is
			// returned, but it is not saved.
			var productShowInfo = _dictionaryService.GetConfigModel<ProductShowInfo>("productShow");
			if (productShowInfo == null)
			{
				productShowInfo = new ProductShowInfo
				{
					fontWeightMode = new FontWeightModel(),
					weightUnit = new WeightUnitModel(),
					showWeightUnit = new WeightUnitModel(),
					GoodsShowType = "0",
					showPrice = true
				};
			}

			// 为了交易时能直接使用
			ProductSetting.GoodsShowType = productShowInfo.GoodsShowType;
			ProductSetting.IsFastRecord = productShowInfo.IsFastRecord;

			// Registered only once. The delegate is bound to this instance, so later calls go
			// through whichever instance registered first.
			if (ProductSetting.UpdateIsFastRecord == null)
			{
				ProductSetting.UpdateIsFastRecord = UpdateIsFastRecord;
			}

			return productShowInfo;
		}

		/// <summary>
		/// 更新极速记账
		/// </summary>
		/// <param name="isFastRecord"></param>
		private void UpdateIsFastRecord(bool isFastRecord)
		{
			// The current settings are reloaded before the flag is changed, so other saved fields
			// are not overwritten. The result is also published to ShareData.
			var productShowInfo = GetProductShowInfo();
			productShowInfo.IsFastRecord = isFastRecord;
			SaveProductShowInfo(productShowInfo);
			ShareData.ProductShowInfo = productShowInfo;
		}

		/// <summary>
		/// 保存商品展示属性
		/// </summary>
		/// <param name="productShowInfo"></param>
		public void SaveProductShowInfo(ProductShowInfo productShowInfo)
		{
			_dictionaryService.SaveConfigJson("productShow", productShowInfo);

			// 为了交易时能直接使用
			ProductSetting.GoodsShowType = productShowInfo.GoodsShowType;
			ProductSetting.IsFastRecord = productShowInfo.IsFastRecord;
		}

		/// <summary>
		/// 次级类目是否展示
		/// </summary>
		/// <returns></returns>
		public bool IsSecondCategoryHide()
		{
			// Returns the bool stored under "secondCategoryShow", or false when that key is
			// missing.
			return _dictionaryService.GetConfigBool("secondCategoryShow");
		}

		/// <summary>
		/// 保存次级类目是否展示
		/// </summary>
		/// <param name="show"></param>
		public void SaveSecondCategoryShow(bool show)
		{
			// Stored as the text "True" or "False" from bool.ToString.
			_dictionaryService.SaveConfig("secondCategoryShow", show.ToString());
		}

		/// <summary>
		/// 获取商品是否图片格式
		/// </summary>
		/// <returns></returns>
		public bool IsPictureMode()
		{
			// Always returns true without reading the IsPictureMode value that SavePictureMode
			// writes.
			return true;
		}

		/// <summary>
		/// 保存商品是否图片格式
		/// </summary>
		/// <param name="isPictureMode"></param>
		public void SavePictureMode(bool isPictureMode)
		{
			_dictionaryService.SaveConfig("IsPictureMode", isPictureMode.ToString());
		}

		/// <summary>
		/// 添加商品搜索记录
		/// </summary>
		/// <param name="keys"></param>
		/// <returns></returns>
		public void SaveGoodsSearchHistory(ObservableCollection<string> keys)
		{
			// The whole collection is stored as JSON under one key, replacing any earlier history.
			_dictionaryService.SaveConfig("ShoppingCartSearchHistory", keys.ToJson());
		}

		/// <summary>
		/// 获取商品搜索记录
		/// </summary>
		/// <returns></returns>
		public ObservableCollection<string> GetGoodsSearchHistory()
		{
			var value = _dictionaryService.GetConfigValue("ShoppingCartSearchHistory");
			if (string.IsNullOrEmpty(value))
			{
				// A missing or empty value yields a new, empty collection rather than null.
				return new ObservableCollection<string>();
			}
			return value.ToObject<ObservableCollection<string>>();
		}
	}
}
