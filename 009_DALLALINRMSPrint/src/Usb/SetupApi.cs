/*
 * Declares a sequential-layout struct for SetupAPI device-information interop, together with a
 * DeviceItem class that has no members.
 */
using System;
using System.Runtime.InteropServices;

namespace DALLALIN.RMS.Print.Usb
{
    /// <summary>
    /// SetupAPI（setupapi.dll）设备枚举用到的结构
    /// </summary>
    public static class SetupApi
    {
        /// <summary>
        /// 设备信息集中的一个设备
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SP_DEVINFO_DATA
        {
            public int cbSize;
            public Guid ClassGuid;
            public int DevInst;
            public IntPtr Reserved;
        }
    }

    /// <summary>
    /// 枚举到的设备，随DeviceFoundDelegate传出
    /// </summary>
    public class DeviceItem
    {
    }
}
