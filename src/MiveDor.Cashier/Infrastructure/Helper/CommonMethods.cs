/*
 * Helpers for money formatting with away-from-zero rounding, named date ranges turned into
 * whole-day string pairs, text masking, JSON key reads, random strings, salted MD5 and parameter
 * signing, AES encryption and WPF bitmap conversion. Calls chain inward. ConvertAmountToString
 * goes to ConvertAmountDecimal and then ToRound. The enum date overload maps onto the name
 * overload, which uses StartOfWeek and FormatRange. GetSign feeds GetMD5, and SafeEncrypt and
 * SafeDecrypt build a key with BindKey before calling AESEncrypt or AESDecrypt, which use
 * CreateAes. The signing, crypto and random-string members are instance methods, but the class
 * holds no fields, so no state carries over between calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Media.Imaging;
using MiveDor.Cashier.Common.Enums;
using Newtonsoft.Json.Linq;

namespace MiveDor.Cashier.Infrastructure.Helper
{
    /// <summary>
    /// 常用方法：金额与时间格式、脱敏、签名、加解密
    /// </summary>
    public class CommonMethods
    {
        #region 金额

        /// <summary>
        /// 金额转为两位小数的字符串，如12.5为"12.50"
        /// </summary>
        public static string ConvertAmountToString(decimal amount)
        {
            return ConvertAmountDecimal(amount);
        }

        /// <summary>
        /// 金额(数字或数字文本)转为两位小数的字符串，无法转换时为"0.00"
        /// </summary>
        public static string ConvertAmountToString(object amount)
        {
            // The object is turned into a decimal by StringUtils.GetDecimal, so that method
            // decides how null or non-numeric values end up.
            return ConvertAmountDecimal(StringUtils.GetDecimal(amount));
        }

        /// <summary>
        /// 金额四舍五入保留两位小数，转为字符串，如12.345为"12.35"
        /// </summary>
        public static string ConvertAmountDecimal(decimal amount)
        {
            // The value is rounded before formatting, and InvariantCulture keeps '.' as the
            // separator whatever the Windows locale. 12.345 gives 12.35 and "12.35"; -2.005 gives
            // -2.01 and "-2.01".
            return ToRound(amount, 2).ToString("0.00", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 四舍五入（远离0）
        /// </summary>
        public static decimal ToRound(decimal value, int decimals)
        {
            // Away from zero, 2.5 rounds to 3 and -2.5 to -3, and 0.125 at two decimals gives
            // 0.13. Math.Round's default banker's rounding would give 2 and 0.12.
            return Math.Round(value, decimals, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 两位小数并去掉末尾的0，如12.50为"12.5"，12.00为"12"
        /// </summary>
        public static string RoundZeroNew(decimal value)
        {
            // The "0.##" format drops trailing zeros after rounding: 12.345 gives "12.35", 12.50
            // gives "12.5", and 12.00 gives "12".
            return ToRound(value, 2).ToString("0.##", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 是否整数
        /// </summary>
        public static bool IsInterger(string value)
        {
            // Leading and trailing whitespace and a sign are accepted within the Int64 range.
            // "1.0", null and values beyond the long range return false.
            return long.TryParse(value, out _);
        }

        #endregion

        #region 时间

        /// <summary>
        /// 时间段名称（今天、昨天、本周、上周、本月、上月、今年、近7天、近30天）转为开始、结束时间，未知名称返回null
        /// </summary>
        public static Tuple<string, string> StartToEndTime(string name)
        {
            // Based on the local date at midnight. Every range covers whole days with an inclusive
            // end, and FormatRange stretches the ends to 00:00:00 and 23:59:59.
            var today = DateTime.Today;
            DateTime start;
            DateTime end;
            switch (name)
            {
                case "今天":
                    start = today;
                    end = today;
                    break;
                case "昨天":
                    start = today.AddDays(-1);
                    end = start;
                    break;
                case "本周":
                    start = StartOfWeek(today);
                    end = today;
                    break;
                case "上周":
                    // Weeks start on Monday. If today is a Wednesday, StartOfWeek gives this
                    // Monday, so last week runs from the Monday seven days earlier to the Sunday
                    // six days after it.
                    start = StartOfWeek(today).AddDays(-7);
                    end = start.AddDays(6);
                    break;
                case "本月":
                    start = new DateTime(today.Year, today.Month, 1);
                    end = today;
                    break;
                case "上月":
                    // The start is built from day 1 before AddMonths(-1), so it works at month
                    // ends and in January, rolling back to December of the previous year. The end
                    // is the day before the current month's first day, so the range has as many
                    // days as that month.
                    start = new DateTime(today.Year, today.Month, 1).AddMonths(-1);
                    end = start.AddMonths(1).AddDays(-1);
                    break;
                case "今年":
                    start = new DateTime(today.Year, 1, 1);
                    end = today;
                    break;
                case "近7天":
                    // Today counts as one of the seven days, so the start steps back 6; the 30-day
                    // range likewise steps back 29.
                    start = today.AddDays(-6);
                    end = today;
                    break;
                case "近30天":
                    start = today.AddDays(-29);
                    end = today;
                    break;
                default:
                    // Any other name, including null, yields null, so callers must check for null.
                    return null;
            }
            return FormatRange(start, end);
        }

        /// <summary>
        /// 日期类型转为开始、结束时间，自定义返回null
        /// </summary>
        public static Tuple<string, string> StartToEndTime(DateTypeEnum dateType)
        {
            // Six enum values are mapped; every other value returns null. Week means this week
            // starting on Monday, not the last seven days. 上周, 上月 and 今年 are reachable only
            // through the string overload.
            switch (dateType)
            {
                case DateTypeEnum.Day:
                    return StartToEndTime("今天");
                case DateTypeEnum.Yesterday:
                    return StartToEndTime("昨天");
                case DateTypeEnum.Week:
                    return StartToEndTime("本周");
                case DateTypeEnum.Month:
                    return StartToEndTime("本月");
                case DateTypeEnum.InThePastSevenDays:
                    return StartToEndTime("近7天");
                case DateTypeEnum.InThePastThirtyDays:
                    return StartToEndTime("近30天");
                default:
                    return null;
            }
        }

        private static DateTime StartOfWeek(DateTime date)
        {
            // This maps Monday to 0 through Sunday to 6. DayOfWeek numbers Sunday 0, so (0 + 6) %
            // 7 = 6 sends Sunday back six days to Monday, and Wednesday (3) gives (3 + 6) % 7 = 2.
            var diff = ((int)date.DayOfWeek + 6) % 7;
            return date.AddDays(-diff);
        }

        private static Tuple<string, string> FormatRange(DateTime start, DateTime end)
        {
            // The time parts are literal text, so starts end in 00:00:00 and ends in 23:59:59. No
            // culture is passed, so ':' comes from the current culture's time separator.
            return Tuple.Create(start.ToString("yyyy-MM-dd 00:00:00"), end.ToString("yyyy-MM-dd 23:59:59"));
        }

        /// <summary>
        /// 时间字符串取日期部分，如"2024-01-02 03:04:05"为"2024-01-02"，无法转换时原样返回
        /// </summary>
        public static string ConvertStringToData(string value)
        {
            // Parsing and formatting use the current culture. Unparsable input, including null, is
            // returned unchanged.
            return DateTime.TryParse(value, out var date) ? date.ToString("yyyy-MM-dd") : value;
        }

        /// <summary>
        /// 字符串转时间，无法转换时为DateTime.MinValue
        /// </summary>
        public static DateTime StringToDateTime(string value)
        {
            return DateTime.TryParse(value, out var date) ? date : DateTime.MinValue;
        }

        #endregion

        #region 文本

        /// <summary>
        /// 脱敏：手机号保留前3后4位，其他文本保留首尾各1个字符，中间以*代替
        /// </summary>
        public static string MobileReplace(string value)
        {
            // Null, empty and single-character values pass through unmasked.
            if (string.IsNullOrEmpty(value) || value.Length < 2)
            {
                return value;
            }
            // Only an 11-character all-digit string is treated as a mobile number; 12345678901
            // becomes 123****8901. char.IsDigit also accepts non-ASCII decimal digits.
            if (value.Length == 11 && value.All(char.IsDigit))
            {
                return value.Substring(0, 3) + "****" + value.Substring(7);
            }
            // Two-character values keep only the first character: "AB" becomes "A*". The general
            // rule below would hide nothing here.
            if (value.Length == 2)
            {
                return value.Substring(0, 1) + "*";
            }
            // The first and last characters are kept, with one * per hidden character, so "ABCDE"
            // becomes "A***E". Digit strings that are not exactly 11 long also land here.
            return value.Substring(0, 1) + new string('*', value.Length - 2) + value.Substring(value.Length - 1);
        }

        /// <summary>
        /// 读取json中key对应的值，json无效或没有key时返回默认值
        /// </summary>
        public static T GetJsonDataValue<T>(string json, string key)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return default;
            }
            try
            {
                // JObject.Parse throws on invalid JSON or on JSON that is not an object, and
                // ToObject throws when the value cannot convert, for example "abc" read as int.
                // The catch turns all of these into default(T), as it does for a key whose value
                // is JSON null. Key lookup is case-sensitive.
                var token = JObject.Parse(json)[key];
                return token == null || token.Type == JTokenType.Null ? default : token.ToObject<T>();
            }
            catch (Exception)
            {
                return default;
            }
        }

        /// <summary>
        /// 生成随机字符串
        /// </summary>
        /// <param name="length">长度</param>
        /// <param name="useNum">是否包含数字</param>
        /// <param name="useLow">是否包含小写字母</param>
        /// <param name="useUpp">是否包含大写字母</param>
        /// <param name="useSpe">是否包含特殊字符</param>
        /// <param name="custom">其他要包含的字符</param>
        public string GetRandomString(int length, bool useNum, bool useLow, bool useUpp, bool useSpe, string custom)
        {
            // The custom characters come first and are not deduplicated, so a character that is in
            // both custom and a selected set is picked more often.
            var chars = new StringBuilder(custom ?? string.Empty);
            if (useNum) chars.Append("0123456789");
            if (useLow) chars.Append("abcdefghijklmnopqrstuvwxyz");
            if (useUpp) chars.Append("ABCDEFGHIJKLMNOPQRSTUVWXYZ");
            if (useSpe) chars.Append("!\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~");
            // With no character source selected, the result is empty whatever the length.
            if (chars.Length == 0)
            {
                return string.Empty;
            }

            // length must not be negative, because StringBuilder rejects a negative capacity.
            var result = new StringBuilder(length);
            for (var i = 0; i < length; i++)
            {
                // GetInt32 returns a uniform index in [0, chars.Length) from a cryptographic
                // source, so every entry in the pool is equally likely.
                result.Append(chars[RandomNumberGenerator.GetInt32(chars.Length)]);
            }
            return result.ToString();
        }

        #endregion

        #region 签名与加解密

        /// <summary>
        /// 加盐MD5：md5(内容+盐)，length为16时取中间16位
        /// </summary>
        public string GetMD5(string input, string salt, int length = 32, bool upperCase = false)
        {
            // A null input or salt counts as empty, and the salt is appended, not prepended: input
            // "abc" with salt "xyz" hashes "abcxyz".
            var md5 = Md5Helper.GetMD5Hash((input ?? string.Empty) + (salt ?? string.Empty));
            if (length == 16)
            {
                // The 16-character form is characters 8 to 23 of the hash string. Any length other
                // than 16 keeps the full string.
                md5 = md5.Substring(8, 16);
            }
            return upperCase ? md5.ToUpperInvariant() : md5.ToLowerInvariant();
        }

        /// <summary>
        /// 参数签名：按key排序拼接为k1=v1&amp;k2=v2&amp;key=密钥，再取MD5；isSkipEmpty为true时空值不参与签名
        /// </summary>
        public string GetSign(IDictionary<string, string> parameters, string key, bool upperCase = false, int length = 32, bool isSkipEmpty = false)
        {
            // Entries named "sign", in any letter case, are always excluded; with isSkipEmpty,
            // null or empty values are dropped too. Keys sort ordinally, so uppercase comes before
            // lowercase ("B" before "a"). Values are joined as they are, without encoding. For
            // example, {b=2, a=1, sign=x} with key K gives "a=1&b=2&key=K".
            var signStr = string.Join("&", parameters
                .Where(p => !(isSkipEmpty && string.IsNullOrEmpty(p.Value)) && !"sign".Equals(p.Key, StringComparison.OrdinalIgnoreCase))
                .OrderBy(p => p.Key, StringComparer.Ordinal)
                .Select(p => p.Key + "=" + p.Value));
            // The secret is appended even when no parameters remain, which gives "&key=K" with a
            // leading '&'.
            signStr += "&key=" + key;
            // The salt is empty, so the hash covers signStr alone; length and case handling are
            // passed on to GetMD5.
            return GetMD5(signStr, string.Empty, length, upperCase);
        }

        /// <summary>
        /// AES加密（ECB、PKCS7，密钥为md5(key)），返回Base64
        /// </summary>
        public string AESEncrypt(string key, string plainText)
        {
            // An empty key or null plaintext returns an empty string instead of throwing. Empty
            // plaintext still encrypts to one padded 16-byte block, which is 24 Base64 characters.
            if (string.IsNullOrEmpty(key) || plainText == null)
            {
                return string.Empty;
            }
            using (var aes = CreateAes(key))
            using (var encryptor = aes.CreateEncryptor())
            {
                // The UTF-8 bytes are padded up to a multiple of 16, so 5 bytes become one block.
                // ECB uses no IV, so the same text and key always give the same output.
                var bytes = Encoding.UTF8.GetBytes(plainText);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        /// <summary>
        /// AES解密（与AESEncrypt对应），密文无效时返回空字符串
        /// </summary>
        public string AESDecrypt(string key, string cipherText)
        {
            // Empty input returns the same empty string as a failed decrypt, so callers cannot
            // tell nothing stored apart from undecryptable data.
            if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(cipherText))
            {
                return string.Empty;
            }
            try
            {
                using (var aes = CreateAes(key))
                using (var decryptor = aes.CreateDecryptor())
                {
                    var bytes = Convert.FromBase64String(cipherText);
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(bytes, 0, bytes.Length));
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is CryptographicException)
            {
                // Bad Base64 (FormatException), or a wrong key or damaged data that fails the
                // PKCS7 padding check (CryptographicException), returns empty; other exceptions
                // propagate. UTF-8 decoding itself does not throw.
                return string.Empty;
            }
        }

        /// <summary>
        /// 以设备和终端绑定的本地加密，换设备或终端后无法解密
        /// </summary>
        public string SafeEncrypt(string plainText, string deviceId, string terminalNo)
        {
            // The key text is deviceId + "#" + terminalNo, with null read as empty, so "D1" and
            // "T9" give "D1#T9". Data encrypted with one pair decrypts only with the same pair.
            return AESEncrypt(BindKey(deviceId, terminalNo), plainText);
        }

        /// <summary>
        /// SafeEncrypt的解密
        /// </summary>
        public string SafeDecrypt(string cipherText, string deviceId, string terminalNo)
        {
            return AESDecrypt(BindKey(deviceId, terminalNo), cipherText);
        }

        private static string BindKey(string deviceId, string terminalNo)
        {
            return (deviceId ?? string.Empty) + "#" + (terminalNo ?? string.Empty);
        }

        private static Aes CreateAes(string key)
        {
            var aes = Aes.Create();
            // ECB with PKCS7 is set here once for both the encryptor and the decryptor, which must
            // agree on mode and padding.
            aes.Mode = CipherMode.ECB;
            aes.Padding = PaddingMode.PKCS7;
            using (var md5 = MD5.Create())
            {
                // MD5 always yields 16 bytes, so the key is AES-128 however long the key string
                // is: "k" and a 100-character string both become 16-byte keys.
                aes.Key = md5.ComputeHash(Encoding.UTF8.GetBytes(key));
            }
            // The caller owns the returned Aes and must dispose it; both callers wrap it in using.
            return aes;
        }

        #endregion

        #region 图像

        /// <summary>
        /// Bitmap转为WPF可用的BitmapSource，指定宽高时缩放
        /// </summary>
        public static BitmapSource BitmapToBitmapSource(Bitmap bitmap, int width = 0, int height = 0)
        {
            using (var stream = new MemoryStream())
            {
                // PNG is lossless and keeps transparency. The stream must be rewound to 0, or
                // BitmapImage would start reading at the end and find no data.
                bitmap.Save(stream, ImageFormat.Png);
                stream.Position = 0;
                var image = new BitmapImage();
                image.BeginInit();
                // OnLoad decodes during EndInit, before the using block disposes the stream.
                image.CacheOption = BitmapCacheOption.OnLoad;
                // Setting only one of width or height makes WPF scale the other in proportion,
                // while setting both can distort the image. A value of 0 or less leaves that
                // dimension unset.
                if (width > 0)
                {
                    image.DecodePixelWidth = width;
                }
                if (height > 0)
                {
                    image.DecodePixelHeight = height;
                }
                image.StreamSource = stream;
                image.EndInit();
                // Freezing allows the bitmap to be used from threads other than the one that
                // created it.
                image.Freeze();
                return image;
            }
        }

        /// <summary>
        /// 屏幕DPI（横向、纵向）
        /// </summary>
        public static Tuple<int, int> GetDPI()
        {
            // A zero HWND gives a desktop Graphics, so the result is the desktop DPI as this
            // process sees it, truncated to int. 96 corresponds to 100 % scaling.
            using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                return Tuple.Create((int)graphics.DpiX, (int)graphics.DpiY);
            }
        }

        #endregion
    }
}
