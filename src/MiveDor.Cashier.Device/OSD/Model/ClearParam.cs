namespace MiveDor.Cashier.Device.OSD.Model
{
    /// <summary>
    /// 清屏参数
    /// </summary>
    public class ClearParam : ConnectParam
    {
    }
}
