/*
 * Provides payment-mode data to the cashier. Rows are read from pos_pay_mode through a DAL, and
 * the payModel settings row is removed through DictionaryService. The sale, recharge and once-card
 * lists combine a shared base SQL clause with one usage flag. The two "all methods" lists are
 * filtered in memory and then get extra entries inserted or removed according to the N7 settings,
 * the current user and school pay availability. The cash-box checks only count matching rows. The
 * channel pay settings are assembled from terminal values rather than read from storage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mapster;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Data.Sql;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.DesignPatterns;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Pay;
using NLog;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Model.Context;

namespace MiveDor.Cashier.Service.Sys
{
	/// <summary>
	/// Reachable through the Singleton base, but the constructor is public, so other instances can
	/// exist. Each instance owns its own DictionaryService, DAL and UserService.
	/// </summary>
	public class PayConfigService : Singleton<PayConfigService>
	{
		private readonly DictionaryService _dictionaryService;
		private readonly EntityBaseDAL<PosPayMode> _payModeDal;
		private readonly UserService _userService;
		private static readonly NLog.Logger _logger = LogManager.GetCurrentClassLogger();

        public PayConfigService()
		{
			_userService = new UserService();
			_dictionaryService = new DictionaryService();
			_payModeDal = new EntityBaseDAL<PosPayMode>();
		}

		public void DeleteOnlinePayConfig()
		{
			_dictionaryService.DeleteByKey("payModel");
		}

		/// <summary>
		/// 获取在线合作商下单配置
		/// </summary>
		/// <returns></returns>
		public ChannelPayConfig GetOnlinePayConfig(bool forceErrorNotExists = false)
		{
			// Built fresh on each call from PosInfo and ApplicationConfig, so it reflects their
			// current values. No stored row is consulted.
			var result = new ChannelPayConfig()
			{
				ChannelSign = "mivedor",
				Channel = PayChannelEnum.mivedor,
				ChannelName = "扫呗支付"
			};

			var configValue = new Dictionary<string, string>();
			configValue.Add("merchant_no", PosInfo.MerchantNo);
			configValue.Add("terminal_id", PosInfo.TerminalNo);
			configValue.Add("token", PosInfo.Token);
			configValue.Add("api_url", ApplicationConfig.Pay);
			result.ConfigItems = configValue;
			return result;
		}

		/// <summary>
		/// 根据web标识查询基本付款方式
		/// </summary>
		/// <param name="paymentSign"></param>
		/// <returns></returns>
		public PosPayMode GetPayModeBySign(string paymentSign, bool forceErrorNotExists = true)
		{
			var sql = "select * from pos_pay_mode where pmSign=@paymentSign";
			PosPayMode payMode = _payModeDal.GetBySql(sql, new { paymentSign });
			// With the default of true, a missing sign throws ServiceException. Passing false
			// returns null instead.
			if (forceErrorNotExists && payMode == null)
			{
				throw new ServiceException($"付款方式{paymentSign}不存在");
			}

			return payMode;
		}

		/// <summary>
		/// 获取基础付款方式
		/// </summary>
		/// <returns></returns>
		public List<PosPayMode> GetCustomPayMethodsForSale()
		{
			// The reception flag is accepted whether it is stored as the text 'true' or as 1.
			var condition = GetBasicValidClause().And("(pmReception='true' or pmReception=1)").Build();
			return _payModeDal.GetListByWhere(condition);
		}

		public void CheckForSale(PosPayMode payMode)
		{
			Assert.NotNull(payMode, "支付方式不存在");
			// Rejects a null mode and any mode whose Pmreception flag is off, naming the mode in
			// the message.
			Assert.True(payMode.Pmreception, () => $"支付方式[{payMode.Pmname}]设置了不可在前台销售时使用");
		}

		/// <summary>
		/// 获取在线合作的所有支付方式，除去九大基础支付手段
		/// </summary>
		/// <returns></returns>
		public List<PosPayMode> GetAllPayMethods()
		{
			// The whole table is loaded and then filtered in memory to non-deleted rows usable at
			// reception, ordered by Sort.
			var payMethods = _payModeDal.GetAll()
				.Where(o => !o.DeleteFlag && o.Pmreception)
				.OrderBy(o => o.Sort)
				.ToList();
			payMethods = payMethods ?? new List<PosPayMode>();

			// The N7 entry is added only when the feature is on, a code is set and the current
			// user is the configured N7 user. It is a MiveDorPosPayMode, which fits in this list
			// because it derives from PosPayMode.
			if (GlobalObject.SaleConfig.IsOpenN7DH &&
				!string.IsNullOrEmpty(GlobalObject.SaleConfig.N7DHCode) &&
				Global.UserInfo.userId.Equals(GlobalObject.SaleConfig.N7UserId))
			{
				if (!payMethods.Where(x => x.Pmsign == "N7").Any())
				{
					var item = new MiveDorPosPayMode()
					{
						Pmname = "碰一碰",
						Pmsign = "N7"
					};
					payMethods.Insert(0, item);
				}
			}

			// 添加校园通
			if (_userService.SchoolPayCanUse())
			{
				if (!payMethods.Where(x => x.Pmsign == "10").Any())
				{
					var item = new PosPayMode()
					{
						Pmname = "扫呗校园通",
						Pmsign = "10",
						Pmreception = true
					};
					payMethods.Insert(0, item);
				}
			}
			else
			{
				var schoolPays = payMethods.Where(x => x.Pmsign == "10").ToList();
				if (schoolPays.IsNotNullAndEmpty())
				{
					foreach (var schoolPay in schoolPays)
					{
						payMethods.Remove(schoolPay);
					}
				}
			}

			return payMethods;
		}

		/// <summary>
		/// 获取在线合作的所有支付方式，除去九大基础支付手段
		/// </summary>
		/// <returns></returns>
		public List<MiveDorPosPayMode> GetMiveDorAllPayMethods()
		{
			var list = _payModeDal.GetAll().Where(o => !o.DeleteFlag && o.Pmreception).OrderBy(o => o.Sort).ToList();
			// The rows are mapped to MiveDorPosPayMode with Mapster, and then the same N7 and
			// school pay rules as GetAllPayMethods are applied.
			var miveDorPosPays = list.Adapt<List<MiveDorPosPayMode>>();
			miveDorPosPays = miveDorPosPays ?? new List<MiveDorPosPayMode>();

			if (GlobalObject.SaleConfig.IsOpenN7DH &&
				!string.IsNullOrEmpty(GlobalObject.SaleConfig.N7DHCode) &&
				Global.UserInfo.userId.Equals(GlobalObject.SaleConfig.N7UserId))
			{
				if (!miveDorPosPays.Where(x => x.Pmsign == "N7").Any())
				{
					var item = new MiveDorPosPayMode()
					{
						Pmname = "碰一碰",
						Pmsign = "N7"
					};
					miveDorPosPays.Insert(0, item);
				}
			}

			// 添加校园通
			if (_userService.SchoolPayCanUse())
			{
				if (!miveDorPosPays.Where(x => x.Pmsign == "10").Any())
				{
					var item = new MiveDorPosPayMode()
					{
						Pmname = "扫呗校园通",
						Pmsign = "10",
						Pmreception = true
					};
					miveDorPosPays.Insert(0, item);
				}
			}
			else
			{
				var schoolPays = miveDorPosPays.Where(x => x.Pmsign == "10").ToList();
				if (schoolPays.IsNotNullAndEmpty())
				{
					foreach (var schoolPay in schoolPays)
					{
						miveDorPosPays.Remove(schoolPay);
					}
				}
			}

			return miveDorPosPays;
		}

		public List<PosPayMode> GeCustomPaymentMethodsForRecharge()
		{
			// Here the recharge flag is compared as text, either 'true' or '1'.
			var condition = GetBasicValidClause().And("(pmRecharge='true' or pmRecharge='1')").Build();
			return _payModeDal.GetListByWhere(condition);
		}

		public List<PosPayMode> GeCustomPaymentMethodsForOnceCard()
		{
			// Only the text value 'true' matches here.
			var condition = GetBasicValidClause().And("secondaryCard='true'").Build();

			return _payModeDal.GetListByWhere(condition);
		}

		/// <summary>
		/// 基础筛选子句
		/// </summary>
		/// <returns></returns>
		private SqlClause GetBasicValidClause()
		{
			// The base filter keeps only rows with masterId, builtIn and deleteFlag all 0 and a
			// numeric sign of at least 20, sorted by sort. A sign such as 25 passes, while 10 is
			// excluded.
			return SqlClause.New()
				.And("masterId=0 AND builtIn=0 and deleteFlag=0 and cast(pmSign as int)>=20")
				.OrderBy("sort asc");

		}

		public bool GetSearchOpenCashBoxCount(string payNos)
		{
			// payNos is placed into IN (...) as given, so it must already be a formatted list.
			// When it is empty, no condition is passed and the count is not limited to openCashBox
			// rows.
			var condition = "";
			if (!string.IsNullOrEmpty(payNos))
			{
				//payNos已经查到改销售能用的付款方式
				condition = $" where  pmSign in ({payNos}) and openCashBox=1";
			}
			var count = _payModeDal.GetCount(condition);
			// True when at least one matching row exists.
			if (count <= 0)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		public bool GetOpenCashBox(string pmSign)
		{
			var condition = "";
			if (!string.IsNullOrEmpty(pmSign))
			{
				// A single sign is quoted here, with single quotes doubled. An empty sign likewise
				// counts with no condition.
				condition = $" where  pmSign ='{pmSign.Replace("'", "''")}' and openCashBox=1";
			}
			var count = _payModeDal.GetCount(condition);
			if (count <= 0)
			{
				return false;
			}
			else
			{
				return true;
			}
		}
	}
}
