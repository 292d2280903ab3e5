/*
 * Tracks the machine's connection state as NLM_CONNECTIVITY flags worked out from adapter
 * addresses and gateways, and tells subscribers when it changes. Before Start every read computes
 * the state afresh; after Start reads return the value kept by Refresh, which runs on each network
 * availability or address change and calls subscribers only when the flags differ from the stored
 * ones. One lock guards the started flag, the stored state and the subscriber list, and
 * subscribers are called outside it.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using NLog;

namespace MiveDor.Cashier.Common.Util
{
    /// <summary>
    /// 网络状态监视：网卡或地址变化时重新计算连接状态，并通知订阅者
    /// </summary>
    public class NetworkMonitorManger
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private static readonly Lazy<NetworkMonitorManger> _instance = new Lazy<NetworkMonitorManger>(() => new NetworkMonitorManger());

        private readonly object _lock = new object();
        /// <summary>
        /// Multicast delegate; both += and the snapshot in Refresh happen under the lock.
        /// </summary>
        private Action<NLM_CONNECTIVITY> _subscribers;
        private NLM_CONNECTIVITY _connectivity;
        private bool _started;

        public static NetworkMonitorManger Instance => _instance.Value;

        private NetworkMonitorManger()
        {
            // Seeded at construction so the first Refresh after Start notifies only if the state
            // has moved since then.
            _connectivity = ComputeConnectivity();
        }

        /// <summary>
        /// 是否连接了网络（本地网络或互联网）
        /// </summary>
        public bool IsConnected => GetConnectivity() != NLM_CONNECTIVITY.NLM_CONNECTIVITY_DISCONNECTED;

        /// <summary>
        /// 是否连接了互联网（有可用网关）
        /// </summary>
        public bool IsConnectedToInternet =>
            (GetConnectivity() & (NLM_CONNECTIVITY.NLM_CONNECTIVITY_IPV4_INTERNET | NLM_CONNECTIVITY.NLM_CONNECTIVITY_IPV6_INTERNET)) != 0;

        /// <summary>
        /// 开始监视，重复调用无影响
        /// </summary>
        public void Start()
        {
            lock (_lock)
            {
                if (_started)
                {
                    return;
                }
                // Setting the flag under the lock makes a second or concurrent Start return before
                // hooking the events again.
                _started = true;
            }
            NetworkChange.NetworkAvailabilityChanged += (s, e) => Refresh();
            NetworkChange.NetworkAddressChanged += (s, e) => Refresh();
            // Run once after hooking the events so a change between construction and Start is
            // picked up.
            Refresh();
        }

        /// <summary>
        /// 订阅连接状态变化
        /// </summary>
        public void Subscribe(Action<NLM_CONNECTIVITY> handler)
        {
            lock (_lock)
            {
                _subscribers += handler;
            }
        }

        /// <summary>
        /// 当前连接状态
        /// </summary>
        public NLM_CONNECTIVITY GetConnectivity()
        {
            lock (_lock)
            {
                // Computed while holding the lock, so callers before Start wait on each other's
                // adapter scan.
                return _started ? _connectivity : ComputeConnectivity();
            }
        }

        private void Refresh()
        {
            NLM_CONNECTIVITY connectivity;
            Action<NLM_CONNECTIVITY> subscribers;
            lock (_lock)
            {
                connectivity = ComputeConnectivity();
                if (connectivity == _connectivity)
                {
                    return;
                }
                _connectivity = connectivity;
                // Copied while locked so a handler added later is not called for this change and
                // the calls run without the lock held.
                subscribers = _subscribers;
            }

            _logger.Info($"网络状态变化：{connectivity}");
            subscribers?.Invoke(connectivity);
        }

        /// <summary>
        /// 由已启用的网卡计算连接状态：有网关为互联网，只有地址为本地网络
        /// </summary>
        private static NLM_CONNECTIVITY ComputeConnectivity()
        {
            // Starts as disconnected and ORs in a flag per finding; if the adapter query throws,
            // whatever was gathered so far is returned.
            var result = NLM_CONNECTIVITY.NLM_CONNECTIVITY_DISCONNECTED;
            try
            {
                var interfaces = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.OperationalStatus == OperationalStatus.Up
                                && n.NetworkInterfaceType != NetworkInterfaceType.Loopback
                                && n.NetworkInterfaceType != NetworkInterfaceType.Tunnel);
                foreach (var networkInterface in interfaces)
                {
                    var properties = networkInterface.GetIPProperties();
                    foreach (var address in properties.UnicastAddresses)
                    {
                        if (address.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            // Any IPv4 unicast address counts, link-local ones included; only IPv6
                            // link-local addresses are excluded.
                            result |= NLM_CONNECTIVITY.NLM_CONNECTIVITY_IPV4_LOCALNETWORK;
                        }
                        else if (address.Address.AddressFamily == AddressFamily.InterNetworkV6 && !address.Address.IsIPv6LinkLocal)
                        {
                            result |= NLM_CONNECTIVITY.NLM_CONNECTIVITY_IPV6_LOCALNETWORK;
                        }
                    }
                    foreach (var gateway in properties.GatewayAddresses)
                    {
                        if (gateway.Address.AddressFamily == AddressFamily.InterNetwork && !gateway.Address.Equals(System.Net.IPAddress.Any))
                        {
                            result |= NLM_CONNECTIVITY.NLM_CONNECTIVITY_IPV4_INTERNET;
                        }
                        else if (gateway.Address.AddressFamily == AddressFamily.InterNetworkV6)
                        {
                            result |= NLM_CONNECTIVITY.NLM_CONNECTIVITY_IPV6_INTERNET;
                        }
                    }
                }
            }
            catch (NetworkInformationException ex)
            {
                _logger.Error(ex, "获取网络状态失败");
            }
            return result;
        }
    }
}
