// Replacement for MQTTnet.Core 2.x (MqttClient): a small MQTT 3.1.1 client over TCP
// (CONNECT, SUBSCRIBE, PUBLISH with QoS 0/1/2, PINGREQ keep-alive, DISCONNECT).
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Text;
using MQTTnet.Core.Packets;
using MQTTnet.Core.Protocol;
using MQTTnet.Implementations;

namespace MQTTnet.Core.Client
{
    public class MqttClient
    {
        // Control packet types (upper four bits of the first byte).
        private const byte Connect = 1, ConnAck = 2, Publish = 3, PubAck = 4, PubRec = 5, PubRel = 6, PubComp = 7,
            Subscribe = 8, SubAck = 9, PingReq = 12, PingResp = 13, Disconnect = 14;

        /// <summary>
        /// The wait for every broker reply is fixed at ten seconds here, while MQTTnet's client
        /// options let this timeout be set.
        /// </summary>
        private static readonly TimeSpan ReplyTimeout = TimeSpan.FromSeconds(10);

        private readonly MqttCommunicationAdapterFactory _adapterFactory;
        private readonly SemaphoreSlim _writeLock = new SemaphoreSlim(1, 1);
        private readonly ConcurrentDictionary<int, TaskCompletionSource<byte[]>> _awaitedReplies = new ConcurrentDictionary<int, TaskCompletionSource<byte[]>>();
        // QoS 2 messages received and delivered, waiting for the broker's PUBREL.
        private readonly HashSet<ushort> _releasePending = new HashSet<ushort>();
        private TcpClient _tcpClient;
        private Stream _stream;
        private CancellationTokenSource _cancellation;
        private int _packetIdentifier;
        private int _connected;

        public MqttClient(MqttCommunicationAdapterFactory adapterFactory)
        {
            _adapterFactory = adapterFactory ?? throw new ArgumentNullException(nameof(adapterFactory));
        }

        public event EventHandler Connected;

        public event EventHandler Disconnected;

        public event EventHandler<MqttApplicationMessageReceivedEventArgs> ApplicationMessageReceived;

        public bool IsConnected => Volatile.Read(ref _connected) == 1;

        public async Task ConnectAsync(MqttClientTcpOptions options)
        {
            if (options == null) throw new ArgumentNullException(nameof(options));
            if (IsConnected) throw new InvalidOperationException("The client is already connected.");

            _tcpClient = await _adapterFactory.ConnectAsync(options).ConfigureAwait(false);
            _stream = _tcpClient.GetStream();
            _cancellation = new CancellationTokenSource();
            try
            {
                var connectPacket = new MemoryStream();
                WriteString(connectPacket, "MQTT");
                connectPacket.WriteByte(4); // protocol level 3.1.1
                byte flags = 0;
                if (options.UserName != null) flags |= 0x80;
                if (options.Password != null) flags |= 0x40;
                if (options.CleanSession) flags |= 0x02;
                connectPacket.WriteByte(flags);
                var keepAlive = (ushort)Math.Min(ushort.MaxValue, Math.Max(0, options.KeepAlivePeriod.TotalSeconds));
                connectPacket.WriteByte((byte)(keepAlive >> 8));
                connectPacket.WriteByte((byte)keepAlive);
                WriteString(connectPacket, options.ClientId ?? string.Empty);
                if (options.UserName != null) WriteString(connectPacket, options.UserName);
                if (options.Password != null) WriteString(connectPacket, options.Password);

                var connAck = AwaitReply(ConnAck << 16);
                await SendAsync(Connect << 4, connectPacket.ToArray()).ConfigureAwait(false);
                _ = Task.Run(() => ReceivePacketsAsync(_stream, _cancellation.Token));

                var body = await WithTimeout(connAck.Task).ConfigureAwait(false);
                if (body.Length < 2 || body[1] != 0)
                {
                    throw new IOException($"The MQTT broker refused the connection (return code {(body.Length < 2 ? -1 : body[1])}).");
                }
            }
            catch
            {
                CloseChannel();
                throw;
            }

            Volatile.Write(ref _connected, 1);
            if (options.KeepAlivePeriod > TimeSpan.Zero)
            {
                _ = Task.Run(() => SendKeepAliveAsync(options.KeepAlivePeriod, _cancellation.Token));
            }
            Connected?.Invoke(this, EventArgs.Empty);
        }

        public async Task SubscribeAsync(IList<TopicFilter> topicFilters)
        {
            if (topicFilters == null || topicFilters.Count == 0) throw new ArgumentException("No topic filter given.", nameof(topicFilters));
            ThrowIfNotConnected();

            var packetIdentifier = NextPacketIdentifier();
            var packet = new MemoryStream();
            packet.WriteByte((byte)(packetIdentifier >> 8));
            packet.WriteByte((byte)packetIdentifier);
            foreach (var filter in topicFilters)
            {
                WriteString(packet, filter.Topic);
                packet.WriteByte((byte)filter.QualityOfServiceLevel);
            }

            var subAck = AwaitReply(SubAck << 16 | packetIdentifier);
            await SendAsync(Subscribe << 4 | 0x02, packet.ToArray()).ConfigureAwait(false);
            var body = await WithTimeout(subAck.Task).ConfigureAwait(false);
            for (var i = 2; i < body.Length; i++)
            {
                if (body[i] == 0x80)
                {
                    throw new IOException($"The MQTT broker refused the subscription to '{topicFilters[i - 2].Topic}'.");
                }
            }
        }

        public async Task PublishAsync(MqttApplicationMessage applicationMessage)
        {
            if (applicationMessage == null) throw new ArgumentNullException(nameof(applicationMessage));
            ThrowIfNotConnected();

            var qos = applicationMessage.QualityOfServiceLevel;
            var packet = new MemoryStream();
            WriteString(packet, applicationMessage.Topic);
            ushort packetIdentifier = 0;
            if (qos != MqttQualityOfServiceLevel.AtMostOnce)
            {
                packetIdentifier = NextPacketIdentifier();
                packet.WriteByte((byte)(packetIdentifier >> 8));
                packet.WriteByte((byte)packetIdentifier);
            }
            packet.Write(applicationMessage.Payload, 0, applicationMessage.Payload.Length);
            var header = Publish << 4 | (byte)qos << 1 | (applicationMessage.Retain ? 1 : 0);

            if (qos == MqttQualityOfServiceLevel.AtMostOnce)
            {
                await SendAsync(header, packet.ToArray()).ConfigureAwait(false);
            }
            else if (qos == MqttQualityOfServiceLevel.AtLeastOnce)
            {
                var pubAck = AwaitReply(PubAck << 16 | packetIdentifier);
                await SendAsync(header, packet.ToArray()).ConfigureAwait(false);
                await WithTimeout(pubAck.Task).ConfigureAwait(false);
            }
            else
            {
                var pubRec = AwaitReply(PubRec << 16 | packetIdentifier);
                await SendAsync(header, packet.ToArray()).ConfigureAwait(false);
                await WithTimeout(pubRec.Task).ConfigureAwait(false);
                var pubComp = AwaitReply(PubComp << 16 | packetIdentifier);
                await SendAsync(PubRel << 4 | 0x02, PacketIdentifierBytes(packetIdentifier)).ConfigureAwait(false);
                await WithTimeout(pubComp.Task).ConfigureAwait(false);
            }
        }

        public async Task DisconnectAsync()
        {
            if (!IsConnected)
            {
                return;
            }
            try
            {
                await SendAsync(Disconnect << 4, new byte[0]).ConfigureAwait(false);
            }
            finally
            {
                OnConnectionLost();
            }
        }

        private async Task SendKeepAliveAsync(TimeSpan period, CancellationToken cancellationToken)
        {
            try
            {
                while (!cancellationToken.IsCancellationRequested)
                {
                    await Task.Delay(period, cancellationToken).ConfigureAwait(false);
                    var pingResp = AwaitReply(PingResp << 16);
                    await SendAsync(PingReq << 4, new byte[0]).ConfigureAwait(false);
                    await WithTimeout(pingResp.Task).ConfigureAwait(false);
                }
            }
            catch (Exception)
            {
                // Without an answer to PINGREQ the connection is gone.
                if (!cancellationToken.IsCancellationRequested)
                {
                    OnConnectionLost();
                }
            }
        }

        private async Task ReceivePacketsAsync(Stream stream, CancellationToken cancellationToken)
        {
            try
            {
                while (!cancellationToken.IsCancellationRequested)
                {
                    var header = await ReadBytesAsync(stream, 1).ConfigureAwait(false);
                    var length = 0;
                    var multiplier = 1;
                    byte encoded;
                    do
                    {
                        encoded = (await ReadBytesAsync(stream, 1).ConfigureAwait(false))[0];
                        length += (encoded & 0x7F) * multiplier;
                        multiplier *= 128;
                    } while ((encoded & 0x80) != 0 && multiplier <= 128 * 128 * 128);
                    var body = await ReadBytesAsync(stream, length).ConfigureAwait(false);
                    await HandlePacketAsync(header[0], body).ConfigureAwait(false);
                }
            }
            catch (Exception)
            {
                OnConnectionLost();
            }
        }

        private async Task HandlePacketAsync(byte header, byte[] body)
        {
            var type = header >> 4;
            switch (type)
            {
                case ConnAck:
                case PingResp:
                    CompleteReply(type << 16, body);
                    break;
                case PubAck:
                case PubRec:
                case PubComp:
                case SubAck:
                    CompleteReply(type << 16 | ReadPacketIdentifier(body, 0), body);
                    break;
                case PubRel:
                    var releasedIdentifier = ReadPacketIdentifier(body, 0);
                    lock (_releasePending)
                    {
                        _releasePending.Remove(releasedIdentifier);
                    }
                    await SendAsync(PubComp << 4, PacketIdentifierBytes(releasedIdentifier)).ConfigureAwait(false);
                    break;
                case Publish:
                    await ReceivePublishAsync(header, body).ConfigureAwait(false);
                    break;
            }
        }

        private async Task ReceivePublishAsync(byte header, byte[] body)
        {
            var qos = (MqttQualityOfServiceLevel)((header >> 1) & 0x03);
            var topicLength = body[0] << 8 | body[1];
            var topic = Encoding.UTF8.GetString(body, 2, topicLength);
            var offset = 2 + topicLength;
            ushort packetIdentifier = 0;
            if (qos != MqttQualityOfServiceLevel.AtMostOnce)
            {
                packetIdentifier = ReadPacketIdentifier(body, offset);
                offset += 2;
            }
            var payload = new byte[body.Length - offset];
            Buffer.BlockCopy(body, offset, payload, 0, payload.Length);

            var deliver = true;
            if (qos == MqttQualityOfServiceLevel.ExactlyOnce)
            {
                // A resent PUBLISH whose PUBREL has not come yet was delivered already.
                lock (_releasePending)
                {
                    deliver = _releasePending.Add(packetIdentifier);
                }
            }
            if (deliver)
            {
                var message = new MqttApplicationMessage(topic, payload, qos, (header & 0x01) != 0);
                ApplicationMessageReceived?.Invoke(this, new MqttApplicationMessageReceivedEventArgs(message));
            }

            if (qos == MqttQualityOfServiceLevel.AtLeastOnce)
            {
                await SendAsync(PubAck << 4, PacketIdentifierBytes(packetIdentifier)).ConfigureAwait(false);
            }
            else if (qos == MqttQualityOfServiceLevel.ExactlyOnce)
            {
                await SendAsync(PubRec << 4, PacketIdentifierBytes(packetIdentifier)).ConfigureAwait(false);
            }
        }

        private void OnConnectionLost()
        {
            var wasConnected = Interlocked.Exchange(ref _connected, 0) == 1;
            CloseChannel();
            if (wasConnected)
            {
                Disconnected?.Invoke(this, EventArgs.Empty);
            }
        }

        private void CloseChannel()
        {
            _cancellation?.Cancel();
            _tcpClient?.Close();
            foreach (var key in _awaitedReplies.Keys)
            {
                if (_awaitedReplies.TryRemove(key, out var reply))
                {
                    reply.TrySetException(new IOException("The MQTT connection is closed."));
                }
            }
        }

        private TaskCompletionSource<byte[]> AwaitReply(int key)
        {
            var reply = new TaskCompletionSource<byte[]>(TaskCreationOptions.RunContinuationsAsynchronously);
            _awaitedReplies[key] = reply;
            return reply;
        }

        private void CompleteReply(int key, byte[] body)
        {
            if (_awaitedReplies.TryRemove(key, out var reply))
            {
                reply.TrySetResult(body);
            }
        }

        private static async Task<byte[]> WithTimeout(Task<byte[]> reply)
        {
            if (await Task.WhenAny(reply, Task.Delay(ReplyTimeout)).ConfigureAwait(false) != reply)
            {
                throw new TimeoutException("The MQTT broker did not answer in time.");
            }
            return await reply.ConfigureAwait(false);
        }

        private async Task SendAsync(int header, byte[] body)
        {
            var packet = new MemoryStream();
            packet.WriteByte((byte)header);
            var length = body.Length;
            do
            {
                var encoded = (byte)(length % 128);
                length /= 128;
                if (length > 0) encoded |= 0x80;
                packet.WriteByte(encoded);
            } while (length > 0);
            packet.Write(body, 0, body.Length);

            var stream = _stream ?? throw new IOException("The MQTT connection is closed.");
            await _writeLock.WaitAsync().ConfigureAwait(false);
            try
            {
                await stream.WriteAsync(packet.GetBuffer(), 0, (int)packet.Length).ConfigureAwait(false);
                await stream.FlushAsync().ConfigureAwait(false);
            }
            finally
            {
                _writeLock.Release();
            }
        }

        private static async Task<byte[]> ReadBytesAsync(Stream stream, int count)
        {
            var buffer = new byte[count];
            var read = 0;
            while (read < count)
            {
                var n = await stream.ReadAsync(buffer, read, count - read).ConfigureAwait(false);
                if (n == 0) throw new IOException("The MQTT broker closed the connection.");
                read += n;
            }
            return buffer;
        }

        private void ThrowIfNotConnected()
        {
            if (!IsConnected) throw new InvalidOperationException("The MQTT client is not connected.");
        }

        private ushort NextPacketIdentifier()
        {
            // Identifiers run from 1 to 65535; 0 is not allowed.
            return (ushort)(Interlocked.Increment(ref _packetIdentifier) % 65535 + 1);
        }

        private static ushort ReadPacketIdentifier(byte[] body, int offset)
        {
            return (ushort)(body[offset] << 8 | body[offset + 1]);
        }

        private static byte[] PacketIdentifierBytes(ushort packetIdentifier)
        {
            return new[] { (byte)(packetIdentifier >> 8), (byte)packetIdentifier };
        }

        private static void WriteString(Stream stream, string value)
        {
            var bytes = Encoding.UTF8.GetBytes(value);
            stream.WriteByte((byte)(bytes.Length >> 8));
            stream.WriteByte((byte)bytes.Length);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
