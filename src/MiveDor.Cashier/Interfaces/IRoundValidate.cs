/*
 * Validates a rounding amount for a rounding type, returning a flag together with a text.
 */
using System;
using MiveDor.Cashier.Common.Enums;

namespace MiveDor.Cashier.Interfaces
{
    /// <summary>
    /// 抹零校验
    /// </summary>
    public interface IRoundValidate
    {
        Tuple<bool, string> RoundValidate(RoundType roundType, decimal amount);
    }
}
