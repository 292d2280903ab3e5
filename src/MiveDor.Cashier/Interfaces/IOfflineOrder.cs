/*
 * Defines a single parameterless operation for adding offline orders.
 */
namespace MiveDor.Cashier.Interfaces
{
    /// <summary>
    /// 离线订单补录
    /// </summary>
    public interface IOfflineOrder
    {
        void AddOfflineOrder();
    }
}
