/*
 * Stateless helpers used around scale uploads. They check and pad the leading code (barcodeSign)
 * that prefixes product codes, clamp a label number into 0–99 with a fallback, and build a
 * readable tag that names a scale in messages.
 */
using System;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Peripherals.BarcodeScales;

namespace MiveDor.Cashier.Device.BarcodeScale
{
    /// <summary>
    /// 条码秤辅助类
    /// </summary>
    public static class BarcodeScaleHelper
    {
        /// <summary>
        /// 获取新特性传给条码秤的商品的对应前置码
        /// <para>EAN-13（AI 码） 传秤编码规则:</para>
        /// <para>1.传秤编码为长度等于13的数字字符串，并以前置码开头（前置码即为条码秤商品ToBalance()需要传入的barcodeSign参数）；</para>
        /// <para>2.一般条码秤限制传秤编码最大前置码长度10，且条码秤商品的传秤编码第8位以下不能有字母字符；</para>
        /// </summary>
        public const int MaxLeadingProductCodeLength = 7;

        /// <summary>
        /// 前置码是否有效
        /// <para>EAN-13（AI 码） 传秤编码规则:</para>
        /// <para>1.传秤编码为长度等于13的数字字符串，并以前置码开头（前置码即为条码秤商品ToBalance()需要传入的barcodeSign参数）；</para>
        /// <para>2.一般条码秤限制传秤编码最大前置码长度10，且条码秤商品的传秤编码第8位以下不能有字母字符；</para>
        /// </summary>
        /// <param name="barcode"></param>
        /// <param name="barcodeSign"></param>
        /// <returns></returns>
        public static bool IsValidProductCode(string barcode, string barcodeSign)
        {
            if (barcodeSign.IsNullOrEmpty() || barcode.IsNullOrEmpty())
                return false;
            // Once both strings are non-empty, only the barcode length decides the result,
            // whatever barcodeSign contains. For example, "123456" passes and "1234567" fails.
            return barcode?.Length <= 6;
        }

        /// <summary>
        /// 获取商品条码的前置码
        /// <para> 新规则要求传秤编码前面添加AA</para>
        /// <para>例：</para>
        /// <para>AA 211 2700 000 08 02</para>
        /// </summary>
        /// <param name="barcodeSign"></param>
        /// <param name="paddingChar"></param>
        /// <returns></returns>
        public static string GenerateLeadingProductCode(string barcodeSign, char paddingChar = 'A')
        {
            // Pads the sign with paddingChar up to MaxLeadingProductCodeLength. "21" gets 7 - 2 =
            // 5 pad characters and returns "21AAAAA", while a null or empty sign yields "AAAAAAA".
            // A sign longer than 7 makes paddingCount negative, and PadRight then throws
            // ArgumentOutOfRangeException.
            var paddingCount = MaxLeadingProductCodeLength - (barcodeSign.IsNotNullAndEmpty() ? barcodeSign.Length : 0);
            return barcodeSign + "".PadRight(paddingCount, paddingChar);
        }

        public static int GetValidLabelNo(string settedValue, string defaultValue)
        {
            int labelNoValue;
            // settedValue is used only if it parses to an integer from 0 to 99, so "12" gives 12.
            // Values such as "150", "-1" or "abc" fall back to defaultValue, which is not
            // range-checked here.
            var labelNo = (settedValue.IsNotNullAndEmpty() && int.TryParse(settedValue, out labelNoValue) && labelNoValue >= 0 && labelNoValue <= 99)
                    ? labelNoValue.ToString()
                    : defaultValue;
            return labelNo.ToInt(0);
        }
        /// <summary>
        /// 条码秤的唯一标识
        /// </summary>
        /// <param name="scaleItem"></param>
        /// <returns></returns>
        public static string GetFriendlyTag(BarcodeScaleItem scaleItem)
        {
            if (scaleItem == null)
                return "";
            // The port is added after a colon only when it is set; otherwise the tag shows just
            // the model description and the IP.
            return $"条码秤[{scaleItem.ScaleModel.GetDescription()} {scaleItem.IpAddress}{(scaleItem.Port.IsNotNullAndEmpty()?":"+scaleItem.Port:"")}]";
        }
    }
}
