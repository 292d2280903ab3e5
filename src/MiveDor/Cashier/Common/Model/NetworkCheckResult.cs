using System;
using System.Collections.Generic;
using MiveDor.Cashier.Common.Enums;

namespace MiveDor.Cashier.Common.Model;

/// <summary>
/// Result of one network check: a short summary, the trigger, and each step's detailed record.
/// </summary>
public class NetworkCheckResult
{
    /// <summary>
    /// 网络检查结果
    /// </summary>
    public UserNetworkCheckInfo UserCheckResult { get; set; }

    /// <summary>
    /// 网络检查触发原因
    /// </summary>
    public NetWorkCheckTriggerReson TriggerReson { get; set; }

    /// <summary>
    /// 网络检查触发原因描述
    /// </summary>
    public string TriggerResonDesc { get; set; }

    /// <summary>
    /// 网络检查详细记录
    /// </summary>
    public List<NetworkCheckInfo> CheckDetail { get; set; }

    /// <summary>
    /// 系统网络记录，读取自系统文件夹中每分钟的网络检查记录
    /// </summary>
    public List<NetWorkStatusCom> SysComNetworkRecord { get; set; }

    /// <summary>
    /// 是否已被取消
    /// </summary>
    public bool IsCancel { get; set; }

    /// <summary>
    /// 网络检查开始时间
    /// </summary>
    public string BeginTime { get; set; }

    /// <summary>
    /// 网络检查总耗时
    /// </summary>
    public long TotalMs { get; set; }
}

/// <summary>
/// One entry from the system's network log. IsConnected false means not connected at all;
/// IsConnected true with IsConnectedToInternet false means local network only.
/// </summary>
public class NetWorkStatusCom
{
    /// <summary>
    /// 网络状态时间戳
    /// </summary>
    public string Time { get; set; }

    /// <summary>
    /// 是否连接到互联网（包括主机和外网）
    /// </summary>
    public bool IsConnected { get; set; }
    
    /// <summary>
    /// 是否连接到外网
    /// </summary>
    public bool IsConnectedToInternet { get; set; }
    
    /// <summary>
    /// 网络状态描述 (IsConnected=false:未连接, IsConnectedToInternet=false:局域网)
    /// </summary>
    public string NetworkDesc { get; set; }
}

/// <summary>
/// 网络联通性
/// </summary>
public class UserNetworkCheckInfo
{
    /// <summary>
    /// 本地网络是否连通
    /// </summary>
    public bool IsLocalConnected { get; set; }

    /// <summary>
    /// 外网是否连通
    /// </summary>
    public bool IsNetConnected { get; set; }

    /// <summary>
    /// 支付网关是否连通
    /// </summary>
    public bool IsPayConnected { get; set; }
}

public class NetworkCheckInfo
{
    public NetWorkCheckType CheckType { get; set; }
    public string Domain { get; set; }

    /// <summary>
    /// 开始检查时间
    /// </summary>
    public string StartTime { get; set; }

    /// <summary>
    /// 检查结束时间
    /// </summary>
    public string EndTime { get; set; }

    /// <summary>
    /// 耗时（单位：毫秒）
    /// </summary>
    public int TotalMs { get; set; }

    public bool IsSucess { get; set; }

    public string Message { get; set; }
}

public class HttpRequestInfo
{
    public string Domain { get; set; }
    public DateTime StartTime { get; set; }
    /// <summary>
    /// TotalMs is a long, while StartTime is a DateTime and not a string as in NetworkCheckInfo.
    /// </summary>
    public long TotalMs { get; set; }
    public bool AccessErr { get; set; }
}
