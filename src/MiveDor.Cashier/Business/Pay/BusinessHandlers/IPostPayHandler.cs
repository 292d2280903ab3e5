namespace MiveDor.Cashier.Business.Pay.BusinessHandlers
{
    /// <summary>
    /// Hook run after a payment succeeds; only success is reported here.
    /// </summary>
    public interface IPostPayHandler
    {
        void OnSuccess(PostPayEventArgs args);
    }
}
