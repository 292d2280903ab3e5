namespace MiveDor.Cashier.Device.OSD.Model
{
    /// <summary>
    /// 叠加器连接参数
    /// </summary>
    public  class ConnectParam :IpAndPort
    {
    }
}
