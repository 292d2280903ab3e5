/*
 * Pairs a string id with an integer item count.
 */
namespace MiveDor.Cashier.Model.Common
{
    public class StringIdCountItem
    {
        public string Id { get; set; }

        public int ItemCount { get; set; }
    }
}
