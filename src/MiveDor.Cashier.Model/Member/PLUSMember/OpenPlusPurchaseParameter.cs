/*
 * Request data for opening a PLUS purchase. amount defaults to 1 and memberId to 2000 unless the
 * caller overwrites them.
 */
namespace MiveDor.Cashier.Model.Member.PLUSMember
{
    public class OpenPlusPurchaseParameter
    {
        public string orderNo { get; set; }

        public int paymentType { get; set; }

        public long plusSchemeId { get; set; }

        public string posNo { get; set; }
        public decimal amount { get; set; } = decimal.One;
        public long memberId { get; set; } = 2000;
    }
}
