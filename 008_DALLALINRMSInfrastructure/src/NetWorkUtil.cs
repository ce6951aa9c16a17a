/*
 * Reads local IPv4 addresses, subnet matches, broadcast addresses and MAC addresses. The IP
 * methods build on GetIPv4Infos, which collects IPv4 unicast entries from interfaces that are up
 * plus loopback interfaces. GetIP and GetSegmentIP choose from that set and fall back to
 * 127.0.0.1. The three MAC methods each use a different source (adapter list, DNS host lookup,
 * WMI). They return an empty string on failure instead of throwing, and give upper-case,
 * hyphen-separated hex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Management;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 本机网络信息：IP、MAC、计算机名
    /// </summary>
    public static class NetWorkUtil
    {
        /// <summary>
        /// 计算机名
        /// </summary>
        public static string GetHostName()
        {
            return Dns.GetHostName();
        }

        /// <summary>
        /// 本机第一个有效的IPv4地址（非回送），没有时返回 127.0.0.1
        /// </summary>
        public static string GetIP()
        {
            return GetEffectiveIps().FirstOrDefault() ?? IPAddress.Loopback.ToString();
        }

        /// <summary>
        /// 本机所有已启用网卡的IPv4地址（含回送地址）
        /// </summary>
        public static List<string> GetIPs()
        {
            // Distinct removes an address reported by more than one interface; loopback addresses
            // stay in this list.
            return GetIPv4Infos().Select(a => a.Address.ToString()).Distinct().ToList();
        }

        /// <summary>
        /// 本机有效的IPv4地址（不含回送地址和自动分配的 169.254 地址）
        /// </summary>
        public static List<string> GetEffectiveIps()
        {
            // 169.254.x.x is the link-local range assigned when no address was obtained, so it is
            // excluded along with loopback.
            return GetIPv4Infos()
                .Where(a => !IPAddress.IsLoopback(a.Address) && !a.Address.ToString().StartsWith("169.254."))
                .Select(a => a.Address.ToString()).Distinct().ToList();
        }

        /// <summary>
        /// 本机与指定地址在同一网段的IP；没有同网段的地址时返回 GetIP()
        /// </summary>
        public static string GetSegmentIP(string ip)
        {
            IPAddress remote;
            // Unparseable or non-IPv4 input skips the search and falls straight through to GetIP.
            if (IPAddress.TryParse(ip, out remote) && remote.AddressFamily == AddressFamily.InterNetwork)
            {
                byte[] remoteBytes = remote.GetAddressBytes();
                foreach (UnicastIPAddressInformation info in GetIPv4Infos())
                {
                    // Entries with no mask cannot be compared by subnet, so they are skipped.
                    if (IPAddress.IsLoopback(info.Address) || info.IPv4Mask == null)
                    {
                        continue;
                    }
                    byte[] localBytes = info.Address.GetAddressBytes();
                    byte[] maskBytes = info.IPv4Mask.GetAddressBytes();
                    bool same = true;
                    for (int i = 0; i < 4; i++)
                    {
                        // Both addresses are masked byte by byte: with mask bytes 255,255,255,0,
                        // addresses whose first three bytes agree match, and a difference in the
                        // third byte moves on to the next local address.
                        if ((localBytes[i] & maskBytes[i]) != (remoteBytes[i] & maskBytes[i]))
                        {
                            same = false;
                            break;
                        }
                    }
                    if (same)
                    {
                        return info.Address.ToString();
                    }
                }
            }
            return GetIP();
        }

        /// <summary>
        /// 由IP和子网掩码计算广播地址
        /// </summary>
        public static string GetBroadcast(string ip, string mask)
        {
            // Parse throws on bad text, and the mask must have at least as many bytes as the IP,
            // since it is indexed by the IP's length.
            byte[] ipBytes = IPAddress.Parse(ip).GetAddressBytes();
            byte[] maskBytes = IPAddress.Parse(mask).GetAddressBytes();
            byte[] broadcast = new byte[ipBytes.Length];
            for (int i = 0; i < ipBytes.Length; i++)
            {
                // XOR with 255 inverts the mask, so host bits become 1: IP bytes 10,1,2,3 with
                // mask 255,255,255,0 give 10,1,2,255.
                broadcast[i] = (byte)(ipBytes[i] | (maskBytes[i] ^ 255));
            }
            return new IPAddress(broadcast).ToString();
        }

        #region MAC地址
        /// <summary>
        /// 通过网卡信息获取MAC地址（第一块已启用的以太网或无线网卡）
        /// </summary>
        public static string GetMacAddressByAdapter()
        {
            try
            {
                // Loopback and interfaces without a 6-byte address are dropped; interfaces that
                // are up sort first and Ethernet before others, so a down adapter is chosen only
                // when none is up.
                NetworkInterface nic = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.GetPhysicalAddress().GetAddressBytes().Length == 6)
                    .OrderBy(n => n.OperationalStatus == OperationalStatus.Up ? 0 : 1)
                    .ThenBy(n => n.NetworkInterfaceType == NetworkInterfaceType.Ethernet ? 0 : 1)
                    .FirstOrDefault();
                return nic == null ? string.Empty : FormatMac(nic.GetPhysicalAddress().GetAddressBytes());
            }
            catch (Exception ex)
            {
                LogUtil.Error("通过网卡获取MAC地址出错", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// 通过计算机名解析出的IP找到对应网卡的MAC地址
        /// </summary>
        public static string GetMacAddressByDns()
        {
            try
            {
                // Only non-loopback IPv4 results of resolving the host name are kept; the first
                // adapter with a 6-byte MAC that holds one of them wins.
                List<IPAddress> hostIps = Dns.GetHostEntry(Dns.GetHostName()).AddressList
                    .Where(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a)).ToList();
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    byte[] mac = nic.GetPhysicalAddress().GetAddressBytes();
                    if (mac.Length != 6)
                    {
                        continue;
                    }
                    if (nic.GetIPProperties().UnicastAddresses.Any(u => hostIps.Contains(u.Address)))
                    {
                        return FormatMac(mac);
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("通过DNS获取MAC地址出错", ex);
            }
            return string.Empty;
        }

        /// <summary>
        /// 取启用了 NetBIOS over TCP/IP 的网卡的MAC地址（WMI）；系统不支持 WMI 时返回空
        /// </summary>
        public static string GetMacAddressByNetBios()
        {
            try
            {
                // TcpipNetbiosOptions: 0 默认、1 启用、2 禁用
                string query = "SELECT MACAddress FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled = TRUE AND TcpipNetbiosOptions <> 2";
                // The first adapter with a non-empty MACAddress is used; its colon-separated form
                // is rewritten to match FormatMac's hyphenated upper-case output.
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(query))
                {
                    foreach (ManagementObject mo in searcher.Get())
                    {
                        string mac = mo["MACAddress"] as string;
                        if (!string.IsNullOrWhiteSpace(mac))
                        {
                            return mac.Replace(":", "-").ToUpper();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failure is logged at Debug level here, unlike the Error logging in the other two
                // MAC methods.
                LogUtil.Debug("通过NetBIOS获取MAC地址失败：" + ex.Message);
            }
            return string.Empty;
        }

        private static string FormatMac(byte[] mac)
        {
            // Each byte becomes two upper-case hex digits (10 becomes 0A), joined by hyphens.
            return string.Join("-", mac.Select(b => b.ToString("X2")));
        }
        #endregion

        private static List<UnicastIPAddressInformation> GetIPv4Infos()
        {
            List<UnicastIPAddressInformation> result = new List<UnicastIPAddressInformation>();
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.OperationalStatus != OperationalStatus.Up && nic.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                {
                    continue;
                }
                foreach (UnicastIPAddressInformation info in nic.GetIPProperties().UnicastAddresses)
                {
                    if (info.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        result.Add(info);
                    }
                }
            }
            return result;
        }
    }
}
