namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 条码秤商品下发页的视图模型（选择下发商品、下发状态两个页面共用）
    /// </summary>
    public class BarCodeBalanceViewModel : MiveDorViewModelBase
    {
    }
}
