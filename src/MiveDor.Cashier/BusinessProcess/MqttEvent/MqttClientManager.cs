/*
 * Maintains one MQTT connection for the logged-in store. Start checks the configured address and
 * the login account, replaces any previous client under a lock, wires the message and disconnect
 * handlers, and starts KeepConnected on the thread pool. That loop connects and subscribes
 * whenever the client is disconnected. Stop cancels the loop's token first, then disconnects and
 * disposes the client. Incoming messages become MqttMessage objects for Pos.MqttEventManager.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Infrastructure.DesignPatterns;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Mqtt;
using MQTTnet;
using MQTTnet.Formatter;
using MQTTnet.Protocol;
using uPLibrary.Networking.M2Mqtt.Exceptions;

namespace MiveDor.Cashier.BusinessProcess.MqttEvent
{
    /// <summary>
    /// MQTT连接：用登录返回的MQTT账号连接服务器（配置键MqttAddress），订阅本门店的主题，
    /// 收到的消息交给Pos.MqttEventManager分发；断开后定时重连，退出时断开
    /// </summary>
    public class MqttClientManager : Singleton<MqttClientManager>
    {
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// MQTT服务器地址的配置键，如 mqtt://127.0.0.1:1883
        /// </summary>
        public const string AddressKey = "MqttAddress";

        /// <summary>
        /// 重连间隔
        /// </summary>
        private static readonly TimeSpan ReconnectInterval = TimeSpan.FromSeconds(5);

        private readonly object _locker = new object();

        private IMqttClient _client;

        private CancellationTokenSource _cts;

        /// <summary>
        /// 用登录信息连接并订阅"租户/门店/#"，已有连接时先断开
        /// </summary>
        public void Start(UserInfo loginResult)
        {
            var address = ConfigUtils.GetConfig(AddressKey);
            var systemData = loginResult?.systemData;
            // This returns before the lock and Stop, so a missing address or client id leaves any
            // existing connection as it is.
            if (string.IsNullOrWhiteSpace(address) || string.IsNullOrEmpty(systemData?.mqttClientId))
            {
                _logger.Warn("没有MQTT服务器地址或MQTT账号，不连接MQTT");
                return;
            }

            var options = new MqttClientOptionsBuilder()
                .WithConnectionUri(address)
                .WithClientId(systemData.mqttClientId)
                .WithCredentials(systemData.mqttUser, systemData.mqttPassword)
                .WithProtocolVersion(MqttProtocolVersion.V311)
                .Build();
            // The "#" wildcard subscribes to every topic below tenant/store, so all of the store's
            // subtopics reach the dispatcher.
            var topic = $"{loginResult.user_info?.tenantId}/{loginResult.user_info?.storeId}/#";

            lock (_locker)
            {
                // Stop takes the same lock. C# locks are re-entrant on the same thread, so this
                // nested call does not deadlock.
                Stop();
                var client = new MqttClientFactory().CreateMqttClient();
                // The handlers close over this local source, not the _cts field. A disconnect from
                // a client that was already replaced therefore still sees its own cancellation.
                var cts = new CancellationTokenSource();
                client.ApplicationMessageReceivedAsync += e =>
                {
                    Pos.MqttEventManager.Dispatch(new MqttMessage
                    {
                        Topic = e.ApplicationMessage.Topic,
                        Content = e.ApplicationMessage.ConvertPayloadToString()
                    });
                    return Task.CompletedTask;
                };
                client.DisconnectedAsync += e =>
                {
                    // 连接失败由重连循环处理，主动断开不算异常
                    if (e.ClientWasConnected && !cts.IsCancellationRequested)
                        new MqttCommunicationException().Handle($"MQTT连接断开：{e.Reason} {e.Exception?.Message}");
                    return Task.CompletedTask;
                };
                _client = client;
                _cts = cts;
                Task.Run(() => KeepConnected(client, options, topic, cts.Token));
            }
        }

        /// <summary>
        /// 断开连接，不再重连
        /// </summary>
        public void Stop()
        {
            lock (_locker)
            {
                if (_client == null)
                    return;

                // Cancelling before disconnecting stops the reconnect loop and tells the
                // disconnect handler not to report this as a dropped connection.
                _cts.Cancel();
                try
                {
                    // The disconnect is awaited for at most ReconnectInterval (five seconds), and
                    // the client is disposed afterwards either way. An error from the disconnect
                    // is only logged.
                    _client.TryDisconnectAsync().Wait(ReconnectInterval);
                }
                catch (Exception ex)
                {
                    _logger.Warn(ex, "断开MQTT连接失败");
                }

                _client.Dispose();
                _client = null;
            }
        }

        /// <summary>
        /// 未连接时连接并订阅，每隔ReconnectInterval检查一次，直到Stop
        /// </summary>
        private static async Task KeepConnected(IMqttClient client, MqttClientOptions options, string topic, CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                // A dropped connection reports IsConnected as false, so the next pass reconnects
                // and subscribes again.
                if (!client.IsConnected)
                {
                    try
                    {
                        await Connect(client, options, topic, token);
                    }
                    catch (Exception ex)
                    {
                        // Errors after Stop come from the cancelled token and are not reported.
                        if (!token.IsCancellationRequested)
                            ex.Handle("连接MQTT服务器失败");
                    }
                }

                // WhenAny: Stop时等待结束而不抛出取消异常
                await Task.WhenAny(Task.Delay(ReconnectInterval, token));
            }
        }

        private static async Task Connect(IMqttClient client, MqttClientOptions options, string topic, CancellationToken token)
        {
            MqttClientConnectResult result;
            try
            {
                result = await client.ConnectAsync(options, token);
                if (result.ResultCode == MqttClientConnectResultCode.Success)
                {
                    // Subscribing happens after every successful connect. QoS AtLeastOnce means a
                    // message can be delivered more than once.
                    await client.SubscribeAsync(topic, MqttQualityOfServiceLevel.AtLeastOnce, token);
                }
            }
            catch (Exception ex)
            {
                // 不带内部异常：ExceptionHandler按最内层异常判断是否为已知的MQTT异常
                throw new MqttConnectionException(ExceptionHandler.GetRootMessage(ex), null);
            }

            // This check sits outside the try, so the exception for a refused connection is not
            // wrapped a second time.
            if (result.ResultCode != MqttClientConnectResultCode.Success)
                throw new MqttConnectionException($"MQTT服务器拒绝连接：{result.ResultCode}", null);

            _logger.Info($"MQTT已连接，订阅主题：{topic}");
        }
    }
}
