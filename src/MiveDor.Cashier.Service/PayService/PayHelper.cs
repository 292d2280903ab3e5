/*
 * Classifies payment input at the cashier: it recognises scanned pay codes by length and leading
 * digits, splits a code prefixed by an extra amount, and maps between online payment types,
 * payment signs and payment method values. It also filters custom pay modes and tells whether a
 * channel trade status is final. Every member is static and keeps no state.
 */
using System;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Helper;
using Mapster;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Infrastructure.Extensions;
using System.Collections.Generic;

namespace MiveDor.Cashier.Service.PayService
{
    /// <summary>
    /// 支付相关功能助手类
    /// </summary>
    public static class PayHelper
    {
        #region 扫码支付相关方法

        /// <summary>
        /// 支付码长度不可少于18位
        /// </summary>
        public const int PayCodeMinLength = 18;
        /// <summary>
        /// Both equal PayCodeMinLength, so the Wechat, Alipay and Douyin rules in EvaluatePayCode
        /// accept exactly 18 digits.
        /// </summary>
        private const int WechatCodeLength = 18;
        private const int AliapyCodeLendth = 18;

        #region 支付类型判断
        /// <summary>
        /// 是否移动支付
        /// </summary>
        /// <param name="paySign"></param>
        /// <returns></returns>
        public static bool IsMobilePay(string paySign)
        {
            // "01" is the sign MapToPaymentSign gives every mobile type: Wechat, Alipay, Douyin
            // and MobilePay.
            return paySign == "01";
        }

        /// <summary>
        /// 是否移动支付
        /// </summary>
        /// <param name="paymentMethod"></param>
        /// <returns></returns>
        public static bool IsMobilePay(MiveDorPaymentMethod paymentMethod)
        {
            // Only Scan counts as mobile here; every other value returns false.
            switch (paymentMethod)
            {
                case MiveDorPaymentMethod.Scan:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// 是否现金支付（通过金额判断）
        /// </summary>
        /// <param name="amountString"></param>
        /// <returns></returns>
        public static bool IsCashPayByAmount(string amountString)
        {
            if (amountString.IsNullOrEmpty())
            {
                return false;
            }
            // Any string that parses as a decimal from 0 to 99999999.99 counts, so "12.50" is true
            // while "-1" or "abc" is false.
            if (decimal.TryParse(amountString, out var amount))
            {
                if (amount >= 0 && amount <= 99999999.99M)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        ///评估最小支付码值
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static Tuple<bool, string, OnlinePaymentMethodType> EvaluatePayCode(string code)
        {
            // Item1 tells success; on failure Item2 is a message, on success it is the payment
            // sign for the detected type. Checks run in order: empty, shorter than 18, not all
            // digits, then prefix rules.
            if (string.IsNullOrEmpty(code))
            {
                return Tuple.Create(false, "支付码为空", OnlinePaymentMethodType.None);
            }
            if (code.Length < PayCodeMinLength)
            {
                return Tuple.Create(false, "长度不足，非支付码", OnlinePaymentMethodType.None);
            }
            if (!StringUtils.IsNumber(code))
            {
                return Tuple.Create(false, "非全数字", OnlinePaymentMethodType.None);
            }
            // Prefixes 10 to 15 mean Wechat, 25 to 30 Alipay and 51 Douyin, each only at exactly
            // 18 digits; prefix 62 means MobilePay at any length of 18 or more. A 19-digit code
            // starting with 13 therefore falls through every rule and is unknown.
            var topCode = code.Substring(0, 2);
            if (code.Length == WechatCodeLength)
            {
                if (topCode == "10" || topCode == "11" ||
                    topCode == "12" || topCode == "13" ||
                    topCode == "14" || topCode == "15")
                {
                    return Tuple.Create(true, "05", OnlinePaymentMethodType.Wechat);
                }
            }
            if (code.Length == AliapyCodeLendth)
            {
                if (topCode == "25" || topCode == "26" ||
                    topCode == "27" || topCode == "28" ||
                    topCode == "29" || topCode == "30")
                {
                    return Tuple.Create(true, "04", OnlinePaymentMethodType.Alipay);
                }
            }
            if (code.Length == AliapyCodeLendth)
            {
                if (topCode == "51")
                {
                    return Tuple.Create(true, "12", OnlinePaymentMethodType.Douyin);
                }
            }
            // The only rule without a length check, so it is the only way a 19-digit code can
            // succeed.
            if (topCode == "62")
            {
                return Tuple.Create(true, "11", OnlinePaymentMethodType.MobilePay);
            }
            return Tuple.Create(false, "未知支付码", OnlinePaymentMethodType.None);
        }

        /// <summary>
        /// 解析混合支付码
        /// </summary>
        /// <param name="mixedCode"></param>
        /// <returns></returns>
        public static Tuple<bool, decimal/*4.额外支付金额*/,
            string/*3.真正的支付码*/,
            string/*2.支付方式*/,
            OnlinePaymentMethodType> EvaluateMixedPayCode(string mixedCode)
        {
            //0.通过长度简单判断
            if (mixedCode.Length < PayCodeMinLength)
            {
                return Tuple.Create(false, decimal.Zero, "", "", OnlinePaymentMethodType.None);
            }
            //1.先尝试以19位解析出支付码
            int payCodeLength = 19;
            // A 19-character tail is only taken when the input has at least 19 characters; otherwise the
            // empty string fails EvaluatePayCode and the 18-character path runs.
            var payCode = mixedCode.Length >= 19 ? mixedCode.Substring(mixedCode.Length - payCodeLength) : "";
            var res = EvaluatePayCode(payCode);
            if (!res.Item1)
            {
                //尝试以18位解析支付码
                payCodeLength = 18;
                // Example: "12" followed by the 18-digit code 134567890123456789 is 20 characters;
                // its 19-character tail starts with 21 and fails, while the 18-character tail
                // starts with 13 and is read as Wechat.
                payCode = mixedCode.Substring(mixedCode.Length - payCodeLength);
                res = EvaluatePayCode(payCode);
            }
            if (!res.Item1)
            {
                return Tuple.Create(false, decimal.Zero, "", "", OnlinePaymentMethodType.None);
            }
            //2.截取前面除支付码外所有的数字部分作为要额外支付的金额
            decimal.TryParse(mixedCode.Replace(payCode, ""), out var extraAmount);
            // The extra amount is what remains after removing the pay code, 12 in the example
            // above; an empty or unparsable remainder gives 0. Replace removes every occurrence of
            // the code, not only the tail.
            return Tuple.Create(true, extraAmount, payCode, res.Item2, res.Item3);
        }


        /// <summary>
        /// 从移动支付方式转化为支付标识
        /// </summary>
        /// <param name="mobilePaymentMethod"></param>
        /// <returns></returns>
        public static string MapToPaymentSign(OnlinePaymentMethodType mobilePaymentMethod)
        {
            // All four mobile types share sign 01, QrCode maps to 04 and Other to N7; None or any
            // other value raises.
            switch (mobilePaymentMethod)
            {
                case OnlinePaymentMethodType.Wechat: return "01";
                case OnlinePaymentMethodType.Alipay: return "01";
                case OnlinePaymentMethodType.Douyin: return "01";
                case OnlinePaymentMethodType.MobilePay: return "01";
                case OnlinePaymentMethodType.QrCode: return "04";
                case OnlinePaymentMethodType.Other: return "N7";
            }
            throw new ServiceException($"尚不支持的移动支付方式[{mobilePaymentMethod}]");
        }

        public static MiveDorPaymentMethod MapPaymentSignToPaymentType(string paymentSign)
        {
            if (paymentSign.IsNullOrEmpty())
            {
                return MiveDorPaymentMethod.None;
            }
            // Finds the member whose enum metadata Code equals the sign; a non-empty sign with no
            // match is treated as Cash, while an empty sign gives None.
            var enumMeta = EnumUtil.GetEnumMetas(typeof(MiveDorPaymentMethod)).Find(o => o.Code == paymentSign);
            if (enumMeta == null)
            {
                return MiveDorPaymentMethod.Cash;
            }
            return (MiveDorPaymentMethod)enumMeta.Value;
        }
        #endregion

        public static string ConvertPaymentMethodToUsualPayType(MiveDorPaymentMethod paymentMethod)
        {
            // Cash and the four mobile-style methods map to "1"; every other method maps to an
            // empty string.
            if (paymentMethod == MiveDorPaymentMethod.Cash ||
                paymentMethod == MiveDorPaymentMethod.Douyin ||
                paymentMethod == MiveDorPaymentMethod.Alipay ||
                paymentMethod == MiveDorPaymentMethod.Wechat ||
                paymentMethod == MiveDorPaymentMethod.Mobilepayment)
            {
                return 1.ToString();
            }
            return "";
        }
        #endregion

        #region 支付方式扩展操作
        public static List<PosPayMode> FindCustomPayModes(List<PosPayMode> allPayModes)
        {
            // Null or empty input yields a new empty list; otherwise a new list of the modes whose
            // BuiltIn is false.
            if (!allPayModes.IsNullOrEmpty())
            {
                return allPayModes.FindAll(o => o.BuiltIn == false);
            }
            return new List<PosPayMode>();
        }
        #endregion

        #region 支付通道状态
        public static bool IsStatusFinal(ChannelTradeStatus tradeStatus)
        {
            // Success, Failed and Closed are final; any other status is still open.
            return tradeStatus == ChannelTradeStatus.Success || IsStatusFailed(tradeStatus);
        }

        public static bool IsStatusFailed(ChannelTradeStatus tradeStatus)
        {
            return tradeStatus == ChannelTradeStatus.Failed || tradeStatus == ChannelTradeStatus.Closed;
        }
        #endregion
    }
}
