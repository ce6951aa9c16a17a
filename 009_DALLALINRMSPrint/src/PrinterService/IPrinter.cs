/*
 * Asynchronous printer contract: every operation returns a Task, Print takes the commands as a
 * list of byte arrays, and PrinterInfo holds the bound printer's settings.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums.Print;
using DALLALIN.RMS.Models.Entitys;

namespace DALLALIN.RMS.Print.PrinterService
{
    /// <summary>
    /// 打印机：先Connect，再Print发送指令，GetStatus查询状态，用完Close；失败原因写在ErrorMsg
    /// </summary>
    public interface IPrinter
    {
        BiPrinterInfo PrinterInfo { get; set; }

        string ErrorMsg { get; set; }

        Task<PrinterStatus> Connect();

        Task<PrinterStatus> GetStatus(int timerOut = 5);

        Task<bool> Print(List<byte[]> commands);

        Task<bool> Close();
    }
}
