using System.Runtime.InteropServices;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 托利多 iSmart/FreshWay PC秤接口（Pos_ad_dll.dll）
    /// </summary>
    public static class Pos_ad_dll
    {
        /// <summary>
        /// 打开钱箱，返回 240 表示成功
        /// </summary>
        [DllImport("Pos_ad_dll.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int OpenCashDrawerEx_stdcall();
    }
}
