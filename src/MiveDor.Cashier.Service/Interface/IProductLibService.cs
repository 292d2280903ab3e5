namespace MiveDor.Cashier.Service.Interface
{
    /// <summary>
    /// 商品库服务
    /// </summary>
    public interface IProductLibService : IService
    {
    }
}
