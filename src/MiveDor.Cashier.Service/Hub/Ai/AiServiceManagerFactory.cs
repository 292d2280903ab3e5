/*
 * Maps the configured AiVendor to a new manager instance on every call. Evdaren is the only
 * supported vendor, and any other value throws ServiceException naming the vendor.
 */
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Service.Hub.Ai.Evdaren;

namespace MiveDor.Cashier.Service.Hub.Ai
{
    public class AiServiceManagerFactory
    {
        public static IAiServiceManager GetAiServiceManager(AiVendor vendor)
        {
            if(vendor == AiVendor.Evdaren)
            {
                return new EvdarenAiServiceManager();
            }

            throw new ServiceException($@"尚不支持AI厂商[{vendor}]");
        }
    }
}
