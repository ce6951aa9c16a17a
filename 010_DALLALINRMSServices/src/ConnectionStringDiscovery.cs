/*
 * Finds a working MySQL connection string at startup. It keeps the configured one if it opens.
 * Otherwise it gathers candidates from a UDP broadcast on the local subnets, plus the settings
 * file of a locally installed service. It then lets the caller pick or type one, and saves the
 * string that opens. CheckDBConnection drives the flow; DisconvertConnectionString starts one
 * StartBroadcast thread per local IPv4 address, then listens on its own ephemeral UDP port until a
 * receive times out. Candidates have the form "label|connection", and the second '|'-separated
 * field is what gets used as the connection string.
 */
using Evt.Framework.Common;
using log4net.Repository.Hierarchy;
using Microsoft.Win32;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;


namespace DALLALIN.RMS.Services
{
    public class ConnectionStringDiscovery
    {
        /// <summary>
        /// Inclusive range of server ports probed by StartBroadcast; 5670 to 5679 means ten
        /// datagrams per subnet.
        /// </summary>
        private static int startPort = 5670;
        private static int endPort = 5679;

        /// <summary>
        /// errorForExit chooses between showing a message box and killing the process, or throwing
        /// MessageException. selectConnectingAction gets the candidate list only when there are two
        /// or more. inputConnection is used only when none are found, and receives CheckDbIsOK as a
        /// validator plus the current string.
        /// </summary>
        public static void CheckDBConnection(bool errorForExit, Func<List<string>, string> selectConnectingAction = null, Func<Func<string, bool>,string,string> inputConnection = null)
        {
            var connectString = Infrastructure.Settings.Intance.DBConnectionString;
            // Discovery runs only when the stored string is blank or fails to open; a working
            // configured string returns at once without touching the network.
            if (string.IsNullOrWhiteSpace(connectString) || !CheckDbIsOK(connectString))
            {
                // 3000 is the receive timeout in milliseconds; collection stops after the first
                // wait of that length with no reply.
                var cons = DisconvertConnectionString(3000);
                var connectLocal = GetLocalHostConntectionString();
                // The local service's string gets an empty label so it fits the "label|connection"
                // form, and goes first so it is the default choice.
                if (!string.IsNullOrWhiteSpace(connectLocal))
                    cons.Insert(0, $"|{connectLocal}");
                if (cons.Count == 0)
                {
                    if (inputConnection != null)
                        connectString = inputConnection(CheckDbIsOK, connectString);
                    else if (errorForExit)
                    {
                        System.Windows.Forms.MessageBox.Show("未找到有效的服务器连接！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        // Kill ends the process immediately; Environment.Exit is only reached if
                        // Kill returns.
                        System.Diagnostics.Process.GetCurrentProcess().Kill();
                        Environment.Exit(0);
                    }
                    else
                        throw new MessageException("未找到有效的服务器连接！");
                }
                else if (cons.Count == 1)
                    connectString = cons[0].Split('|')[1];
                else
                {
                    // Without a selector the first entry wins, which is the local service's string
                    // whenever one was found.
                    if (selectConnectingAction != null)
                        connectString = selectConnectingAction(cons);
                    else
                        connectString = cons[0].Split('|')[1];
                }

                // The chosen string is tested again, because a broadcast reply or typed input may
                // still fail to open. Only a string that opens is saved and used to reinitialise
                // the data layer through SetRMSDataManage.
                if (!string.IsNullOrWhiteSpace(connectString) && CheckDbIsOK(connectString))
                {
                    Infrastructure.Settings.Intance.DBConnectionString = connectString;
                    Infrastructure.Settings.Save();
                    Business.Infrastructure.DbUtil.SetRMSDataManage();
                }
                else
                {
                    if (errorForExit)
                    {
                        LogUtil.Error("无法连接数据库地址：" + connectString + "请检查Data\\Settings.config");
                        System.Windows.Forms.MessageBox.Show("无法连接数据库地址：" + connectString + "请检查Data\\Settings.config", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        System.Diagnostics.Process.GetCurrentProcess().Kill();
                        Environment.Exit(0);
                    }
                    else
                        throw new MessageException("未能发现服务！");
                }
            }
        }

        /// <summary>
        /// Returns the DB connection string from Data\Settings.config under the local service's
        /// install folder, or empty when no install path is registered or the file cannot be
        /// loaded.
        /// </summary>
        private static string GetLocalHostConntectionString()
        {
            var path = GetServiceInstallPath();
            if (string.IsNullOrWhiteSpace(path))
            {
                return path;
            }
            var file = Path.Combine(path, "Data", "Settings.config");
            try
            {
                return Infrastructure.Settings.LoadSetting(file).DBConnectionString;
            }
            catch
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Looks under HKLM\Software, switching to the Wow6432Node view on 64-bit Windows when it
        /// exists. Returns InstallPath only when the service key has IsInstall equal to 1;
        /// otherwise returns empty.
        /// </summary>
        private static string GetServiceInstallPath()
        {
            var result = string.Empty;
            RegistryKey key = Registry.LocalMachine.OpenSubKey("Software");
            RegistryKey subkey = null;
            //判断是否是64位操作系统
            if (Environment.Is64BitOperatingSystem)
            {
                if (key.GetSubKeyNames().Contains("Wow6432Node", StringComparer.OrdinalIgnoreCase))
                {
                    key = key.OpenSubKey("Wow6432Node");
                }
            }
            //判断是否有服务的注册表项
            if (key.GetSubKeyNames().Contains("Cyterel", StringComparer.OrdinalIgnoreCase))
            {
                subkey = key.OpenSubKey("Cyterel");
                if (subkey.GetSubKeyNames().Contains("RMS_Service", StringComparer.OrdinalIgnoreCase))
                {
                    var thiKey = subkey.OpenSubKey("RMS_Service");
                    int isInstall;
                    // TryParse leaves isInstall at 0 for non-numeric text, which counts as not
                    // installed.
                    int.TryParse(thiKey.GetValue("IsInstall").ToString(), out isInstall);
                    var path = thiKey.GetValue("InstallPath");
                    if (isInstall == 1 && path != null)
                        result = path.ToString();
                }
            }
            return result;
        }

        private static List<string> DisconvertConnectionString(int timeout)
        {
            List<string> result = new List<string>();
            Socket theSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            using (UdpClient theClient = new UdpClient(0))
            {
                IPEndPoint groupEP = new IPEndPoint(IPAddress.Any, 0);
                // Port 0 lets the OS choose a free port; this number travels in every broadcast so
                // servers know where to reply.
                int localPort = ((IPEndPoint)theClient.Client.LocalEndPoint).Port;
                var addes = NetWorkUtil.GetIPs();
                if (addes.Count == 0)
                {
                    return new List<string>();
                }
                foreach (var ip in addes)
                {
                    try
                    {
                        var start = ip.Split('.')[0] + "." + ip.Split('.')[1] + "." + ip.Split('.')[2] + ".255";
                        Thread thd = new Thread(new ParameterizedThreadStart(StartBroadcast));
                        thd.IsBackground = true;
                        // Address and reply port are packed into one "address,port" string because
                        // ParameterizedThreadStart takes a single object.
                        thd.Start(start + "," + localPort.ToString());
                    }
                    catch
                    {
                        continue;
                    }
                }
                try
                {
                    theClient.Client.ReceiveTimeout = timeout;
                    // The loop exits only through a SocketException, normally the receive timeout;
                    // replies collected before that are returned.
                    while (true)
                    {
                        try
                        {
                            byte[] receiveBytes = theClient.Receive(ref groupEP);
                            String returnData = Encoding.ASCII.GetString(receiveBytes, 0, receiveBytes.Length);
                            // Replies must start with this prefix, extended by ShopID when one is
                            // configured so only that shop's server matches. Other datagrams are
                            // skipped and receiving continues. The whole reply, prefix included,
                            // is stored as a candidate, so its connection string must follow a
                            // '|'.
                            string pre = "DALLALIN11";
                            if (!string.IsNullOrWhiteSpace(Infrastructure.Settings.Intance.ShopID))
                            {
                                pre += Infrastructure.Settings.Intance.ShopID;
                                LogUtil.Warn("注意：因在Data\\Settings.config中配置了ShopID，只能取到店铺" + Infrastructure.Settings.Intance.ShopID + "的服务地址。");
                            }
                            if (returnData.StartsWith(pre))
                            {
                                result.Add(returnData);
                            }
                            else
                            {
                                returnData = string.Empty;
                                continue;
                            }

                        }
                        catch (SocketException ex)
                        {
                            LogUtil.Error("广播数据出错", ex);
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogUtil.Error("广播出错", ex);
                }
                theClient.Close();
            }
            return result;
        }


        /// <summary>
        /// 判断数据库连接字符串能否连接成功
        /// </summary>
        /// <param name="connectionString"></param>
        /// <returns></returns>
        private static bool CheckDbIsOK(string connectionString)
        {
            try
            {
                // Opening and closing is the entire test; any exception, including one from a
                // malformed string, yields false.
                MySqlConnection db = new MySqlConnection(connectionString);
                db.Open();
                db.Close();
                db.Dispose();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Runs on a background thread, one per local address, so the sends overlap with the
        /// listener in DisconvertConnectionString.
        /// </summary>
        private static void StartBroadcast(object obj)
        {
            try
            {
                var args = Convert.ToString(obj).Split(',');
                string client_port = args[1];
                string start_ip = args[0];
                // known holds the first three octets, e.g. "192.168.1", matched as a substring of
                // adapter addresses. break leaves only the inner loop, so the last Wi-Fi or
                // Ethernet adapter with a matching IPv4 address supplies ipAddress and mask.
                var known = start_ip.Substring(0, start_ip.LastIndexOf("."));
                string ipAddress = null;
                IPAddress mask = null;
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (nic.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 || nic.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                    {
                        foreach (UnicastIPAddressInformation ipinfo in nic.GetIPProperties().UnicastAddresses)
                        {
                            if (ipinfo.Address.AddressFamily == AddressFamily.InterNetwork && ipinfo.Address.ToString().IndexOf(known) >= 0)
                            {
                                ipAddress = ipinfo.Address.ToString();
                                mask = ipinfo.IPv4Mask;
                                break;
                            }
                        }
                    }
                }

                // Without a matching adapter nothing is sent, and this subnet contributes no
                // replies.
                if (ipAddress == null || mask == null)
                {
                    return;
                }


                for (int port = startPort; port <= endPort; port++)
                {
                    Socket theSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                    string send_str = "0";
                    // The ASCII payload is "localIP|replyPort|0", telling the server which address
                    // and port to answer.
                    byte[] send_data = Encoding.ASCII.GetBytes(ipAddress + "|" + client_port + "|" + send_str.ToString());
                    // The target is the subnet broadcast address that NetWorkUtil.GetBroadcast
                    // derives from the adapter's address and mask, sent once per probed port.
                    IPEndPoint ep = new IPEndPoint(IPAddress.Parse(NetWorkUtil.GetBroadcast(ipAddress, mask.ToString())), port);
                    theSocket.SendTo(send_data, ep);
                }
            }
            catch { }
        }
    }
}
