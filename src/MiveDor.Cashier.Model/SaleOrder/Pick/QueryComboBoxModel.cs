/*
 * Combo-box item whose ShowText is Name (or empty) when ID is 0, and Uno-Name otherwise, for
 * example A01-Tom.
 */
namespace MiveDor.Cashier.Model.SaleOrder.Pick
{
    public class QueryComboBoxModel
    {
        public string Name { get; set; }
        public long ID { get; set; }
        public string Uno { get; set; }
        public int Index { get; set; }
        public string ShowText => ID == 0 ? Name ?? "" : $"{Uno}-{Name}";
    }
}
