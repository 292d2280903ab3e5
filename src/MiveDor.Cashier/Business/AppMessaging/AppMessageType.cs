/*
 * Kinds of app-wide notifications: configuration changes, data sync and window changes.
 */
namespace MiveDor.Cashier.Business.AppMessaging
{
    public enum AppMessageType
    {
        SaleConfigChanged,
        ProductShowConfigChanged,

        AiSettingChanged,

        DataSynced,

        PriceTagSettingChanged,

        WindowsChanged
    }
}
