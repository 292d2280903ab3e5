/*
 * Produces an IPayProcessLifetime, which builds a checkout's order and receives its payment
 * events.
 */
using MiveDor.Cashier.Business.Pay;

namespace MiveDor.Cashier.Business.GenericOrdering.Lifetime
{
    public interface IPayProcessLifetimeFactory
    {
        /// <summary>
        /// 创建收银的生命周期
        /// </summary>
        /// <returns></returns>
        IPayProcessLifetime CreatePayLifttime();
    }
}
