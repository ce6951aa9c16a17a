using System.Drawing;
using System.Reflection;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Print;
using DALLALIN.RMS.Print.PrintEngine;
using Xunit;
using ZXing;

namespace DALLALIN.RMS.Tests.Print
{
    // PrintCommon's driver printing: the pages PrintPerPage draws, read back from bitmaps.
    public class PrintPagingTests
    {
        private static readonly MethodInfo PrintPerPage = typeof(PrintCommon).GetMethod("PrintPerPage", BindingFlags.NonPublic | BindingFlags.Static);

        // Draws the grid page by page as the printer driver does and returns the QR texts read from each page, top to bottom.
        private static List<string> QRCodesPrinted(PGrid grid, int pageHeight)
        {
            var printed = new List<string>();
            bool more = true;
            for (int page = 0; more && page < 10; page++)
            {
                using (var bitmap = new Bitmap(300, pageHeight))
                {
                    using (var g = Graphics.FromImage(bitmap))
                    {
                        g.Clear(Color.White);
                        more = (bool)PrintPerPage.Invoke(null, new object[] { g, (float)pageHeight, grid, "宋体" });
                    }
                    var reader = new BarcodeReader { Options = { TryHarder = true, PossibleFormats = new[] { BarcodeFormat.QR_CODE } } };
                    var found = reader.DecodeMultiple(bitmap) ?? new Result[0];
                    printed.AddRange(found.OrderBy(r => r.ResultPoints.Min(p => p.Y)).Select(r => r.Text));
                }
            }
            return printed;
        }

        [Fact]
        public void SplitQRCodeGoingOverThePageKeepsItsLaterParts()
        {
            var grid = new PGrid();
            var row = new PRow();
            row.AddCell(string.Empty, 9m, PrtFontColor.Black, 32, 20, 0, string.Empty, string.Empty, "A001|B002|C003|D004");
            grid.Rl.Add(row);
            int side;
            using (var measure = Graphics.FromImage(new Bitmap(1, 1)))
            using (var font = new Font("宋体", 9f))
            {
                side = (int)measure.MeasureString("".PadLeft(20, 'A'), font).Width;
            }

            // Two codes fit on a page, so the third starts the second page and the fourth follows it there.
            var printed = QRCodesPrinted(grid, side * 5 / 2);

            Assert.Equal(new[] { "A001", "B002", "C003", "D004" }, printed);
            Assert.Empty(grid.Rl);
        }
    }
}
