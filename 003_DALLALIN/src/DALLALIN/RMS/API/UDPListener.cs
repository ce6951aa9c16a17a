/*
 * Answers UDP discovery requests. A blocking loop on a port polls for datagrams of the form
 * "ip|replyPort|version", and for an accepted version sends back a line holding a prefix, a
 * database connection string, a web API address and the machine name. StartListener blocks the
 * calling thread until StopService sets the shared done flag and closes the client, so it has to
 * run on its own thread. getCurrentIP is a separate static helper that the loop does not call.
 */
using System;
using System.Linq;
using System.Threading;
using DALLALIN.RMS.Services;
using System.Text;
using System.Net;
using System.Net.Sockets;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.API
{
    public class UDPListener
    {

        /// <summary>
        /// Created by StartListener and closed by StopService, possibly from another thread; a
        /// close during a receive surfaces as ObjectDisposedException in the loop.
        /// </summary>
        UdpClient listener;

        /// <summary>
        /// Set by StopService and checked on every loop pass, so the loop ends within about one 10
        /// ms poll.
        /// </summary>
        public bool done = false;

        // 获取本机IP   
        public static string getCurrentIP(string fromIp)
        {
            string ip = fromIp.Substring(0, fromIp.LastIndexOf("."));
            string AddressIP = null;
            foreach (System.Net.NetworkInformation.NetworkInterface _Interface in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
            {
                if (_Interface.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Wireless80211 || _Interface.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Ethernet)
                {
                    foreach (System.Net.NetworkInformation.UnicastIPAddressInformation _IPAddress in _Interface.GetIPProperties().UnicastAddresses)
                    {
                        if (_IPAddress.Address.AddressFamily == AddressFamily.InterNetwork && _IPAddress.Address.ToString().IndexOf(ip) >= 0)
                        {
                            AddressIP = _IPAddress.Address.ToString();
                            // Leaves only the inner loop, so a match on a later interface
                            // overwrites this one; null is returned when nothing matches.
                            break;
                        }
                    }
                }
            }
            return AddressIP;

        }

        public void StopService()
        {
            if (listener != null)
            {
                try
                {
                    done = true;
                    listener.Close();
                }
                catch (Exception ex)
                {
                    LogUtil.Error("停止UDP监听出错", ex);
                }
            }
        }

        public void StartListener(int listenPort)
        {
            // Binding happens outside the try, so a port already in use throws straight to the
            // caller.
            listener = new UdpClient(listenPort);

            try
            {
                var groupEP = new IPEndPoint(IPAddress.Any, listenPort);

                var port = ((System.Net.IPEndPoint)listener.Client.LocalEndPoint).Port;

                try
                {
                    while (!done)
                    {
                        try
                        {
                            if (done)
                            {
                                break;
                            }

                            // Polling Available instead of blocking in Receive lets the loop
                            // recheck done between datagrams.
                            if (listener.Available > 0)
                            {
                                // Receive overwrites groupEP with the sender's address, which the
                                // reply later uses.
                                Byte[] bytes = listener.Receive(ref groupEP);
                                String message = Encoding.ASCII.GetString(bytes, 0, bytes.Length);

                                if (!message.Contains("|") || message.ToCharArray().Count(o => o == '|') != 2)
                                {
                                    continue;
                                }

                                var ipstr = message.Split('|')[0];
                                int replyPort;
                                if (!int.TryParse(message.Split('|')[1], out replyPort))
                                {
                                    continue;
                                }
                                var version = message.Split('|')[2];

                                LogUtil.Debug(string.Format("从 {0}  :   {1} 获取到广播。", groupEP.ToString(), message));

                                // Only versions "0" and "1.0.0" get a reply; others are logged
                                // above and then ignored.
                                if (version != "0" && version != "1.0.0")
                                {
                                    continue;
                                }

                                try { 
                                    var sender = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                                    // With ShopID "S1" configured the prefix becomes
                                    // "DALLALIN11S1".
                                    var barcodePrefix = "DALLALIN11";
                                    if (!string.IsNullOrWhiteSpace(Settings.Intance.ShopID))
                                    {
                                        barcodePrefix += Settings.Intance.ShopID;
                                        LogUtil.Warn("注意：因在Data\\Settings.config中配置了ShopID，只能取到店铺" + Settings.Intance.ShopID + "的服务地址。");
                                    }
                                    var sendStr = barcodePrefix + "|" + SystemService.Instance.GetDBConnectionString(ipstr)
                                        + "|http://" + NetWorkUtil.GetSegmentIP(ipstr) + ":" + ServerHostService.WebAPIPort.ToString() + "|" + Environment.MachineName;
                                    var sendBytes = Encoding.ASCII.GetBytes(sendStr);
                                    // Replies to the sender's address but at the port named in the
                                    // message, not the port the request came from.
                                    var ipep = new IPEndPoint(groupEP.Address, replyPort);
                                    sender.SendTo(sendBytes, ipep);
                                }
                                catch (Exception ex)
                                {
                                    LogUtil.Error("发送广播错误", ex);
                                }
                            }
                            else
                            {
                                Thread.Sleep(10);
                                continue;
                            }
                        }
                        catch (System.Net.Sockets.SocketException ex)
                        {
                            LogUtil.Error("发送广播错误", ex);
                        }
                        catch (ObjectDisposedException ex)
                        {
                            LogUtil.Error("发送广播错误", ex);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogUtil.Error("发送广播错误", ex);
                }
                listener.Close();
            }
            finally
            {
                // Runs even when the loop throws, so the client is disposed after the Close above
                // or in its place.
                if (listener != null)
                {
                    listener.Dispose();
                }
            }
        }



    }
}
