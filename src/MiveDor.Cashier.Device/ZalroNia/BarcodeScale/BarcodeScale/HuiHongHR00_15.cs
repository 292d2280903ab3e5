// Stand-in for the HuiHong HR00-15 barcode-scale vendor driver, which this program does not ship; see
// UnshippedVendorBarcodeScale for what it does.
using MiveDor.Cashier.Model.Enums.Peripherals;

namespace ZalroNia.BarcodeScale.BarcodeScale
{
    /// <summary>
    /// 辉宏HR00条码秤
    /// </summary>
    public class HuiHongHR00_15 : UnshippedVendorBarcodeScale
    {
        public override BarCodeScaleModel ScaleModel
        {
            get { return BarCodeScaleModel.HuiHongHR00_15; }
        }
    }
}
