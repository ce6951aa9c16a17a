/*
 * Checks how a dish's sale price is chosen from its time menus, and how a bill's small change is
 * wiped. A spec listed in a lunch menu, sold Monday to Friday from 11:00 to 14:00 during 2024,
 * sells at the menu's custom price inside that span and cannot be sold outside it. A spec with no
 * menu always sells at its own price.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using Xunit;

namespace DALLALIN.RMS.Tests.BusinessLogicCommon
{
    // Dish price lookup: a spec in a time menu sells at the menu price inside the menu's time span.
    public class PricingTests
    {
        /// <summary>
        /// Builds dish 1001 whose default spec 7, at 38, is tied to lunch menu 3 with a custom
        /// price of 28. The flag decides whether that custom price is used.
        /// </summary>
        private static DishPriceModel LunchMenuDish(bool customPrice)
        {
            var spec = new DishSpecModel { SpecId = 7, OriginPrice = 38m, IsDefault = true };
            var menu = new TimeMenuVModel
            {
                DishTimeMenuId = 3,
                DishTimeMenuName = "午市",
                SpecId = 7,
                IsCustomPrice = customPrice,
                CustomPrice = 28m,
                IsAllSellDays = true,
                SellBeginDate = new DateTime(2024, 1, 1),
                SellEndDate = new DateTime(2024, 12, 31),
                SellWeekList = new List<int> { 1, 2, 3, 4, 5 },
                SellTimespanList = new List<TimeRange> { new TimeRange { BeginTime = new TimeSpan(11, 0, 0), EndTime = new TimeSpan(14, 0, 0) } }
            };
            var dish = new DishPriceModel { Dish = new DishModel { DishId = 1001, DishName = "宫保鸡丁" }, Specs = { spec }, DefaultSpec = spec };
            dish.DishTimeMenus.Add(menu);
            // The spec-to-menu map is what links spec 7 to the menu. Spec 8, used below, has no
            // entry in it.
            dish.DishSpecTimeMenuMaps[7] = new List<TimeMenuVModel> { menu };
            return dish;
        }

        [Fact]
        public void SpecInTimeMenuSellsAtMenuPriceInsideItsTimespan()
        {
            var dish = LunchMenuDish(customPrice: true);

            // 2024-05-06 is a Monday.
            var sale = dish.GetSaleInfo(dish.DefaultSpec, new DateTime(2024, 5, 6, 12, 30, 0));

            Assert.True(sale.CanSale);
            Assert.True(sale.UsedTimespan);
            Assert.Equal(28m, sale.SalePrice);
            Assert.Equal(3, sale.MenuId);
        }

        [Fact]
        public void TimeMenuRulesDecideWhetherTheSpecSells()
        {
            var dish = LunchMenuDish(customPrice: false);

            // 11:00 is the first minute of the span. With the custom price off, the spec sells at
            // its own price of 38.
            Assert.Equal(38m, dish.GetSaleInfo(dish.DefaultSpec, new DateTime(2024, 5, 6, 11, 0, 0)).SalePrice);

            // 14:00 is already outside the span: the end of a time range is not included.
            var afterLunch = dish.GetSaleInfo(dish.DefaultSpec, new DateTime(2024, 5, 6, 14, 0, 0));
            Assert.False(afterLunch.CanSale);
            Assert.Equal("不在售卖时段", afterLunch.DisabledSaleDesc.Single().Item2);

            // 2024-05-05 is a Sunday, not in the menu's weekdays.
            Assert.False(dish.GetSaleInfo(dish.DefaultSpec, new DateTime(2024, 5, 5, 12, 0, 0)).CanSale);
            // 2025-01-06 is a Monday, but it is past the menu's sell end date of 2024-12-31.
            Assert.False(dish.GetSaleInfo(dish.DefaultSpec, new DateTime(2025, 1, 6, 12, 0, 0)).CanSale);

            var otherSpec = new DishSpecModel { SpecId = 8, OriginPrice = 45m };
            // Spec 8 sells at its own price of 45 even late on a Sunday, because no menu limits
            // it.
            var noMenu = dish.GetSaleInfo(otherSpec, new DateTime(2024, 5, 5, 23, 0, 0));
            Assert.True(noMenu.CanSale);
            Assert.False(noMenu.UsedTimespan);
            Assert.Equal(45m, noMenu.SalePrice);
        }

        [Fact]
        public void SmallAmountIsWipedByTheShopRule()
        {
            // 125 rounded to a step of 10 gives 130.
            Assert.Equal(130m, ConsumtpionAmountLogicBiz.CalculateSmallAmount(125m, WipingZeroAlgorithmRules.Rounding, 10m));
            // 12.35 is raised to the next 0.1, giving 12.4. Under Floor, 12.39 drops to 12.3.
            Assert.Equal(12.4m, ConsumtpionAmountLogicBiz.CalculateSmallAmount(12.35m, WipingZeroAlgorithmRules.Ceiling, 0.1m));
            Assert.Equal(12.3m, ConsumtpionAmountLogicBiz.CalculateSmallAmount(12.39m, WipingZeroAlgorithmRules.Floor, 0.1m));
            // Floor on a negative amount is expected to go down to -130, the multiple of 10 below
            // -125.
            Assert.Equal(-130m, ConsumtpionAmountLogicBiz.CalculateSmallAmount(-125m, WipingZeroAlgorithmRules.Floor, 10m));
        }
    }
}
