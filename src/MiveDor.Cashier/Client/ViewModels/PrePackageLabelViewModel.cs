namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 预包装标签页的视图模型
    /// </summary>
    public class PrePackageLabelViewModel : MiveDorViewModelBase
    {
    }
}
