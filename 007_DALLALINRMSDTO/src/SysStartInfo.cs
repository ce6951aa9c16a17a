using System;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// ServiceTime lets clients use the server clock rather than the local clock.
    /// </summary>
    public class SysStartInfo
    {
        /// <summary>
        /// 登录方式
        /// </summary>
        public LoginWayType LoginWay { get; set; }
        /// <summary>
        /// 服务器时间
        /// </summary>
        public DateTime ServiceTime { get; set; }
    }
}
