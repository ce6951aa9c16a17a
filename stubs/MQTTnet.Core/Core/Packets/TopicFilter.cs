// Replacement for MQTTnet.Core 2.x (TopicFilter): a topic and the QoS asked for it in a SUBSCRIBE.
using MQTTnet.Core.Protocol;

namespace MQTTnet.Core.Packets
{
    public class TopicFilter
    {
        public TopicFilter(string topic, MqttQualityOfServiceLevel qualityOfServiceLevel)
        {
            Topic = topic ?? throw new ArgumentNullException(nameof(topic));
            QualityOfServiceLevel = qualityOfServiceLevel;
        }

        public string Topic { get; }

        public MqttQualityOfServiceLevel QualityOfServiceLevel { get; }
    }
}
