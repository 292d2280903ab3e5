namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 选择条码秤的新增方式页的视图模型
    /// </summary>
    public class SelectBarCodeScaleAddTypeViewModel : MiveDorViewModelBase
    {
    }
}
