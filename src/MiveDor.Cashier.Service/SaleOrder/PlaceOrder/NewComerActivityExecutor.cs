/*
 * Declares the newcomer-first executor, supplying only its preferential type and leaving execution
 * to the base class.
 */
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    /// <summary>
    /// 新人券执行器
    /// </summary>
    public class NewComerActivityExecutor : PreferentialExecutorBase
    {
        public override PreferentialType PreferentialType => PreferentialType.NewComerFirst;
    }
}
