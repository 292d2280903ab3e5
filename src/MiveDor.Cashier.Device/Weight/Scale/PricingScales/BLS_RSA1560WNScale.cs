// Stand-in for the Balance RSA1560WN pricing-scale driver, which this program does not ship (its
// weight protocol is the vendor's): opening it logs that the driver is missing and fails, so the
// scale stays closed and reads give WeightData.Error.
using MiveDor.Cashier.Device.Transport.Model;
using NLog;

namespace MiveDor.Cashier.Device.Weight.Scale.PricingScales
{
    /// <summary>
    /// 佰伦斯RSA1560WN计价秤
    /// </summary>
    public class BLS_RSA1560WNScale : PricingScale
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        protected override bool OpenCustom(PortParam portParam)
        {
            _logger.Warn("打开佰伦斯RSA1560WN计价秤失败：本程序未包含该秤的驱动");
            return false;
        }

        protected override void CloseCustom()
        {
        }

        protected override WeightData GetWeightInternal()
        {
            return WeightData.Error;
        }
    }
}
