namespace MiveDor.Cashier.Business.Pay.BusinessHandlers
{
    /// <summary>
    /// Hook run after a payment reaches its final status, success or failure.
    /// </summary>
    public interface IPostPayHandler
    {
        void OnSuccess(PostPayEventArgs args);
        void OnFailed(PostPayEventArgs args);
    }
}
