/*
 * Defines a cloneable print item that can hold nested items in Cells and carries a Value. It also
 * links to its PrintPageROM and its format-detail row.
 */
using System;
using System.Collections.Generic;
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public interface IPrintItemROM : ICloneable
    {
        List<IPrintItemROM> Cells { get; set; }
        object Value { get; set; }
        PrintPageROM PrintPage { get; set; }
        string ItemKey { get; }
        PrintFormatDetailModel PrintFormatDetailModel { get; set; }
        bool IsEmpty { get; }
    }
}
