namespace MiveDor.Cashier.Model.Purchase
{
    /// <summary>
    /// Wraps a single return detail under the member name data.
    /// </summary>
    public class PurchaseReturnDetailWrapper
    {
        public PurchaseReturnDetail data { get; set; }
    }
}
