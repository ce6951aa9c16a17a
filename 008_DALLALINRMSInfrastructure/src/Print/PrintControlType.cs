namespace DALLALIN.RMS.Infrastructure.Print
{
    /// <summary>
    /// 打印机控制方式
    /// </summary>
    public enum PrintControlType
    {
        /// <summary>
        /// 发送16进制指令，所有打印机都可行
        /// </summary>
        [EnumDescription("通用控制")]
        Cmd = 1,
        /// <summary>
        /// 使用打印机专用接口
        /// </summary>
        [EnumDescription("专用接口")]
        API = 2
    }
}
