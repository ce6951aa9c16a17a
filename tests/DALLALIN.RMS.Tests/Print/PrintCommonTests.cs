/*
 * Tests PrintCommon.Print sending a bill as ESC/POS bytes to a network printer, and
 * GetTagPrintData turning the same grid into TSPL label text. BillGrid builds a normal title row
 * and a double-size total row. NetPrinter carries the host in PrinterTypeName and the TCP port in
 * BaudRate. The network test listens on a loopback port and collects every byte until the
 * connection closes. It then checks the order in which those commands arrive.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Print;
using DALLALIN.RMS.Print.PrintEngine;
using Xunit;

namespace DALLALIN.RMS.Tests.Print
{
    // PrintCommon: a bill sent to a network printer (a TcpListener on 127.0.0.1 stands in for it) and label (TSPL) commands.
    public class PrintCommonTests
    {
        /// <summary>
        /// Expected text bytes are built in GBK, the encoding the printed Chinese lines are
        /// compared against.
        /// </summary>
        private static readonly Encoding Gbk = Encoding.GetEncoding("GBK");

        private static PGrid BillGrid()
        {
            var grid = new PGrid();
            var title = new PRow();
            title.AddCell("桌号:A1", 9m, PrtFontColor.Black, 32, 0);
            grid.Rl.Add(title);
            var total = new PRow();
            total.AddCell("合计:12.50", -(int)FontSizeType.DoubleHeightWidth, PrtFontColor.Black, 32, 0);
            grid.Rl.Add(total);
            return grid;
        }

        private static PosPrinterInfo NetPrinter(int port)
        {
            return new PosPrinterInfo
            {
                PrinterName = "前台",
                PrinterType = (int)PrintPortType.NetPort,
                PrinterTypeName = "127.0.0.1",
                BaudRate = port,
                PrinterBrand = "通用",
                ControlType = 1,
                CutPaper = 1,
            };
        }

        /// <summary>
        /// Returns the first index at or after from where part occurs, or -1. The loop never runs
        /// when part is longer than the remaining data.
        /// </summary>
        private static int IndexOf(byte[] data, byte[] part, int from = 0)
        {
            for (int i = from; i <= data.Length - part.Length; i++)
            {
                if (data.Skip(i).Take(part.Length).SequenceEqual(part))
                {
                    return i;
                }
            }
            return -1;
        }

        [Fact]
        public void BillReachesNetworkPrinterAsEscPos()
        {
            // Port 0 lets the system choose a free port, which is read from LocalEndpoint once the
            // listener has started.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                // The accept runs on another task so that Print can connect. CopyTo only returns
                // after Print closes its socket, so the result is the whole job.
                var received = Task.Run(() =>
                {
                    using (var client = listener.AcceptTcpClient())
                    using (var ms = new MemoryStream())
                    {
                        client.GetStream().CopyTo(ms);
                        return ms.ToArray();
                    }
                });

                var result = PrintCommon.Print(BillGrid(), NetPrinter(port), 1);

                Assert.True(result.Success, result.Message);
                // The ten-second wait stops the test from hanging if the connection is never
                // closed.
                Assert.True(received.Wait(10000));
                var bytes = received.Result;
                // ESC @ first, then each line after its size command, then the cut (GS V 66)
                Assert.Equal(new byte[] { 27, 64 }, bytes.Take(2).ToArray());
                // Each search starts from the previous match, so a command out of order is not
                // found. Title is above 0 because bytes 0 and 1 are ESC @.
                int title = IndexOf(bytes, Gbk.GetBytes("桌号:A1\n"));
                // ESC ! 48 sets double height and width, and FS ! 12 does the same for Chinese
                // characters.
                int bigSize = IndexOf(bytes, new byte[] { 27, 33, 48, 28, 33, 12 }, title);
                int total = IndexOf(bytes, Gbk.GetBytes("合计:12.50\n"), bigSize);
                int cut = IndexOf(bytes, new byte[] { 29, 86, 66 }, total);
                // A missing command gives -1 and fails this comparison.
                Assert.True(title > 0 && bigSize > title && total > bigSize && cut > total);
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void UnreachableNetworkPrinterFails()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // Once stopped, nothing listens on the port, so the connection is refused and the
            // message is expected to name the host.
            listener.Stop();

            var result = PrintCommon.Print(BillGrid(), NetPrinter(port), 1);

            Assert.False(result.Success);
            Assert.Contains("127.0.0.1", result.Message);
        }

        [Fact]
        public void LabelIsTsplText()
        {
            var grid = BillGrid();
            var barcode = new PRow();
            barcode.AddCell("6901234", 9m, PrtFontColor.Black, 32, 0, 0, string.Empty, "6901234", string.Empty);
            grid.Rl.Add(barcode);

            // "40*30" gives the label width and height in millimetres, echoed in the SIZE line.
            var text = Gbk.GetString(PrintCommon.GetTagPrintData(grid, "40*30"));

            var nl = Environment.NewLine;
            // Rows become TEXT lines ending in "\n", with scale 2,2 for the double-size total. The
            // barcode cell becomes a BARCODE line, while header lines use Environment.NewLine.
            Assert.Equal("CLS" + nl + "SIZE 40 mm,30 mm" + nl + "GAP 2 mm,0" + nl + "DERECTION 1,0" + nl
                + "TEXT 20,20,\"TSS24.BF2\",0,1,1,\"桌号:A1\"\n"
                + "TEXT 20,50,\"TSS24.BF2\",0,2,2,\"合计:12.50\"\n"
                + "BARCODE 20,102,\"128\",50,0,0,3,7,\"6901234\"\n"
                + "PRINT 1" + nl + "EOP" + nl, text);
            // GetTagPrintData removes the rows from the grid it is given.
            Assert.Empty(grid.Rl);
        }

        [Fact]
        public void LabelWithBadPageSizeGivesNoCommand()
        {
            // Widths of 0 and 120 mm both return null instead of commands.
            Assert.Null(PrintCommon.GetTagPrintData(BillGrid(), "0*30"));
            Assert.Null(PrintCommon.GetTagPrintData(BillGrid(), "120*30"));
        }
    }
}
