/*
 * Exposes process-wide runtime values: the application base directory, a shared RMS folder under
 * the all-users profile, and this machine's IP address, MAC address and host name. The three
 * machine values are looked up through NetWorkUtil on first access and cached in static fields,
 * with a blank string marking a value that is not yet loaded.
 */
using System;
using System.IO;

namespace DALLALIN.RMS.Infrastructure.Runtimes
{
    public static class AppRuntimes
    {
        /// <summary>
        /// 应用程序根路径
        /// </summary>
        public static String RootPath
        {
            get
            {
                return AppDomain.CurrentDomain.BaseDirectory;
            }
        }

        /// <summary>
        /// 系统用户路径
        /// </summary>
        public static String SystemUserPath
        {
            get
            {
                // Recomputed on each access. Path.Combine throws if ALLUSERSPROFILE is not
                // defined, because the variable lookup then returns null.
                return Path.Combine(Environment.GetEnvironmentVariable("ALLUSERSPROFILE"), "RMS");
            }
        }

        /// <summary>
        /// Blank means not loaded, so a lookup that returns blank or whitespace is retried on every
        /// later access instead of being cached.
        /// </summary>
        private static string _currentIP = "";
        private static string _currentMacAddr = "";
        private static string _currentHostName = "";

        /// <summary>
        /// 当前计算机IP
        /// </summary>
        public static string CurrentIP
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_currentIP))
                    _currentIP = DALLALIN.RMS.Infrastructure.NetWorkUtil.GetIP();
                return _currentIP;
            }
        }

        /// <summary>
        /// 当前计算机MAC
        /// </summary>
        public static string CurrentMacAddress
        {
            get
            {
                // Tries NetBIOS, then the adapter list, then DNS. The first non-blank result is
                // kept and later calls skip all three lookups, but if all of them fail the
                // property returns blank.
                if (string.IsNullOrWhiteSpace(_currentMacAddr))
                    _currentMacAddr = DALLALIN.RMS.Infrastructure.NetWorkUtil.GetMacAddressByNetBios();
                if (string.IsNullOrWhiteSpace(_currentMacAddr))
                    _currentMacAddr = DALLALIN.RMS.Infrastructure.NetWorkUtil.GetMacAddressByAdapter();
                if (string.IsNullOrWhiteSpace(_currentMacAddr))
                    _currentMacAddr = DALLALIN.RMS.Infrastructure.NetWorkUtil.GetMacAddressByDns();
                return _currentMacAddr;
            }
        }

        /// <summary>
        /// 当前计算机名
        /// </summary>
        public static string CurrentHostName
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_currentHostName))
                    _currentHostName = DALLALIN.RMS.Infrastructure.NetWorkUtil.GetHostName();
                return _currentHostName;
            }
        }
        /// <summary>
        /// Plain auto-property flag that defaults to false. Nothing in this class reads or sets it.
        /// </summary>
        public static Boolean IsRuning { get; set; }
    }
}
