/*
 * String, number and byte helpers: regex format checks, image-type detection from leading bytes,
 * lenient int and decimal parsing with fallback defaults, serial-port name parsing, amount
 * formatting and conversion to upper-case money text, and width-aware truncating and splitting.
 * The width helpers share one rule through IsChinese and IsAlphaUppercase: a character in
 * U+0391–U+FFE5 counts two units, an ASCII capital may count 1.5, and anything else counts one.
 * The precompiled static Regex fields are shared by every caller and carry no other state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using MiveDor.Cashier.Infrastructure.Extensions;

namespace MiveDor.Cashier.Infrastructure.Helper
{
    public static class StringUtils
    {
        /// <summary>
        /// Whole-string match of one or more digits; .NET's \d also accepts non-ASCII Unicode
        /// decimal digits, not just 0–9.
        /// </summary>
        public static readonly Regex RegexNumberOnly = new Regex(@"^\d+$");

        public static readonly Regex RegexAlphaNumber = new Regex(@"^[\da-zA-Z]+$");

        /// <summary>
        /// ASCII letters only, so accented or other-script letters fail.
        /// </summary>
        public static readonly Regex RegexAlpha = new Regex(@"^[a-zA-Z]+$");

        /// <summary>
        /// Matches exactly one character in the range U+0391 to U+FFE5, so it is only meaningful on
        /// the one-character strings IsChinese passes.
        /// </summary>
        public static readonly Regex RegexChineseChar = new Regex(@"^[\u0391-\uFFE5]$");

        /// <summary>
        /// 是否数字字符串
        /// </summary>
        public static bool IsNumber(string value)
        {
            if (value.IsNullOrEmpty())
            { return false; }
            return RegexNumberOnly.IsMatch(value);
        }

        /// <summary>
        /// 检查是否为字母和数字组合
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsAlphaNumber(string value)
        {
            if (value.IsNullOrEmpty())
            { return false; }
            return RegexAlphaNumber.IsMatch(value);
        }

        /// <summary>
        /// 检查是否全字母
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsAlpha(string value)
        {
            if (value.IsNullOrEmpty())
            { return false; }
            return RegexAlpha.IsMatch(value);
        }

        /// <summary>
        /// 检查输入字符串是否为有效手机号码
        /// </summary>
        /// <param name="input"></param>
        /// <returns>
        /// </returns>
        public static bool IsMobilePhone(string input)
        {
            if (input.IsNullOrEmpty())
            {
                return false;
            }
            // Exactly 11 digits: a leading 1, a second digit from 3 to 9, then nine more.
            var regex =
                new Regex(
                    @"^1[3456789]\d{9}$");
            return regex.IsMatch(input);
        }

        /// <summary>
        /// 是否中文字符
        /// </summary>
        /// <param name="ch"></param>
        /// <returns></returns>

        public static bool IsChinese(char ch)
        {
            // The NUL character is excluded up front; any other char is tested as a one-character
            // string.
            return ch != '\0' && RegexChineseChar.IsMatch(ch.ToString());
        }

        /// <summary>
        /// 是否大写字母
        /// </summary>
        /// <param name="ch"></param>
        /// <returns></returns>

        public static bool IsAlphaUppercase(char ch)
        {
            return ch >= 'A' && ch <= 'Z';
        }

        public static bool IsUrlLeading(string value)
        {
            return value != null &&
                   (value.StartsWith("http://") || value.StartsWith("https://"));
        }

        /// <summary>
        /// 是否微信url
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsWechatUrl(string value)
        {
            return value != null &&
                   value.StartsWith("wxp://");
        }

        /// <summary>
        /// 数组元素全部判断为空或空字符都返回true
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        public static bool IsAllNullOrEmpty(params string[] items)
        {
            // An empty argument list returns true, because All holds when there is nothing to
            // test.
            return items.All(o => o.IsNullOrEmpty());
        }

        /// <summary>
        /// 获取文件后缀
        /// </summary>
        /// <param name="fileData"></param>
        /// <returns></returns>
        public static string GetFileSuffix(byte[] fileData)
        {
            // At least 10 bytes are required because the checks below read up to index 9; shorter
            // or null data yields null.
            if (fileData == null || fileData.Length < 10)
            {
                return null;
            }
            // Signatures are tested in the order GIF, PNG, JPG, BMP and the first match wins; the
            // tag is upper-case without a dot.
            if (fileData[0] == 71 && fileData[1] == 73 && fileData[2] == 70)
            {
                return "GIF";
            }
            if (fileData[1] == 80 && fileData[2] == 78 && fileData[3] == 71)
            {
                return "PNG";
            }
            if (fileData[6] == 74 && fileData[7] == 70 && fileData[8] == 73 && fileData[9] == 70)
            {
                return "JPG";
            }
            return fileData[0] == 66 && fileData[1] == 77 ? "BMP" : null;
        }

        /// <summary>
        /// Extension form with 0 as fallback, so null or unparsable values give 0.
        /// </summary>
        public static int GetInt(this object obj)
        {
            return GetInt(obj, 0);
        }

        public static int GetInt(object obj, int defaulVale)
        {
            int rtnVale = defaulVale;
            // A null obj is swapped for the default before ToString, so null returns the default;
            // parsing is integer-only, so "12.5" or "abc" return the default while " 42 " returns
            // 42.
            if (!int.TryParse((obj ?? defaulVale).ToString(), out rtnVale)) rtnVale = defaulVale;
            return rtnVale;
        }

        /// <summary>
        /// 从 "COM3" 等字符串中提取数字 3
        /// </summary>
        public static int GetCom(object obj)
        {
            var str = obj?.ToString();
            if (string.IsNullOrWhiteSpace(str)) return -1;

            // 支持大小写 COM3、区分 COM10
            var match = System.Text.RegularExpressions.Regex.Match(str, @"^COM(\d+)$", RegexOptions.IgnoreCase);
            // Anchored and case-insensitive: "com10" gives 10, while "COM", "COM3A", " COM3" or a
            // digit run too large for int give -1.
            if (match.Success && int.TryParse(match.Groups[1].Value, out int result))
            {
                return result;
            }
            return -1;
        }

        public static decimal GetDecimal(this object obj)
        {
            return GetDecimal(obj, decimal.Zero);
        }

        /// <summary>
        /// 转金额格式数字
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static decimal GetDecimal(object obj, decimal defaulVale)
        {
            // A null input returns the default.
            decimal rtnVale;
            // Parsing uses the current culture, so the accepted decimal separator depends on
            // machine settings; any parse failure returns the default.
            if (obj == null || !decimal.TryParse(obj.ToString(), out rtnVale)) return defaulVale;
            return rtnVale;
        }

        /// <summary>
        /// The "0.##" pattern keeps at most two decimals and drops trailing zeros: 12.50 gives
        /// "12.5", 3.456 gives "3.46", 7.00 gives "7".
        /// </summary>
        public static string FormatDataNoDigit(decimal num)
        {
            return FormatData(num, "0.##");
        }

        public static string FormatData(decimal num, string format)
        {
            return num.ToString(format);
        }


        /// <summary>
        /// 金额小写转大写 
        /// </summary>
        /// <param name="lowerMoney"></param>
        /// <returns></returns>
        public static string MoneyToUpper(decimal lowerMoney)
        {
            // The round trip also rounds to two decimals; formatting and parsing both use the
            // current culture, so the text parses back consistently.
            lowerMoney = Convert.ToDecimal(FormatDataNoDigit(lowerMoney));//去除小数点后为0的部分
            // The custom format puts a marker letter after each digit placeholder, so every digit
            // carries its position; the fractional part always yields two digits, each with its
            // own marker.
            string s = lowerMoney.ToString("#L#E#D#C#K#E#D#C#J#E#D#C#I#E#D#C#H#E#D#C#G#E#D#C#F#E#D#C#.0B0A");
            // Removes characters before the first digit 1–9 (after an optional '-') and collapses
            // runs of zeros with the markers after them, using the balancing groups b and z to
            // decide whether one zero and a group marker survive.
            string d = Regex.Replace(s, @"((?<=-|^)[^1-9]*)|((?'z'0)[0A-E]*((?=[1-9])|(?'-z'(?=[F-L\.]|$))))|((?'b'[F-L])(?'z'0)[0A-L]*((?=[1-9])|(?'-z'(?=[\.]|$))))", "${b}${z}");
            // Each remaining character is mapped by its code offset from '-' into the lookup
            // string, so '-' takes the first entry and digits and marker letters take later ones.
            return Regex.Replace(d, ".", m => "负元空零壹贰叁肆伍陆柒捌玖空空空空空空空分角拾佰仟万亿兆京垓秭穰"[m.Value[0] - '-'].ToString());
        }

        /// <summary>
        ///获取结果描述
        /// </summary>
        /// <param name="success"></param>
        /// <returns></returns>
        public static string GetResultDescription(bool success)
        {
            return success ? "成功" : "失败";
        }


        /// <summary>
        /// 截取固定字符宽度字符串，中文算2，大写字母按配置，其他算1
        /// </summary>
        /// <param name="originalText"></param>
        /// <param name="lengthDBCS"></param>
        /// <param name="upperWithOneHalf">大文字母算1/2，默认算1</param>
        /// <returns></returns>
        public static string SubStringFontWidthFit(string originalText, int lengthDBCS, bool upperWithOneHalf = true)
        {
            // Null or empty input is returned unchanged.
            if (originalText.IsNullOrEmpty()) { return originalText; }
            StringBuilder stringBuilder = new StringBuilder();
            decimal targetTempLength = 0;
            // Widths are counted in halves of a double-width character: lengthDBCS 2 allows 4
            // units.
            decimal targetLength = lengthDBCS * 2;

            foreach (char ch in originalText)
            {
                decimal charLength = IsChinese(ch)
                    ? 2
                    : IsAlphaUppercase(ch) && upperWithOneHalf
                        ? (decimal)1.5
                        : 1;
                // Stops at the first character that would overflow instead of skipping it: with
                // lengthDBCS 2, "AB中" gives A 1.5, B 3, then 中 would reach 5, so the result is
                // "AB".
                if (targetTempLength + charLength > targetLength)
                {
                    break;
                }
                stringBuilder.Append(ch);
                targetTempLength += charLength;
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Capitals count one unit here; length is in double-width characters, so 3 allows six
        /// ASCII characters.
        /// </summary>
        public static string SubStringChinese(string originalText, int length)
        {
            return SubStringFontWidthFit(originalText, length, false);
        }

        /// <summary>
        /// 计算字符串中文2个字符
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static int GetLengthWithChineseDouble(string str)
        {
            if (str.IsNullOrEmpty()) return 0;
            int length = 0;
            foreach (char ch in str)
            {
                // Example: "ab中" counts 1 + 1 + 2 = 4.
                length += IsChinese(ch) ? 2 : 1;
            }
            return length;
        }

        /// <summary>
        /// 以最大长度分割字符串，中文算2个字符
        /// </summary>
        /// <param name="str"></param>
        /// <param name="maxLength"></param>
        /// <returns></returns>
        public static string[] SplitByLengthWithChineseDouble(string str, int maxLength)
        {
            if (str.IsNullOrEmpty()) return new string[0];

            List<string> result = new List<string>();
            StringBuilder sb = new StringBuilder();
            int currentLength = 0;

            foreach (char ch in str)
            {
                int charLength = IsChinese(ch) ? 2 : 1;
                currentLength += charLength;

                // A character that overflows starts the next chunk: with maxLength 3, "ab中"
                // reaches 4 at 中, so "ab" is emitted and 中 begins a chunk of width 2.
                if (currentLength > maxLength)
                {
                    result.Add(sb.ToString());
                    sb.Clear();
                    sb.Append(ch);
                    currentLength = charLength;
                    continue;
                }

                // A chunk that exactly fills maxLength is emitted at once: with maxLength 3, "a中b"
                // emits "a中", and the final flush adds "b".
                if (currentLength == maxLength)
                {
                    sb.Append(ch);
                    result.Add(sb.ToString());
                    sb.Clear();
                    currentLength = 0;
                    continue;
                }

                sb.Append(ch);
            }

            // Emits the trailing partial chunk; input ending exactly on a boundary leaves nothing
            // here.
            if (sb.Length > 0)
            {
                result.Add(sb.ToString());
            }
            return result.ToArray();
        }

        /// <summary>
        /// 重量地磅匹配是否符合[-0123456789]
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsRightWeightMatch(string str)
        {
            // One or more characters, each a digit or '-'; Regex.IsMatch throws
            // ArgumentNullException on null.
            return Regex.IsMatch(str, @"^[\d-]+$");
        }
    }
}
