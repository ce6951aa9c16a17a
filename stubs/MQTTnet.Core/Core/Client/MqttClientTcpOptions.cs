// Replacement for MQTTnet.Core 2.x (MqttClientTcpOptions): where and how the client connects.
namespace MQTTnet.Core.Client
{
    public class MqttClientTcpOptions
    {
        public string Server { get; set; }

        public int Port { get; set; } = 1883;

        public string ClientId { get; set; } = Guid.NewGuid().ToString("N");

        public string UserName { get; set; }

        public string Password { get; set; }

        public bool CleanSession { get; set; } = true;

        public TimeSpan KeepAlivePeriod { get; set; } = TimeSpan.FromSeconds(5);
    }
}
