// Replacement for MQTTnet.Core 2.x (MqttQualityOfServiceLevel): the MQTT 3.1.1 QoS levels.
namespace MQTTnet.Core.Protocol
{
    public enum MqttQualityOfServiceLevel : byte
    {
        AtMostOnce = 0,
        AtLeastOnce = 1,
        ExactlyOnce = 2
    }
}
