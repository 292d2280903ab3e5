/*
 * Closes the payment view once an order is complete.
 */
namespace MiveDor.Cashier.Interfaces
{
    /// <summary>
    /// 订单完成后关闭支付界面
    /// </summary>
    public interface IOrderCompletionManager
    {
        void CloseView();
    }
}
