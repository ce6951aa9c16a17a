/*
 * Each test writes rows straight into the shared shop database or builds objects in memory, calls
 * one business singleton and checks what it returns or leaves in the tables. Rows are not removed
 * afterwards, so each test uses ids of its own, and the caches are dropped before each test so
 * that those rows are read.
 */
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using Xunit;

namespace DALLALIN.RMS.Tests.Business
{
    // Business rules on shop data: kitchen cross rows, dictionary values, group-buy sale income, discount limits, time-charge offers.
    [Collection("ShopDatabase")]
    public class BusinessRulesTests
    {
        private readonly ShopDatabase _db;

        /// <summary>
        /// xUnit makes a new instance of the class for each test, so the caches are cleared before
        /// every test, not once per class.
        /// </summary>
        public BusinessRulesTests(ShopDatabase db)
        {
            _db = db;
            // Lists cached by the business classes from earlier rows of the shared database are dropped.
            ShopDatabase.ForgetCaches();
        }

        [Fact]
        public void OrderIsCompleteWhenItsOnlyUncrossedRowWasDeleted()
        {
            // Order 92800's only dish has a crossed row and an uncrossed row whose status_code is
            // 0. The test expects that uncrossed row to be skipped as deleted, so the order counts
            // as complete.
            _db.Execute(@"INSERT INTO order_dish (order_dish_id, dining_order_id) VALUES (92801, 92800);
INSERT INTO cross_order_dish (order_dish_id, cross_status, status_code) VALUES (92801, 1, 1), (92801, 0, 0);");

            Assert.True(CrossDishBiz.Instance.IsOrderWholeCrossDishComplete(92800));
        }

        [Fact]
        public void SettingADictionaryValueKeepsTheRowsOtherValues()
        {
            // data_value1 and data_value3 are given values so that the checks below can see the
            // update leaves them as they were.
            _db.Execute("INSERT INTO bi_dic_data_can_up (data_type, data_key, data_value, data_value1, data_value3) VALUES (30, 'k29', 'a', 5, 'x')");

            DicDataCanUpBiz.Instance.ModifyMultDictionaryData("k29", "b", DictionaryDataTypeEnums.DiningConfig);

            var row = DbUtil.DataManager.IData.ExecuteDataTable("SELECT data_value, data_value1, data_value3 FROM bi_dic_data_can_up WHERE data_key='k29'").Rows[0];
            Assert.Equal("b", row["data_value"]);
            Assert.Equal(5, Convert.ToInt32(row["data_value1"]));
            Assert.Equal("x", row["data_value3"]);
        }

        [Fact]
        public void GrouponAndVoucherSaleIncomeWithoutATicketIsZero()
        {
            // SaleIncome starts at 9 and neither item carries a ticket, so a 0 afterwards shows
            // that CalcSaleIncome reset it.
            var pattern = new PaymentPatternInfo { PaymentProperty = (int)PaymentPropertyEnum.FreeOfSettlement };
            var groupon = new GrouponPaymentItem { PatternInfo = pattern, SaleIncome = 9 };
            var voucher = new VoucherPaymentItem { PatternInfo = pattern, SaleIncome = 9 };

            groupon.CalcSaleIncome();
            voucher.CalcSaleIncome();

            Assert.Equal(0, groupon.SaleIncome);
            Assert.Equal(0, voucher.SaleIncome);
        }

        [Fact]
        public void EarlierDiscountOfAnOrderCountsOnceAgainstTheDailyLimit()
        {
            // Single-order limit 100, daily limit 20: 10 given earlier and 5 now on the same order fit.
            var org = ShopConfig.Instance.ShopOrg;
            _db.Execute($@"INSERT INTO `user` (staff_id, is_system, is_enable) VALUES (9310, 0, 1);
INSERT INTO pl_stafflogin_organization_map (staff_id, organization_id) VALUES (9310, {org});
INSERT INTO role (role_id, role_organization_id) VALUES (9310, {org});
INSERT INTO user_role_map (role_id, user_id) VALUES (9310, 9310);
INSERT INTO role_permission_limit (role_id, single_discount_limit, daily_discount_limit, monthly_discount_limit) VALUES (9310, 100, 20, -1);");
            // The caches are cleared again after the inserts, so the user, role and limit rows
            // just written are the ones read.
            ShopDatabase.ForgetCaches();
            // Both dishes sit on order 7. Counting the earlier 10 once gives 15, which fits within
            // 20; counting it twice would give 25 and fail.
            var earlier = new OrderDishViewModel { OrderDishId = 1, DiningOrderId = 7, DiscountAmount = 10 };
            earlier.OperationAuthorizers.Add(new OrderDishOperationAuthorizerInfo { OperationType = (int)OperationAuthoredType.Discount, Authorizer = 9310 });
            var now = new OrderDishViewModel { OrderDishId = 2, DiningOrderId = 7, DiscountAmount = 5, Discount = 90 };

            var result = OrderBiz.Instance.CheckDishDiscountRole(new List<OrderDishViewModel> { earlier }, new List<OrderDishViewModel> { now }, 9310);

            // If the check fails, the result's message is shown with the assertion.
            Assert.True(result.flag, result.Message);
        }

        [Fact]
        public void TimeChargeOfferIsFoundByIdBeforeTheListWasLoaded()
        {
            _db.Execute("INSERT INTO bm_time_charge_offer (time_charge_offer_id, offer_name) VALUES (9450, 'T')");

            // The offer is looked up by id on a fresh cache, before any list of offers has been
            // loaded.
            Assert.NotNull(TimeChargeOfferBiz.Instance.FindTimeChargeOfferDetailById(9450));
        }
    }
}
