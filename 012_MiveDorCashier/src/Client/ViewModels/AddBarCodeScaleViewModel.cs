namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 新增条码秤（自动搜索）页的视图模型
    /// </summary>
    public class AddBarCodeScaleViewModel : MiveDorViewModelBase
    {
    }
}
