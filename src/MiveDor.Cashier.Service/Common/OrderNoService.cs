/*
 * Generates document numbers in four parts: a yyMMdd date, a two-digit business code, eight digits
 * mixed from tenant, store, POS, device and a per-process id, then a daily serial of at least four
 * digits. Serials are kept in the local dictionary store under sn_{code}_{date} keys, so each day
 * starts a fresh sequence. GenerateTradeNo appends a separate two-digit counter cycling 01 to 99
 * to an existing order number. Until ConfigDeviceId sets a device id, a random GUID fixed for the
 * process is used.
 */
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Service.Sys;
using System;

namespace MiveDor.Cashier.Service.Common
{
    public static class OrderNoService
    {
        /// <summary>
        /// 序列号长度，单据编号最后的位数，通过该位数级的自增，模拟序列化
        /// </summary>
        private const int SerialLength = 4;

        /// <summary>
        /// 交易序列长度
        /// </summary>
        private const int TradeSerialLength = 2;

        private const string TradeSerialKey = "sn_trade_serial";

        /// <summary>
        /// 出入款编号业务号，入款和出款编号相同，故选择66
        /// </summary>
        private const string ShiftBizCode = "66";

        private static string _deviceId;

        private static readonly DictionaryService _dictionaryService = new DictionaryService();
        private static readonly string DefaultDeviceId = Guid.NewGuid().ToString();
        private static readonly string GlobalUniqueId = RandomUtil.GetGuid();

        public static void ConfigDeviceId(string deviceId)
        {
            _deviceId = deviceId;
        }

        public static string GenerateSaleOrderNo()
        {
            return GenerateOrderNo(Model.Enums.TradeOrderType.SaleSale);
        }

        public static string GenerateShiftNo()
        {
            return GenerateOrderNo(ShiftBizCode);
        }

        public static string GenerateOrderNo(Model.Enums.TradeOrderType tradeOrderType = Model.Enums.TradeOrderType.SaleSale)
        {
            // The enum's numeric value is padded to two digits, e.g. 5 becomes "05".
            var businessCode = ((int)tradeOrderType).ToString().PadLeft(2, '0');

            var date = DateTime.Today.ToString("yyMMdd");
            var serialNo = GenerateSerial(tradeOrderType, date);

            return GenerateOrderNoCore(businessCode, date, serialNo);
        }

        private static string GenerateOrderNoCore(string businessCode, string date, string serialNo)
        {
            //获取各个编码的hash值，尽量取尾部值，以保证前8位数唯一
            var storeHashVal = GetSubHashValue(Global.UserInfo.user_info.storeCode ?? "", 4);
            var posNoHashVal = GetSubHashValue(Global.UserInfo.user_info.posNo ?? "", 2);
            var deviceHashVal = GetSubHashValue(_deviceId ?? DefaultDeviceId, 5);
            var globalUniqueHashVal = GetSubHashValue(GlobalUniqueId, 6);

            // The numeric tenant code and the hash parts are summed, then right-padded with zeros
            // to eight digits or cut to the last eight. For example, 123456 becomes 12345600 and
            // 1234567890 becomes 34567890.
            var combineNum = Global.UserInfo.user_info.tenantCode.ToInt() + storeHashVal + posNoHashVal + deviceHashVal + globalUniqueHashVal;
            var combineStr = combineNum.ToString().PadRight(8, '0');

            // 获取最后八位
            if (combineStr.Length > 8)
            {
                combineStr = combineStr.Substring(combineStr.Length - 8);
            }

            return date + businessCode + combineStr + serialNo;
        }

        public static string GenerateOrderNo(string businessCode)
        {
            var date = DateTime.Today.ToString("yyMMdd");
            var serialNo = GenerateSerial(businessCode, date);

            return GenerateOrderNoCore(businessCode, date, serialNo);
        }

        public static string GenerateTradeNo(string businessOrderNo)
        {
            Infrastructure.Validation.Assert.NotNullAndEmpty(businessOrderNo, () => "businessOrderNo参数不能为空");

            // The counter is reset to 0 when it is outside 0 to 98, then incremented and saved
            // before use. It therefore runs 1 to 99 and starts again; a stored 99 yields the
            // suffix "01".
            var tradeSerialNo = _dictionaryService.GetConfigInt(TradeSerialKey, 0);

            if (tradeSerialNo < 0 || tradeSerialNo >= 99)
            {
                tradeSerialNo = 0;
            }

            tradeSerialNo++;

            _dictionaryService.SaveConfig(TradeSerialKey, tradeSerialNo.ToString());

            var serialNoStr = tradeSerialNo.ToString().PadLeft(TradeSerialLength, '0');

            return businessOrderNo + serialNoStr;
        }

        /// <summary>
        /// Numeric strings are used as they are; others are replaced by the absolute value of their
        /// string hash. Leading zeros are dropped, then the digits are right-padded with zeros or
        /// cut to their last subLength digits. So "0123" with 4 gives 1230, and "987654" with 2
        /// gives 54.
        /// </summary>
        private static int GetSubHashValue(string rawString, int subLength)
        {
            var value = NumberUtil.IsInteger(rawString) ? rawString : Math.Abs(rawString.GetHashCode()).ToString();
            value = value.TrimStart('0');

            string hashVal;

            if (value.Length < subLength)
            {
                hashVal = value.PadRight(subLength, '0');
            }
            else if (value.Length > subLength)
            {
                hashVal = value.Substring(value.Length - subLength);
            }
            else
            {
                hashVal = value;
            }

            return Math.Abs(hashVal.ToInt());
        }

        private static string GenerateSerial(Model.Enums.TradeOrderType orderType, string date)
        {
            var dbKey = $@"sn_{(int)orderType}_{date}";
            var snString = _dictionaryService.GetConfigValue(dbKey);

            // If today's key is empty, a value under the older key without a date is moved to
            // today's key and the old key deleted. The sequence then continues instead of
            // restarting.
            if (snString.IsNullOrEmpty())
            {
                var oldSnKey = $@"sn_{(int)orderType}";
                snString = _dictionaryService.GetConfigValue(oldSnKey);
                if (snString.IsNotNullAndEmpty())
                {
                    _dictionaryService.SaveConfig(dbKey, snString);
                    _dictionaryService.DeleteByKey(oldSnKey);
                }
            }

            return GenerateSerialCore(dbKey, snString);
        }

        private static string GenerateSerialCore(string newSnKey, string snString)
        {
            var snNumber = snString.IsNullOrEmpty() ? 0 : snString.ToInt();

            // The step comes from RandomUtil.NextInt(1, 4) rather than a fixed 1. The new value is
            // saved before returning, and padded to at least four digits, so 7 becomes "0007";
            // values past 9999 are not truncated.
            snNumber += RandomUtil.NextInt(1, 4);

            var newSnString = snNumber.ToString();

            _dictionaryService.SaveConfig(newSnKey, newSnString);

            return newSnString.PadLeft(SerialLength, '0');
        }

        /// <summary>
        /// Unlike the enum overload, a string business code gets no move from an undated key.
        /// </summary>
        public static string GenerateSerial(string businessCode, string date)
        {
            var newSnKey = $@"sn_{businessCode}_{date}";
            var snString = _dictionaryService.GetConfigValue(newSnKey);

            return GenerateSerialCore(newSnKey, snString);
        }
    }
}
