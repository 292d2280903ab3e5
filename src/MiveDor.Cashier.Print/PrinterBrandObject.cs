using MiveDor.Cashier.Common.Enums;

namespace MiveDor.Cashier.Print
{
    /// <summary>
    /// 支持的小票打印机品牌
    /// </summary>
    public class PrinterBrandObject
    {
        /// <summary>
        /// 品牌Id
        /// </summary>
        public long BrandId { get; set; }

        /// <summary>
        /// 品牌名称
        /// </summary>
        public string BrandName { get; set; }

        /// <summary>
        /// 打印实现类名称(MiveDor.Cashier.Print下PrintBase的子类)
        /// </summary>
        public string PrintMethodName { get; set; }

        /// <summary>
        /// 打印机品牌
        /// </summary>
        public PrinterBrand PrinterBrand { get; set; }

        /// <summary>
        /// 默认连接方式
        /// </summary>
        public PortType PortType { get; set; }
    }
}
