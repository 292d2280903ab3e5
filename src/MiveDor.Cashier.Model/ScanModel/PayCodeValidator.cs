/*
 * Sorts a scanned payment code by its length and first two digits and reports the result in a
 * PayCodeModel. ValidatePayCode first turns away codes flagged by the EAN-13 and URL helper
 * checks, then empty, short and non-digit codes. Only after that does it try the wallet prefix and
 * length rules, in a fixed order, returning at the first match. Exceptions are caught and copied
 * into ErrorMsg, so the method always returns a model instead of throwing.
 */
using MiveDor.Cashier.Common.Enums;
using System;
using System.Text.RegularExpressions;

namespace MiveDor.Cashier.Model.ScanModel
{
    /// <summary>
    /// 付款码验证器
    /// </summary>
    public class PayCodeValidator
    {
        /// <summary>
        /// 验证付款码
        /// </summary>
        /// <param name="payCode"></param>
        /// <returns></returns>
        public PayCodeModel ValidatePayCode(string payCode)
        {
            // The result starts as a failure with PayType Default, so every early return below
            // reports IsOk false unless a later rule sets it.
            PayCodeModel result = new PayCodeModel();
            result.IsOk = false;
            result.PayCode = payCode;
            result.PayType = PaymentType.Default;
            try
            {
                #region 特殊场景处理
                // These helper checks run ahead of the empty test, so they receive the raw value
                // first. The first two share the same message, and any exception they raise ends
                // in the catch block.
                if (MiveDor.Cashier.Infrastructure.Text.BarcodeUtil.IsEAN13(payCode))
                {
                    result.ErrorMsg = "系统检测到您可能误扫了商品条形码，请扫顾客付款码";
                    return result;
                }
                if (Infrastructure.Helper.StringUtils.IsUrlLeading(payCode))
                {
                    result.ErrorMsg = "系统检测到您可能误扫了商品条形码，请扫顾客付款码";
                    return result;
                }
                if (Infrastructure.Helper.StringUtils.IsWechatUrl(payCode))
                {
                    result.ErrorMsg = "系统检测到您可能误扫了顾客的收款码，请扫顾客付款码";
                    return result;
                }
                // Null or empty input returns with no ErrorMsg, unlike the flagged cases above.
                if (string.IsNullOrEmpty(payCode))
                {
                    return result;
                }
                #endregion

                // Codes shorter than 16 characters fail without a message, since 16 is the
                // shortest length any rule below accepts.
                if (payCode.Length < 16)
                {
                    return result;
                }
                // A letter or sign anywhere in the code fails this match and returns with IsOk
                // false.
                Regex r = new Regex("^[0-9]+$");
                Match m = r.Match(payCode);
                if (!m.Success)
                {
                    return result;
                }
                // The two-digit prefix drives every rule below. For example, 134567890123456789
                // (18 digits, prefix 13) is classed as WeChat, and 2812345678901234 (16 digits,
                // prefix 28) as Alipay.
                var quaterCode = payCode.Substring(0, 2);
                //微信：10、11、12、13、14、15、16
                if (payCode.Length == 18)
                {
                    if (quaterCode == "10" || quaterCode == "11" || quaterCode == "12" || quaterCode == "13" || quaterCode == "14" || quaterCode == "15" || quaterCode == "16")
                    {
                        result.IsOk = true;
                        result.PayType = PaymentType.WeChat;
                        return result;
                    }
                }
                //支付宝：25，26，27，28，29，30
                if (payCode.Length >= 16 && payCode.Length <= 24)
                {
                    // This rule accepts any length from 16 to 24, so it is the only one that can
                    // match codes of 16, 17 or 20 to 24 digits.
                    if (quaterCode == "25" || quaterCode == "26" || quaterCode == "27" || quaterCode == "28" || quaterCode == "29" || quaterCode == "30")
                    {
                        result.IsOk = true;
                        result.PayType = PaymentType.Alipay;
                        return result;
                    }
                }
                //QQ，银联，苏宁易付宝
                if (payCode.Length == 18)
                {
                    // This block shares length 18 with the WeChat rule, so it is reached only for
                    // prefixes outside 10 to 16 and 25 to 30.
                    if (quaterCode == "51")
                    {
                        result.IsOk = true;
                        result.PayType = PaymentType.UQrCode;
                        return result;
                    }
                    else if (quaterCode == "91" || quaterCode == "81" || quaterCode == "50" || quaterCode == "60")
                    {
                        // Prefixes 91, 81, 50 and 60 are accepted but keep PayType Default, so
                        // callers get IsOk true with no specific wallet type.
                        result.IsOk = true;
                        return result;
                    }
                }
                //京东支付
                if (payCode.Length == 19)
                {
                    // A 19-digit code passes here only with prefix 62. Any other prefix outside 25
                    // to 30 falls through and stays invalid.
                    if (quaterCode == "62")
                    {
                        result.IsOk = true;
                        result.PayType = PaymentType.JD;
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                // ErrorMsg takes the exception text, while PayCode keeps the raw input and PayType
                // keeps whatever was set before the failure.
                result.IsOk = false;
                result.ErrorMsg = ex.Message;
            }
            return result;
        }
    }
}
