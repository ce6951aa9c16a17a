using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DALLALIN.RMS.API;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Services;
using DALLALIN.RMS.Tests.Business;
using Xunit;

namespace DALLALIN.RMS.Tests.Api
{
    // LAN discovery: the UDP listener HttpServerHost starts (on the first free port of 5670-5679; here on a free port of the
    // test's) answers a client's "ip|port|version" with the shop server's prefix, the database's connection string for
    // the server's address on that network, the Web API address and the machine name; malformed requests get no answer.
    [Collection("ShopDatabase")]
    public class UdpDiscoveryTests
    {
        private readonly ShopDatabase _db;

        public UdpDiscoveryTests(ShopDatabase db)
        {
            _db = db;
        }

        // Starts the listener on a free port of the test's and waits until it listens.
        private static int Listen(UDPListener listener)
        {
            int listenPort;
            using (var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                listenPort = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            }
            new Thread(() => listener.StartListener(listenPort)) { IsBackground = true }.Start();
            for (int i = 0; i < 50 && !IPGlobalProperties.GetIPGlobalProperties().GetActiveUdpListeners().Any(e => e.Port == listenPort); i++)
            {
                Thread.Sleep(20);
            }
            return listenPort;
        }

        [Fact]
        public void AnswersAWellFormedRequestOnly()
        {
            int webApiPort = ServerHostService.WebAPIPort;
            ServerHostService.WebAPIPort = 6399;
            var listener = new UDPListener();
            int listenPort = Listen(listener);
            using (var client = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                client.Client.ReceiveTimeout = 5000;
                int clientPort = ((IPEndPoint)client.Client.LocalEndPoint).Port;
                try
                {
                    // Malformed ones first: one pipe, a port that is no number, an unknown version.
                    foreach (string request in new[] { "127.0.0.1|" + clientPort, "127.0.0.1|x|1.0.0", "127.0.0.1|" + clientPort + "|2.0", "127.0.0.1|" + clientPort + "|1.0.0" })
                    {
                        byte[] bytes = Encoding.ASCII.GetBytes(request);
                        client.Send(bytes, bytes.Length, new IPEndPoint(IPAddress.Loopback, listenPort));
                    }
                    var from = new IPEndPoint(IPAddress.Any, 0);
                    string[] reply = Encoding.ASCII.GetString(client.Receive(ref from)).Split('|');

                    Assert.Equal("DALLALIN11" + Settings.Intance.ShopID, reply[0]);
                    // The database sits on the same host as the Web API, this machine's address on the client's network.
                    Assert.Contains("server=" + new Uri(reply[2]).Host + ";", reply[1]);
                    Assert.Contains("database=" + _db.Name, reply[1]);
                    Assert.EndsWith(":6399", reply[2]);
                    Assert.Equal(Environment.MachineName, reply[3]);
                    // Nothing else came back.
                    client.Client.ReceiveTimeout = 300;
                    Assert.Throws<SocketException>(() => client.Receive(ref from));
                }
                finally
                {
                    listener.StopService();
                    ServerHostService.WebAPIPort = webApiPort;
                }
            }
        }

        [Fact]
        public void AnswersTheSenderNotAnAddressNamedInTheRequest()
        {
            var listener = new UDPListener();
            int listenPort = Listen(listener);
            using (var client = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                int clientPort = ((IPEndPoint)client.Client.LocalEndPoint).Port;
                using (var other = new UdpClient(new IPEndPoint(IPAddress.Parse("127.0.0.2"), clientPort)))
                {
                    client.Client.ReceiveTimeout = 5000;
                    other.Client.ReceiveTimeout = 300;
                    try
                    {
                        // The request names another host's address (127.0.0.2, same port): the reply goes to the host that asked.
                        byte[] bytes = Encoding.ASCII.GetBytes("127.0.0.2|" + clientPort + "|1.0.0");
                        client.Send(bytes, bytes.Length, new IPEndPoint(IPAddress.Loopback, listenPort));
                        var from = new IPEndPoint(IPAddress.Any, 0);

                        Assert.StartsWith("DALLALIN11", Encoding.ASCII.GetString(client.Receive(ref from)));
                        Assert.Throws<SocketException>(() => other.Receive(ref from));
                    }
                    finally
                    {
                        listener.StopService();
                    }
                }
            }
        }
    }
}
