// Stand-in for the Aclas LS6X barcode-scale vendor driver, which this program does not ship; see
// UnshippedVendorBarcodeScale for what it does.
using MiveDor.Cashier.Model.Enums.Peripherals;

namespace ZalroNia.BarcodeScale.BarcodeScale
{
    /// <summary>
    /// 顶尖条码秤
    /// </summary>
    public class Aclas_LS6X_BarcodeScale : UnshippedVendorBarcodeScale
    {
        public override BarCodeScaleModel ScaleModel
        {
            get { return BarCodeScaleModel.Aclas_LS6X; }
        }
    }
}
