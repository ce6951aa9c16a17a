/*
 * Builds in-memory bills with the Bill and Dish helpers of ConsumptionAmountTests, then applies a
 * member activity or group-buy coupons, or calls the private CalcDishAmount by reflection, and
 * checks the resulting amounts. No database is used, so the class needs no shared fixture. The
 * member activity is put together from JSON configs in the same way as in PromoRulesTests.
 */
using System.Reflection;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionActivity;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.BusinessLogicCommon.Enums.MemberActivity;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.DeductionCoupon;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon;
using DALLALIN.RMS.Tests.BusinessLogicCommon;
using Xunit;

namespace DALLALIN.RMS.Tests.Business
{
    // Limits and caps of member activities, group-buy coupons and the dish amount of a set meal.
    public class PromoLimitsTests
    {
        /// <summary>
        /// Activity 400001 runs every day, all day, for card type 9 on dine-in; its id is the key
        /// under which the tests give the activity details. memberDay picks the member-day or the
        /// member-price model, and a limit of 0 or less turns the dish-count limit off.
        /// </summary>
        private static PromoBaseVModel MemberActivity(bool memberDay, int limitDishCount)
        {
            var activity = new PromoActivityModel
            {
                ActivityId = 400001,
                ActivityName = memberDay ? "会员日" : "会员价",
                TimeConfig = SystemJsonConvert.Serialize(new PromotionActivityTimeConfig { Cycle = MemCycleType.EveryDay, IsAllDay = true }),
                ScopeConfig = SystemJsonConvert.Serialize(new { CardTypeId = 9, Channels = new List<ChannelType> { ChannelType.DineIn } }),
                RewardConfig = SystemJsonConvert.Serialize(new
                {
                    CardLevelRewardConfigs = new[] { new { CardLevelId = 0, EquityType = PreferentialEquityType.DishPreferential } },
                    IsLimitDishCount = limitDishCount > 0,
                    LimitDishCount = limitDishCount,
                }),
            };
            return memberDay ? new PromoActivityMemberDayVModel { Activity = activity } : new PromoActivityMemberPriceVModel { Activity = activity };
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void MemberAmountReduceAboveTheUnitPriceTakesOnlyWhatIsLeft(bool memberDay)
        {
            // There are three units of 20.00 and a limit of two, so the third unit gets nothing
            // off.
            var logic = ConsumptionAmountTests.Bill(ConsumptionAmountTests.Dish(1, "菜1", 3, 20m));
            // Card type 9 matches the activity's scope. The card is applied and the amounts are
            // computed before the activity is set, the same order that MemberBill in
            // PromoRulesTests uses.
            logic.UseMemberCard(new CardDetailVModel { CardId = 1, CardTypeId = 9, LevelId = 1, MemberId = 1 }, MemberLoginType.None);
            logic.CalcConsumptionAmount();
            // No coupon maps are given; the single detail takes 25.00 off each unit, with no
            // rounding.
            logic.SetPromoActivity(new PromoActivityVModel { PromoActivites = new List<PromoBaseVModel> { MemberActivity(memberDay, 2) } },
                new Dictionary<long, List<CouponDishMapVModel>>(), new Dictionary<long, List<DeductionCouponDishVModel>>(),
                new Dictionary<long, List<PromoActivityDetailModel>>
                {
                    [400001] = new List<PromoActivityDetailModel>
                    {
                        new PromoActivityDetailModel { DataId = 501, Setting = new PromoActivityDetailSettingModel { PreferentialType = PreferentialType.AmountReduce, PromoValue = 25m } },
                    },
                }, AutoRoundOffRule.None);

            // 25.00 off each of two 20.00 units takes the two units' 40.00, not 50.00.
            Assert.Equal(40m, logic.OrderItems.Single(i => i.Id == 1).ItemPromoAmount);
        }

        [Fact]
        public void GroupBuyCouponPerOrderLimitLeavesEachPaymentItsOwnCoupons()
        {
            var logic = ConsumptionAmountTests.Bill(ConsumptionAmountTests.Dish(1, "菜1", 1, 100m), ConsumptionAmountTests.Dish(2, "菜2", 1, 100m));
            // A local function gives each payment a fresh template. PreOrderLimitNum 3 caps the
            // coupons per order, and FaceAmount 50 is what each coupon pays.
            ThirdCouponTemplateVModel Coupon() => new ThirdCouponTemplateVModel
            {
                ThirdCouponTemplateId = 7002,
                ThirdCouponItemName = "50元代金券",
                ThirdCouponType = 2,
                FaceAmount = 50m,
                SalePrice = 45m,
                BasicConfig = new ThirdCouponBasicConfig { DeductionRule = 1 },
                TimeConfig = new ThirdCouponTimeConfig(),
                ScopeConfig = new ThirdCouponScopeConfig { ItemScopeType = 1 },
                PreferentialConfig = new ThirdCouponPreferentialConfig { PreOrderLimitType = 1, PreOrderLimitNum = 3 },
                DishMapInfos = new List<ThirdCouponTemplateVModel.DishMapInfo>(),
            };

            // The account type is cast through int to the payment pattern type. The 2 coupons here
            // and the 1 below make 3, exactly the cap.
            var first = logic.TryUseThirdGroupCoupon(Coupon(), (PaymentPatternType)(int)PaymentAccountType.MeiTuanNiangJian, 2);
            var second = logic.TryUseThirdGroupCoupon(Coupon(), (PaymentPatternType)(int)PaymentAccountType.MeiTuanNiangJian, 1);

            // The limit is three: the first payment's two coupons pay 100.00, the second's one coupon 50.00, and 50.00 stays open.
            Assert.Equal(100m, first.PaidAmount);
            // UsedCouponNum counts only this payment's coupons, so the second payment reports 1,
            // not 3.
            Assert.Equal(2, first.ThirdCouponExtraVm.UsedCouponNum);
            Assert.Equal(50m, second.PaidAmount);
            Assert.Equal(1, second.ThirdCouponExtraVm.UsedCouponNum);
        }

        [Fact]
        public void ForcedDishAmountOfASetMealCountsTheMainDish()
        {
            var main = ConsumptionAmountTests.Dish(1, "套餐", 1, 100m);
            main.PackageFlag = OrderDishPackageFlag.Main;
            main.DishProperty = OrderDishProperty.PackageDishMain;
            // The dish is marked as a set meal's main dish, with manual discount turned off.
            main.RefreshDishConfig(new OrderDishExtraConfig { IsManualDiscount = false });
            var logic = ConsumptionAmountTests.Bill(main);
            // CalcDishAmount is a non-public instance method. If it is renamed, GetMethod returns
            // null and the Invoke calls below throw.
            var calcDishAmount = typeof(ConsumptionLogic).GetMethod("CalcDishAmount", BindingFlags.Instance | BindingFlags.NonPublic);

            // With the second argument false the main dish counts 0.00; with true it counts its
            // 100.00.
            Assert.Equal(0m, (decimal)calcDishAmount.Invoke(logic, new object[] { main, false }));
            Assert.Equal(100m, (decimal)calcDishAmount.Invoke(logic, new object[] { main, true }));
        }
    }
}
