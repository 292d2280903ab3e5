/*
 * Routes incoming MQTT messages to handlers kept in a case-insensitive concurrent map keyed by
 * topic. The constructor registers the incremental-download handler, and RegisterHandler adds new
 * handlers or replaces existing ones.
 */
using System;
using System.Collections.Concurrent;
using MiveDor.Cashier.Business.MqttEvent.Handler;
using MiveDor.Cashier.Infrastructure.Mqtt;

namespace MiveDor.Cashier.BusinessProcess.MqttEvent
{
    /// <summary>
    /// MQTT消息分发：按主题把收到的消息交给对应的处理器
    /// </summary>
    public class MqttEventManager
    {
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 增量下载通知的主题
        /// </summary>
        public const string IncrementalDownTopic = "incrementalDown";

        private readonly ConcurrentDictionary<string, IMqttMessageHandler> _handlers = new ConcurrentDictionary<string, IMqttMessageHandler>(StringComparer.OrdinalIgnoreCase);

        public MqttEventManager()
        {
            RegisterHandler(IncrementalDownTopic, new IncrementalDownHandler());
        }

        /// <summary>
        /// 为主题登记处理器，同一主题后登记的替换先登记的
        /// </summary>
        public void RegisterHandler(string topic, IMqttMessageHandler handler)
        {
            _handlers[topic] = handler;
        }

        /// <summary>
        /// 分发一条消息。主题按最后一段匹配，如"tenant/store/pos/incrementalDown"交给incrementalDown的处理器
        /// </summary>
        public void Dispatch(MqttMessage message)
        {
            if (string.IsNullOrEmpty(message?.Topic))
                return;

            var topic = message.Topic;
            // LastIndexOf returns -1 when the topic has no slash, so the whole topic becomes the
            // segment.
            var lastSegment = topic.Substring(topic.LastIndexOf('/') + 1);
            // The full topic is tried first and then its last segment, so an exact registration
            // wins over a suffix match. Matching ignores case, and any exception from Handle goes
            // to the caller.
            if (_handlers.TryGetValue(topic, out var handler) || _handlers.TryGetValue(lastSegment, out handler))
            {
                _logger.Info($"收到MQTT消息，主题：{topic}，内容：{message.Content}");
                handler.Handle(message);
                return;
            }

            _logger.Warn($"没有处理MQTT主题{topic}的处理器");
        }
    }
}
