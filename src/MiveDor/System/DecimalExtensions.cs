/*
 * Formats an amount in yuan with two to four decimals and the minus before the symbol, e.g. -3.5
 * gives "-￥3.50" and 1.23456 gives "￥1.2346".
 */
namespace System;

public static class DecimalExtensions
{
    public static string TostringFormat(this decimal money)
    {
        if (money >= 0)
        {
            return "￥"+money.ToString("0.00##");
        }
        return "-￥"+Math.Abs(money).ToString("0.00##");
    }
}
