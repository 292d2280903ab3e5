namespace MiveDor.Cashier.Common.Enums
{
    /// <summary>
    /// None is -1, so a zero-initialised field holds no named status.
    /// </summary>
    public enum PortStatus
    {
        None = -1,
        Open = 1,
        Closed = 3,
    }

    public enum PortType
    {
        None = 0,
        SerialPort = 1,
        ParallelPort = 2,
        WlanPort = 3,
        USB = 4,
        Dll = 5,
    }
}
