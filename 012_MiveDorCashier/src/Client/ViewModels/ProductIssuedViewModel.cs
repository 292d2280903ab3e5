namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 商品下发页的视图模型
    /// </summary>
    public class ProductIssuedViewModel : MiveDorViewModelBase
    {
    }
}
