/*
 * Carries a delivery id, a delivery user id and a mall order id as one request body.
 */
namespace MiveDor.Cashier.Service.ServerApi
{
    public class AddOrderParam
    {
        public string deliveryId { get; set; }

        public long deliveryUserId { get; set; }
        public long mallOrderId { get; set; }
    }
}
