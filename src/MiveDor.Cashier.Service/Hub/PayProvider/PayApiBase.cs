/*
 * Base class for channel adapters that adds terminal registration on top of the IPayApi
 * operations, which subclasses implement. AddTerminalSmart derives a local terminal number from
 * the till id and looks for a number already stored under a key built from the merchant and that
 * local number. Only when none exists does it call the overridable AddTerminalCore, passing the
 * current location as the address. A non-empty number from that call is saved through the shared
 * DictionaryService, so later calls for the same merchant and till return it without contacting
 * the channel.
 */
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Service.Hub.Geo;
using MiveDor.Cashier.Service.Hub.Geo.Model;
using MiveDor.Cashier.Service.Hub.PayProvider.Model;
using MiveDor.Cashier.Service.Sys;
using System;
using System.Collections.Generic;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Infrastructure.DesignPatterns;

namespace MiveDor.Cashier.Service.Hub.PayProvider
{
    public abstract class PayApiBase : IPayApi
    {
        /// <summary>
        /// One static instance shared by every subclass and instance, used to read and save
        /// registered terminal numbers.
        /// </summary>
        private static readonly DictionaryService _dictionaryService = new DictionaryService();

        /// <summary>
        /// Calls LoadGeoInfo on the singleton loader on every access; building the Address below
        /// reads this property four times.
        /// </summary>
        protected GeoInfo Geo
        {
            get { return Singleton<GeoLoader>.Instance.LoadGeoInfo(); }
        }

        public AddTerminalResult AddTerminalSmart(PayParam param)
        {
            var localTerminalNo = GetTerminalNo(param.PosId);

            AddTerminalResult result = new AddTerminalResult();

            // 首先判断此设备号是否已报备，如果没报备则进行报备
            string registerKey = ConfigUtils.ComposeKey("PayDeviceNumberRegister", MerchantNo,
                localTerminalNo);

            string deviceRegisterValue = _dictionaryService.GetConfigValue(registerKey);

            // A stored non-empty value means this till was registered before, so that value is
            // returned and AddTerminalCore is skipped.
            if (deviceRegisterValue.IsNotNullAndEmpty())
            {
                result.TerminalNo = deviceRegisterValue;
                return result;
            }

            bool isRegistered = false;
            try
            {
                var addTerminalParam = new AddTerminalParam
                {
                    LocalTerminalNo = localTerminalNo,
                    Address = Geo.Province + "-" + Geo.City + "-" + Geo.Region + "-" + Geo.Place
                };
                // Errors from the location lookup or from AddTerminalCore go to
                // ExceptionHandler.Handle. If Handle returns, the result comes back with no
                // TerminalNo and nothing is saved.
                var subResult = AddTerminalCore(param, addTerminalParam);
                if (subResult != null && subResult.TerminalNo.IsNotNullAndEmpty())
                {
                    isRegistered = true;
                    result.TerminalNo = subResult.TerminalNo;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "设备报备出错");
            }

            // The number is saved only when a non-empty one came back, so a failed or empty
            // attempt is tried again on the next call.
            if (isRegistered)
            {
                SetDeviceRegistered(registerKey, result.TerminalNo);
            }

            return result;
        }

        private static string GetTerminalNo(long posId)
        {
            // Passes the decimal text of PosId through SubstringFromLast(8).
            return posId.ToString().SubstringFromLast(8);
        }

        private static void SetDeviceRegistered(string registerKey, string terminalNo)
        {
            _dictionaryService.SaveConfig(registerKey, terminalNo);
        }

        /// <summary>
        /// The default registers nothing and returns an empty result, so AddTerminalSmart saves
        /// nothing unless a subclass overrides this method.
        /// </summary>
        protected virtual AddTerminalResult AddTerminalCore(PayParam param, AddTerminalParam addTerminalParam)
        {
            return new AddTerminalResult();
        }

        /// <summary>
        /// The default reports every terminal number as absent.
        /// </summary>
        public virtual bool IsTerminalExists(string terminalNo)
        {
            return false;
        }

        /// <summary>
        /// Forms part of the registration key, so stored terminal numbers are kept separate for
        /// each merchant.
        /// </summary>
        public abstract string MerchantNo { get; }

        public abstract ClosePayResult ClosePay(ClosePayParam param);

        public abstract void Config(IDictionary<string, string> payConfigItems);

        /// <summary>
        /// 支付
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public abstract PayResult Pay(PayParam param);

        public abstract PayQueryResult PayQuery(PayQueryParam param);

        public abstract RefundResult Refund(RefundParam param);

        public abstract RefundQueryResult RefundQuery(RefundQueryParam param);
    }
}
