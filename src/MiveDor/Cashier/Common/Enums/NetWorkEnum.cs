namespace MiveDor.Cashier.Common.Enums
{
    /// <summary>
    /// The values are implicit and start at QuickCheck = 0, which is also what an unset field reads
    /// as.
    /// </summary>
    public enum NetWorkCheckTriggerReson
    {
        QuickCheck,           // 快速探测
        User,                 // 用户
        PerformanceCounter,   // 性能计数器
        BussnessHttpRequest,  // 业务请求
        NetWorkChange         // 网络变化
    }

    public enum NetWorkCheckType
    {
        Ping,                 // 通道
        Http,                 // Http请求路径
        CURL = Http           // 同Http
    }

    /// <summary>
    /// None is 0, so an unset status reads as None rather than Disconnected. Keep it first.
    /// </summary>
    public enum NetWorkStatus
    {
        None,
        Disconnected,         // 网络断开
        LocalConnected,       // 局域网链接
        NetworkConnected,     // 外网连接
        NetworkWeak           // 外网弱
    }
}
