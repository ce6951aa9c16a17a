using System.Text;
using MQTTnet.Core;
using MQTTnet.Core.Client;
using MQTTnet.Core.Packets;
using MQTTnet.Core.Protocol;
using MQTTnet.Implementations;
using Xunit;

namespace DALLALIN.RMS.Tests.Stubs
{
    // The MQTT client against the mosquitto broker on 127.0.0.1:1883, used as MqttClientUtils uses it.
    public class MqttClientTests
    {
        [Fact]
        public async Task ConnectsSubscribesPublishesAndReceives()
        {
            var topic = "notify/rms/test/" + Guid.NewGuid().ToString("N");
            var client = new MqttClient(new MqttCommunicationAdapterFactory());
            var received = new TaskCompletionSource<MqttApplicationMessage>();
            var disconnected = false;
            client.ApplicationMessageReceived += (s, e) => received.TrySetResult(e.ApplicationMessage);
            client.Disconnected += (s, e) => disconnected = true;

            await client.ConnectAsync(new MqttClientTcpOptions
            {
                ClientId = "rms-pos-client-test-" + Guid.NewGuid().ToString("N"),
                KeepAlivePeriod = TimeSpan.FromSeconds(30),
                CleanSession = false,
                Server = "127.0.0.1",
                Port = 1883
            });
            Assert.True(client.IsConnected);
            await client.SubscribeAsync(new List<TopicFilter> { new TopicFilter(topic, MqttQualityOfServiceLevel.ExactlyOnce) });

            await client.PublishAsync(new MqttApplicationMessage(topic, Encoding.UTF8.GetBytes("下载基础数据"), MqttQualityOfServiceLevel.AtLeastOnce, false));
            await client.PublishAsync(new MqttApplicationMessage(topic + "/other", Encoding.UTF8.GetBytes("x"), MqttQualityOfServiceLevel.ExactlyOnce, false));

            Assert.Same(received.Task, await Task.WhenAny(received.Task, Task.Delay(5000)));
            Assert.Equal(topic, received.Task.Result.Topic);
            Assert.Equal("下载基础数据", Encoding.UTF8.GetString(received.Task.Result.Payload));

            await client.DisconnectAsync();
            Assert.False(client.IsConnected);
            Assert.True(disconnected);
        }
    }
}
