namespace MiveDor.Cashier.Service.Interface
{
    /// <summary>
    /// 营销服务
    /// </summary>
    public interface IMarketingService : IService
    {
    }
}
