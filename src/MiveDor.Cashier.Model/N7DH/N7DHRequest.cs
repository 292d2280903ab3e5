/*
 * Search request holding a search value, a page number and a page size, all kept as strings.
 */
namespace MiveDor.Cashier.Model.N7DH
{
    public class N7DHRequest
    {
        public string searchValue { get; set; }
        public string pageNum { get; set; }
        public string pageSize { get; set; }
    }
}
