/*
 * Runs the till's MQTT client against an in-process MQTTnet broker on loopback. The constructor
 * starts a back end and a broker that accepts only the first store's client id, user and the
 * current `_brokerPassword`, then points the program's address setting at the broker and logs in.
 * Each test starts `MqttClientManager` with the login answer and awaits `TaskCompletionSource`s
 * that the broker's subscribe and disconnect events complete. `PublishNotice` injects a notice on
 * the terminal's topic and waits for the program's `DataSyncedEvent`. `Dispose` stops the client
 * before the broker and clears the address setting.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using MiveDor.Cashier.BusinessProcess.MqttEvent;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Tests.Support;
using MQTTnet;
using MQTTnet.Protocol;
using MQTTnet.Server;
using Prism.Events;
using SaasBackEnd;
using Xunit;

namespace MiveDor.Cashier.Tests.DataSync
{
    /// <summary>
    /// Job 15, MQTT increments: the program's MqttClientManager connects to a broker on
    /// 127.0.0.1 (MQTTnet's server, the program's MqttAddress setting pointed at it) with the MQTT
    /// account of the login answer, subscribes to its store's topics, and hands an increment
    /// notice to the incrementalDown handler, which syncs the data type it names.
    /// </summary>
    [Collection("Program")]
    public class MqttIncrementTests : IDisposable
    {
        /// <summary>
        /// Lies under the "2001/3001/#" filter that the tests expect the client to subscribe to, so
        /// a subscribed client receives it.
        /// </summary>
        private const string NoticeTopic = "2001/3001/TERM0001/" + MqttEventManager.IncrementalDownTopic;
        /// <summary>
        /// Bounds every await here: WaitAsync throws TimeoutException, so a step that never happens
        /// fails the test instead of hanging it.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);

        private readonly BackEndServer _server = BackEnd.Start();
        private readonly MqttServer _broker;
        private readonly UserInfo _login;
        /// <summary>
        /// Not readonly because the reconnect test swaps in a fresh source; TrySetResult keeps only
        /// the first topic filter subscribed after each swap.
        /// </summary>
        private TaskCompletionSource<string> _subscribed = new TaskCompletionSource<string>();
        private readonly TaskCompletionSource<MqttClientDisconnectType> _disconnected = new TaskCompletionSource<MqttClientDisconnectType>();

        /// <summary>
        /// The password the broker takes for the terminal's account: the one the back end hands out.
        /// </summary>
        private string _brokerPassword;

        /// <summary>
        /// Constructors cannot await, so the broker start and the login are blocked on with
        /// GetAwaiter().GetResult(), in this order: broker listening, address set, then login.
        /// </summary>
        public MqttIncrementTests()
        {
            var store = _server.Data.Stores[0];
            _brokerPassword = store.MqttPassword;
            var port = FreePort();
            _broker = new MqttServerFactory().CreateMqttServer(new MqttServerOptionsBuilder()
                .WithDefaultEndpoint()
                .WithDefaultEndpointBoundIPAddress(IPAddress.Loopback)
                .WithDefaultEndpointPort(port)
                .Build());
            // Reads the `_brokerPassword` field on every connection attempt rather than a copy, so
            // changing the field later changes what the broker accepts; leaving ReasonCode
            // untouched admits the client.
            _broker.ValidatingConnectionAsync += e =>
            {
                if (e.ClientId != store.MqttClientId || e.UserName != store.MqttUser || e.Password != _brokerPassword)
                {
                    e.ReasonCode = MqttConnectReasonCode.BadUserNameOrPassword;
                }

                return Task.CompletedTask;
            };
            _broker.ClientSubscribedTopicAsync += e =>
            {
                _subscribed.TrySetResult(e.TopicFilter.Topic);
                return Task.CompletedTask;
            };
            _broker.ClientDisconnectedAsync += e =>
            {
                _disconnected.TrySetResult(e.DisconnectType);
                return Task.CompletedTask;
            };
            _broker.StartAsync().GetAwaiter().GetResult();

            ProgramSettings.Set(MqttClientManager.AddressKey, "mqtt://127.0.0.1:" + port);
            _login = BackEnd.Login(_server).GetAwaiter().GetResult();
        }

        public void Dispose()
        {
            // The client is stopped while the broker still runs; the setting is reset to null so
            // later tests in the "Program" collection, which xUnit runs one after another, do not
            // see this port.
            MqttClientManager.Instance.Stop();
            _broker.StopAsync(new MqttServerStopOptions()).GetAwaiter().GetResult();
            _broker.Dispose();
            ProgramSettings.Set(MqttClientManager.AddressKey, null);
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public async Task An_increment_notice_from_the_broker_reaches_the_handler_and_logout_disconnects()
        {
            MqttClientManager.Instance.Start(_login);

            // The client subscribes to a wildcard over its store path, not to the single notice
            // topic.
            Assert.Equal("2001/3001/#", await _subscribed.Task.WaitAsync(Wait));
            Assert.Equal(EnumDownType.UpdateUserMappingRole, await PublishNotice(EnumDownType.UpdateUserMappingRole));

            // A client-side Stop shows up at the broker as a Clean disconnect, unlike the
            // broker-forced drop in the next test.
            MqttClientManager.Instance.Stop();
            Assert.Equal(MqttClientDisconnectType.Clean, await _disconnected.Task.WaitAsync(Wait));
        }

        [Fact]
        public async Task After_the_broker_drops_the_connection_the_program_reconnects_and_subscribes_again()
        {
            MqttClientManager.Instance.Start(_login);
            await _subscribed.Task.WaitAsync(Wait);

            // Replaced before the drop so that the await below waits for the subscription made
            // after reconnecting, not the already completed first one.
            _subscribed = new TaskCompletionSource<string>();
            // The broker drops the client by the client id in the login answer.
            await _broker.DisconnectClientAsync(_login.systemData.mqttClientId, new MqttServerClientDisconnectOptions());

            await _subscribed.Task.WaitAsync(Wait);
            Assert.Equal(EnumDownType.UpdateUserMappingRole, await PublishNotice(EnumDownType.UpdateUserMappingRole));
        }

        [Fact]
        public async Task A_refused_account_is_tried_again_until_the_broker_takes_it()
        {
            // Set before Start so the client's first attempt is refused by the constructor's
            // handler.
            _brokerPassword = "changed";
            var refused = new TaskCompletionSource<bool>();
            // Added after the constructor's handler; TrySetResult records only the first attempt's
            // outcome, true when the reason code is no longer Success.
            _broker.ValidatingConnectionAsync += e =>
            {
                refused.TrySetResult(e.ReasonCode != MqttConnectReasonCode.Success);
                return Task.CompletedTask;
            };

            MqttClientManager.Instance.Start(_login);
            Assert.True(await refused.Task.WaitAsync(Wait));

            // Restoring the login's password lets a later retry succeed; `_subscribed` is still
            // pending because the refused attempts never subscribed.
            _brokerPassword = _login.systemData.mqttPassword;
            Assert.Equal("2001/3001/#", await _subscribed.Task.WaitAsync(Wait));
        }

        /// <summary>
        /// Publishes an increment notice for the terminal, as the back end does, and gives the
        /// type of the sync the program then announces.
        /// </summary>
        private async Task<EnumDownType> PublishNotice(EnumDownType type)
        {
            var synced = new TaskCompletionSource<EnumDownType>();
            var syncedEvent = GlobalContainer.Resolve<IEventAggregator>().GetEvent<DataSyncedEvent>();
            // Subscribed before the notice is injected so a fast sync is not missed;
            // PublisherThread runs the handler on the raising thread, and
            // keepSubscriberReferenceAlive true stops Prism's weak reference from letting the
            // lambda be collected.
            var token = syncedEvent.Subscribe(t => synced.TrySetResult(t), ThreadOption.PublisherThread, true);
            try
            {
                // The type goes in as its numeric value in quotes, e.g. a value of 7 gives
                // {"type":"7"}.
                var message = new MqttApplicationMessageBuilder()
                    .WithTopic(NoticeTopic)
                    .WithPayload("{\"type\":\"" + (int)type + "\"}")
                    .WithQualityOfServiceLevel(MqttQualityOfServiceLevel.AtLeastOnce)
                    .Build();
                // Injected by the broker itself, so no second MQTT client is needed to publish.
                await _broker.InjectApplicationMessage(new InjectedMqttApplicationMessage(message));
                return await synced.Task.WaitAsync(Wait);
            }
            finally
            {
                // Removed in finally, so a later sync cannot complete a source from a finished
                // call.
                syncedEvent.Unsubscribe(token);
            }
        }

        /// <summary>
        /// Binding port 0 lets the OS pick an unused loopback port; the listener is stopped at once
        /// to free it for the broker.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
