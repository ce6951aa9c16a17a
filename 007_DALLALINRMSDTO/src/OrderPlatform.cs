namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 订单平台；微信(扫码)点菜、终端设备(pos、边桌等)、课本点菜
    /// </summary>
    public enum OrderPlatform
    {
        /// <summary>
        /// 微信扫码点菜
        /// </summary>
        WX = 1,

        /// <summary>
        /// 课本点菜
        /// </summary>
        KB,

        /// <summary>
        /// 终端设备
        /// </summary>
        POS,
    }
}
