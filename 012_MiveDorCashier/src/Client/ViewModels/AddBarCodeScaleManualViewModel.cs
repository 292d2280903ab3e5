namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 手动新增条码秤页的视图模型
    /// </summary>
    public class AddBarCodeScaleManualViewModel : MiveDorViewModelBase
    {
    }
}
