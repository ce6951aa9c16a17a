/*
 * Measures network quality by pinging a host and sorting the round-trip time into Good, Poor or
 * Error, keeping the result in static fields shared by all callers. CheckNetStatus(true) pings the
 * host taken from the server API URL once the shop is registered, and publishes any change through
 * SystemBusinessStateBiz under the NetState key. CheckNetStatus(false) pings a fixed public host
 * and only updates the in-memory status. GetNetStatus does not ping; it reads the published value
 * back, so it reflects only server pings and reports Error when no value is stored.
 */
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using System;

namespace DALLALIN.RMS.Services
{
    public class NetStatusService : BaseService
    {
        #region 实例对象
        private static NetStatusService _instance;
        private static object _syncObject = new object();
        /// <summary>
        /// 实例对象
        /// </summary>
        public static NetStatusService Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncObject)
                    {
                        if (_instance == null)
                        {
                            _instance = new NetStatusService();
                        }
                    }
                }
                return _instance;
            }
        }
        #endregion
        #region 构造函数

        private NetStatusService()
        {
        }
        #endregion

        #region 属性/字段
        /// <summary>
        /// Host pinged when CheckNetStatus is called with false.
        /// </summary>
        const string BAIDUI = "www.baidu.com";
        /// <summary>
        /// Latest result of any ping; it starts as Error until a ping succeeds.
        /// </summary>
        private static NetStatus _status = NetStatus.Error;
        /// <summary>
        /// Server host name cached after the first successful parse of the API URL; it stays empty
        /// while parsing fails, so parsing is retried on the next call.
        /// </summary>
        private static string _serverHostName = "";
        //连接状态的时间差范围。<_goodStatusTimeSpan 网络状态为良好，< _poorStatusTimeSpan一般
        private static int _goodStatusTimeSpan = 50;
        /// <summary>
        /// Round-trip limits in milliseconds: for example 30 ms gives Good, 120 ms gives Poor, and
        /// 250 ms gives Error.
        /// </summary>
        private static int _poorStatusTimeSpan = 200;
        /// <summary>
        /// Only updated on server pings, so a ping of the public host never suppresses or triggers
        /// a broadcast.
        /// </summary>
        private static NetStatus _lastStatus = NetStatus.Error;//上次状态
        #endregion

        #region 更新服务器(Ping)URL
        /// <summary>
        /// 更新服务器(Ping)URL
        /// </summary>
        /// <param name="isPingRom"></param>
        public static void CheckNetStatus(bool isPingRom)
        {
            try
            {
                // For a server ping the host starts empty, so an unregistered shop or an
                // unparsable URL ends in Error without any ping being sent.
                var pintHostName = isPingRom ? "" : BAIDUI;
                if (isPingRom && ShopConfig.Instance.IsRegistered)
                {
                    if (string.IsNullOrWhiteSpace(_serverHostName))
                    {
                        //确定域名
                        try
                        {
                            // Uri throws on a malformed or empty API URL; the inner catch turns
                            // that into an empty host and leaves the cache unset.
                            var uri = new Uri(ROMShopProxy.Instance.ApiUrl);
                            pintHostName = _serverHostName = uri.Host;
                        }
                        catch
                        {
                            pintHostName = "";
                        }
                    }
                    else
                    {
                        pintHostName = _serverHostName;
                    }
                }
                // An empty host name means no ping was possible, which is reported as Error.
                if (pintHostName != "")
                {
                    System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping();
                    // A synchronous ping that blocks the calling thread until it gets a reply or
                    // times out.
                    var result = ping.Send(pintHostName);
                    if (System.Net.NetworkInformation.IPStatus.Success == result.Status)
                    {
                        // A ping that succeeds but is slower than the poor limit is still treated
                        // as Error.
                        if (result.RoundtripTime < _goodStatusTimeSpan)
                        {
                            _status = NetStatus.Good;
                        }
                        else if (result.RoundtripTime < _poorStatusTimeSpan)
                        {
                            _status = NetStatus.Poor;
                        }
                        else
                        {
                            _status = NetStatus.Error;
                        }
                    }
                    else
                    {
                        _status = NetStatus.Error;
                    }
                }
                else
                {
                    _status = NetStatus.Error;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("在向[" + _serverHostName + "]发送ping包以确定网络状态时候,发生异常", ex);
                // Any exception from Ping, such as an unresolvable host, is logged and counted as
                // Error, so the broadcast step below still runs.
                _status = NetStatus.Error;
            }
            //只有ping 远程URL 才进行消息的发送
            if (isPingRom)
            {
                // Broadcasts only on a change, so repeated checks with the same result send no
                // notifications; the stored value is the enum's integer value as text.
                if (_lastStatus != _status)
                {
                    //广播通知
                    SystemBusinessStateBiz.Instance.UpdateValue(SystemBusinessStateBiz.BusinessStateKey.NetState, _status.GetHashCode().ToString());
                }
                // Updated even when nothing was broadcast, so the next call compares against this
                // result.
                _lastStatus = _status;
            }
        }
        #endregion


        #region 获取当前网络状态
        /// <summary>
        /// 获取当前网络状态
        /// </summary>
        /// <returns></returns>
        public NetStatus GetNetStatus()
        {
            // Reads the value published by CheckNetStatus(true) rather than the static field, so
            // results from public-host pings are not seen here.
            var result = SystemBusinessStateBiz.Instance.GetValue(SystemBusinessStateBiz.BusinessStateKey.NetState);
            if (string.IsNullOrWhiteSpace(result))
            {
                return NetStatus.Error;
            }
            // Converts the stored integer text back to the enum, passing 0 as the fallback to
            // TryConvertUtil.ToInt.
            return (NetStatus)TryConvertUtil.ToInt(result, 0);
        }
        #endregion
    }
}
