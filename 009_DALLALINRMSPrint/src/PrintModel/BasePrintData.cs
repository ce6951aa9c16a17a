namespace DALLALIN.RMS.Print.PrintModel
{
    /// <summary>
    /// 打印数据基类：由打印工具的GetPrintData生成，再交给PrintDataToByte转成打印指令
    /// </summary>
    public class BasePrintData
    {
    }
}
