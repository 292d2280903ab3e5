// Stand-in for the Balance (key-operated) barcode-scale vendor driver, which this program does not ship; see
// UnshippedVendorBarcodeScale for what it does.
using MiveDor.Cashier.Model.Enums.Peripherals;

namespace ZalroNia.BarcodeScale.BarcodeScale
{
    /// <summary>
    /// 佰伦斯按键秤
    /// </summary>
    public class Balance_BarcodeScale : UnshippedVendorBarcodeScale
    {
        public override BarCodeScaleModel ScaleModel
        {
            get { return BarCodeScaleModel.Balance; }
        }
    }
}
