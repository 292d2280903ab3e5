/*
 * Request data for a point exchange: amount, member, point count, POS number and token, none of
 * them checked here.
 */
namespace MiveDor.Cashier.Model.Member.Point
{
    public class PointExchangedRequest
    {
        public decimal amount { get; set; }

        public long memberId { get; set; }

        public int point { get; set; }

        public string posNo { get; set; }

        public string token { get; set; }
    }
}
