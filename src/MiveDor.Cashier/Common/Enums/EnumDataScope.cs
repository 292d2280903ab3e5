namespace MiveDor.Cashier.Common.Enums;

public enum EnumDataScope
{
    /// <summary>
    /// StoreLevel is 0, so an unset scope means store data.
    /// </summary>
    StoreLevel, // 门店数据
    MerchantLevel, // 商户数据
    All, // 全部数据
    Tenant = MerchantLevel // 租户(商户)数据
}
