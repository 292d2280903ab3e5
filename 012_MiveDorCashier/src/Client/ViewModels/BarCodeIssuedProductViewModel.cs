namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 条码秤已下发的商品页的视图模型
    /// </summary>
    public class BarCodeIssuedProductViewModel : MiveDorViewModelBase
    {
    }
}
