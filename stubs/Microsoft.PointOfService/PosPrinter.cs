// Stand-in for Microsoft.PointOfService.PosCommon and PosPrinter: the device classes a POS for .NET service
// object implements. No service object is installed here, so PosExplorer never hands one out.
using System.Drawing;

namespace Microsoft.PointOfService
{
    /// <summary>
    /// Far fewer members than the library's PosCommon, which also has Claimed, CheckHealth and
    /// DirectIO.
    /// </summary>
    public abstract class PosCommon
    {
        public abstract ControlState State { get; }

        public abstract bool DeviceEnabled { get; set; }

        public abstract PowerNotification PowerNotify { get; set; }

        public abstract void Open();

        public abstract void Claim(int timeout);

        public abstract void Release();

        public abstract void Close();
    }

    /// <summary>
    /// Only PrinterBitmapAsIs is defined here; the library's PosPrinter also has alignment
    /// constants such as PrinterBitmapCenter, and many more members.
    /// </summary>
    public abstract class PosPrinter : PosCommon
    {
        // Width argument of the bitmap calls that prints a bitmap at its own pixel size.
        public const int PrinterBitmapAsIs = -11;

        public abstract bool AsyncMode { get; set; }

        public abstract int CharacterSet { get; set; }

        public abstract MapMode MapMode { get; set; }

        public abstract bool CapCoverSensor { get; }

        public abstract bool CapRecPresent { get; }

        public abstract bool CapRecBitmap { get; }

        public abstract bool CapRecBarCode { get; }

        public abstract bool CapRecPaperCut { get; }

        public abstract bool RecLetterQuality { get; set; }

        public abstract int RecLineSpacing { get; set; }

        public abstract int RecLineWidth { get; }

        public abstract void PrintNormal(PrinterStation station, string data);

        public abstract void PrintMemoryBitmap(PrinterStation station, Bitmap data, int width, int alignment);

        public abstract void SetBitmap(int bitmapNumber, PrinterStation station, string fileName, int width, int alignment);

        public abstract void PrintBarCode(PrinterStation station, string data, BarCodeSymbology symbology, int height, int width, int alignment, BarCodeTextPosition textPosition);

        public abstract void CutPaper(int percentage);

        public abstract void TransactionPrint(PrinterStation station, PrinterTransactionControl control);

        public abstract void ClearOutput();

        public abstract event OutputCompleteEventHandler OutputCompleteEvent;

        public abstract event DeviceErrorEventHandler ErrorEvent;

        public abstract event StatusUpdateEventHandler StatusUpdateEvent;
    }
}
