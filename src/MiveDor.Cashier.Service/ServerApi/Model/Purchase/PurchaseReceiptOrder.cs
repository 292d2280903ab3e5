namespace MiveDor.Cashier.Service.ServerApi.Model.Purchase
{
    /// <summary>
    /// 采购入库单（列表中的一项）
    /// </summary>
    public class PurchaseReceiptOrder
    {
        /// <summary>
        /// 入库单id
        /// </summary>
        public long id { get; set; }
    }
}
