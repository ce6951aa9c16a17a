/*
 * Works out set-meal, feeding and plain dish rows through ConsumptionLogic under coupons, a
 * group-buy voucher and member-day and member-price activities, and checks the per-row amounts
 * each one records. Item builds on ConsumptionAmountTests.Dish and turns rows into set-meal mains,
 * children or feedings. Bill attaches a member card before recalculating, and MemberActivity
 * scopes its activity to that card's type. UseCoupon serializes a coupon's time, scope and promo
 * rules into JSON, gives the coupon to the member, adds its promo to the bill and recalculates.
 * DishRule addresses rows by their ItemId, which is the row id + 500.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Activity;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Coupon;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionActivity;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.BusinessLogicCommon.Enums.MemberActivity;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.DeductionCoupon;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon;
using DALLALIN.RMS.Enums.Coupon;
using Xunit;

namespace DALLALIN.RMS.Tests.BusinessLogicCommon
{
    // Promotions, coupons and group-buy vouchers worked out through ConsumptionLogic.
    public class PromoTests
    {
        private static OrderItemData Item(long id, decimal num, decimal price, OrderDishItemType type = OrderDishItemType.Dish,
            OrderDishPackageFlag flag = OrderDishPackageFlag.None, long parentId = 0, decimal childPrice = 0m)
        {
            // Starts from a ConsumptionAmountTests dish (ItemId = id + 500), then overrides the
            // fields that place it in a set meal or under a parent dish.
            var item = ConsumptionAmountTests.Dish(id, "菜" + id, num, price);
            item.ItemType = type;
            item.PackageFlag = flag;
            // Only the main row of a set meal is marked PackageDishMain; child and feeding rows
            // keep OrderDishProperty.None.
            item.DishProperty = flag == OrderDishPackageFlag.Main ? OrderDishProperty.PackageDishMain : OrderDishProperty.None;
            // Both ParentItemId and MainItemId point at the parent row, which stays 0 for a
            // top-level dish.
            item.ParentItemId = parentId;
            item.MainItemId = parentId;
            item.RequestPriceType = RomRequestPriceType.PriceByNum;
            // Replaces the config Dish set, keeping IsManualDiscount and adding the child's share
            // of the set-meal price; child rows are priced 0, and their value lives only here.
            item.RefreshDishConfig(new OrderDishExtraConfig { IsManualDiscount = true, PackageChildOriginPrice = childPrice });
            return item;
        }

        // A set meal of 100 whose two dishes carry 60 and 40 of it.
        private static OrderItemData[] SetMeal() => new[]
        {
            Item(1, 1, 100m, flag: OrderDishPackageFlag.Main),
            Item(2, 1, 0m, flag: OrderDishPackageFlag.Child, parentId: 1, childPrice: 60m),
            Item(3, 1, 0m, flag: OrderDishPackageFlag.Child, parentId: 1, childPrice: 40m),
        };

        private static ConsumptionLogic Bill(params OrderItemData[] items)
        {
            // Reuses the shared Bill, which has already run CalcConsumptionAmount once.
            var logic = ConsumptionAmountTests.Bill(items);
            // CardTypeId 9 is the card type MemberActivity scopes its activities to.
            logic.UseMemberCard(new CardDetailVModel { CardId = 1, CardTypeId = 9, LevelId = 1, MemberId = 1 }, MemberLoginType.None);
            logic.CalcConsumptionAmount();
            return logic;
        }

        private static void SetActivities(ConsumptionLogic logic, List<PromoBaseVModel> activities, Dictionary<long, List<PromoActivityDetailModel>> details)
        {
            // Coupon and deduction-coupon maps are passed empty, so only the given activities and
            // their details take part; no round-off rule is applied.
            logic.SetPromoActivity(new PromoActivityVModel { PromoActivites = activities },
                new Dictionary<long, List<CouponDishMapVModel>>(), new Dictionary<long, List<DeductionCouponDishVModel>>(), details, AutoRoundOffRule.None);
        }

        // The coupon is held by the member and chosen on the bill.
        private static ConsumptionPromoData UseCoupon(ConsumptionLogic logic, BaseCouponVModel coupon, object scopeRule, object promoRule)
        {
            // Fixed id, template and a single unit, so the coupon can be used exactly once on the
            // bill.
            coupon.CouponId = 800001;
            coupon.CouponName = coupon.TemplateName = "券";
            coupon.TemplateRecordId = 800;
            coupon.TotalNum = coupon.UnusedNum = 1;
            // The time, scope and promo rules are stored as JSON text on the coupon, and these
            // three lines serialize the objects the test passes in.
            coupon.TimeScopeRule = SystemJsonConvert.Serialize(new CouponTimeConfig { Cycle = MemCycleType.EveryDay, IsAllDay = true });
            coupon.ScopeRule = SystemJsonConvert.Serialize(scopeRule);
            coupon.PromoRule = SystemJsonConvert.Serialize(promoRule);
            // Runs SetPromoActivity with no activities and no details before the coupon is handed
            // over.
            SetActivities(logic, new List<PromoBaseVModel>(), new Dictionary<long, List<PromoActivityDetailModel>>());
            logic.ResetCoupons(new List<PromoBaseVModel> { coupon });
            logic.Consumption.RefreshBizExtra(new ConsumptionBizExtraVModel { CouponTradeNos = new List<string>() });
            // The promo for 1 unit of the coupon goes straight into ConsumptionPromos, and the
            // following recalculation works it out; the single coupon-type promo is returned.
            logic.ConsumptionPromos.Add(logic.CreateCouponPromo(coupon, 1));
            logic.CalcConsumptionAmount();
            return logic.ConsumptionPromos.Single(p => p.PromoType == OrderPromoType.Coupon);
        }

        [Fact]
        public void DiscountCouponCappedOnSetMealRecordsTheCappedAmountOnTheMainRow()
        {
            var logic = Bill(SetMeal());
            // PreferentialDiscount 5 halves the set meal, 50 off 100, and MaxPreferentialAmount
            // caps that at 10.
            var promo = UseCoupon(logic, new DiscountCouponVModel { CouponType = CouponType.Discount },
                new CouponDiscountScopeRuleConfig { IsAllDish = true, IsAllShop = true, CouponChannels = new List<ChannelType> { ChannelType.DineIn } },
                new CouponDiscountPreferentialRuleConfig { PreferentialDiscount = 5m, MaxPreferentialAmount = 10m });

            // The 10 is shared out over the child rows (ids 2 and 3), while the main row records
            // the capped 10 as its PromoValue.
            Assert.Equal(10m, promo.ExtraVm.PromoItems.Where(i => i.Id != 1).Sum(i => i.PromoAmount));
            Assert.Equal(10m, promo.ExtraVm.PromoItems.Single(i => i.Id == 1).PromoValue);
        }

        [Fact]
        public void VoucherCouponWithoutFeedingLeavesTheFeedingRowOut()
        {
            var logic = Bill(Item(1, 1, 50m), Item(2, 1, 10m, OrderDishItemType.Feeding, parentId: 1));
            // The voucher is worth 100, but IsHaveFeedingDish false leaves only the 50 dish
            // eligible, so 50 is taken, not 100.
            var promo = UseCoupon(logic, new VoucherCouponVModel { CouponType = CouponType.Voucher },
                new CouponVoucherScopeRuleConfig { IsAllDish = true, IsAllShop = true, CouponChannels = new List<ChannelType> { ChannelType.DineIn } },
                new CouponVoucherPreferentialRuleConfig { PreferentialAmount = 100m, IsHaveFeedingDish = false });

            Assert.Equal(50m, promo.TotalPromoAmount);
            Assert.DoesNotContain(promo.ExtraVm.PromoItems, i => i.Id == 2);
        }

        [Fact]
        public void GroupBuyVoucherRecordsTheDishesItPaysFor()
        {
            var logic = Bill(Item(1, 1, 100m));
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

            // The payment type is the PaymentAccountType value cast through int; 1 is the number
            // of vouchers used.
            var pay = logic.TryUseThirdGroupCoupon(coupon, (PaymentPatternType)(int)PaymentAccountType.MeiTuanNiangJian, 1);

            // The payment takes the 50 face amount, not the 45 sale price, and records it against
            // dish 1 as deduction items.
            Assert.Equal(50m, pay.PaidAmount);
            Assert.Equal(50m, pay.ThirdCouponExtraVm.DeductionItems.Where(i => i.Id == 1).Sum(i => i.PromoAmount));
        }

        private static PromoBaseVModel MemberActivity(bool memberDay, int limitDishCount = 0)
        {
            // Activity id 400001 is the key the tests use for this activity's dish rules.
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
            // The same activity data goes into a member-day model or a member-price model, so one
            // test body covers both kinds.
            return memberDay ? new PromoActivityMemberDayVModel { Activity = activity } : new PromoActivityMemberPriceVModel { Activity = activity };
        }

        /// <summary>
        /// DataId is the target row's ItemId: 501 is row 1, 502 is row 2.
        /// </summary>
        private static PromoActivityDetailModel DishRule(long itemId, PreferentialType type, decimal value) =>
            new PromoActivityDetailModel { DataId = itemId, Setting = new PromoActivityDetailSettingModel { PreferentialType = type, PromoValue = value } };

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void MemberDishRuleOnSetMealAndItsDishDiscountsTheDishOnce(bool memberDay)
        {
            var logic = Bill(SetMeal());
            SetActivities(logic, new List<PromoBaseVModel> { MemberActivity(memberDay) }, new Dictionary<long, List<PromoActivityDetailModel>>
            {
                [400001] = new List<PromoActivityDetailModel> { DishRule(501, PreferentialType.Discount, 8m), DishRule(502, PreferentialType.Discount, 5m) },
            });

            // The amounts follow the set-meal 80% rule spread by the children's shares: 60 × 0.2 =
            // 12 and 40 × 0.2 = 8; the 50% rule on 502 would have given 30 for row 2.
            Assert.Equal(12m, logic.OrderItems.Single(i => i.Id == 2).ItemPromoAmount);
            Assert.Equal(8m, logic.OrderItems.Single(i => i.Id == 3).ItemPromoAmount);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void MemberSpecialPriceOnlyCoversTheLimitedUnits(bool memberDay)
        {
            var logic = Bill(Item(1, 3, 20m));
            // A limit of 2 turns on IsLimitDishCount, and the special price of 15 applies to the
            // single row of 3 units at 20.
            SetActivities(logic, new List<PromoBaseVModel> { MemberActivity(memberDay, limitDishCount: 2) }, new Dictionary<long, List<PromoActivityDetailModel>>
            {
                [400001] = new List<PromoActivityDetailModel> { DishRule(501, PreferentialType.SpecialPrice, 15m) },
            });

            // Two of the three 20.00 units at 15.00 each: 10.00 off.
            Assert.Equal(10m, logic.OrderItems.Single(i => i.Id == 1).ItemPromoAmount);
        }
    }
}
