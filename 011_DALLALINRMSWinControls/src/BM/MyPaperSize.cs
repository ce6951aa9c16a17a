/*
 * Reads a printer's paper list through the Win32 spooler API and returns PaperSize objects keyed
 * by paper name. GetDefinedPapers first lists local and connected printers to find the port of the
 * printer whose name matches. It then queries DeviceCapabilities for paper names, paper kind codes
 * and paper dimensions, each with a count call followed by a fill call into an unmanaged buffer.
 * Dimensions in tenths of a millimetre are converted to display units before the PaperSize objects
 * are built. An error return from the early capability queries returns the dictionary while it is
 * still empty.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Drawing.Printing;
using System.Security;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.WinControls.BM
{
    public class MyPaperSize
    {
        /// <summary>
        /// The ANSI entry point; with a zero output buffer it returns the item count, and it
        /// returns -1 on error.
        /// </summary>
        [DllImport("winspool.drv", CharSet = CharSet.Ansi, SetLastError = true)]
        static extern int DeviceCapabilities(
              [MarshalAs(UnmanagedType.LPStr)] string device,
              [MarshalAs(UnmanagedType.LPStr)] string port,
              Int16 capability,
              IntPtr outputBuffer,
              IntPtr deviceMode);


        // structure returned by EnumPrinters at level 5
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        internal struct PRINTER_INFO_5    // this is version info_5
        {
            /// <summary>
            /// The field order and marshaling follow the Win32 PRINTER_INFO_5 layout that
            /// PtrToStructure reads, so reordering these fields breaks enumeration.
            /// </summary>
            [MarshalAs(UnmanagedType.LPTStr)] public string PrinterName;
            [MarshalAs(UnmanagedType.LPTStr)] public string PortName;
            [MarshalAs(UnmanagedType.U4)] public Int32 Attributes;
            [MarshalAs(UnmanagedType.U4)] public Int32 DeviceNotSelectedTimeout;
            [MarshalAs(UnmanagedType.U4)] public Int32 TransmissionRetryTimeout;
        }


        // printer enumeration flags
        const int PRINTER_ENUM_LOCAL = 2;
        /// <summary>
        /// Combined with PRINTER_ENUM_LOCAL to give 6, which lists local printers and network
        /// connections together.
        /// </summary>
        const int PRINTER_ENUM_CONNECTIONS = 4;

        // Device Capabilities to retrieve from DeviceCapabilities()
        const Int16 DC_PAPERNAMES = 16;      // paper names
        /// <summary>
        /// DC_PAPERS yields one 16-bit kind code per paper.
        /// </summary>
        const Int16 DC_PAPERS = 2;      // paper sizes.
        /// <summary>
        /// DC_PAPERSIZE yields one POINT per paper, made of two 32-bit integers, hence the 8 bytes
        /// per paper used below.
        /// </summary>
        const Int16 DC_PAPERSIZE = 3;      // paper sizes in tenths of a millimeter


        /// <summary>
        /// Called twice: first with no buffer to learn the required size, then with a buffer of
        /// that size.
        /// </summary>
        [DllImport("winspool.drv", SetLastError = true)]
        static extern bool EnumPrintersW(
              Int32 flags,
              [MarshalAs(UnmanagedType.LPTStr)]
        string printerName,
              Int32 level,
              IntPtr buffer,
              Int32 bufferSize,
              out Int32 requiredBufferSize,
              out Int32 numPrintersReturned);

        [DllImport("kernel32.dll", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
        internal static extern Int32 GetLastError();

        public static Dictionary<string, PaperSize> GetDefinedPapers(string printerName)
        {
            Dictionary<string, PaperSize> retValue = new Dictionary<string, PaperSize>();
            PaperSize[] pkSize;
            PRINTER_INFO_5 pkInfo5;

            // read the list of printers
            Int32 pcbNeeded = 0;
            Int32 pcReturned = 0;
            // The return value is ignored; only pcbNeeded matters for this sizing call.
            EnumPrintersW(PRINTER_ENUM_LOCAL | PRINTER_ENUM_CONNECTIONS, System.String.Empty, 5,
                                      IntPtr.Zero, 0, out pcbNeeded, out pcReturned); //Determine the Buffer Size
            Int32 cdBuffer = pcbNeeded;

            // Freed in the finally block on every exit path.
            IntPtr pPrinterEnumBuffer = Marshal.AllocHGlobal(cdBuffer);
            IntPtr pPaperNamesBuffer = IntPtr.Zero;
            try
            {
                EnumPrintersW(PRINTER_ENUM_LOCAL | PRINTER_ENUM_CONNECTIONS, System.String.Empty, 5,
                                          pPrinterEnumBuffer, cdBuffer, out pcbNeeded, out pcReturned);
                string pdPort = null;
                // If several records match, the last match wins; if none match, pdPort stays null
                // and the capability queries receive a null port.
                for (int i = 0; i < pcReturned; i++)
                {
                    // Record i starts at i times the struct size; PtrToStructure copies its
                    // strings into managed memory before the buffer is freed.
                    pkInfo5 = (PRINTER_INFO_5)Marshal.PtrToStructure(new IntPtr(pPrinterEnumBuffer.ToInt64() + (i * Marshal.SizeOf(typeof(PRINTER_INFO_5)))), typeof(PRINTER_INFO_5));
                    if (pkInfo5.PrinterName == printerName)
                    {
                        pdPort = pkInfo5.PortName;
                    }
                }
                // read the PaperSize Names
                int iTotalPapers = DeviceCapabilities(printerName, pdPort, DC_PAPERNAMES, IntPtr.Zero, IntPtr.Zero);  // read total number of PaperSize names for the given printer

                //get PaperSize Names first
                if (iTotalPapers < 0)
                {
                    return retValue;        // DeviceCapabilities() returned and error
                }

                // Each name occupies a fixed 64-byte slot; for example, 10 papers need 640 bytes.
                pPaperNamesBuffer = Marshal.AllocHGlobal(iTotalPapers * 1 * 64);
                iTotalPapers = DeviceCapabilities(printerName, pdPort, DC_PAPERNAMES, pPaperNamesBuffer, IntPtr.Zero); // Get the list of PaperSize names for the printer
                if (iTotalPapers < 0)
                {
                    return retValue;        // DeviceCapabilities() returned and error
                }

                string[] pszNamesList = new string[iTotalPapers];


                for (int j = 0; j < iTotalPapers; j++)
                {
                    // Name j starts at byte j*64, and the read stops at the first null byte.
                    pszNamesList[j] = Marshal.PtrToStringAnsi(new IntPtr(j * 64 + pPaperNamesBuffer.ToInt64()));
                }

                // Zeroed after freeing so the pointer is not used again.
                Marshal.FreeHGlobal(pPaperNamesBuffer);   // don't need the PaperSize Names
                pPaperNamesBuffer = IntPtr.Zero;

                //then get Paper Type

                int iPapersCnt = DeviceCapabilities(printerName, pdPort, DC_PAPERS, IntPtr.Zero, IntPtr.Zero);

                if (iPapersCnt < 0)
                {
                    return retValue;        // DeviceCapabilities() returned and error
                }

                // Two bytes per kind code; for example, 10 papers need 20 bytes.
                var pPaperBuffer = Marshal.AllocHGlobal(iPapersCnt * sizeof(Int16));
                iPapersCnt = DeviceCapabilities(printerName, pdPort, DC_PAPERS, pPaperBuffer, IntPtr.Zero);
                var pPapSizeBuffer = Marshal.AllocHGlobal(8 * iPapersCnt);
                iPapersCnt = DeviceCapabilities(printerName, pdPort, DC_PAPERSIZE, pPapSizeBuffer, IntPtr.Zero);

                if (iPapersCnt < 0)
                {
                    return retValue;        // DeviceCapabilities() returned and error
                }

                // Paper i takes its name, kind and size from index i of three separate lists,
                // which relies on all three sharing the same order.
                pkSize = new PaperSize[iPapersCnt];
                for (int i = 0; i < iPapersCnt; i++)
                {
                    Int16 iPaperType = Marshal.ReadInt16(pPaperBuffer, i * sizeof(Int16));
                    Int32 iDimX = Marshal.ReadInt32(new IntPtr(pPapSizeBuffer.ToInt64() + i * 8));
                    Int32 iDimY = Marshal.ReadInt32(new IntPtr(pPapSizeBuffer.ToInt64() + i * 8 + 4));
                    // For example, 2100 by 2970 tenths of a millimetre converts to roughly 827 by
                    // 1169 display units, which are hundredths of an inch.
                    pkSize[i] = new PaperSize(pszNamesList[i], PrinterUnitConvert.Convert(iDimX, System.Drawing.Printing.PrinterUnit.TenthsOfAMillimeter, System.Drawing.Printing.PrinterUnit.Display),
                        PrinterUnitConvert.Convert(iDimY, System.Drawing.Printing.PrinterUnit.TenthsOfAMillimeter, System.Drawing.Printing.PrinterUnit.Display));
                    // RawKind carries the driver's kind code, so the PaperSize reports it.
                    pkSize[i].RawKind = iPaperType;

                }
                for (int i = 0; i < iPapersCnt; i++)
                {
                    // Dictionary.Add throws ArgumentException if two papers report the same name.
                    retValue.Add(pszNamesList[i], pkSize[i]);
                }
                return retValue;
            }
            finally
            {
                Marshal.FreeHGlobal(pPrinterEnumBuffer);
            }
        }
    }
}
