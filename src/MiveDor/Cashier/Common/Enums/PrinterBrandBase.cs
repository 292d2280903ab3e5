/*
 * Describes a printer brand by its enum value, display name and the name of the class that prints
 * for it; OnePlusOne fills all three in its constructor.
 */
namespace MiveDor.Cashier.Common.Enums
{
    /// <summary>
    /// 打印机品牌抽象类
    /// </summary>
    public class PrinterBrandBase
    {
        public PrinterBrand brand { get; set; }
        public string BrandName { get; set; }
        /// <summary>
        /// 打印机品牌对应的实体类名称
        /// </summary>
        public string PrintMethodName { get; set; }
    }

    /// <summary>
    /// 默认打印机
    /// </summary>
    public class OnePlusOne : PrinterBrandBase
    {
        public OnePlusOne()
        {
            brand = PrinterBrand.OnePlusOne;
            BrandName = "壹佳一";
            PrintMethodName = "OnePlusOnePrinter";
        }
    }
}
