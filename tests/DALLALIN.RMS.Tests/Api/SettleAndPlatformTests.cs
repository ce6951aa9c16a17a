using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Services;
using Newtonsoft.Json;
using Xunit;

namespace DALLALIN.RMS.Tests.Api
{
    // Settling with an exchange ticket and a mobile menu's table unlock, on the shop server of Data/shop.sql, at tables
    // A21 and A22 (tables 24 and 25; dishes 1 宫保鸡丁 38 and 4 矿泉水 3 a bottle, unit 2).
    [Collection("ShopServer")]
    public class SettleAndPlatformTests
    {
        private readonly ShopServer _shop;

        public SettleAndPlatformTests(ShopServer shop)
        {
            _shop = shop;
        }

        // A ticket for one bottle of water, on a bill of water and 宫保鸡丁, is worth the water alone.
        [Fact]
        public void ExchangeTicketIsWorthTheDishesItFrees()
        {
            long order = _shop.Open(24);
            string dishes = JsonConvert.SerializeObject(new[] { new { OrderDishId = 1, DishId = 1, DishNum = 1m, DishPortionsId = 1 }, new { OrderDishId = 2, DishId = 4, DishNum = 1m, DishPortionsId = 2 } });
            _shop.Ok("DoOrder", new { OrderToken = "ticket-22", DiningOrderIds = order.ToString(), DishInfo = dishes });
            var ticket = new TickPaymentModel
            {
                Pattern = (int)TicketPatternType.ExchangeDish,
                UseOneDish = 1,
                ExchangeDishes = new List<TicketExchangeDishModel> { new TicketExchangeDishModel { DishId = 4, UnitId = 2, DishNum = 1 } }
            };

            decimal value = ConsumptionSettle.ApplyWxTicket(ticket, BusinessService.Instance.GetOrderDishes(order), true);

            Assert.Equal(3m, value);
            Assert.Equal("3", Convert.ToString(_shop.Scalar("SELECT is_free_dish FROM order_dish WHERE dish_id=4 AND dining_order_id=" + order)));
        }

        // The mobile menu's unlock (not its force unlock) takes off the lock of its own session and leaves the manager's.
        [Fact]
        public void MobileMenuUnlockReleasesOnlyItsOwnLock()
        {
            long order = _shop.Open(25);
            string session = "emenu-" + Guid.NewGuid().ToString("N");
            _shop.Execute("INSERT INTO dining_table_operate_lock (lock_id, whole_bill_id, lock_session_id, lock_user, lock_order_status, lock_time) VALUES " +
                $"({order + 1}, {order}, '{ShopServer.Device}', 1001, 1, NOW()), ({order + 2}, {order}, '{session}', 1002, 1, NOW())");
            var request = new CloudEMenuService.RequestVModel
            {
                RequestType = (int)CloudEMenuService.RequestType.UnLockTable,
                RequestId = session,
                RequestHeader = new CloudEMenuService.RequestHeaderVModel { StaffId = 1002, SessionID = session, CyterelHeader = "DeviceId=emenu;DeviceType=1" },
                Data = JsonConvert.SerializeObject(new { Id = order }),
                Ts = RMSDateTime.Now
            };

            new CloudEMenuService(JsonConvert.SerializeObject(request)).DoWork(out bool compressed);

            Assert.Equal(ShopServer.Device, Convert.ToString(_shop.Scalar("SELECT GROUP_CONCAT(lock_session_id) FROM dining_table_operate_lock WHERE whole_bill_id=" + order)));
        }
    }
}
