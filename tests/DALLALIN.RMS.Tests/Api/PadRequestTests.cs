using Newtonsoft.Json.Linq;
using Xunit;

namespace DALLALIN.RMS.Tests.Api
{
    // Pad requests against the shop server of Data/shop.sql (categories 3 菜品 > 1 热菜, 4 酒水 > 2 饮料).
    [Collection("ShopServer")]
    public class PadRequestTests
    {
        private readonly ShopServer _shop;

        public PadRequestTests(ShopServer shop)
        {
            _shop = shop;
        }

        [Fact]
        public void TakeUpByCategoryWithNoDishOfItInTheOrderSucceeds()
        {
            long order = (long)_shop.Ok("CreateSnackOrder", new { })["OrderId"];
            foreach (var types in new[] { "[2]", "[4]" })
            {
                var reply = _shop.Ok("TakeOrderDishByDishType", new { OrderId = order, DishTypeIds = types, PrintTotalBill = true, PrintSigleBill = true });
                Assert.Equal(JTokenType.Null, reply["TotalBills"].Type);
            }
        }
    }
}
