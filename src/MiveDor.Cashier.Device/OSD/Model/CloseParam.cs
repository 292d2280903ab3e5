namespace MiveDor.Cashier.Device.OSD.Model
{
    /// <summary>
    /// 关闭连接参数
    /// </summary>

    public class CloseParam
    {
    }
}
