namespace DALLALIN.RMS.Infrastructure.Print
{
    /// <summary>
    ///打印驱动工具
    /// </summary>
    public interface IPrintDriver<T> : IPrintUtil where T : class
    {
        /// <summary>
        /// 打印内容
        /// </summary>
        /// <param name="printerName">打印机的逻辑名称</param>
        /// <param name="lstPrt">要打印的内容</param>
        /// <param name="fontName">打印机的字体</param>
        /// <returns></returns>
        ActionMessage Print(string printerName, T lstPrt, string fontName);


    }
}
