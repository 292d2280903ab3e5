// Stand-in for the HuiHong 1811 barcode-scale vendor driver, which this program does not ship; see
// UnshippedVendorBarcodeScale for what it does.
using MiveDor.Cashier.Model.Enums.Peripherals;

namespace ZalroNia.BarcodeScale.BarcodeScale
{
    /// <summary>
    /// 辉宏1811条码秤
    /// </summary>
    public class HuiHong_1811_BarcodeScale : UnshippedVendorBarcodeScale
    {
        public override BarCodeScaleModel ScaleModel
        {
            get { return BarCodeScaleModel.HuiHong_1811; }
        }
    }
}
