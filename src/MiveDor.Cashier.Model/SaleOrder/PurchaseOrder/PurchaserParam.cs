/*
 * Query parameter pair. Its only constructor requires both purchase and storeId, so it cannot be
 * created without arguments.
 */
namespace MiveDor.Cashier.Model.SaleOrder.PurchaseOrder
{
    public class PurchaserParam
    {

        public bool purchase { get; set; }

        public long storeId { get; set; }

        public PurchaserParam(bool purchase, long storeId)
        {
            this.purchase = purchase;
            this.storeId = storeId;
        }
    }


}
