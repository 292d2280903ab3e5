/*
 * Declares no members beyond BaseService and IProductLibService.
 */
using MiveDor.Cashier.Service.Interface;

namespace MiveDor.Cashier.Service
{
    public class ProductLibService : BaseService, IProductLibService
    {
    }
}
