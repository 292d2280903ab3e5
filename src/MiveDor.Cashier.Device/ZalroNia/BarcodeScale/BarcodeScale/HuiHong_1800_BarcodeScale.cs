// Stand-in for the HuiHong 1800 barcode-scale vendor driver, which this program does not ship; see
// UnshippedVendorBarcodeScale for what it does.
using MiveDor.Cashier.Model.Enums.Peripherals;

namespace ZalroNia.BarcodeScale.BarcodeScale
{
    /// <summary>
    /// 辉宏1800条码秤
    /// </summary>
    public class HuiHong_1800_BarcodeScale : UnshippedVendorBarcodeScale
    {
        public override BarCodeScaleModel ScaleModel
        {
            get { return BarCodeScaleModel.HuiHong_1800; }
        }
    }
}
