using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 打印端口类型
    /// </summary>
    public enum PrintPortType
    {
        /// <summary>
        /// Carries an empty caption so None still shows as a blank entry rather than lacking a
        /// description.
        /// </summary>
        [EnumDescription("")]
        None = 0,

        /// <summary>
        /// 驱动
        /// </summary>
        [EnumDescription("驱动")]
        Driver = 1,

        /// <summary>
        /// 串口、并口
        /// </summary>
        [EnumDescription("串口/并口")]
        Port = 2,

        /// <summary>
        /// 网口
        /// </summary>
        [EnumDescription("网口")]
        NetPort = 3,

        /// <summary>
        /// USB
        /// </summary>
        [EnumDescription("USB")]
        Usb = 4
    }
}
