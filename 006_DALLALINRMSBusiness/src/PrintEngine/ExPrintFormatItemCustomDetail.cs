/*
 * Pairs a custom detail row with the child print item producing its value.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class ExPrintFormatItemCustomDetail : PosPrintFormatItemCustomDetailsInfo
    {
        public IPrintItem Cell { get; set; }
    }
}
