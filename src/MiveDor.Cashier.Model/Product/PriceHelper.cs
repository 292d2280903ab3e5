/*
 * Static decimal helpers for checkout pricing: discounts, unit price from amount, line amounts,
 * quantity and weight-unit conversion, input validation and display formatting. Amounts and prices
 * round to two places and quantities to three through NumberUtil.RoundFixed, while discount ratios
 * round to four. The discount methods take a percentage (85 for 85%), whereas ComputeDiscountValue
 * returns a plain ratio (0.85), so MapDiscountToPercentage or ComputeDiscountValuePercentage has
 * to sit between them. Validation failures are thrown as ServiceException with a message meant for
 * the cashier. The weight helpers convert between a kilogram price and half-kilo or 50g units, and
 * they undo each other only up to rounding.
 */
using System.Windows;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;

namespace MiveDor.Cashier.Model.Product;

/// <summary>
/// 价格计算工具类
/// </summary>
public static class PriceHelper
{
    /// <summary>
    /// 计算折扣后的金额（折扣只对金额计算，数量不参与折扣）
    /// </summary>
    public static decimal ComputeDiscountAmount(decimal original, decimal discountPercentage)
    {
        // Percentages of 0 or less, or 100 or more, mean no discount and return original
        // unrounded. Otherwise 12.345 at 85 gives 10.49325, which is rounded to 10.49.
        if (discountPercentage <= 0 || discountPercentage >= 100)
        {
            return original;
        }
        return RoundAmount(original * discountPercentage / 100);
    }

    /// <summary>
    /// 计算折扣后的单价（直接从产品价格计算，避免数量参与折扣）
    /// </summary>
    public static decimal ComputeDiscountedPrice(decimal originalPrice, decimal discountPercentage)
    {
        // Same rule and arithmetic as ComputeDiscountAmount, but rounded through RoundPrice and
        // applied to one unit price before any quantity: 9.99 at 88 gives 8.7912, returned as
        // 8.79.
        if (discountPercentage <= 0 || discountPercentage >= 100)
        {
            return originalPrice;
        }
        return RoundPrice(originalPrice * discountPercentage / 100);
    }

    /// <summary>
    /// 计算单价（金额/数量）
    /// </summary>
    public static decimal ComputePriceByAmount(decimal amount, decimal quantity)
    {
        // Zero quantity yields 0 rather than a decimal division, which would throw
        // DivideByZeroException; otherwise 10 over 3 gives 3.333..., rounded to 3.33.
        if (quantity == 0)
        {
            return 0;
        }
        return RoundPrice(amount / quantity);
    }

    /// <summary>
    /// 金额四舍五入，保留两位小数
    /// </summary>
    public static decimal RoundAmount(decimal value)
    {
        // RoundAmount and RoundPrice both round to two places; callers pick one by meaning, so
        // amount and price precision can be changed apart.
        return NumberUtil.RoundFixed(value, 2);
    }

    /// <summary>
    /// 计算金额（单价*数量并四舍五入）
    /// </summary>
    public static decimal ComputeAmount(decimal price, decimal quantity)
    {
        // The product is rounded once at the end, so 8.79 times 1.235 gives 10.85565, returned as
        // 10.86.
        var value = price * quantity;
        return RoundAmount(value);
    }

    /// <summary>
    /// 价格四舍五入
    /// </summary>
    public static decimal RoundPrice(decimal value)
    {
        return NumberUtil.RoundFixed(value, 2);
    }

    /// <summary>
    /// 数量四舍五入，保留三位小数
    /// </summary>
    public static decimal RoundQuantity(decimal value)
    {
        return NumberUtil.RoundFixed(value, 3);
    }

    /// <summary>
    /// 换算数量（默认0则按1计算，除以采购规格）
    /// </summary>
    public static decimal ComputePackingQuantity(decimal quantity, decimal purchaseSpec)
    {
        // A purchaseSpec of 0 or below is treated as 1, which also avoids dividing by zero; 25
        // over 12 gives 2.08333..., rounded to 2.083.
        var safePurchaseSpec = purchaseSpec > 0 ? purchaseSpec : 1;
        return RoundQuantity(quantity / safePurchaseSpec);
    }

    /// <summary>
    /// 折扣转换为百分比（折扣*100）
    /// </summary>
    public static decimal MapDiscountToPercentage(decimal discount)
    {
        // No rounding is applied: 0.85 becomes 85, the percentage form the discount methods above
        // expect.
        return discount * 100;
    }

    /// <summary>
    /// 折扣计算= postPrice/prePrice*切记不可*100
    /// </summary>
    public static decimal ComputeDiscountValue(decimal prePrice, decimal postPrice)
    {
        // A zero prePrice yields 0 instead of a division error. The result is a ratio, not a
        // percentage: 12.00 to 10.20 gives 0.85, and 3 to 1 gives 0.3333 after rounding to four
        // places.
        if (prePrice == 0)
        {
            return 0;
        }
        var result = postPrice / prePrice;
        result = NumberUtil.RoundFixed(result, 4);
        return result;
    }

    public static decimal ComputeDiscountValuePercentage(decimal prePrice, decimal postPrice)
    {
        var result = ComputeDiscountValue(prePrice, postPrice);

        // UI需求*100
        result *= 100;
        return result;
    }

    /// <summary>
    /// 金额验证,只能输入或变更为两位小数且不超过8位整数
    /// </summary>
    public static decimal EnsureAmount(string amountString)
    {
        // Null or empty text counts as 0 and skips the checks below.
        if (amountString.IsNullOrEmpty())
        {
            return 0;
        }
        var amount = amountString.ToDecimal();
        // The raw text is passed along only so the error message can echo what was typed.
        CheckAmountInternal(amountString, amount);
        return amount;
    }

    /// <summary>
    /// 金额验证,只能输入或变更为两位小数
    /// </summary>
    public static void CheckAmount(decimal amount)
    {
        CheckAmountInternal(amount.ToString(), amount);
    }

    private static void CheckAmountInternal(string amountString, decimal amount)
    {
        // Too many decimals is checked first, so 1.005 fails here before the size check; only an
        // upper bound is tested, so a negative amount passes.
        if (amount.GetDecimalsCount() > 2)
        {
            throw new ServiceException($"金额最多只能输入{2}位小数，当前输入值为：{amountString}");
        }

        // 99999999.99 itself is accepted, and anything larger throws with the shared Consts
        // message.
        if (amount > 99999999.99m)
        {
            throw new ServiceException(Consts.PayAmountExceeded);
        }
    }

    /// <summary>
    /// 找零金额验证,不能超过100
    /// </summary>
    public static void CheckChangeAmount(decimal changeAmount)
    {
        // Exactly 100 is allowed; only change strictly above 100 throws.
        if (changeAmount > 100)
        {
            throw new ServiceException("找零金额超过了100，请检查付款金额是否有误");
        }
    }

    /// <summary>
    /// 格式化支付金额
    /// </summary>
    public static string FormatAmount(decimal amount)
    {
        // The format rounds for display only and uses the current culture's decimal separator;
        // 3.456 shows as 3.46.
        return amount.ToString("0.00");
    }

    /// <summary>
    /// 格式化售价
    /// </summary>
    public static string FormatPrice(decimal price)
    {
        return price.ToString("0.00");
    }

    /// <summary>
    /// 格式化数量
    /// </summary>
    public static string FormatQuantity(decimal quantity)
    {
        // Three places match RoundQuantity, so 2.5 shows as 2.500.
        return quantity.ToString("0.000");
    }

    /// <summary>
    /// 格式化人民币金额
    /// </summary>
    public static string FormatMoneyRMB(decimal amount)
    {
        return "￥" + FormatAmount(amount);
    }

    /// <summary>
    /// 验证输入的数量
    /// 称重类型必须输入大于 0 的数量，必须为小数输入
    /// </summary>
    public static void CheckWeightQuantity(string quantityString, string typeName)
    {
        // Checks run in the order empty, parse, decimal places, zero, maximum, so the first rule
        // that fails decides the message; the parsed value is not returned.
        if (quantityString.IsNullOrEmpty())
        {
            throw new ServiceException(typeName + "不能为空");
        }

        // decimal.TryParse uses the current culture, so the accepted decimal separator follows the
        // machine settings.
        if (!decimal.TryParse(quantityString, out var quantity))
        {
            throw new ServiceException("输入值不是有效的数值");
        }

        if (quantity.GetDecimalsCount() > 3)
        {
            throw new ServiceException($"{typeName}最多只能输入{3}位小数");
        }

        // Only an exact zero is rejected at this step.
        if (quantity == 0)
        {
            throw new ServiceException(typeName + "不能为0");
        }

        // The limit is a double literal cast to decimal, giving 99999.999; that value passes and
        // anything above it throws.
        if (quantity > (decimal)99999.999)
        {
            throw new ServiceException($"{typeName}允许的最大值为{(decimal)99999.999}");
        }
    }

    /// <summary>
    /// 按重量单位，将公斤价换算为对应单位的单价（斤、市斤、500g按半公斤，50g按二十分之一公斤）
    /// </summary>
    public static decimal ComputeUnitPrice(WeightWay weightWay, decimal kiloPrice, string weightUnitName)
    {
        //称重方式非称重直接返回单斤
        if (weightWay != WeightWay.Weight || weightUnitName.IsNullOrEmpty())
        {
            // Items that are not weighed, and items with no unit name, keep the kilogram price
            // unchanged.
            return kiloPrice;
        }

        //单位为斤或市或500输出半公斤的单价
        if (weightUnitName == "斤" || weightUnitName == "市斤" || weightUnitName == "500g")
        {
            // These three unit names are half a kilogram, so 25.00 per kg becomes 12.50.
            return RoundPrice(kiloPrice / 2);
        }
        else if (weightUnitName == "50g")//单位50g
        {
            // 50g is one twentieth of a kilogram, so 25.00 per kg becomes 1.25.
            return RoundPrice(kiloPrice / 20);
        }
        else//都不满足则取单斤
        {
            return kiloPrice;
        }
    }

    /// <summary>
    /// 按重量单位，恢复kg单位
    /// </summary>
    public static decimal RecoverKgPrice(WeightWay weightWay, decimal originalPrice, string weightUnitName)
    {
        //称重方式非称重直接返回单斤
        if (weightWay != WeightWay.Weight || weightUnitName.IsNullOrEmpty())
        {
            return originalPrice;
        }

        //单位为斤或市或500输出半公斤的单价
        if (weightUnitName == "斤"
            || weightUnitName == "市斤"
            || weightUnitName == "500g")
        {
            // Inverse of ComputeUnitPrice, but rounding makes the round trip lossy: 25.03 per kg
            // in 50g gives 1.2515, rounded to 1.25, and recovering that gives 25.00 rather than
            // 25.03.
            return RoundPrice(originalPrice * 2);
        }
        else if (weightUnitName == "50g") //单位50g
        {
            return RoundPrice(originalPrice * 20);
        }
        else //都不满足则原价
        {
            return originalPrice;
        }
    }

    /// <summary>
    /// 生鲜单斤转半斤
    /// </summary>
    public static decimal ComputeKiloOrHalfPrice(WeightWay weightWay, decimal kiloPrice, bool useJinUnit)
    {
        // Halves the price only when the item is weighed and the jin unit is on; pair it with
        // ComputeKiloOrHalfWeight so that price times weight stays the same.
        if (weightWay == WeightWay.Weight && useJinUnit)
        {
            return RoundPrice(kiloPrice / 2);
        }
        return kiloPrice;
    }

    /// <summary>
    /// 生鲜单斤计价 -> 半斤,重量*2
    /// 避免半斤价格*单斤重量
    /// </summary>
    /// <param name="kiloWeight">此处是称重条码-》物品CanWeight=Weight类型变量的值</param>
    public static decimal ComputeKiloOrHalfWeight(WeightWay weightWay, decimal kiloWeight, bool useJinUnit)
    {
        if (weightWay == WeightWay.Weight && useJinUnit)
        {
            // Doubling the weight offsets the halved price: 1.25 kg at 30.00 becomes 2.5 at 15.00,
            // and both come to 37.50.
            return RoundQuantity(kiloWeight * 2);
        }
        return kiloWeight;
    }

    /// <summary>
    /// 返回两个大于0的值较小者
    /// </summary>
    public static decimal GetCheaperPriceNotZero(this decimal expectedPrice, decimal fallbackPrice)
    {
        // expectedPrice wins only when it is positive and strictly cheaper; otherwise
        // fallbackPrice is returned, even if it is 0 or negative. So (4, 5) gives 4, (0, 5) gives
        // 5 and (6, 5) gives 5.
        if (expectedPrice > 0 && expectedPrice < fallbackPrice)
        {
            return expectedPrice;
        }
        else
        {
            return fallbackPrice;
        }
    }

    /// <summary>
    /// 优惠价：必须比售价低
    /// </summary>
    public static bool IsPreferentialPriceValid(decimal preferentialPrice, decimal salePrice)
    {
        // Both bounds are strict, so a preferential price of 0, or one equal to the sale price, is
        // invalid.
        return preferentialPrice> 0 && preferentialPrice< salePrice;
    }
}
