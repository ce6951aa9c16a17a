/*
 * Picks the local ports for the Web API and the server host, and records them with the machine's
 * usable IP addresses in the POS configuration. The two port fields are shared static state in
 * which 0 means not chosen yet. The first call to each getter scans upward from its base port with
 * PortInUse and keeps the first free one; later calls return the stored value. Each save writes a
 * clone of the offline configuration and names the single field it changed.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.POS;
using DALLALIN.RMS.Common;

namespace DALLALIN.RMS.Business.Services
{
    /// <summary>
    /// 服务HOST帮助类
    /// </summary>
    public static class ServerHostService
    {
        /// <summary>
        /// Stays 0 until GetWebAPIPort picks a port; a value set beforehand is kept as it is and
        /// only saved.
        /// </summary>
        public static int WebAPIPort = 0;
        public static int ServerHostPort = 0;

        /// <summary>
        /// 设置服务IP 到数据库
        /// </summary>
        public static async Task SetServiceIPToDataBase()
        {
            var ips = NetWorkUtil.GetEffectiveIps();
            var entity = DataCache.Instance.OfflineConfigClone;
            entity.ServiceIPList = ips;
            await new PosConfigService().SavePosConfigAsync(entity, new[] { nameof(entity.ServiceIPList) });
            LogUtil.Info("保存本地服务的IP:["+String.Join(",", ips)+"]");
        }

        /// <summary>
        /// 获取WebAPI端口
        /// </summary>
        /// <returns></returns>
        public static async Task<int> GetWebAPIPort()
        {
            if (WebAPIPort <= 0)
            {

                //端口为0时,自动从5000开始自动搜索
                WebAPIPort = 5000;
                // Ports are tried one by one until a bind succeeds; if 5000 and 5001 are taken,
                // 5002 is used.
                while (PortInUse(WebAPIPort))
                {
                    WebAPIPort++;
                }
                LogUtil.Info("本次WebAPI端口:" + WebAPIPort.ToString());


                await Task.Delay(100);

                //将Web端口号更新到数据库
                if (DbConnectHelper.IsDbOk)
                {
                    // The port is saved only when the database is reachable; otherwise it is still
                    // kept in the static field and returned.
                    var entity = DataCache.Instance.OfflineConfigClone;
                    entity.WebAPIPort = WebAPIPort.ToString();
                    await new PosConfigService().SavePosConfigAsync(entity, new[] { nameof(entity.WebAPIPort) });
                }
            }
            else if (DbConnectHelper.IsDbOk)
            {
                //将Web端口号更新到数据库
                var entity = DataCache.Instance.OfflineConfigClone;
                // When the port was already chosen, every call with a reachable database writes it
                // to the configuration again.
                entity.WebAPIPort = WebAPIPort.ToString();
                await new PosConfigService().SavePosConfigAsync(entity, new[] { nameof(entity.WebAPIPort) });
            }

            return WebAPIPort;
        }

        /// <summary>
        /// 获取ServerHost端口号
        /// </summary>
        /// <returns></returns>
        public static async Task<int> GetServerHostPort()
        {
            if (ServerHostPort <= 0)
            {
                //端口为0时,自动从5100开始自动搜索
                ServerHostPort = 5100;
                while (PortInUse(ServerHostPort))
                {
                    ServerHostPort++;
                }
                // Unlike the Web API port, this save has no database check and happens only when
                // the port is first chosen.
                var entity = DataCache.Instance.OfflineConfigClone;
                entity.ServerHostPort = ServerHostPort.ToString();
                await new PosConfigService().SavePosConfigAsync(entity, new[] { nameof(entity.ServerHostPort) });
                LogUtil.Info("本次Server Host端口:" + ServerHostPort.ToString());
            }
            return ServerHostPort;
        }

        /// <summary>
        /// 检查端口是否已占用
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        public static bool PortInUse(int port)
        {
            Socket socket = null;
            try
            {
                // Binds a TCP socket on all local addresses; any exception, not only an
                // address-in-use error, counts as the port being taken.
                IPEndPoint ipEndPoint = new IPEndPoint(IPAddress.Any, port);
                socket = new Socket(ipEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                socket.Bind(ipEndPoint);
                return false;
            }
            catch
            {
                return true;
            }
            finally
            {
                // The probe socket is closed in every case, so a free port is released again
                // before the caller binds it.
                if (socket != null)
                {
                    socket.Close();
                    socket.Dispose();
                }
            }
        }

    }
}
