/*
 * Works out the port and local addresses for the dynamic Web API and saves them in system
 * configuration. GetWebAPIPort probes ports with PortInUse from 6364 upward, caches the first free
 * one in WebAPIPort and saves it under "WebAPIPortKey". SetServiceIPToDataBase saves the local
 * addresses under "ServiceIPListKey". ReWriteConfig repeats both writes using the cached port, all
 * through the single SystemConfig collection.
 */
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Net;

namespace DALLALIN.RMS.Services
{
    public static class ServerHostService
    {
        //开启的动态WebAPI的端口
        public static int WebAPIPort = 0;

        private static SystemKeyValueCollect systemConfig;
        public static SystemKeyValueCollect SystemConfig
        {
            get
            {
                if (systemConfig == null) systemConfig = new SystemKeyValueCollect();
                return systemConfig;
            }
        }

        public static void SetServiceIPToDataBase()
        {
            //获取所有本机的IP
            List<string> serviceIPList = NetWorkUtil.GetIPs();
            List<string> filterIPList = new List<string>();
            foreach (string ip in serviceIPList)
            {
                //过滤回送地址
                if (ip == "127.0.0.1") continue;
                if (ip.StartsWith("192.168."))
                {
                    if (serviceIPList.Exists(t => t.StartsWith("192.168.")))
                    {
                        filterIPList.Add(ip);
                    }
                    else
                    {
                        filterIPList.Insert(0, ip);
                    }
                }
                else
                {
                    filterIPList.Add(ip);
                }
            }
            if (filterIPList.Count > 0)
            {
                SystemConfig["ServiceIPListKey"] = string.Join("|", filterIPList);
            }
        }

        /// <summary>
        /// 获取可用的WebAPI端口
        /// </summary>
        /// <returns></returns>
        public static int GetWebAPIPort()
        {
            //获取已经分配的WebAPI的端口            
            if (WebAPIPort > 0) return WebAPIPort;

            // A value of 0 means no port has been assigned, so the search starts from 6364 and the
            // result is cached for later calls.
            WebAPIPort = 6364;
            
            // Takes the first port that binds. With 6364 and 6365 busy, 6366 is chosen.
            while (PortInUse(WebAPIPort))
            {
                WebAPIPort += 1;
            }
                       
            SystemConfig["WebAPIPortKey"] = WebAPIPort.ToString();
            LogUtil.Info("本次WebAPI端口:" + WebAPIPort.ToString());
            return WebAPIPort;
        }
        /// <summary>
        /// A port counts as free only if a TCP socket can bind to it on all local addresses. Any
        /// exception counts as in use, not just an address-in-use error.
        /// </summary>
        public static bool PortInUse(int port)
        {
            Socket socket = null;
            try
            {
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
                // Closing the probe socket releases the port before the caller binds it for real.
                if (socket != null)
                {
                    socket.Close();
                    socket.Dispose();
                }
            }
        }

        /// <summary>
        /// Writes the cached port as it stands, so it stores "0" if GetWebAPIPort has not run yet.
        /// </summary>
        public static void ReWriteConfig()
        {
            SystemConfig["WebAPIPortKey"] = WebAPIPort.ToString();
            SetServiceIPToDataBase();
        }
    }
}
