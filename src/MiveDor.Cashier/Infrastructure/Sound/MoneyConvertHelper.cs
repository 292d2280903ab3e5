/*
 * Converts money between yuan and fen (hundredths of a yuan) using decimal arithmetic.
 */
using System;

namespace MiveDor.Cashier.Infrastructure.Sound
{
    public class MoneyConvertHelper
    {
        private const int DecimalPlaces = 2;
        /// <summary>
        /// 元转分
        /// </summary>
        /// <param name="yuan"></param>
        /// <returns></returns>
        public static int YuanToFen(string yuan)
        {
            // Rounds half away from zero to whole fen: "12.345" gives 1234.5 and then 1235.
            // Unparseable text throws, and values beyond the Int32 range throw OverflowException
            // at the cast.
            return (Int32)decimal.Round(decimal.Parse(yuan) * 100, 0, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 分转元
        /// </summary>
        /// <param name="fen"></param>
        /// <returns></returns>
        public static decimal FenToYuan(int fen)
        {
            // Dividing an int by 100 leaves at most two decimal places; for example, 1235 gives
            // 12.35.
            return decimal.Round(fen / (decimal)(100.0), DecimalPlaces);
        }
        /// <summary>
        /// 分转元
        /// </summary>
        /// <param name="fen"></param>
        /// <param name="decimalPlaces">小数位数</param>
        /// <returns></returns>
        public static decimal FenToYuan(string fen, int decimalPlaces)
        {
            try
            {
                // Any parse failure (null, non-numeric or out-of-range text) falls through to zero
                // rounded to decimalPlaces.
                return decimal.Round(int.Parse(fen) / (decimal)(100.0), decimalPlaces);
            }
            catch (Exception)
            {
            }
            return decimal.Round(decimal.Zero, decimalPlaces);
        }
    }
}
