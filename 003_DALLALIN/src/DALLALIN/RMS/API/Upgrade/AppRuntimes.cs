/*
 * Static helpers that give the process's base folder, a shared data folder, lazily cached network
 * identity values, a running flag and a download folder that is created on demand.
 */
using DALLALIN.RMS.Infrastructure;
using System;
using System.IO;

namespace DALLALIN.RMS.API.Upgrade
{
    /// <summary>
    /// 系统应用程序公共操作
    /// </summary>
    public static class AppRuntimes
    {
        private static string _currentIP;
        private static string _currentMacAddr;
        private static string _currentHostName;
        /// <summary>
        /// 当前运行的路径
        /// </summary>
        public static string RootPath
        {
            get
            {
                return AppDomain.CurrentDomain.BaseDirectory;
            }
        }

        public static string SystemUserPath
        {
            get
            {
                // Joins the ALLUSERSPROFILE environment variable with an RMS subfolder.
                return Path.Combine(Environment.GetEnvironmentVariable("ALLUSERSPROFILE"), "RMS");
            }
        }

        /// <summary>
        /// 当前电脑的IP地址
        /// </summary>
        public static string CurrentIP
        {
            get
            {
                // A blank lookup result is not kept, so the lookup repeats on each read until it
                // returns a value, which is then reused.
                if (string.IsNullOrWhiteSpace(_currentIP))
                {
                    _currentIP = NetWorkUtil.GetIP();
                }
                return _currentIP;
            }
        }
        /// <summary>
        /// 当前电脑的MacAddress(需要管理员权限运行)
        /// </summary>
        public static string CurrentMacAddress
        {
            get
            {
                // Tries NetBIOS, then the adapter list, then DNS, stopping at the first non-blank
                // result. That result is cached for later reads.
                if (string.IsNullOrWhiteSpace(_currentMacAddr))
                {
                    _currentMacAddr = NetWorkUtil.GetMacAddressByNetBios();
                }
                if (string.IsNullOrWhiteSpace(_currentMacAddr))
                {
                    _currentMacAddr = NetWorkUtil.GetMacAddressByAdapter();
                }
                if (string.IsNullOrWhiteSpace(_currentMacAddr))
                {
                    _currentMacAddr = NetWorkUtil.GetMacAddressByDns();
                }
                return _currentMacAddr;
            }
        }
        /// <summary>
        /// 当前电脑的HostName
        /// </summary>
        public static string CurrentHostName
        {
            get
            {
                // Cached the same way as CurrentIP, so a blank result is looked up again on the
                // next read.
                if (string.IsNullOrWhiteSpace(_currentHostName))
                {
                    _currentHostName = NetWorkUtil.GetHostName();
                }
                return _currentHostName;
            }
        }
        /// <summary>
        /// 是否已经运行
        /// </summary>
        public static bool IsRuning { get; set; }


        /// <summary>
        /// 当前服务的DOWNLOAD目录
        /// </summary>
        public static DirectoryInfo DownLoadSaveFolder
        {
            get
            {
                // The Download folder under the base directory is created on first use. Every read
                // rechecks that it exists, so a deleted folder is recreated.
                var downLoadSaveFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,"Download");
                if (!Directory.Exists(downLoadSaveFolder))
                {
                    return Directory.CreateDirectory(downLoadSaveFolder);
                }
                return new DirectoryInfo(downLoadSaveFolder);
            }
        }
    }
}
