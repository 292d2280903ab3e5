/*
 * Gives the TOLEDO barcode scale its own model value and inherits everything else from the TOLEDO
 * bCom scale class.
 */
using MiveDor.Cashier.Model.Enums.Peripherals;

namespace ZalroNia.BarcodeScale.BarcodeScale
{
    /// <summary>
    /// 托利多条码秤(2087)
    /// <para>托利多各型号条码秤都经托利多秤接口库(MTScaleAPI)传秤，文件与流程同托利多bCom条码秤，传秤文件按型号分目录存放</para>
    /// </summary>
    public class TOLEDO_BarcodeScale : TOLEDO_bCom_BarcodeScale
    {
        /// <summary>
        /// Returns the TOLEDO model on every read; this is the only member the class overrides.
        /// </summary>
        public override BarCodeScaleModel ScaleModel => BarCodeScaleModel.TOLEDO;
    }
}
