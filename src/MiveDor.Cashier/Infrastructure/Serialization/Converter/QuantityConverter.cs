/*
 * Decimal JSON converter that fixes quantities to three decimal places by passing QuantityScale to
 * DecimalsConverter.
 */
namespace MiveDor.Cashier.Infrastructure.Serialization.Converter
{
    public class QuantityConverter : DecimalsConverter
    {
        public const int QuantityScale = 3;

        public QuantityConverter()
            : base(QuantityScale)
        {
        }
    }
}
