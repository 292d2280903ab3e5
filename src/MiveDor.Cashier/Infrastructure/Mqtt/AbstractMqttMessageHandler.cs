/*
 * Base for typed MQTT handlers: Handle deserializes the message's JSON content into T and passes
 * it to the subclass's HandleBusiness, logging any exception from either step instead of
 * rethrowing it.
 */
using Newtonsoft.Json;
using NLog;
using System;
using Newtonsoft.Json.Linq;

namespace MiveDor.Cashier.Infrastructure.Mqtt
{
  public abstract class AbstractMqttMessageHandler<T> : IMqttMessageHandler
  {
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    public abstract void HandleBusiness(T messageObject);

    public void Handle(MqttMessage mqttMessage)
    {
      try
      {
        var jsonObject = JsonConvert.DeserializeObject<T>(mqttMessage.Content);
        HandleBusiness(jsonObject);
      }
      catch (Exception e)
      {
        _logger.Error(e, "处理mqtt消息失败");
      }
    }
  }
}
