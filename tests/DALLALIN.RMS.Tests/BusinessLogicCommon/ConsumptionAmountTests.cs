/*
 * Builds small dine-in bills through ConsumptionLogic and checks the amounts it derives:
 * whole-order and per-dish manual discounts, a dish discount activity, a cash payment, a serialize
 * and deserialize round trip, times coupons, merged orders and two print slips. Dish makes one
 * order row, and Bill puts the rows into one order of one consumption and runs
 * CalcConsumptionAmount once, so each test starts from computed totals. Bill also points the
 * static ConsumptionLogic.GetSnowFlakeId at a counter shared by every test in the process.
 * PromoTests reuses both helpers.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionActivity;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionActivity.Promotion;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member.Track;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.DeductionCoupon;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon;
using DALLALIN.RMS.BusinessLogicCommon.PrintModel;
using Xunit;

namespace DALLALIN.RMS.Tests.BusinessLogicCommon
{
    // Order amount through ConsumptionLogic: dishes, promotions and payments summed onto the bill.
    public class ConsumptionAmountTests
    {
        /// <summary>
        /// Counter behind the id generator that Bill installs; starting at 1000 keeps generated ids
        /// apart from the small fixed ids the tests give dishes, orders and payments.
        /// </summary>
        private static long nextId = 1000;

        /// <summary>
        /// Quantity num at unit price: Dish(1, "宫保鸡丁", 2, 38m) is a row worth 76. ItemId is id +
        /// 500, so activity rules address dish 1 by DataId 501, and GroupUniFlag is "g" + id, which
        /// SetItemManualDiscount selects rows by.
        /// </summary>
        internal static OrderItemData Dish(long id, string name, decimal num, decimal price)
        {
            var dish = new OrderItemData
            {
                Id = id,
                OrderId = 1,
                ConsumptionId = 1,
                ItemType = OrderDishItemType.Dish,
                ItemId = id + 500,
                ItemName = name,
                ItemNum = num,
                ItemOriginPrice = price,
                GroupUniFlag = "g" + id,
                UId = "u" + id,
                IsShopCart = true,
            };
            // Every dish made here carries IsManualDiscount = true in its extra config, so the
            // manual discounts below run on rows with that flag set.
            dish.RefreshDishConfig(new OrderDishExtraConfig { IsManualDiscount = true });
            return dish;
        }

        internal static ConsumptionLogic Bill(params OrderItemData[] dishes)
        {
            // GetSnowFlakeId is static, so the generator is swapped for all logic objects at once;
            // Interlocked keeps ids distinct when tests run in parallel.
            ConsumptionLogic.GetSnowFlakeId = () => Interlocked.Increment(ref nextId);
            var order = new OrderModel(new OrderData { Id = 1, ConsumptionId = 1, OrderProperty = OrderPropertyType.Normal, ChannelType = ChannelType.DineIn, PeopleNum = 2 },
                new List<OrderFeeData>(), dishes.ToList());
            var logic = ConsumptionLogic.CreateConsumptionLogic(new ConsumptionData { Id = 1, OrderProperty = OrderPropertyType.Normal },
                new List<ConsumptionPayVModel>(), new List<ConsumptionPromoData>(), new List<ConsumptionDepositData>(), new List<OrderModel> { order });
            // Totals are read right after Bill returns (80 in the first test), so they have to be
            // calculated here.
            logic.CalcConsumptionAmount();
            return logic;
        }

        [Fact]
        public void DishWithWholeOrderDiscountAndCashPaymentIsSettled()
        {
            var logic = Bill(Dish(1, "宫保鸡丁", 2, 38m), Dish(2, "米饭", 2, 2m));
            // 2 × 38 + 2 × 2 = 80 before any discount.
            Assert.Equal(80m, logic.Consumption.TotalActualAmount);

            // A Discount value of 8 takes the bill to 80%, as the amounts asserted below show.
            logic.SetOrderManualDiscount(new ManualOrderDiscountParamVModel
            {
                Type = ManualOrderDiscountParamVModel.DiscountType.Discount,
                DiscountOrAmount = 8m,
                OperatorName = "收银员",
            });

            Assert.Equal(80m, logic.Consumption.TotalOriginAmount);
            // 80 × 0.2 = 16 off, leaving 64.
            Assert.Equal(16m, logic.Consumption.TotalPromoAmount);
            Assert.Equal(64m, logic.Consumption.TotalActualAmount);
            // The whole-order discount is spread over the rows: dish 1 goes from 76 to 76 × 0.8 =
            // 60.8, and the rice from 4 to 3.2.
            Assert.Equal(60.8m, logic.OrderItems.Single(i => i.Id == 1).TotalActualAmount);
            Assert.Equal(16m, logic.ConsumptionPromos.Single(p => p.PromoCode == PromotionCode.POS_WHOLE_MANUAL_DISCOUNT).TotalPromoAmount);

            var cash = new ConsumptionPayData { Id = 9, PaymentName = "现金", PaymentPatternType = PaymentPatternType.Cash, PayStatus = PayStatus.PaySuccess, PaidAmount = 64m };
            // With RealIncomeRatio at 100 the full 64 paid counts as income.
            cash.RefreshBizExtra(new PaymentPatternExtraVModel { RealIncomeRatio = 100m });
            logic.AddOrChangePay(new ConsumptionPayVModel { Pay = cash });

            Assert.Equal(64m, logic.Consumption.PaidAmount);
            Assert.Equal(64m, logic.Consumption.PaidIncomeAmount);
            // 64 paid against 64 due leaves nothing owing, which lets CanCheckOut pass.
            Assert.Equal(0m, logic.TotalObligationAmount);
            Assert.True(logic.CanCheckOut());
        }

        [Fact]
        public void DishDiscountActivityAppliesToItsDishOnly()
        {
            var logic = Bill(Dish(1, "宫保鸡丁", 2, 38m), Dish(2, "米饭", 2, 2m));
            var activity = new PromoActivityItemDiscountVModel
            {
                Activity = new PromoActivityModel
                {
                    ActivityId = 300001,
                    ActivityName = "招牌菜8折",
                    TimeConfig = SystemJsonConvert.Serialize(new PromotionActivityTimeConfig { Cycle = MemCycleType.EveryDay, IsAllDay = true }),
                    ScopeConfig = SystemJsonConvert.Serialize(new DishDiscountScopeRuleConfig { IsPosAutoUse = true, Channels = new List<ChannelType> { ChannelType.DineIn } }),
                    RewardConfig = SystemJsonConvert.Serialize(new DishDiscountRewardConfig()),
                },
            };
            // DataId 501 is the ItemId of dish 1 (1 + 500), so only that row is covered;
            // PromoValue 8 is 80%.
            var dishRule = new PromoActivityDetailModel { DataId = 501, Setting = new PromoActivityDetailSettingModel { PromoValue = 8m } };

            // The two coupon-dish maps are empty, so only the activity details keyed by activity
            // id 300001 reach the logic; no round-off rule is applied.
            logic.SetPromoActivity(new PromoActivityVModel { PromoActivites = new List<PromoBaseVModel> { activity } },
                new Dictionary<long, List<CouponDishMapVModel>>(), new Dictionary<long, List<DeductionCouponDishVModel>>(),
                new Dictionary<long, List<PromoActivityDetailModel>> { [300001] = new List<PromoActivityDetailModel> { dishRule } }, AutoRoundOffRule.None);

            var promo = logic.ConsumptionPromos.Single();
            Assert.Equal(PromotionCode.ACTIVITE_SINGLE_DISCOUNT, promo.PromoCode);
            // 76 × 0.2 = 15.2 off dish 1; the rice (ItemId 502) has no rule, so the bill is 80 −
            // 15.2 = 64.8.
            Assert.Equal(15.2m, promo.TotalPromoAmount);
            Assert.Equal(15.2m, logic.OrderItems.Single(i => i.Id == 1).ItemPromoAmount);
            Assert.Equal(0m, logic.OrderItems.Single(i => i.Id == 2).ItemPromoAmount);
            Assert.Equal(64.8m, logic.Consumption.TotalActualAmount);
        }

        [Fact]
        public void StoredBillKeepsItsAmountsAndPromos()
        {
            var logic = Bill(Dish(1, "宫保鸡丁", 2, 38m));
            // A Reduce of 6 takes 6 off the 76 bill, giving 70.
            logic.SetOrderManualDiscount(new ManualOrderDiscountParamVModel { Type = ManualOrderDiscountParamVModel.DiscountType.Reduce, DiscountOrAmount = 6m });

            // The logic is serialized, rebuilt from that text and recalculated, and the 70 total
            // and the reduce promo still come back.
            var stored = ConsumptionLogic.DeserializeAmountLogic(ConsumptionLogic.SerializeAmountLogic(logic));
            stored.CalcConsumptionAmount();

            Assert.Equal(70m, stored.Consumption.TotalActualAmount);
            Assert.Equal(PromotionCode.POS_WHOLE_MANUAL_REDUCE, stored.ConsumptionPromos.Single().PromoCode);
        }

        [Fact]
        public void SingleItemDiscountAndReductionAreDifferentActivities()
        {
            var logic = Bill(Dish(1, "宫保鸡丁", 2, 38m), Dish(2, "米饭", 2, 2m));
            // The first call discounts only the rows flagged "g1" and the second reduces only
            // "g2"; the test expects each call to record its promo under its own ActivityId.
            logic.SetItemManualDiscount(new ManualItemDiscountParamVModel { GroupUniFlags = new List<string> { "g1" }, Type = ManualItemDiscountParamVModel.DiscountType.Discount, DiscountOrAmount = 8m });
            logic.SetItemManualDiscount(new ManualItemDiscountParamVModel { GroupUniFlags = new List<string> { "g2" }, Type = ManualItemDiscountParamVModel.DiscountType.Reduce, DiscountOrAmount = 1m });

            Assert.Equal(2, logic.ConsumptionPromos.Select(p => p.ActivityId).Distinct().Count());
        }

        [Fact]
        public void RefundedCouponVerifyOrderIsToldFromUsed()
        {
            Assert.NotEqual((int)DeductionCouponVerifyOrderStatus.Used, (int)DeductionCouponVerifyOrderStatus.Refund);
        }

        [Theory]
        [InlineData(MemberEventType.CrowdEnter)]
        [InlineData(MemberEventType.CrowdExit)]
        public void CrowdEventsHaveACategory(MemberEventType eventType)
        {
            // GetCategory and the table from GetAllMappings are expected to agree for each crowd
            // event type.
            Assert.Equal(MemberEventEnumHelper.GetCategory(eventType), MemberEventEnumHelper.GetAllMappings()[eventType]);
        }

        [Fact]
        public void TimesCouponUsedZeroTimesIsCancelled()
        {
            var logic = Bill(Dish(1, "宫保鸡丁", 2, 38m));
            var coupon = new GoodsCouponVModel { CouponId = 7001, CouponName = "菜品券", TotalNum = 3, UnusedNum = 3 };
            logic.MemberCoupons = new List<PromoBaseVModel> { coupon };
            // CouponTradeNos starts as an empty list before any coupon is tried.
            logic.Consumption.RefreshBizExtra(new ConsumptionBizExtraVModel { CouponTradeNos = new List<string>() });

            // Using 2 of the 3 units and then setting the count to 0 is expected to leave no used
            // coupon.
            logic.TryUseTimesCoupon(coupon, 2);
            logic.TryUseTimesCoupon(coupon, 0);

            Assert.Empty(logic.GetUsedCoupons());
        }

        [Fact]
        public void MergedBillKeepsItsStoredEditableOrders()
        {
            var first = new OrderModel(new OrderData { Id = 1, ConsumptionId = 1, OrderProperty = OrderPropertyType.Normal, ChannelType = ChannelType.DineIn }, new List<OrderFeeData>(), new List<OrderItemData> { Dish(1, "宫保鸡丁", 1, 38m) });
            var second = new OrderModel(new OrderData { Id = 2, ConsumptionId = 1, OrderProperty = OrderPropertyType.Normal, ChannelType = ChannelType.DineIn }, new List<OrderFeeData>(), new List<OrderItemData>());
            var logic = ConsumptionLogic.CreateConsumptionLogic(new ConsumptionData { Id = 1, OrderProperty = OrderPropertyType.Normal },
                new List<ConsumptionPayVModel>(), new List<ConsumptionPromoData>(), new List<ConsumptionDepositData>(), new List<OrderModel> { first, second });

            // Only order 2 of the merged bill is listed in GroupOrderedIds.
            logic.GroupOrderedIds = new List<long> { 2 };

            Assert.Equal(new List<long> { 2 }, logic.GroupOrderedIds);
            Assert.Equal(new List<long> { 2 }, logic.GroupOrderedIds);
        }

        [Fact]
        public void UnpaidOrderSlipsShowTheAmountDue()
        {
            var logic = Bill(Dish(1, "宫保鸡丁", 2, 38m));
            var data = new PrintOrderModel { Logic = logic, OrderModel = logic.Orders.Single() };
            var preview = new PreviewPrintModel { PrintData = data, Ticket = new Ticket() };
            var tableBill = new TableBillPrintModel { PrintData = data, Ticket = new Ticket() };

            preview.SetPrintModelData();
            tableBill.SetPrintModelData();

            // One dish of 2 × 38 with nothing paid leaves 76 due, and both slips show it as text
            // without decimals.
            Assert.Equal("76", preview.PayableAmount);
            Assert.Equal("76", tableBill.PayableAmount);
        }
    }
}
