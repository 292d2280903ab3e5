namespace MiveDor.Cashier.Infrastructure.Mqtt;

public interface IMqttMessageHandler
{
    /// <summary>
    ///     处理.
    /// </summary>
    /// <param name="mqttMessage">Mqtt消息.</param>
    void Handle(MqttMessage mqttMessage);
}
