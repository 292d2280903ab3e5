namespace MiveDor.Cashier.Interfaces
{
    /// <summary>
    /// 登录后预加载数据
    /// </summary>
    public interface ILoadData
    {
        void PreLoadData();
    }
}
