/*
 * Tests the sold-out counters of a dish. Asking for more than is left reports a shortfall and does
 * not touch the counts. Ordering lowers both the daily and the total count. A meal-period limit
 * draws only on the period that contains the given time.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using Xunit;

namespace DALLALIN.RMS.Tests.BusinessLogicCommon
{
    // Sold-out limits: a check leaves the count alone, an order takes it, a meal-period limit counts per period.
    public class SaleoutTests
    {
        [Fact]
        public void OrderTakesTheDailyLimitAndCheckDoesNot()
        {
            // 3 are left for today and 10 in total.
            var saleout = new SaleOutVModel { SaleOutType = DishSaleOutType.Times, CycleMode = DishSaleoutCycleMode.Cycles, TodaySaleNum = 3, TotalSaleNum = 10 };
            var now = new DateTime(2024, 5, 6, 12, 0, 0);

            // A check for 4 against 3 left gives (true, 3), and the daily count stays at 3.
            Assert.Equal((true, 3m), saleout.SubstractNum(now, 4, true));
            Assert.Equal(3m, saleout.TodaySaleNum);

            // Ordering the last 3 gives (false, 3). Today's count drops 3→0 and the total drops
            // 10→7, so the dish now reads as sold out.
            Assert.Equal((false, 3m), saleout.SubstractNumForOrder(now, 3));
            Assert.Equal(0m, saleout.TodaySaleNum);
            Assert.Equal(7m, saleout.TotalSaleNum);
            Assert.True(saleout.IsSaleout(now).Item1);
        }

        [Fact]
        public void MealPeriodLimitCountsOnlyInItsPeriod()
        {
            var saleout = new SaleOutVModel
            {
                SaleOutType = DishSaleOutType.Times,
                CycleMode = DishSaleoutCycleMode.Meal,
                TotalSaleNum = -1,
                TimespanConfig = "[{\"TimespanId\":1,\"BeginTime\":\"11:00:00\",\"EndTime\":\"14:00:00\",\"TotalNum\":5,\"LeftNum\":2}]"
            };

            // At 12:00 the 11:00–14:00 period has 2 left. Taking 1 returns (false, 2) and leaves 1
            // in the period's config.
            Assert.Equal((false, 2m), saleout.SubstractNum(new DateTime(2024, 5, 6, 12, 0, 0), 1, false));
            Assert.Equal(1m, saleout.SaleoutCycleModeTimespanConfig.Single().LeftNum);
            // Outside every limited period nothing can be sold.
            Assert.Equal((true, 0m), saleout.IsSaleout(new DateTime(2024, 5, 6, 18, 0, 0)));
            // A daily count of -1 comes back as (false, -1), that is, not sold out.
            Assert.Equal((false, -1m), new SaleOutVModel { TodaySaleNum = -1 }.IsSaleout(DateTime.Now));
        }
    }
}
