/*
 * Converts between yuan and integer fen, rejecting blank or unparsable strings and rounding halves
 * away from zero.
 */
using System;

namespace MiveDor.Cashier.Infrastructure.Helper
{
    public class MoneyHelper
    {
        private const int DecimalPlaces = 2;

        public static int YuanToFen(string yuan)
        {
            if (string.IsNullOrWhiteSpace(yuan))
            {
                throw new ArgumentException("输入的金额不能为空或仅包含空白字符", nameof(yuan));
            }
            bool succeed = decimal.TryParse(yuan, out decimal result);
            if (!succeed)
            {
                throw new ArgumentException("输入的金额格式不正确", nameof(yuan));
            }
            return YuanToFen(result);
        }

        public static int YuanToFen(decimal yuan)
        {
            // E.g. 0.125 yuan gives 12.5 and rounds to 13 fen; a result outside the int range
            // throws OverflowException.
            return (int)Math.Round(yuan * 100, 0, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 分转成元
        /// </summary>
        /// <param name="fen"></param>
        /// <returns></returns>
        public static decimal FenToYuan(int fen)
        {
            // E.g. 1234 fen gives 12.34; an int divided by 100 never has more than two decimals.
            return Math.Round((decimal)fen / 100, DecimalPlaces);
        }
    }
}
