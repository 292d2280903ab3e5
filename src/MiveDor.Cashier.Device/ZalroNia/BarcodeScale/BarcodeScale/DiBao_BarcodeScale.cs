// Stand-in for the DiBao barcode-scale vendor driver, which this program does not ship; see
// UnshippedVendorBarcodeScale for what it does.
using MiveDor.Cashier.Model.Enums.Peripherals;

namespace ZalroNia.BarcodeScale.BarcodeScale
{
    /// <summary>
    /// 迪宝条码秤
    /// </summary>
    public class DiBao_BarcodeScale : UnshippedVendorBarcodeScale
    {
        public override BarCodeScaleModel ScaleModel
        {
            get { return BarCodeScaleModel.DiBao; }
        }
    }
}
