using System;

namespace MiveDor.Cashier.Infrastructure.Invocation;

/// <summary>
/// Each call takes a callback that runs once the start, stop or restart is done.
/// </summary>
public interface IServiceManager
{
    ServiceStatus Status { get; }
    void Start(Action onStarted);
    void Stop(Action onStopped);
    void Restart(Action onRestarted);
}

public enum ServiceStatus
{
    /// <summary>
    /// Zero is Starting, so a default ServiceStatus reads as Starting.
    /// </summary>
    Starting = 0,
    Started = 1,
    Stopping = 2,
    Stopped = 3,
    /// <summary>
    /// 定制状态：设备自带状态，不经启停
    /// </summary>
    定制状态 = 4,
    // 其它写法，与上面同值
    Running_Started = Started,
    Connected = Started,

    // Other names the service code (022) uses for the members above.
    Running = Started,
}
