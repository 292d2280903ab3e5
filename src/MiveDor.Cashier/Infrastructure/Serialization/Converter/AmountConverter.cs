/*
 * Decimal JSON converter that fixes amounts to two decimal places by passing AmountScale to
 * DecimalsConverter.
 */
namespace MiveDor.Cashier.Infrastructure.Serialization.Converter
{
    public class AmountConverter : DecimalsConverter
    {
        public const int AmountScale = 2;

        public AmountConverter()
            : base(AmountScale)
        {
        }
    }
}
