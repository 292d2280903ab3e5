/*
 * Explicit codes 0 to 21, with no gaps or duplicates, for extra-function entries, most of them
 * named after a view.
 */
namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 更多功能
    /// </summary>
    public enum EnumMoreFun
    {
        OpenCashView = 0,
        ManualVeritifacteView = 1,
        QuickModifyPriceView = 2,
        ProductCheckViewModel = 3,
        RefundView = 4,
        SalesFlowView = 5,
        SalesFlowtTabView = 6,
        StoreAskProductView = 7,
        StoreDispatchGoodsView = 8,

        /// <summary>
        /// LabelDataView is 9. Because every value is explicit, reordering lines changes no stored
        /// or compared number.
        /// </summary>
        LabelDataView = 9,

        QueryProductView = 10,
        IsOpenPrintView = 11,
        LockScreenView = 12,
        ResOriginalPrice = 13,
        BuyOnceCard = 14,
        ConsumeOnceCard = 15,
        VerifyCoupon = 16,
        VoucherPackage = 17,

        QueueNumberWindow =18,
        SalesmanView =19,
        QueryProcurementHarvest = 20,
        PurchaseReturn = 21
    }
}
