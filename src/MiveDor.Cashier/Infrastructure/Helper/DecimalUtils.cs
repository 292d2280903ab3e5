/*
 * Converts amounts between fen and yuan by a factor of 100, and rounds decimals by formatting them
 * to strings and parsing them back, so a string that fails to parse yields 0.
 */
using MiveDor.Cashier.Infrastructure.Extensions;
using System;

namespace MiveDor.Cashier.Infrastructure.Helper
{
    public class DecimalUtils
    {
        public static decimal Fen2Yuan(object amount)
        {
            return Fen2Yuan(StringUtils.GetDecimal(amount));
        }

        public static decimal Fen2Yuan(decimal amount)
        {
            return amount / 100;
        }

        public static string Fen2YuanString(decimal amount)
        {
            return Fen2Yuan(amount).ToString();
        }

        public static string Yuan2Fen(decimal amount)
        {
            // Convert.ToInt64 rounds to the nearest integer with ties to even, so 0.125 yuan gives
            // 12.5 and then 12 fen.
            return Convert.ToInt64(amount * 100).ToString();
        }

        public static int Yuan2FenInt(decimal amount)
        {
            return (amount * 100).ToInt(0);
        }


        /// <summary>
        /// 转换成舍入数据(默认保留三位小数)。
        /// </summary>
        /// <param name="num">原始数值。</param>
        /// <returns>新数值(保留三位小数)。</returns>
        public static decimal ToRound(decimal num)
        {
            return ToRound(num, 0);
        }

        /// <summary>
        /// 转换成舍入数据(默认保留三位小数)。
        /// </summary>
        /// <param name="num">原始数值。</param>
        /// <returns>新数值(保留三位小数)。</returns>
        public static decimal ToRound(int num)
        {
            decimal.TryParse(num.ToString(), out decimal strNum);
            return ToRound(strNum);
        }

        public static decimal Convert2CalculateRate(decimal num)
        {
            // Turns a percentage into a factor, e.g. 6 becomes 0.06.
            return num / 100.0M;
        }

        /// <summary>
        /// 转换成指定长度舍入数据。
        /// </summary>
        /// <param name="num">原始数值</param>
        /// <param name="scale">保留长度</param>
        /// <returns>新数值(保留三位小数)</returns>
        public static decimal ToRound(decimal num, int scale)
        {
            string rt = string.Empty;

            if (scale == 0)
            {
                // Scale 0 keeps up to three decimals without trailing zeros, e.g. 2.34567 gives
                // "2.346" and 2.5 gives "2.5".
                rt = num.ToString("0.###");
            }
            else
            {
                rt = Math.Round(num, scale, MidpointRounding.AwayFromZero).ToString();
                int posIndex = rt.IndexOf(".");
                //小数位不够
                if (posIndex == -1 || rt.Length < posIndex + scale + 1)
                {
                    rt = string.Format("{0:F" + scale.ToString() + "}", num);
                }
                else
                {
                    int length = posIndex;

                    if (scale != 0)
                    {
                        length = posIndex + scale + 1;
                    }

                    // When enough digits exist, the string is cut to exactly scale decimals, e.g.
                    // 3.14159 at scale 2 gives "3.14".
                    rt = rt.Substring(0, length);
                }
            }

            decimal.TryParse(rt, out decimal result);

            return result;
        }
    }
}
