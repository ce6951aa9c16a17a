using System.Text;
using FlexCell;
using Xunit;

namespace DALLALIN.RMS.Tests.Stubs
{
    // The grid that BMGrid wraps, filled as BMGrid fills it: header row 0, data rows added with AddItem
    // (items from column 1 on), a frozen total row at the bottom.
    public class FlexCellGridTests
    {
        private static Grid NewGrid()
        {
            var grid = new Grid { Cols = 4, Rows = 1, FixedRows = 1, FixedCols = 1 };
            grid.Cell(0, 1).Text = "Dish";
            grid.Cell(0, 2).Text = "Price";
            grid.Column(3).Visible = false;
            grid.AddItem("Tea\t9.5\tk1", false);
            grid.AddItem("Noodles\t12\tk2", false);
            grid.AddItem("Rice\t2\tk3", false);
            grid.AddItem("Total\t23.5\t", false);
            grid.FrozenBottomRows = 1;
            return grid;
        }

        [Fact]
        public void SortsDataRowsByNumberKeepingTotalRow()
        {
            var grid = NewGrid();
            grid.Column(2).Sort(SortEnum.Descending);

            Assert.Equal(new[] { "Noodles", "Tea", "Rice", "Total" }, Enumerable.Range(1, 4).Select(r => grid.Cell(r, 1).Text));
            Assert.Equal("k2", grid.Cell(1, 3).Text);
            Assert.Equal(23.5, grid.Cell(4, 2).DoubleValue);
        }

        [Fact]
        public void ExportsToExcelAndCopiesThroughStream()
        {
            var grid = NewGrid();
            grid.InsertRow(1, 1);
            grid.Range(1, 1, 1, 2).Merge();
            grid.Cell(1, 1).Text = "DailyReport";
            var copy = new Grid();
            using (var stream = grid.ExportToStream())
            {
                copy.LoadFromStream(stream);
            }
            Assert.Equal(grid.Rows, copy.Rows);
            Assert.Equal("Noodles", copy.Cell(3, 1).Text);

            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xls");
            // RptRightForm ends the export when it hears 100, so 100 must come once the file is written.
            var progress = new List<string>();
            copy.PercentComplete += (s, e) => progress.Add(e.Percent + (File.Exists(file) ? " written" : ""));
            try
            {
                copy.ExportToExcel(file, "Report", true, false);
                var bytes = File.ReadAllBytes(file);
                Assert.Equal(new byte[] { 0xD0, 0xCF, 0x11, 0xE0 }, bytes.Take(4));
                var text = Encoding.ASCII.GetString(bytes);
                Assert.Contains("DailyReport", text);
                Assert.Contains("Noodles", text);
                Assert.DoesNotContain("k2", text);
                Assert.Equal("100 written", progress.Last());
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
