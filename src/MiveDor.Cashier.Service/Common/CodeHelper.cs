/*
 * Classifies a scanned code and, for packaged labels printed by a scale, splits it into item
 * barcode, quantity, price and amount. ResolveCodeType tests the kinds in a fixed order: payment
 * code, packaged label, member code, then a typed price or weight when no-barcode sale is on. If
 * none match, it falls back to BarCode. IsPackagedProductCode matches the configured one- or
 * two-character prefix and a length range tied to the label type. ResolvePackagedCode then reads
 * fixed digit positions, scales them by the configured decimal places, and converts units through
 * WeightUnitConvert against the global sale config's weigh unit.
 */
using System;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model.Barcode;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Service.PayService;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;

namespace MiveDor.Cashier.Service.Common
{
    public static class CodeHelper
    {
        private const int CodeLength18 = 18;

        /// <summary>
        /// The order of the checks settles overlaps: a payment code wins over a matching packaged
        /// prefix, and a packaged label wins over a 20-character code starting with 9.
        /// </summary>
        public static EnumAnalyzeCodeType ResolveCodeType(string code, Infrastructure.Model.SaleConfig saleConfig, Model.Barcode.BarCodeConfig barCodeConfig)
        {
            var type = EnumAnalyzeCodeType.BarCode;

            // Null or empty input gets the default BarCode type instead of being analysed further.
            if (code.IsNullOrEmpty())
            {
                return type;
            }

            var checkPayCode = PayHelper.EvaluatePayCode(code);
            if (checkPayCode.Item1)
            {
                type = EnumAnalyzeCodeType.MobilyPay;
            }
            else if (barCodeConfig != null && IsPackagedProductCode(code, barCodeConfig))
            {
                type = EnumAnalyzeCodeType.PackagedProduct;
            }
            else if (IsMemberCode(code))
            {
                type = EnumAnalyzeCodeType.MemberCode;
            }
            else if (saleConfig != null && saleConfig.IsNoBarCodeSale)
            {
                // A typed number counts as a no-barcode entry only if it parses as a decimal, is
                // not above MaxPrice, and either does not start with 0 or contains a point. With
                // MaxPrice 100, "30" and "0.5" pass, but "05" fails.
                bool Ispricecode = decimal.TryParse(code, out decimal saleAmt);
                bool Isweigtcode = code.Contains(".");

                if (Ispricecode && (code[0] != '0' || Isweigtcode) && saleAmt <= saleConfig.MaxPrice)
                {
                    type = EnumAnalyzeCodeType.NoBarcode;
                }
            }

            return type;
        }

        /// <summary>
        /// 是否为包装码,包装码开头几个码不同
        /// </summary>
        /// <param name="code"></param>
        /// <param name="barCodeConfig"></param>
        /// <returns></returns>
        public static bool IsPackagedProductCode(string code, BarCodeConfig barCodeConfig)
        {
            if (code.IsNullOrEmpty() || barCodeConfig == null || barCodeConfig.BarCodeIdentification.IsNullOrEmpty())
            {
                return false;
            }

            // The prefix is cut to the same length as BarCodeIdentification. For a longer
            // configured prefix, or a one-character code against a two-character prefix,
            // identification stays empty and cannot equal the non-empty setting.
            string identification = "";
            if (barCodeConfig.BarCodeIdentification.Length == 1)
            {
                identification = code[0].ToString();
            }
            else if (barCodeConfig.BarCodeIdentification.Length == 2 && code.Length > 1)
            {
                identification = code.Substring(0, 2);
            }

            if (identification == barCodeConfig.BarCodeIdentification)
            {
                // Accepted lengths are 12 or 13 characters for the 13-style types and 17 or 18 for
                // the 18-style types; any other type falls through to false.
                switch (barCodeConfig.BarCodeType)
                {
                    case BarCodeType.PackagedBarCode:
                    case BarCodeType.CODE_13_WEIGHT:
                        if (code.Length >= 12 && code.Length <= 13)
                        {
                            return true;
                        }

                        break;
                    case BarCodeType.CODE_18_WEIGHT_AMOUNT:
                    case BarCodeType.CODE_18_WEIGHT_PRICE:
                        if (code.Length >= 17 && code.Length <= CodeLength18)
                        {
                            return true;
                        }

                        break;
                }
            }

            return false;
        }

        /// <summary>
        /// 生鲜称识别包装码
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static PackagedCode ResolvePackagedCode(string code, BarCodeConfig barCodeConfig, WeightWay productWeightWay, decimal salePrice, string PuName)
        {
            Assert.NotNullAndEmpty(code, () => "包装码参数不能为空");

            //解析出包装码里的条形码
            string barcode = ResolveBarcodeInPackagedCode(code, barCodeConfig);

            var packagedCode = new PackagedCode
            {
                CodeType = barCodeConfig.BarCodeType,
                Barcode = barcode,
                PackingCode = code
            };

            // Characters at index 7 to 11 hold the first value: the amount for PackagedBarCode,
            // the weight for the weight types. For "2012345012508" this is "01250", i.e. 1250. It
            // needs at least 12 characters, which the length rules of IsPackagedProductCode give
            // for every accepted type.
            var intBarCodeValue = code.Substring(7, 5).ToDecimal();

            // Only a 17- or 18-digit label carries the second five-digit value, taken from digits
            // 13 to 17.
            bool isWeightMoneyCode = code.Length >= 17 && code.Length <= CodeLength18;

            var weightMoneyCodeValue = isWeightMoneyCode ? code.Substring(12, 5).ToDecimal() : 0;

            string unitCodeDef = "kg";

            switch (barCodeConfig.BarCodeType)
            {
                // The amount is scaled by BarCodeAmountAccuracy (1250 with accuracy 2 gives
                // 12.50), then multiplied by the ratio from the product unit name to the
                // configured weigh unit.
                case BarCodeType.PackagedBarCode:
                    //金额包装码，获取包装码中金额
                    packagedCode.Amount = ComputeRealValueByAccuracy(intBarCodeValue, barCodeConfig.BarCodeAmountAccuracy);
                    packagedCode.Amount *= WeightUnitConvert.GetRatio(PuName, GlobalObject.SaleConfig.WeighUnitType);

                    break;

                case BarCodeType.CODE_13_WEIGHT:
                    //获取重量包装码唯一码
                    GetAccuracyByWeightWay(barCodeConfig, productWeightWay);
                    // The weight is read with three decimal places, so 1250 becomes 1.250. A
                    // Custom weight way keeps the raw 1250. The label weight is treated as
                    // kilograms and converted to the configured weigh unit.
                    packagedCode.Quantity = ComputeRealValueByAccuracy(intBarCodeValue, 3, productWeightWay);
                    packagedCode.Quantity *= WeightUnitConvert.GetRatio(unitCodeDef, GlobalObject.SaleConfig.WeighUnitType);

                    break;

                case BarCodeType.CODE_18_WEIGHT_AMOUNT:
                    // Both 18-character types require a length of 17 or 18; otherwise Assert fails
                    // with the expected-length message.
                    Assert.True(isWeightMoneyCode, $@"重量金额码码长度错误，预期应为{CodeLength18}位");

                    var weightWayT = GetAccuracyByWeightWay(barCodeConfig, productWeightWay);

                    //获取重量
                    packagedCode.Quantity = ComputeRealValueByAccuracy(intBarCodeValue, 3, productWeightWay);
                    packagedCode.Quantity *= WeightUnitConvert.GetRatio(unitCodeDef, GlobalObject.SaleConfig.WeighUnitType);
                    packagedCode.Quantity *= WeightUnitConvert.GetRatio(PuName, unitCodeDef);

                    //获取金额
                    packagedCode.Amount = ComputeRealValueByAccuracy(weightMoneyCodeValue, barCodeConfig.BarCodeAmountAccuracy);
                    // A configured retail price takes precedence. Otherwise the unit price is
                    // derived from the label: 12.50 / 1.250 = 10 before RoundPrice. A zero
                    // quantity gives price 0 and avoids dividing by zero.
                    if (salePrice > 0)        //商品设置了零售单价，就使用
                    {
                        packagedCode.Price = packagedCode.Quantity > 0 ? salePrice : 0;
                    }
                    else
                    {
                        packagedCode.Price = packagedCode.Quantity > 0 ? PriceHelper.RoundPrice(packagedCode.Amount / packagedCode.Quantity) : 0;
                    }


                    break;

                case BarCodeType.CODE_18_WEIGHT_PRICE:
                    Assert.True(isWeightMoneyCode, $@"重量单价码长度错误，预期应为{CodeLength18}位");

                    var weightWay = GetAccuracyByWeightWay(barCodeConfig, productWeightWay);
                    packagedCode.Quantity = ComputeRealValueByAccuracy(intBarCodeValue, 3, productWeightWay);
                    packagedCode.Quantity *= WeightUnitConvert.GetRatio(PuName, GlobalObject.SaleConfig.WeighUnitType);
                    // The unit price comes from index 12 to 16 with PriceAccuracy, and the amount
                    // is recomputed from it. For example, "00998" with accuracy 2 is 9.98; times
                    // 1.250 this is 12.475 before RoundAmount.
                    packagedCode.Price = ComputeRealValueByAccuracy(weightMoneyCodeValue, barCodeConfig.PriceAccuracy);
                    packagedCode.Amount = PriceHelper.RoundAmount(packagedCode.Price * packagedCode.Quantity);

                    break;

                default:
                    // Any other BarCodeType is rejected, and the message includes its numeric
                    // value.
                    throw new ServiceException($@"包装码类型错误，其他类型值为：{(int)barCodeConfig.BarCodeType}");
            }

            return packagedCode;
        }

        /// <summary>
        /// 秤扫描不同类型数量时，值小数点精度不相同
        /// 比如有的在模式1时扫描出来小数点精度要到3，而模式2时小数点位置只有2
        /// 而模式2扫描出来的码精度又要到3
        /// </summary>
        /// <param name="barCodeConfig"></param>
        /// <param name="productWeightWay"></param>
        /// <returns></returns>
        private static int GetAccuracyByWeightWay(BarCodeConfig barCodeConfig, WeightWay productWeightWay)
        {
            // Products not sold by weight use CountGoodsBarCodeWeightAccuracy; weighed products
            // use BarCodeWeightAccuracy.
            return productWeightWay != WeightWay.Weight ? barCodeConfig.CountGoodsBarCodeWeightAccuracy : barCodeConfig.BarCodeWeightAccuracy;
        }

        /// <summary>
        /// 计算有精度小数的值
        /// </summary>
        /// <param name="value"></param>
        /// <param name="accuracy"></param>
        private static decimal ComputeRealValueByAccuracy(decimal value, int accuracy, WeightWay productWeightWay = WeightWay.Weight)
        {
            // The value is divided by 10 to the power of accuracy, so 1250 with 2 gives 12.50. A
            // Custom weight way, or an accuracy of zero or less, returns the value unscaled.
            if (productWeightWay== WeightWay.Custom)
            {
                return value;
            }

            if (accuracy <= 0)
            {
                return value;
            }

            return value / (decimal)Math.Pow(10, accuracy);
        }

        /// <summary>
        /// 解析包装码里面的条码
        /// 比如AABBBBBXXXXXCCCCC (A 应付金额 B 条码 C 包装码)，加前两位共12位
        /// </summary>
        /// <param name="code"></param>
        /// <param name="barCodeConfig"></param>
        /// <returns></returns>
        public static string ResolveBarcodeInPackagedCode(string code, BarCodeConfig barCodeConfig)
        {
            Assert.NotNullAndEmpty(code, () => "包装码参数不能为空");

            string barcode = string.Empty;

            // If the second character is 0, the item code is the five characters after a
            // two-character prefix; otherwise it is the six characters after the first. So
            // "2012345..." gives "12345" and "2123456..." gives "123456".
            if (code[1].ToString() == "0")
            {
                barcode = code.Substring(2, 5);
            }
            else
            {
                barcode = code.Substring(1, 6);
            }

            return barcode;
        }

        /// <summary>
        /// 会员码必须是20位，并且第一位为“9”。第二位为应用系统标识符，第三位起19位包含17位数字编码和2位验证码。
        /// </summary>
        /// <param name="code"></param>
        /// <returns>是否为会员码</returns>
        public static bool IsMemberCode(string code)
        {
            bool isMemberCode = false;

            // Only the length of 20 and the leading 9 are tested.
            if (code.Length == 20 && code.Substring(0, 1) == "9")
                isMemberCode = true;

            return isMemberCode;
        }
    }
}
