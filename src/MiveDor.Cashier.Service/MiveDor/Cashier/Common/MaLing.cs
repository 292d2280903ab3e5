/*
 * Rounds a money amount to a coarser unit and reports what was dropped. Execute picks a rounding
 * method by the name of a RoundingType value, calls it through reflection and returns its tuple.
 * Every rounding method returns (new amount, amount minus new amount), so the second item is
 * positive when the amount went down and negative when it went up.
 */
using System;
using MiveDor.Cashier.Infrastructure.Extensions;

namespace MiveDor.Cashier.Common
{
    public class MaLing
    {
        /// <summary>
        /// The enum value's name must equal a public method name in this class. For any other name
        /// GetMethod returns null, and the chained Invoke throws a NullReferenceException. Static
        /// methods are found as well, because Invoke ignores the instance for them.
        /// </summary>
        public static Tuple<decimal, decimal> Execute(decimal amount, Enums.RoundingType roundingType)
        {
            Type t = typeof(MaLing);
            MaLing ml = (MaLing)Activator.CreateInstance(t);
            Tuple<decimal, decimal> result = (Tuple<decimal, decimal>)t.GetMethod(roundingType.ToString())
                .Invoke(ml, new object[] { amount });
            return result;
        }
        /// <summary>
        /// 四舍五入
        /// </summary>
        /// <param name="amount"></param>
        /// <returns></returns>
        public Tuple<decimal, decimal> RoundedMaLing(decimal amount)
        {
            // Formats the amount to one decimal place and parses it back, so 12.34 gives 12.3 with
            // a difference of 0.04.
            decimal newAmount = amount.ToString("f1").ToDecimal();
            return Tuple.Create(newAmount, amount - newAmount);
        }

        /// <summary>
        /// 向下抹零
        /// </summary>
        /// <param name="amount"></param>
        /// <returns></returns>
        public Tuple<decimal, decimal> DownwardMaLing(decimal amount)
        {
            // Floors to the tenth: 12.37 gives floor(123.7) = 123, so the result is 12.3 with a
            // difference of 0.07. Negative amounts move away from zero, so -12.37 gives -12.4.
            decimal newAmount = Math.Floor(amount * 10) / 10;
            return Tuple.Create(newAmount, amount - newAmount);
        }

        /// <summary>
        /// 向上抹零
        /// </summary>
        /// <param name="amount"></param>
        /// <returns></returns>
        public Tuple<decimal, decimal> UpwardMaLing(decimal amount)
        {
            // Ceils to the tenth: 12.31 gives 12.4 with a difference of -0.09, so the difference
            // is never positive.
            decimal newAmount = Math.Ceiling(amount * 10) / 10;
            return Tuple.Create(newAmount, amount - newAmount);
        }

        /// <summary>
        /// 抹零（保留为角）
        /// </summary>
        /// <param name="amount"></param>
        /// <returns></returns>
        public static Tuple<decimal, decimal> MaLingJiao(decimal amount)
        {
            // Truncate drops the fraction toward zero: 12.37 gives (12, 0.37) and -12.37 gives
            // (-12, -0.37).
            decimal decimalPart = amount - Math.Truncate(amount);
            return Tuple.Create(amount - decimalPart, decimalPart);
        }        

        /// <summary>
        /// 抹零（保留为分）
        /// </summary>
        /// <param name="amount"></param>
        /// <returns></returns>
        public static Tuple<decimal, decimal> MaLingFen(decimal amount)
        {
            // Does the same floor-to-tenth calculation as DownwardMaLing: 8.56 gives 8.5 and 0.06.
            decimal newAmount = Math.Floor(amount * 10) / 10;
            return Tuple.Create(newAmount, amount - newAmount);
        }
        /// <summary>
        /// 抹角分（抹零到0.5）
        /// </summary>
        /// <param name="amount"></param>
        /// <returns></returns>
        public static Tuple<decimal, decimal> MaLingJiaoHalf(decimal amount)
        {
            // Floors to a multiple of 0.5: 12.8 gives floor(25.6) = 25, so the result is 12.5 with
            // a difference of 0.3. 12.37 gives 12 and 0.37.
            decimal newAmount = Math.Floor(amount * 2) / 2;
            return Tuple.Create(newAmount, amount - newAmount);
        }

        /// <summary>
        /// 四舍五入(元)
        /// </summary>
        /// <param name="amount"></param>
        /// <returns></returns>
        public Tuple<decimal, decimal> RoundToYuan(decimal amount)
        {
            // AwayFromZero sends midpoints outward, so 12.5 gives 13 and -0.5, where the default
            // banker's rounding would give 12.
            decimal newAmount = Math.Round(amount, MidpointRounding.AwayFromZero);
            return Tuple.Create(newAmount, amount - newAmount);
        }

        /// <summary>
        /// 向下抹零(元)
        /// </summary>
        /// <param name="amount"></param>
        /// <returns></returns>
        public Tuple<decimal, decimal> DownwardMaLingToYuan(decimal amount)
        {
            // 12.9 gives 12 and 0.9. -12.1 gives -13, because Floor moves toward negative
            // infinity.
            decimal newAmount = Math.Floor(amount);
            return Tuple.Create(newAmount, amount - newAmount);
        }

        /// <summary>
        /// 向上抹零(元)
        /// </summary>
        /// <param name="amount"></param>
        /// <returns></returns>
        public Tuple<decimal, decimal> UpwardMaLingToYuan(decimal amount)
        {
            decimal newAmount = Math.Ceiling(amount);
            return Tuple.Create(newAmount, amount - newAmount);
        }

        /// <summary>
        /// 向下抹零(角分
        /// </summary>
        /// <param name="amount"></param>
        /// <returns></returns>
        public Tuple<decimal, decimal> DownwardMaLingToAngel(decimal amount)
        {
            decimal newAmount = 0;
            decimal amountOfInteger = Math.Truncate(amount);
            //根据整数位计算
            decimal decimals = amount - amountOfInteger;
            // An amount with no fraction comes back unchanged, with a zero difference.
            if (decimals == 0)
            {
                return Tuple.Create(amount, 0.0M);
            }
            else
            {
                decimal makeup = 0;
                // Fractions below 0.5 drop to the whole number, and fractions of 0.5 or more
                // become exactly 0.5: 12.37 gives 12 and 0.37, and 12.8 gives 12.5 and 0.3. A
                // negative amount has a negative fraction, so it always takes the first branch:
                // -12.7 gives -12.
                if (decimals < 0.5M)
                {
                    decimals = 0.0M;
                }
                else
                {
                    decimals = 0.5M;
                }
                newAmount = decimals + amountOfInteger;
                //必须根据新的金额来计算
                makeup = amount - newAmount;
                return Tuple.Create(newAmount, makeup);
            }
        }
        /// <summary>
        /// 向上抹零(取角分)
        /// </summary>
        /// <param name="amount"></param>
        /// <returns></returns>
        public Tuple<decimal, decimal> UpwardMaLingToAngel(decimal amount)
        {
            decimal newAmount = 0;
            decimal amountOfInteger = Math.Truncate(amount);
            //根据整数位计算
            decimal decimals = amount - amountOfInteger;
            if (decimals == 0)
            {
                return Tuple.Create(amount, 0.0M);
            }
            else
            {
                decimal makeup = 0;
                //小于5角以5角计算
                if (decimals <= 0.5M)
                {
                    decimals = 0.5M;
                }
                else
                {
                    decimals = 1.0M;
                }
                newAmount = decimals + amountOfInteger;
                //必须根据新的金额来计算
                makeup = amount - newAmount;
                return Tuple.Create(newAmount, makeup);
            }
        }
    }
}
