/*
 * Prints a receipt for a finished order object, or reprints one by order id.
 */
using MiveDor.Cashier.Model;

namespace MiveDor.Cashier.Interfaces
{
    /// <summary>
    /// 订单小票：结算后打印与补打
    /// </summary>
    public interface IOrderPrint
    {
        void AgainPrint(long Id);

        void Print(EntireOrder finishedOrder);
    }
}
