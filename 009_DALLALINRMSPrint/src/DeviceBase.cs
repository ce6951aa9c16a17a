namespace DALLALIN.RMS.Print
{
    /// <summary>
    /// 打印机日志类型
    /// </summary>
    public enum LogType
    {
        Print,
        Error
    }

    /// <summary>
    /// 打印机设备类型
    /// </summary>
    public enum DeviceType
    {
        COM,
        LPT,
        DRV,
        TCP,
    }

 
}
