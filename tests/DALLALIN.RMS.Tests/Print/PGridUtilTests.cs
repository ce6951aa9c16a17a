/*
 * Tests PGridUtil.GetPrintGrid, which fills a list of format details with a list of values, the
 * first value going to the first item and so on. It returns a PGrid whose rows (Rl) hold cells
 * (Cl). Widths are byte counts in GBK, so a Chinese character counts as two.
 */
using System.Text;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Print.PrintEngine;
using Xunit;

namespace DALLALIN.RMS.Tests.Print
{
    // PGridUtil: a bill template (format details) filled with values becomes rows of cells.
    public class PGridUtilTests
    {
        /// <summary>
        /// PrintEmpty defaults to 1, so an empty value still prints unless a test passes 0. An
        /// EnableLine of 1 ends the row after the item, while 0 lets the next item share it.
        /// </summary>
        private static PosPrintFormatDetailInfo Item(string code, DataFormatType type, int width, int enableLine,
            string title = "", TextAlign align = TextAlign.Left, OverCutType overCut = OverCutType.CutRight, string format = "", int printEmpty = 1)
        {
            return new PosPrintFormatDetailInfo
            {
                ItemCode = code,
                Title = title,
                DataType = (int)type,
                ByteWidth = width,
                FontSize = 9,
                ItemAlign = (int)align,
                OverCutType = (int)overCut,
                DataFormat = format,
                EnableLine = enableLine,
                PrintEmpty = printEmpty,
                Prefix = string.Empty,
                Suffix = string.Empty,
            };
        }

        [Fact]
        public void TemplateBecomesRowsOfCells()
        {
            var items = new List<PosPrintFormatDetailInfo>
            {
                Item("BillNo", DataFormatType.StringType, 32, 1, "单号"),
                Item("DishName", DataFormatType.StringType, 20, 0),
                Item("DishPrice", DataFormatType.DecimalType, 12, 1, align: TextAlign.Right, format: "0.00"),
                Item("Remark", DataFormatType.StringType, 10, 1, overCut: OverCutType.ChangeLine),
            };
            // 3.5m with the "0.00" format becomes "3.50". The 15-letter remark is too long for its
            // 10-byte width.
            var values = new List<object> { "A001", "可乐", 3.5m, "ABCDEFGHIJKLMNO" };

            PGrid grid = new PGridUtil().GetPrintGrid(items, values);

            // The four rows are the title, the dish and price sharing one row, and the remark
            // wrapped over two rows.
            Assert.Equal(4, grid.Rl.Count);
            // the title line is padded to 32 bytes (a Chinese character takes two)
            Assert.Equal("单号:A001", grid.Rl[0].Cl[0].Txt.TrimEnd());
            // "单号:A001" takes 4 + 1 + 4 = 9 bytes, so 23 spaces pad it to 32.
            Assert.Equal(32, Encoding.GetEncoding("GBK").GetByteCount(grid.Rl[0].Cl[0].Txt));
            // two items without a line break share one row
            Assert.Equal(2, grid.Rl[1].Cl.Count);
            Assert.Equal("可乐", grid.Rl[1].Cl[0].Txt.TrimEnd());
            // Right alignment pads on the left to the item's full byte width.
            Assert.Equal("3.50".PadLeft(12), grid.Rl[1].Cl[1].Txt);
            // a long value wraps onto following rows
            Assert.Equal("ABCDEFGHIJ", grid.Rl[2].Cl[0].Txt);
            // The wrapped remainder is padded on the right to the same 10 bytes.
            Assert.Equal("KLMNO".PadRight(10), grid.Rl[3].Cl[0].Txt);
        }

        [Fact]
        public void EmptyItemIsSkippedAndCutPaperBecomesEscCell()
        {
            var items = new List<PosPrintFormatDetailInfo>
            {
                Item("Remark", DataFormatType.StringType, 32, 1, "备注", printEmpty: 0),
                Item("CutPaper", DataFormatType.StringType, 32, 1),
            };

            // The remark is empty and has printEmpty 0, so it yields nothing. The CutPaper value
            // lists the bytes of the cut command (GS V 66).
            PGrid grid = new PGridUtil().GetPrintGrid(items, new List<object> { "", "29,86,66" });

            // One row holding one cell shows that the skipped remark left neither a row nor a
            // blank cell.
            var cell = Assert.Single(Assert.Single(grid.Rl).Cl);
            Assert.Equal(PCellType.PrintEsc, cell.CellType);
            Assert.Equal("ESC_Code:29,86,66", cell.Txt);
        }
    }
}
