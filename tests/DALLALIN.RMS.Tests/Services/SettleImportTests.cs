// A voucher without a spending threshold on a settle, a scan-to-order snack order with nothing to pay, and the merged
// lines of a time charge, on the shop server of Data/shop.sql (dish 1 宫保鸡丁 38), at tables S31 and S32 of their own.
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Services;
using DALLALIN.RMS.Tests.Api;
using DALLALIN.RMS.Tests.Business;
using Newtonsoft.Json;
using Xunit;

namespace DALLALIN.RMS.Tests.Services
{
    [Collection("ShopServer")]
    public class SettleImportTests : IDisposable
    {
        private readonly ShopServer _shop;

        public SettleImportTests(ShopServer shop)
        {
            _shop = shop;
            _shop.Execute("INSERT IGNORE INTO dining_table (dining_table_id, dining_table_type_id, table_serial, table_name, memory_code, is_allow_book, is_statistics_turn_table, floor_id, table_people_num, table_status, sort_index, status_code, created_org) VALUES " +
                "(9831, 1, 'S31', 'S31', 'S31', 1, 1, 1, 4, 1, 9831, 1, 10001), (9832, 1, 'S32', 'S32', 'S32', 1, 1, 1, 4, 1, 9832, 1, 10001)");
            ShopDatabase.ForgetCaches();
            // The manager at a POS, as the server's request context holds them.
            ServiceContext.Current.User = new LoginInfo { StaffId = 8001, LoginName = "8001", UserName = "店长" };
            ServiceContext.Current.RequestTerminal = new DTO.Common.DefaultRequestTerminal { TerminalType = TerminalsType.POS };
        }

        public void Dispose()
        {
            ServiceContext.Current = null;
        }

        // A voucher of 10 with no spending threshold, on a bill of 38: it pays its 10.
        [Fact]
        public void VoucherWithoutSpendingThresholdPaysItsAmount()
        {
            long order = _shop.Open(9831);
            OrderDish(order, "voucher-9831");
            _shop.Execute("INSERT IGNORE INTO payment_pattern (payment_pattern_id, payment_pattern_serial, payment_pattern_name, payment_pattern_type, is_system, is_enable, status_code, is_all_organization) VALUES (9830, '9830', '代金券', 32, 1, 1, 1, 1);" +
                "INSERT IGNORE INTO bi_payment_organization_map (map_id, payment_pattern_id, organization_id, status_code) VALUES (9830, 9830, 10001, 1)");
            ShopDatabase.ForgetCaches();
            var settle = new ConsumptionSettle(order, LoadROMDataType.FromROM, "");
            // The payment patterns of the other tests stay as Data/shop.sql has them.
            _shop.Execute("DELETE FROM payment_pattern WHERE payment_pattern_id=9830; DELETE FROM bi_payment_organization_map WHERE map_id=9830");
            ShopDatabase.ForgetCaches();
            settle.SelectPaymentItem(settle.PaymentItems.Find(p => p.PaymentPattern.PaymentPatternId == 9830));
            var ticket = new TickPaymentModel
            {
                TicketId = 9830, TicketConsumeNo = "9830", TicketStatus = 2, Pattern = (int)TicketPatternType.ExchangeMoney, Amt = 10, SpendingMoney = 0, PerOrderUseNum = 1,
                UseAllOrg = 1, UsageScenarios = 1, ValidBeginDate = DateTime.Today.AddDays(-1), ExpriedDate = DateTime.Today.AddDays(30)
            };

            settle.PaymentAmount(ticket.Amt, string.Empty, new VoucherPaymentItem { Ticket = ticket, TicketId = ticket.TicketId, TicketPattern = ticket.Pattern }, true);

            Assert.Equal(28m, settle.TotalObligationAmount);
        }

        // An online snack order of a glass of water, priced 0, has nothing to pay and comes without payments: it is imported.
        [Fact]
        public void SnackOrderWithNothingToPayIsImportedWithoutPayments()
        {
            _shop.Execute("INSERT IGNORE INTO dish (dish_id, dish_type_id, dish_name, dish_serial, dish_spell, dish_property, sort_index, is_sync_pad, is_sync_dcb, is_modify_num, is_enable, is_rate_discount, is_service_fee, allow_score, is_ticket_pay, status_code) VALUES (9835, 2, '白开水', '0299', 'BKS', 1, 9835, 1, 1, 1, 1, 1, 1, 1, 1, 1);" +
                "INSERT IGNORE INTO bi_dish_brand_map (map_id, dish_id, enterprise_brand_id, status_code) VALUES (9835, 9835, 1, 1);" +
                "INSERT IGNORE INTO dish_portions_mapping (dish_portions_mapping_id, dish_id, dish_portions_id, price_multiple, price, is_default, sort_index, status_code) VALUES (9835, 9835, 2, 1, 0, 1, 1, 1);" +
                "INSERT IGNORE INTO bi_price_scheme_dish_detail (price_scheme_dish_detail_id, dish_id, portions_id, price, room_price1, room_price2, price_scheme_id, detail_status, status_code) VALUES (9835, 9835, 2, 0, 0, 0, 1, 1, 1)");
            ShopDatabase.ForgetCaches();
            var online = new OnlineOrderVModel
            {
                PId = 9833,
                Order = new OnlineOrderModel { OlOrderId = 9833, OrderNum = "9833", PeopleNum = 1, DiningTableId = 9832, WechatOrderMode = 2, NeedPayAmount = 0 },
                Dishes = new List<DTO.DataDTO.OrderDishView> { new DTO.DataDTO.OrderDishView { Dish = new OnlineOrderDishModel { OlOrderDishId = 1, OlOrderId = 9833, DishId = 9835, DishName = "白开水", UnitId = 2, DishNum = 1 } } }
            };

            PollingHandledMessage result;
            try
            {
                result = Assert.Single(BusinessService.Instance.ImportSnackOnlineOrder(new List<OnlineOrderVModel> { online }));
            }
            finally
            {
                // The menus of the other tests stay as Data/shop.sql has them.
                _shop.Execute("DELETE FROM dish WHERE dish_id=9835; DELETE FROM bi_dish_brand_map WHERE map_id=9835; DELETE FROM dish_portions_mapping WHERE dish_portions_mapping_id=9835; DELETE FROM bi_price_scheme_dish_detail WHERE price_scheme_dish_detail_id=9835");
                ShopDatabase.ForgetCaches();
            }

            Assert.Equal("", result.ErrorMessage);
            Assert.Equal("99", Convert.ToString(_shop.Scalar("SELECT order_status FROM dining_order WHERE order_id=" + result.DiningOrderId)));
        }

        // Two hours charged in 30 minute steps of 10 at one rate merge into one line of 40; reading the merged lines leaves
        // the total and a second reading at 40.
        [Fact]
        public void ReadingMergedTimeChargeLinesLeavesTheAmounts()
        {
            _shop.Execute("INSERT IGNORE INTO bm_time_charge_offer (time_charge_offer_id, offer_name, time_charge_type, time_minute_unit) VALUES (9834, 'T', 1, 30);" +
                "INSERT IGNORE INTO bm_time_charge_offer_details (time_charge_offer_details_id, time_charge_offer_id, begin_time, end_time, amount, discount) VALUES (9834, 9834, '2026-01-01 00:00:00', '2026-01-01 23:59:00', 10, 100)");
            ShopDatabase.ForgetCaches();
            var start = new DateTime(2026, 3, 2, 12, 0, 0);
            var timer = new DiningOrderTimerInfo { DiningOrderTimerId = 1, TimeChargeOfferId = "9834", BeginTime = start, EndTime = start.AddHours(2) };
            var service = new TimingChargeService(0, new DiningTableTypeInfo { TimeChargeType = 1 }, new List<DiningOrderTimerInfo> { timer });

            Assert.Equal(40m, Assert.Single(service.MergeChargeAmountItems).RealAmount);
            Assert.Equal(40m, service.RealAmount);
            Assert.Equal(40m, Assert.Single(service.MergeChargeAmountItems).RealAmount);
        }

        // One 宫保鸡丁 on the order.
        private void OrderDish(long order, string token)
        {
            _shop.Ok("DoOrder", new { OrderToken = token, DiningOrderIds = order.ToString(), DishInfo = JsonConvert.SerializeObject(new[] { new { OrderDishId = 1, DishId = 1, DishNum = 1m, DishPortionsId = 1 } }) });
        }
    }
}
