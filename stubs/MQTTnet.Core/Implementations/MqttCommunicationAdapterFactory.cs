// Replacement for MQTTnet 2.x (MqttCommunicationAdapterFactory): opens the TCP channel a client talks over.
using System.Net.Sockets;
using MQTTnet.Core.Client;

namespace MQTTnet.Implementations
{
    public class MqttCommunicationAdapterFactory
    {
        internal async Task<TcpClient> ConnectAsync(MqttClientTcpOptions options)
        {
            if (string.IsNullOrWhiteSpace(options.Server))
            {
                throw new ArgumentException("No MQTT server given.");
            }
            // Plain TCP only; MQTTnet can also connect over TLS.
            var tcpClient = new TcpClient { NoDelay = true };
            try
            {
                await tcpClient.ConnectAsync(options.Server, options.Port).ConfigureAwait(false);
            }
            catch
            {
                tcpClient.Close();
                throw;
            }
            return tcpClient;
        }
    }
}
