/*
 * Lists the peripheral kinds passed to IDataTransport.Open. None, which is its default there, is
 * -1, so the real kinds are numbered from zero.
 */
namespace MiveDor.Cashier.Device.Transport.Peripheral
{
    /// <summary>
    /// 外设类型
    /// </summary>
    public enum PeripheralType
    {
        None = -1,
        ReceiptPrinter = 0,
        LabelPrinter = 1,
        PricingScale = 2,
        BarcodeScale = 3,
        CardReader = 4,
        CustomerShow = 5,
        ThridPay = 6,
    }
}
