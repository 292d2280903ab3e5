/*
 * Reads EnumMetaAttribute metadata from enum fields into lists ordered by Order, turns those lists
 * into value/text pairs, parses enum strings with a fallback, and maps between PaymentType and
 * OnlinePaymentMethodType in both directions. The two mapping switches mirror each other for seven
 * members, so those seven round-trip; anything else falls to None or Default. Payment code strings
 * are turned into display names separately.
 */
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Infrastructure.Model;
using System.Collections.Generic;
using System.Linq;

namespace MiveDor.Cashier.Infrastructure.Helper
{
    public static class EnumUtil
    {
        /// <summary>
        /// 获取整个枚举的元数据，元数据用EnumMetaAttribute自定义属性表达
        /// </summary>
        /// <returns>括号中的数值表示某一枚举项的多语言资源索引</returns>
        public static List<EnumMetaAttribute> GetEnumMetas(System.Type enumType)
        {
            List<EnumMetaAttribute> metaList = new List<EnumMetaAttribute>();
            // Only fields that carry the attribute are kept, and the first such attribute on a
            // field is the one used.
            foreach (var fi in enumType.GetFields())
            {
                //筛选有EnumMetaAttribute自定义属性的枚举项
                var attrType = typeof(EnumMetaAttribute);
                var attributes = fi.GetCustomAttributes(attrType, false);
                if (attributes.Length > 0)
                {
                    //表示某一枚举值 与 某一枚举描述 之间的绑定
                    EnumMetaAttribute meta = (EnumMetaAttribute)attributes[0];
                    // The field's numeric value is written into the attribute object's Value,
                    // which the pair methods below use as the key.
                    meta.Value = (int)fi.GetValue(null);
                    metaList.Add(meta);
                }
            }

            // List.Sort is not stable, so members with equal Order may come back in any relative
            // order.
            metaList.Sort(delegate (EnumMetaAttribute x, EnumMetaAttribute y)
            {
                return x.Order.CompareTo(y.Order);
            });
            return metaList;
        }

        public static List<KeyValueItem> GetValueDescriptions(System.Type enumType)
        {
            // Keys are the numeric value as text, e.g. "1", not the member name.
            return GetEnumMetas(enumType).Select(o => new KeyValueItem(o.Value.ToString(), o.Description)).ToList();
        }

        public static List<KeyValueItem> GetValueNames(System.Type enumType)
        {
            return GetEnumMetas(enumType).Select(o => new KeyValueItem(o.Value.ToString(), o.Name)).ToList();
        }

        public static T Parse<T>(this string enumValue, T defaultValue = default) where T : struct
        {
            // Enum.TryParse accepts member names (case-sensitive) and numeric strings, and a
            // number with no defined member still succeeds; null, empty or unknown names give
            // defaultValue.
            bool hasOption = System.Enum.TryParse(enumValue, out T result);
            return hasOption ? result : defaultValue;
        }

        public static OnlinePaymentMethodType GetOnlinePaymentType(PaymentType paymentType)
        {
            switch (paymentType)
            {
                case PaymentType.Alipay:
                    return OnlinePaymentMethodType.Alipay;

                case PaymentType.WeChat:
                    return OnlinePaymentMethodType.Wechat;

                case PaymentType.YunPay:
                    return OnlinePaymentMethodType.YunShanFu;
                case PaymentType.BestPay:
                    return OnlinePaymentMethodType.BestPay;
                case PaymentType.Other:
                    return OnlinePaymentMethodType.Other;
                case PaymentType.QrCode:
                    return OnlinePaymentMethodType.QrCode;
                case PaymentType.Scan_N7:
                    return OnlinePaymentMethodType.Scan_N7;
                // Any value without a case above, such as PaymentType.Default, maps to None.
                default:
                    return OnlinePaymentMethodType.None;
            }
        }

        public static PaymentType GetPaymentType(OnlinePaymentMethodType onlinePaymentMethodType)
        {
            switch (onlinePaymentMethodType)
            {
                case OnlinePaymentMethodType.Alipay:
                    return PaymentType.Alipay;

                case OnlinePaymentMethodType.Wechat:
                    return PaymentType.WeChat;

                case OnlinePaymentMethodType.YunShanFu:
                    return PaymentType.YunPay;

                case OnlinePaymentMethodType.BestPay:
                    return PaymentType.BestPay;

                case OnlinePaymentMethodType.Other:
                    return PaymentType.Other;

                case OnlinePaymentMethodType.QrCode:
                    return PaymentType.QrCode;

                case OnlinePaymentMethodType.Scan_N7:
                    return PaymentType.Scan_N7;

                // None and every other unmatched value return PaymentType.Default, so Default maps
                // to None and back to Default.
                default:
                    return PaymentType.Default;
            }
        }
        public static string GetOnlinePaymentTypeDesc(this string pay_type)
        {
            if (string.IsNullOrEmpty(pay_type))
                return "";
            // Codes match only as exact strings, so "10" is not read as "010"; an unknown code
            // gives the same empty result as null.
            switch (pay_type)
            {
                case "010": return "微信";
                case "020": return "支付宝";
                case "060": return "QQ钱包支付";
                case "070": return "百度钱包支";
                case "080": return "京东钱包支";
                case "090": return "口碑支付";
                case "100": return "翼支付";
                case "110": return "银联云闪付";
                case "120": return "龙支付";
                case "140": return "和包支付";
                case "150": return "福卡支付";
                case "160": return "数字人民币";
                case "170": return "招行支付";

                case "180": return "微信企业付";
                case "190": return "支付宝企业付";
                case "200": return "微信B2B支付";
            }
            return "";
        }
    }
}
