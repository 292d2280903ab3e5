/*
 * Decimal JSON converter that fixes prices to two decimal places by passing PriceScale to
 * DecimalsConverter.
 */
namespace MiveDor.Cashier.Infrastructure.Serialization.Converter
{
    public class PriceConverter : DecimalsConverter
    {
        public const int PriceScale = 2;

        public PriceConverter()
            : base(PriceScale)
        {
        }
    }
}
