// Stand-in for the YiHeng ELS-30P barcode-scale vendor driver, which this program does not ship; see
// UnshippedVendorBarcodeScale for what it does.
using MiveDor.Cashier.Model.Enums.Peripherals;

namespace ZalroNia.BarcodeScale.BarcodeScale
{
    /// <summary>
    /// 易衡条码秤
    /// </summary>
    public class YiHengELS_30P : UnshippedVendorBarcodeScale
    {
        public override BarCodeScaleModel ScaleModel
        {
            get { return BarCodeScaleModel.YiHengELS_30P; }
        }
    }
}
