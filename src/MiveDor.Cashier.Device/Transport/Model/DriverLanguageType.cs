/*
 * Declares the data-received callback that transports raise, and the printer command languages a
 * driver can use.
 */
namespace MiveDor.Cashier.Device.Transport.Model
{
    public delegate void DataReceivedEventHandler(object sender, PortDataReceivedEventArgs eventArgs);

    /// <summary>
    /// 驱动语言
    /// </summary>
    public enum DriverLanguageType
    {
        None,
        EscPos,
        TSPL2,
        CPCL,
        ZPL2,
        PPLE,
    }
}
