// Stand-in for M2Mqtt (uPLibrary.Networking.M2Mqtt.Exceptions): the two exception types that the
// program's error handler counts as expected MQTT failures. An MQTT client written on MQTTnet
// raises them for a failed connect and a broken exchange.
using System;

namespace uPLibrary.Networking.M2Mqtt.Exceptions
{
    /// <summary>
    /// Connecting to the broker failed.
    /// </summary>
    public class MqttConnectionException : Exception
    {
        public MqttConnectionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Sending to or receiving from the broker failed.
    /// </summary>
    public class MqttCommunicationException : Exception
    {
        public MqttCommunicationException()
        {
        }

        public MqttCommunicationException(Exception innerException)
            : base(innerException?.Message, innerException)
        {
        }
    }
}
