/*
 * Runs member activities, group-buy coupons and the reading of stored activity lists against
 * in-memory bills made with the helpers of ConsumptionAmountTests. MemberBill applies a card of
 * type 9 and computes the amounts before a test sets an activity. MemberActivity builds activity
 * 400001, whose scope takes that card type, and the details dictionary is keyed by that id.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Coupon;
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
    // Member activities, group-buy coupons and stored activity lists on a bill.
    public class PromoRulesTests
    {
        /// <summary>
        /// The card is applied and CalcConsumptionAmount is run first, so the bill has its amounts
        /// before any activity is set.
        /// </summary>
        private static ConsumptionLogic MemberBill(params OrderItemData[] items)
        {
            var logic = ConsumptionAmountTests.Bill(items);
            logic.UseMemberCard(new CardDetailVModel { CardId = 1, CardTypeId = 9, LevelId = 1, MemberId = 1 }, MemberLoginType.None);
            logic.CalcConsumptionAmount();
            return logic;
        }

        /// <summary>
        /// memberDay picks the member-day or the member-price model; a limit of 0 or less leaves
        /// IsLimitDishCount false.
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
        public void MemberDiscountOnlyCoversTheLimitedUnits(bool memberDay)
        {
            // There are three units at 20.00 and a limit of two; without the limit, the same
            // discount on all 60.00 would come to 12.00.
            var logic = MemberBill(ConsumptionAmountTests.Dish(1, "菜1", 3, 20m));
            // The single detail, DataId 501, is listed under activity id 400001 so that it is
            // matched to that activity.
            logic.SetPromoActivity(new PromoActivityVModel { PromoActivites = new List<PromoBaseVModel> { MemberActivity(memberDay, 2) } },
                new Dictionary<long, List<CouponDishMapVModel>>(), new Dictionary<long, List<DeductionCouponDishVModel>>(),
                new Dictionary<long, List<PromoActivityDetailModel>>
                {
                    [400001] = new List<PromoActivityDetailModel>
                    {
                        new PromoActivityDetailModel { DataId = 501, Setting = new PromoActivityDetailSettingModel { PreferentialType = PreferentialType.Discount, PromoValue = 8m } },
                    },
                }, AutoRoundOffRule.None);

            // 20% off two of the three 20.00 units: 8.00 off.
            Assert.Equal(8m, logic.OrderItems.Single(i => i.Id == 1).ItemPromoAmount);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void MemberActivityIsRecordedAsMemberActivity(bool memberDay)
        {
            // A limit of 0 turns the dish-count limit off. Both the member-day and the
            // member-price kinds are expected to come out as OrderPromoType.MemberActivity.
            var logic = MemberBill(ConsumptionAmountTests.Dish(1, "菜1", 1, 20m));

            Assert.Equal(OrderPromoType.MemberActivity, logic.CreateOrderPromo(MemberActivity(memberDay, 0)).PromoType);
        }

        [Fact]
        public void GroupBuyCouponsPastTheOpenAmountPayTheWholeOpenAmount()
        {
            var logic = ConsumptionAmountTests.Bill(ConsumptionAmountTests.Dish(1, "菜1", 1, 140m));
            // PreferentialConfig sets no per-order limit here, unlike the limited coupon in
            // PromoLimitsTests.
            var coupon = new ThirdCouponTemplateVModel
            {
                ThirdCouponTemplateId = 7001,
                ThirdCouponItemName = "50元代金券",
                ThirdCouponType = 1, // 代金券
                FaceAmount = 50m,
                SalePrice = 45m,
                TimeConfig = new ThirdCouponTimeConfig(),
                ScopeConfig = new ThirdCouponScopeConfig { ItemScopeType = 1 },
                PreferentialConfig = new ThirdCouponPreferentialConfig(),
                DishMapInfos = new List<ThirdCouponTemplateVModel.DishMapInfo>(),
            };

            // Three coupons of 50.00 come to 150.00 against a 140.00 bill, so the paid amount is
            // expected to stop at 140.00.
            var pay = logic.TryUseThirdGroupCoupon(coupon, (PaymentPatternType)(int)PaymentAccountType.MeiTuanNiangJian, 3);

            Assert.Equal(140m, pay.PaidAmount);
        }

        [Fact]
        public void EmptyStoredActivityListReadsBackAsNull()
        {
            // An empty string is expected to give null rather than an empty list.
            Assert.Null(ConsumptionLogic.DeserializeAmountLogicActivities(string.Empty));
        }
    }
}
