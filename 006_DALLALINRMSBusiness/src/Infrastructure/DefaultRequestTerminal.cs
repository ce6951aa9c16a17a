/*
 * Describes the requesting terminal in a serializable form. IP, name and code are read from the
 * local machine on first access when unset or blank, then cached, and setters override them.
 * Terminal type starts as POS.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace DALLALIN.RMS.Business.Infrastructure
{
    [Serializable]
    public class DefaultRequestTerminal
    {
        private string _ip;
        public string IP
        {
            get
            {
                // A blank cached value triggers a fresh lookup, and the result is stored even if
                // blank, so a later read tries again.
                if (!string.IsNullOrWhiteSpace(_ip))
                    return _ip;
                _ip = WindowsHelper.GetIPAddress();
                return _ip;
            }
            set
            {
                _ip = value;
            }
        }

        private string _name;
        public string Name
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(_name))
                {
                    return _name;
                }

                var name = string.Empty;
                // If the host name lookup throws, an empty name is returned without caching, so
                // the next read retries.
                try
                {
                    name = Dns.GetHostName();
                    _name = name;
                }
                catch
                {

                }
                return name;
            }
            set
            {
                _name = value;
            }
        }

        private string _code;
        public string Code
        {
            get
            {
                // Falls back to WindowsHelper.MacId whenever no non-blank code has been set.
                if (string.IsNullOrWhiteSpace(_code))
                {
                    _code = WindowsHelper.MacId();
                }

                return _code;
            }

            set
            {
                _code = value;
            }
        }
        /// <summary>
        /// 对应Ams_Devices的设备Id
        /// </summary>
        public long DeviceId { get; set; }

        private TerminalType _terminalType = TerminalType.POS;
        public TerminalType TerminalType
        {
            get
            {
                return _terminalType;
            }
            set
            {
                _terminalType = value;
            }
        }
    }
}
