namespace DALLALIN.RMS.Infrastructure.Print
{
    /// <summary>
    /// 打印工具（端口打印、驱动打印的共同标识）
    /// </summary>
    public interface IPrintUtil
    {
    }
}
