using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Model.Barcode
{
    /// <summary>
    /// 条形码配置
    /// </summary>
    public class BarCodeConfig
    {
        /// <summary>
        /// 条形码类型
        /// </summary>
        public BarCodeType BarCodeType { get; set; }

        /// <summary>
        /// 条形码约定
        /// </summary>
        public string BarCodeIdentification { get; set; } = "7";

        /// <summary>
        /// 十进制位置
        /// </summary>
        public int BarCodeAmountAccuracy { get; set; } = 2;

        /// <summary>
        /// 十进制位置
        /// </summary>
        public int BarCodeWeightAccuracy { get; set; } = 2;

        /// <summary>
        /// 称重商品重量精度
        /// </summary>
        public int CountGoodsBarCodeWeightAccuracy { get; set; } = 2;

        /// <summary>
        /// 数值精度
        /// </summary>
        public int PriceAccuracy { get; set; } = 2;

    }
}
