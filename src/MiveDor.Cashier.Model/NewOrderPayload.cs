/*
 * Plain message shapes: NewOrderPayload carries an order's id, number, type and status plus a send
 * time, while payload holds only the send time.
 */
namespace MiveDor.Cashier.Model
{
    public class NewOrderPayload
    {
        public string sendTime { get; set; }

        public string orderId { get; set; }

        public string orderNo { get; set; }

        public int orderType { get; set; }

        public int orderStatus { get; set; }
    }


    public class payload
    {
        public string sendTime { get; set; }
    }
}
