using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Services;
using DALLALIN.RMS.Tests.Business;
using Xunit;

namespace DALLALIN.RMS.Tests.Services
{
    // Clearing up a table (PadApi/CleanUpTable, PadClearUpTable) frees a table left dirty after settling and leaves a
    // table whose order is still open as it is.
    [Collection("ShopDatabase")]
    public class TableClearUpTests
    {
        private readonly ShopDatabase _db;

        public TableClearUpTests(ShopDatabase db)
        {
            _db = db;
        }

        [Fact]
        public void ClearUpFreesADirtyTableAndKeepsAnOccupiedOne()
        {
            // Table 1 holds open order 101; table 2 is dirty (status 4) after order 102 was settled (order status 99).
            _db.Execute(@"
INSERT INTO dining_order (order_id, dining_table_id, order_status, status_code) VALUES (101, 1, 1, 1), (102, 2, 99, 1);
INSERT INTO table_status_mapping (dining_table_id, dining_order_id, table_status) VALUES (1, 101, 2), (2, 102, 4);");

            ConsumptionOrder.ClearUpTable(1, 101);
            ConsumptionOrder.ClearUpTable(2, 102);

            var rows = DbUtil.DataManager.IData.ExecuteDataTable("SELECT dining_table_id, table_status FROM table_status_mapping WHERE dining_table_id IN (1, 2)").Rows;
            Assert.Equal(1, rows.Count);
            Assert.Equal(1, Convert.ToInt32(rows[0]["dining_table_id"]));
            Assert.Equal(2, Convert.ToInt32(rows[0]["table_status"]));
        }
    }
}
