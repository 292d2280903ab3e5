namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 条码秤转移页的视图模型
    /// </summary>
    public class TransferScaleViewModel : MiveDorViewModelBase
    {
    }
}
