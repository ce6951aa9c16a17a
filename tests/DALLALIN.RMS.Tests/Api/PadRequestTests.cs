/*
 * Sends pad API requests through the shared ShopServer fixture and checks their replies, and
 * round-trips a list of payment items through MessagePack with the pad's own formatter. The
 * ShopServer collection runs these tests one at a time against one server.
 */
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Services.PadApi;
using MessagePack;
using MessagePack.Formatters;
using MessagePack.Resolvers;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DALLALIN.RMS.Tests.Api
{
    // Pad requests against the shop server of Data/shop.sql (categories 3 菜品 > 1 热菜, 4 酒水 > 2 饮料), and the payment
    // items as the pad's settle data carries them.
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
            // The snack order is created with an empty body, so it holds no dishes at all.
            long order = (long)_shop.Ok("CreateSnackOrder", new { })["OrderId"];
            // "[2]" names a child category and "[4]" a parent, so both kinds of category selection
            // are taken up on an empty order.
            foreach (var types in new[] { "[2]", "[4]" })
            {
                var reply = _shop.Ok("TakeOrderDishByDishType", new { OrderId = order, DishTypeIds = types, PrintTotalBill = true, PrintSigleBill = true });
                // Ok has already asserted ResultCode 1; with nothing taken up, no total bill comes
                // back.
                Assert.Equal(JTokenType.Null, reply["TotalBills"].Type);
            }
        }

        [Fact]
        public void PaymentItemsWithANullOrUnlistedItemReadBackInPlace()
        {
            // The payment item formatter is listed first, so it serializes the items; the
            // contractless resolver covers every other type.
            var options = MessagePackSerializerOptions.Standard.WithResolver(CompositeResolver.Create(
                new IMessagePackFormatter[] { new PaymentItemMessagePackFormatter() }, new List<IFormatterResolver> { ContractlessStandardResolver.Instance }));
            var items = new List<IPaymentItem> { null, new JdTakeoutPaymentItem(), new CashPaymentItem { Amount = 38 } };

            var read = MessagePackSerializer.Deserialize<List<IPaymentItem>>(MessagePackSerializer.Serialize(items, options), options);

            Assert.Equal(3, read.Count);
            Assert.Null(read[0]);
            // The unlisted JD takeout item reads back as null in its own slot, so the count stays
            // 3 and the cash item keeps index 2.
            Assert.Null(read[1]);
            Assert.Equal(38m, Assert.IsType<CashPaymentItem>(read[2]).Amount);
        }
    }
}
