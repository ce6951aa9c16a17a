// Replacement for MQTTnet.Core 2.x (MqttApplicationMessage): a message sent or received on a topic.
using MQTTnet.Core.Protocol;

namespace MQTTnet.Core
{
    public class MqttApplicationMessage
    {
        public MqttApplicationMessage(string topic, byte[] payload, MqttQualityOfServiceLevel qualityOfServiceLevel, bool retain)
        {
            Topic = topic ?? throw new ArgumentNullException(nameof(topic));
            Payload = payload ?? new byte[0];
            QualityOfServiceLevel = qualityOfServiceLevel;
            Retain = retain;
        }

        public string Topic { get; }

        public byte[] Payload { get; }

        public MqttQualityOfServiceLevel QualityOfServiceLevel { get; }

        public bool Retain { get; }
    }
}
