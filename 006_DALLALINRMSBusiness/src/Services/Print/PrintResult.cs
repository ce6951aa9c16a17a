/*
 * Plain settable data holder pairing a success flag with an error message and a PrinterStatus
 * value.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums.Print;

namespace DALLALIN.RMS.Business.Services.Print
{
    public class PrintResult
    {
        public bool IsSuccess { get; set; }

        public string ErrorMsg { get; set; }

        public PrinterStatus PrinterStatus { get; set; }
    }
}
