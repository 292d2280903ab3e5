/*
 * Checks whether an amount due may have its trailing units dropped at the Jiao or Fen level,
 * returning a pair of a success flag and a message to show on failure.
 */
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Model.Product;
using System;

namespace MiveDor.Cashier.Client.Business.Validate
{
    public class RoundOffValidator : IRoundValidate
    {
        /// <summary>
        /// 应付金额支持舍零和抹零校验
        /// </summary>
        /// <param name="roundType"></param>
        /// <param name="amount"></param>
        /// <returns></returns>
        public Tuple<bool, string> RoundValidate(RoundType roundType, decimal amount)
        {
            // The amount is passed through PriceHelper.RoundAmount first, so the sign check and
            // the text checks below both see that value rather than the caller's.
            amount = PriceHelper.RoundAmount(amount);

            // Zero or negative amounts fail before the type is checked, so an unknown roundType
            // does not throw here; any type other than Jiao is reported as 分.
            if (amount <= 0) {
                string _type = roundType == RoundType.Jiao ? "角" : "分";

                return Tuple.Create(false, "应付金额必须大于0" + _type);
            }
            // The text depends on the decimal's scale: a value printed as 20.0 ends with "0.0",
            // while 20 with no fraction digits does not.
            string str = amount.ToString();

            switch (roundType)
            {
                case RoundType.Jiao:
                    if (str.EndsWith("0.0"))
                    {
                        return Tuple.Create(false, "应付金额不能以0结尾");
                    }
                    // Fails when the first item returned by MaLing.MaLingJiao is zero or below.
                    if (MaLing.MaLingJiao(amount).Item1 <= 0m) {
                        return Tuple.Create(false, "舍去角后为0，不能舍去角！");
                    }
                    return Tuple.Create(true, string.Empty);
                case RoundType.Fen:
                    if (str.EndsWith("0.00"))
                    {
                        return Tuple.Create(false, "应付金额不能以0.00结尾");
                    }
                    if (MaLing.MaLingFen(amount).Item1 <= 0m) {
                        return Tuple.Create(false, "舍去分后为0，不能舍去分！");
                    }
                    return Tuple.Create(true, string.Empty);
                default:
                    // Only Jiao and Fen are handled; any other type throws, but only for positive
                    // amounts.
                    throw new ArgumentException("不包含的类型",nameof(roundType));
            }
        }
    }
}
