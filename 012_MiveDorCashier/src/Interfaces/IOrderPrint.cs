namespace MiveDor.Cashier.Interfaces
{
    /// <summary>
    /// 订单小票补打
    /// </summary>
    public interface IOrderPrint
    {
        void AgainPrint(long Id);
    }
}
