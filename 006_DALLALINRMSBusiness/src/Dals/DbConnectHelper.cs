/*
 * Finds and checks the MySQL connection string the application uses. CheckDBConnection first tries
 * the text stored in settings/database.config. If that is empty or will not open, it broadcasts a
 * UDP discovery message on the local subnet, keeps replies that start with a known prefix and
 * picks one, through the caller's callback when one is given. It then tests that server and saves
 * a connection string built for its address. Init later loads the saved file into
 * ConnectionString, opens a SqlSugar client once and sets IsDbOk on success.
 */
using MySqlConnector;
using SqlSugar;
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;

namespace DALLALIN.RMS.Business.Dals;

public static class DbConnectHelper
{
    /// <summary>
    /// Assigned only by Init, so it stays empty until Init has run.
    /// </summary>
    public static string ConnectionString=string.Empty;
    /// <summary>
    /// Discovery packets go to every port from startPort to endPort inclusive: ten ports, 5670
    /// through 5679.
    /// </summary>
    private static int startPort = 5670;
    private static int endPort = 5679;


    /// <summary>
    /// 是否设置连接字符并没有完成连接
    /// </summary>
    public static bool IsDbOk = false;
    /// <summary>
    /// 检查数据库链接是否正确
    /// </summary>
    public static async Task<bool> CheckDBConnection(Func<List<string>, Task<string>> selectConnectingAction = null)
    {
        // This is the raw file text, or an empty string when the file does not exist.
        var connectArray = await GetSettingConnectionString();

        // The 3-second timeout set here is replaced by 2 seconds inside CheckDbIsOK.
        var builder = new MySqlConnectionStringBuilder(connectArray)
        {
            ConnectionTimeout = 3,
        };



        var isConnected = false;
        if (!string.IsNullOrWhiteSpace(connectArray))
        {
            isConnected = await CheckDbIsOK(builder.ConnectionString);
        }
        if (!isConnected)
        {


            //通过网络查询
            var ipList = await FindDbIp();

            // An empty list means no accepted reply arrived before the receive loop ended.
            if (ipList.Count == 0) return false;
            var connectString = "";
            // Each entry is raw reply text, and its second '|'-separated field is parsed as a
            // connection string. A single reply is used directly unless a callback is supplied;
            // with several replies and no callback, the first one is taken.
            if (ipList.Count == 1 && selectConnectingAction == null)
            {
                connectString = ipList[0].Split('|')[1];

            }
            else
            {
                if (selectConnectingAction != null)
                {
                    // The callback gets the full reply strings and returns a connection string; an
                    // empty or blank result makes the method return false.
                    connectString = await selectConnectingAction(ipList);
                }
                else
                {
                    connectString = ipList[0].Split('|')[1];
                }
            }

            if (!string.IsNullOrWhiteSpace(connectString))
            {
                var newConnectBuilder = new MySqlConnectionStringBuilder(connectString);
                var ip = newConnectBuilder.Server;

                // Only the host is kept from the chosen string; user, password, port and database
                // all come from BuildTestConnectionByIp.
                isConnected = await CheckDbIsOK(BuildTestConnectionByIp(ip));
                if (isConnected)
                {
                    //成功了，保存到本地文件,追加到配置文件里
                    await SaveDbConnectionForIp(ip);
                    return true;
                }
                else
                {
                    return false;

                }

            }
            else
            {

                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Binds a UDP socket to a port the system chooses, tells servers to answer on that port, and
    /// collects replies until a receive fails or times out.
    /// </summary>
    private static async Task<List<string>> FindDbIp(int timeout = 3000)
    {
        List<string> ipList = new();
        using UdpClient udpclient = new(0);
        udpclient.Client.ReceiveTimeout = timeout;
        // This local port travels inside the broadcast payload as its middle field, so that
        // replies can come back here.
        var port = ((IPEndPoint)udpclient.Client.LocalEndPoint!).Port;
        List<string> ipLis = [];

        var ip0 = WindowsHelper.GetIPAddress();
        if (!string.IsNullOrWhiteSpace(ip0))
        {
            ipLis.Add(ip0);
        }


        foreach (var ip in ipLis)
        {
            try
            {
                var ipSplit = ip.Split('.');
                var id = ipSplit[0] + "." + ipSplit[1] + "." + ipSplit[2] + ".255";
                #pragma warning disable CS4014
                // Sending is fire-and-forget with the argument packed as "id,port"; the receive
                // loop below starts without waiting for it.
                Task.Factory.StartNew(async (d) => await SendData(ObjectExtend.ToStr(d)), id + "," + port);
            }
            catch
            {
            }



        }
        try
        {

            // The loop has no exit of its own. A receive that outlasts the timeout throws
            // TimeoutException from WaitAsync and leaves through the outer catch, while a
            // SocketException leaves through the inner catch. Both are logged, and the replies
            // gathered so far are returned.
            while (true)
            {
                try
                {
                    var response = await udpclient.ReceiveAsync().WaitAsync(TimeSpan.FromMilliseconds(timeout));
                    byte[] receivedData = response.Buffer;
                    var temp = Encoding.ASCII.GetString(receivedData, 0, receivedData.Length);
                    // Only replies whose text begins with one of these seven prefixes are kept;
                    // any other reply is dropped without logging.
                    var remoteServerList = new List<string>() { "RMSX01", "RMSX02", "RMSX03", "RMSX04", "RMSX05","RMSX06","RMSX07" };
                    if(remoteServerList.Exists(d=>temp.StartsWith(d)))
                    {
                        ipList.Add(temp);
                    }
                    
                }
                catch (SocketException e)
                {
                    LogUtil.Error("广播数据出错", e);
                    break;
                }
            }
        }
        catch(Exception ex) 
        {
            LogUtil.Error("广播出错", ex);
        }
        udpclient.Close();
        return ipList;
    }



    /// <summary>
    /// Opens and closes a real connection with a 2-second timeout. Any exception, including a
    /// malformed connection string, yields false.
    /// </summary>
    public static async Task<bool> CheckDbIsOK(string connectionString)
    {
        try
        {
            var builder0 = new MySqlConnectionStringBuilder(connectionString)
            {
                ConnectionTimeout = 2,
            };
            var connection = new MySqlConnection(builder0.ToString());
            await connection.OpenAsync();
            await connection.CloseAsync();
            await connection.DisposeAsync();
            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// The obj parameter is "broadcastId,port". The method finds a local IPv4 address on a Wi-Fi or
    /// Ethernet interface that matches the subnet head, then broadcasts from it to each discovery
    /// port.
    /// </summary>
    static async Task SendData(object obj)
    {
        try
        {
            string[] data = Convert.ToString(obj).Split(',');
            var flag = data[1];
            var id = data[0];
            var ipHead = id.Substring(0, id.LastIndexOf("."));
            string? myip = null;
            IPAddress? ipMaskv4 = null;
            foreach (NetworkInterface mneti in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (mneti.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 || mneti.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                {
                    foreach (UnicastIPAddressInformation mipaddrr in mneti.GetIPProperties().UnicastAddresses)
                    {
                        // The match is a substring test on the address text. The break leaves only
                        // the address loop, so a match on a later interface replaces an earlier
                        // one.
                        if (mipaddrr.Address.AddressFamily == AddressFamily.InterNetwork && mipaddrr.Address.ToString().IndexOf(ipHead) >= 0)
                        {
                            myip = mipaddrr.Address.ToString();
                            ipMaskv4 = mipaddrr.IPv4Mask;
                            break;
                        }
                    }
                }

            }

            //发送UDP端口
            if (myip != null && ipMaskv4 != null)
            {



                // A new socket is created for each port, and the payload is "myip|listenerPort|0".
                for (int i = startPort; i <= endPort; i++)
                {
                    Socket sock = new(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                    var port = 0;
                    byte[] data1 = Encoding.ASCII.GetBytes(myip + "|" + flag + "|" + port);

                    // The target is the subnet broadcast address derived from the interface's own
                    // mask, not the x.y.z.255 string passed in.
                    IPEndPoint ep = new IPEndPoint(IPAddress.Parse(BIPMaskNotToIP(myip, ipMaskv4.ToString())), i);
                    await sock.SendToAsync(data1, ep);


                }
            }

        }
        catch
        {

        }
    }




    /// <summary>
    /// Returns the file content unchanged; both CheckDBConnection and Init read through this
    /// method.
    /// </summary>
    public static async Task<string> GetSettingConnectionString()
    {
        var filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings", "database.config");
        if (File.Exists(filePath))
        {
            return await File.ReadAllTextAsync(filePath);
        }
        else
        {
            return string.Empty;
        }

    }

    /// <summary>
    /// 保存设置的连接字符
    /// </summary>
    /// <param name="ip"></param>
    /// <returns></returns>
    public static async Task SaveDbConnectionForIp(string ip)
    {
        try
        {

            // Uses fixed credentials, port 3306 and database rmsxdb, plus pool size and
            // zero-datetime options that the test string lacks.
            var connectionString = "Server=" + ip + ";Port=3306;Uid=rms;Pwd=YOUR_DB_PASSWORD;DataBase=rmsxdb;CharSet=utf8mb4;allow zero datetime=true;Max Pool Size=10000;SslMode=None";

            // The application copy is written first. A failure there propagates and skips the
            // service copy, while failures writing the service copy are only logged.
            await SaveSettingConnectionString(connectionString);


            await SaveServiceSettingConnectionString(connectionString);

        }
        catch
        {
            throw;
        }
        return;
    }

    private static async Task SaveSettingConnectionString(string connectionString)
    {
        var filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings", "database.config");
        var folderName = Path.GetDirectoryName(filePath);
        if (!Directory.Exists(folderName))
        {
            Directory.CreateDirectory(folderName);
        }

        await File.WriteAllTextAsync(filePath, connectionString, Encoding.UTF8);
    }


    /// <summary>
    /// 更新准备的连接地址
    /// </summary>
    /// <param name="connectionString"></param>
    public static async Task SaveServiceSettingConnectionString(string connectionString)
    {
        try
        {


            // Target is a WinService subfolder under the application base directory.
            var filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WinService", "settings", "database.config");

            try
            {
                var folderName = Path.GetDirectoryName(filePath);
                if (!Directory.Exists(folderName))
                {
                    Directory.CreateDirectory(folderName);
                }

                await File.WriteAllTextAsync(filePath, connectionString, Encoding.UTF8);
            }
            catch(Exception ex)
            {
                LogUtil.Error("保存服务DB连接失败", ex);
            }
        }
        catch
        {

            throw;
        }
    }

    /// <summary>
    /// Throws MessageException when the saved string is empty or the connection fails to open.
    /// IsDbOk is set only after a successful open and is never reset here.
    /// </summary>
    public static async Task Init()
    {
        ConnectionString = await GetSettingConnectionString();
        if (StringExtend.IsNullOrWhiteSpace(ConnectionString))
        {
            throw new MessageException("数据库连接地址为空，请先设置数据库连接地址");
        }
        using SqlSugarClient db = new(new ConnectionConfig()
        {
            ConnectionString = ConnectionString,
            DbType = DbType.MySql,
            IsAutoCloseConnection = true,
            InitKeyType = InitKeyType.Attribute
        });

        try
        {
            db.Open();
            IsDbOk = true;
        }
        catch (Exception ex)
        {
            throw new MessageException("连接数据库失败:" + ex.Message);
        }
        finally
        {
            db.Close();
        }



    }


    static string BIPMaskNotToIP(string ip, string netmask)
    {
        // 将IP 和 子网掩码 转为数组
        byte[] ipArray = IPAddress.Parse(ip).GetAddressBytes();
        byte[] netmaskArray = IPAddress.Parse(netmask).GetAddressBytes();
        //将子网掩码取反之后和IP做或运算
        for (int i = 0; i < ipArray.Length; i++)
        {
            ipArray[i] = (byte)(~netmaskArray[i] | ipArray[i]);

        }
        var broadcastIp = new IPAddress(ipArray).ToString();
        return broadcastIp;
    }

    /// <summary>
    /// Builds the test connection string with no SSL, utf8mb4 and a 3-second timeout, which
    /// CheckDbIsOK lowers to 2 seconds.
    /// </summary>
    public static string BuildTestConnectionByIp(string ip)
    {
        return new MySqlConnectionStringBuilder
        {
            UserID = "rms",//设置用户名
            Database = "rmsxdb",//设置要登录的数据库
            Password = "YOUR_DB_PASSWORD",//设置密码
            Port = 3306,//设置服务器端口
            SslMode = MySqlSslMode.None,
            ConnectionTimeout = 3,
            Server = ip,
            CharacterSet = "utf8mb4"
        }.ConnectionString;
    }
}
