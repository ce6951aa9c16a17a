/*
 * Checks on an STA thread that BMGrid, given per-column getters, fills one row per object starting
 * at DataRowBeginIndex, keeps each object retrievable by row and writes one-based row numbers into
 * RowNumColIndex.
 */
using DALLALIN.RMS.WinControls.BM;
using Xunit;

namespace DALLALIN.RMS.Tests.WinControls
{
    public class BMGridTests
    {
        private class Dish
        {
            public string Code { get; set; }
            public string Name { get; set; }
            public decimal Price { get; set; }
        }

        [Fact]
        public void RowsLoadIntoTheColumnsAfterTheRowNumbers()
        {
            Sta.Run(() =>
            {
                var grid = new BMGrid();
                grid.AddColumn("Code", "编号", d => ((Dish)d).Code);
                grid.AddColumn("Name", "名称", d => ((Dish)d).Name);
                grid.AddColumn("Price", "价格", d => ((Dish)d).Price, 2);
                // Prices are 10.456, 20.912 and 31.368, so the second row's 20.912 is expected as
                // 20.91 under a decimal length of 2.
                var dishes = Enumerable.Range(1, 3).Select(i => new Dish { Code = i.ToString("000"), Name = "菜品" + i, Price = 10.456m * i }).ToList();

                grid.SetDataSource(dishes);

                Assert.Equal(3, grid.GetRowDataCount());
                // DataRowBeginIndex + 1 is the second data row, holding dishes[1]; Assert.Same
                // requires that very object, not an equal copy.
                Assert.Same(dishes[1], grid.GetRowData<Dish>(grid.DataRowBeginIndex + 1));
                Assert.Equal("2", grid[grid.DataRowBeginIndex + 1, grid.RowNumColIndex].Text);
                Assert.Equal("002", grid[grid.DataRowBeginIndex + 1, "Code"].Text);
                Assert.Equal("菜品2", grid[grid.DataRowBeginIndex + 1, "Name"].Text);
                // Numeric columns round to their decimal length.
                Assert.Equal("20.91", grid[grid.DataRowBeginIndex + 1, "Price"].Text);
            });
        }
    }
}
