/*
 * Operations a pricing scale offers: zeroing, taring, reading the weight and opening the cash
 * drawer.
 */
namespace MiveDor.Cashier.Device.Weight
{
    public interface IPricingScaleFunction
    {
        void SetZero();
        void Tare();
        WeightData GetWeight();
        void OpenCashBox();
    }
}
