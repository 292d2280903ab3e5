/*
 * Paged query that starts on page 1 with a page size of 2000 unless overridden.
 */
namespace MiveDor.Cashier.Model.Member.PLUSMember
{
    public class PlusPurchaseRstParameter
    {
        public string param { get; set; }
        public int enabled { get; set; }
        public int pageNum { get; set; } = 1;
        public int pageSize { get; set; } = 2000;
    }
}
