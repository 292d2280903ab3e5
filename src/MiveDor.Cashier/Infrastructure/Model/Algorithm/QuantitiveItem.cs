/*
 * Plain holder pairing a string id with a decimal value; the empty constructor leaves Id null and
 * Value 0.
 */
namespace MiveDor.Cashier.Infrastructure.Model.Algorithm
{
    public class QuantitiveItem
    {
        public QuantitiveItem()
        {
            
        }
        public QuantitiveItem(string id, decimal value)
        {
            Value = value;
            Id = id;
        }

        public string Id { get; set; }

        public decimal Value { get; set; }
    }
}
