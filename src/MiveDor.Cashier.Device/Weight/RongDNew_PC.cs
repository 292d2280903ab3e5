namespace MiveDor.Cashier.Device.Weight
{
    /// <summary>
    /// 新款容大PC秤
    /// <para>与容大PC秤同一串口协议(19字节帧)，端口、取重、清零与去皮沿用容大PC秤</para>
    /// </summary>
    public class RongDNew_PC : RongD_PC
    {
    }
}
