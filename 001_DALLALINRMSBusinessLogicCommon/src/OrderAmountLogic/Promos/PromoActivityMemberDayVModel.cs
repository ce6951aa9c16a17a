/*
 * Applies the member-day activity to an order. Each qualifying dish line gets its own special
 * price, discount or fixed cut, taken from the reward tier that matches the member card's level.
 * CanApply first runs CanApplyByScope for the card, holiday, time, channel, card type and payment
 * checks, then runs DoBatch as a dry run. Apply calls DoBatch again and writes the results to the
 * state. DoBatch only reads the state's maps. Apply adds this promo's line entries to
 * PromoItemMaps and registers the promo under each affected line id in ProductPromoMaps.
 * NotUseReason is shared by these methods and holds the latest failure message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionActivity.Promotion;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.BusinessLogicCommon.Interfaces;
using Mapster;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos
{
    [GenerateMapper]
    public class PromoActivityMemberDayVModel : PromoBaseMemberActivityVModel<MemberDayRewardConfig, MemberDayScopeRuleConfig>
    {
        /// <summary>
        /// 优惠代码：优惠活动（会员日）
        /// </summary>
        public override PromotionCode PromoCode => PromotionCode.ACTIVITE_MEMBER_DAY;


        /// <summary>
        /// A missing RewardConfig or an unlisted share type falls back to Shared; Superposition
        /// maps to Stackable and NoShare to Mutex.
        /// </summary>
        public override PromoRelationType CouponPromoRelationType =>
            RewardConfig?.CouponShareType switch
            {
                ShareExcludeType.Superposition => PromoRelationType.Stackable,
                ShareExcludeType.Share => PromoRelationType.Shared,
                ShareExcludeType.NoShare => PromoRelationType.Mutex,
                _ => PromoRelationType.Shared
            };

        /// <summary>
        /// Same mapping as the coupon relation, read from ActivityShareType instead.
        /// </summary>
        public override PromoRelationType ActivityPromoRelationType =>
            RewardConfig?.ActivityShareType switch
            {
                ShareExcludeType.Superposition => PromoRelationType.Stackable,
                ShareExcludeType.Share => PromoRelationType.Shared,
                ShareExcludeType.NoShare => PromoRelationType.Mutex,
                _ => PromoRelationType.Shared
            };

        /// <summary>
        /// 优惠系统：会员日优惠
        /// </summary>
        /// <param name="items"></param>
        /// <param name="productPromoMaps">行项ID和优惠的关系</param>
        /// <param name="promoItems"></param>
        /// <param name="cardInfo"></param>
        /// <returns></returns>
        private bool DoBatch(List<OrderItemData> items, Dictionary<long, List<PromoBaseVModel>> productPromoMaps, Dictionary<long, decimal> promoItems, CardVModel cardInfo, PromoState state, out List<(long itemId, decimal num, decimal promoValue, decimal promoAmount)> totalPromoItems)
        {
            // Assigned first so the out value is an empty list on every early return.
            totalPromoItems = [];

            // Only dish lines that are not set-meal children are candidates; lines of other item
            // types never get this discount directly.
            var scopeItems = items.AsEnumerable().Where(x => x.ItemType == OrderDishItemType.Dish && x.PackageFlag != OrderDishPackageFlag.Child);

            // 过滤会员等级档位（卡 LevelId 匹配，0 表示通用）并取出当前会员等级的优惠档位
            var preferential = RewardConfig?.CardLevelRewardConfigs?
                .FirstOrDefault(c => (c.CardLevelId == 0 || c.CardLevelId == cardInfo.LevelId) && c.EquityType != Enums.MemberActivity.PreferentialEquityType.NoPreferential);
            // No tier matched: there is no tier for level 0 or the card's LevelId, or every match
            // is NoPreferential. The first matching tier wins, so a level-0 tier listed before a
            // level-specific one takes precedence.
            if (preferential == null)
            {
                NotUseReason = "没有适用会员等级";
                return false;
            }

            //只保留菜品配置存在的菜品
            if (preferential.EquityType == Enums.MemberActivity.PreferentialEquityType.DishPreferential)
            {
                // Only dish lines outside set meals with a matching dish config qualify; child
                // lines get their share through their main line.
                scopeItems = scopeItems.Where(m => DishConfigs.Any(d => d.DataId == m.ItemId && d.SpecId == m.SpecId));
            }

            if (!scopeItems.Any())
            {
                NotUseReason = "没有适用菜品";
                return false;
            }

            var newItems = new List<OrderItemData>();
            // Lines that already hold promos are kept only when CanApplyRule accepts them; a
            // rejected line is skipped and the name of its conflicting promo is kept as the
            // reason.
            foreach (var item in scopeItems)
            {
                //优惠订单行已经命中了其他活动，并和该优惠为互斥
                if (productPromoMaps.TryGetValue(item.Id, out var itemPromos))
                {
                    if (!CanApplyRule(itemPromos, out var appliedPromo))
                    {
                        NotUseReason = $"适用菜品已命中与当前优惠互斥的优惠:[{appliedPromo.Name}]";
                        continue;
                    }
                }

                newItems.Add(item);
            }
            // When every line was rejected by a conflict, the conflict message from the loop is
            // kept; the generic message is only a fallback.
            if (newItems.Count == 0)
            {
                if (string.IsNullOrWhiteSpace(NotUseReason))
                    NotUseReason = "没有适用菜品";
                return false;
            }

            // currentNum counts units already discounted on earlier lines, and the next statement
            // sets the order-wide unit limit, where 0 means no limit. RewardConfig is non-null
            // here because preferential was read from it.
            decimal currentNum = 0;

            //在订单上计算每道菜的优惠最大数！
            decimal dishMaxNum = (RewardConfig.IsLimitDishCount ? RewardConfig.LimitDishCount : 0) * 1.00M;

            foreach (var item in newItems)
            {
                //单个菜品的保底配置
                PromoActivityDetailSettingModel dishPreferential = null;
                // Dish tiers take each line's own setting from DishConfigs, and the earlier filter
                // guarantees a match for every line here. Other tiers apply the tier's Discount to
                // every line.
                if (preferential.EquityType == Enums.MemberActivity.PreferentialEquityType.DishPreferential)
                {
                    var config = DishConfigs.Find(d => d.DataId == item.ItemId && d.SpecId == item.SpecId);
                    if (config != null)
                    {
                        dishPreferential = new PromoActivityDetailSettingModel { PreferentialType = config.Setting.PreferentialType, PromoValue = config.Setting.PromoValue };
                    }
                }
                else
                {
                    dishPreferential = new PromoActivityDetailSettingModel { PreferentialType = PreferentialType.Discount, PromoValue = preferential.Discount };
                }

                //单个菜品可以获得的优惠
                var itemTotalMaxAvailable = item.ItemOriginAmount - promoItems.GetValueOrDefault(item.Id, 0);

                //在菜品上计算每道菜的最大优惠数！
                decimal dishCurrentNum = 99999999;
                // With a limit, each line may use only what earlier lines left: a limit of 3 with
                // 2 already used caps this line at 1, and an exhausted limit gives 0.
                if (dishMaxNum > 0)
                {
                    dishCurrentNum = dishMaxNum - currentNum;
                    dishCurrentNum = Math.Max(dishCurrentNum, 0);
                }

                //生效的优惠菜品数量
                var appliedNum = state?.GetAppliedNum(item.Id) ?? 0;
                // Units already covered in the state are removed first: 3 units with 1 applied and
                // a cap of 1 gives 1; a result of 0 skips the line.
                var itemCurrentNum = Math.Min(Math.Max(item.ItemNum - appliedNum, 0), dishCurrentNum);
                if (itemCurrentNum <= 0)
                {
                    NotUseReason = "没有适用菜品";
                    continue;
                }

                decimal thisItemPromoAmount = 0;
                //特价
                if (dishPreferential.PreferentialType == PreferentialType.SpecialPrice)
                {
                    // Special price: what is left on the counted units minus price times units.
                    // Example: 50 left on 2 units, price 18, 2 units gives 14; a price above what
                    // is left gives a negative and the line is skipped.
                    thisItemPromoAmount = (itemTotalMaxAvailable * itemCurrentNum / item.ItemNum - dishPreferential.PromoValue * itemCurrentNum).ToFixed(2);
                }
                else if (dishPreferential.PreferentialType == PreferentialType.Discount)
                {
                    // Discount is in tenths: 8 means pay 80%, so 50 left on 2 units, 2 counted,
                    // gives 10 off. Only the counted units' share of what is left is reduced.
                    thisItemPromoAmount = (itemCurrentNum * (itemTotalMaxAvailable - dishPreferential.PromoValue * 0.1M * itemTotalMaxAvailable) / item.ItemNum).ToFixed(2);
                }
                else if (dishPreferential.PreferentialType == PreferentialType.AmountReduce)
                {
                    // A fixed cut per unit, capped by what is left on the counted units.
                    thisItemPromoAmount = Math.Min(dishPreferential.PromoValue * itemCurrentNum, itemTotalMaxAvailable * itemCurrentNum / item.ItemNum).ToFixed(2);
                }

                // Non-positive results are skipped and do not use up the unit limit. These come
                // from a special price above what is left, or from a preferential type none of the
                // branches handle.
                if (thisItemPromoAmount <= 0)
                {
                    continue;
                }

                currentNum += itemCurrentNum;

                // The tuple carries the unit count, the configured value and the amount, which
                // Apply turns into line entries.
                totalPromoItems.Add((item.Id, itemCurrentNum, dishPreferential.PromoValue, thisItemPromoAmount));
            }

            if (totalPromoItems.Count == 0)
            {
                NotUseReason = "没有适用菜品";
                return false;
            }
            // Clears reasons left by skipped lines, since at least one line received a discount.
            NotUseReason = string.Empty;
            return true;
        }

        /// <summary>
        /// 会员日优惠：每道菜都可能优惠不一样，需要分别进行计算
        /// </summary>
        /// <param name="context"></param>
        /// <param name="state"></param>
        internal override void Apply(PromoContext context, PromoState state)
        {
            base.Apply(context, state);//先调用基类

            // Nothing is applied unless CheckScopeIsOk holds after the base call.
            if (!CheckScopeIsOk)
            {
                return;
            }

            var orderItems = context.OrderItems;
            var cardInfo = context.CardInfo;
            var productPromoMaps = state.ProductPromoMaps;
            var promoItemMaps = state.PromoItemMaps;
            var promoItems = state.ItemAppliedAmount;

            if (DoBatch(orderItems, productPromoMaps, promoItems, cardInfo, state, out var promoItemDatas))
            {
                // The list for this promo is created once and then appended to for every line.
                if (!promoItemMaps.ContainsKey(this))
                {
                    promoItemMaps[this] = [];
                }

                foreach (var data in promoItemDatas)
                {
                    // The id came from these same order items in DoBatch, so First finds it.
                    var item = orderItems.First(x => x.Id == data.itemId);
                    var num = data.num;
                    var promoAmount = data.promoAmount;
                    var promoValue = data.promoValue;

                    // Entry for the main line; ItemAmount is what was left on the line before this
                    // promo.
                    var currentPromo = new ItemPromoVModel()
                    {
                        Id = item.Id,
                        ItemId = item.ItemId,
                        ItemType = item.ItemType,
                        Name = item.ItemName,
                        Num = num,
                        ParentId = item.ParentItemId,
                        PromoAmount = promoAmount,
                        PromoValue = promoValue,
                        ItemProperty = item.DishProperty,
                        ItemAmount = item.ItemOriginAmount - promoItems.GetValueOrDefault(item.Id)
                    };


                    var currentPromos = new List<ItemPromoVModel>() { currentPromo };

                    //如果属于套餐类型
                    if (item.PackageFlag == OrderDishPackageFlag.Main)
                    {
                        // This is the share of the line's remaining amount taken by this promo;
                        // for example, 10 off 50 left gives 0.2. ItemCalcPromoAmount uses it to
                        // spread the amount over the set meal's children.
                        var itemRatio = promoAmount / (item.ItemOriginAmount - promoItems.GetValueOrDefault(item.Id));
                        //这里只处理子菜，不需要处理子菜的子菜，因为这里的子菜，子菜的子菜已经被分摊了
                        var packagePromoDatas = ItemCalcPromoAmount(itemRatio, promoItems, promoAmount, num, item.PackageChildItems);
                        currentPromos.AddRange(packagePromoDatas);
                    }

                    promoItemMaps[this].AddRange(currentPromos);

                    //这一步很重要
                    foreach (var promo in currentPromos)
                    {
                        // Every entry, children included, is registered under its line id, which
                        // lets later promos' CanApplyRule checks see this promo on those lines.
                        if (!productPromoMaps.TryGetValue(promo.Id, out var maps))
                        {
                            maps = [];
                            productPromoMaps[promo.Id] = maps;
                        }
                        maps.Add(this);
                    }
                }
            }
        }

        /// <summary>
        /// Accepts any line of type OrderItemData; the real selection happens in DoBatch.
        /// </summary>
        public override bool CanApply(OrderData order, IOrderItem item)
        {
            //只有行项目的折让才会计算
            if (item is OrderItemData orderDish)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 检查是否满足优惠活动
        /// </summary>
        /// <returns></returns>
        public override bool CanApplyByScope(OrderData order, MemberPayStatus memberPayStatus, CardVModel cardInfo, List<DateTime> holidays)
        {
            // Returns false without setting a reason; CanApply(context, state) sets the
            // missing-card reason itself.
            if (cardInfo == null)
            {
                return false;
            }
            var fethchTime = FetchTime;

            // Holidays are compared by date only, and only when the time config disables statutory
            // holidays.
            if (TimeConfig.IsDisableStatutoryHoliday && holidays.Exists(x => x.Date == fethchTime.Date))
            {
                NotUseReason = "不在可用节假日内";
                return false;
            }

            if (!CheckActivityTimeScope(TimeConfig, fethchTime))
            {
                NotUseReason = "不在可用时间范围内";
                return false;
            }

            if (ScopeConfig != null)
            {
                // A null channel list compares as null rather than false, so it places no channel
                // limit.
                if (ScopeConfig.Channels?.Contains(order.ChannelType) == false)
                {
                    NotUseReason = "当前渠道不可用";
                    return false;
                }

                // The card's type must equal the configured one exactly.
                if (ScopeConfig.CardTypeId != cardInfo.CardTypeId)
                {
                    NotUseReason = "当前卡类型不适用";
                    return false;
                }
            }
            else
            {
                NotUseReason = "未配置使用范围";
                return false;
            }

            if (RewardConfig != null)
            {
                // SelfPay needs some stored-value payment, meaning any status but None.
                // OnlyOrderPay needs MemberPayStatus.All. Other limit types, and a missing
                // RewardConfig, add no check.
                if (RewardConfig.PaymentLimitType == PaymentLimitType.SelfPay)//自充自消，必须有储值支付才可以
                {
                    if (memberPayStatus == MemberPayStatus.None)
                    {
                        NotUseReason = "含储值支付才能使用";
                        return false;
                    }
                }
                else if (RewardConfig.PaymentLimitType == PaymentLimitType.OnlyOrderPay)//线上线下都可以
                {
                    if (memberPayStatus != MemberPayStatus.All)
                    {
                        NotUseReason = "仅储值支付才能使用";
                        return false;
                    }
                }
            }

            return true;
        }

        public override bool CanApply(PromoContext context, PromoState state)
        {
            // 复用Do方法的校验逻辑
            var order = context.Order;
            var orderItems = context.OrderItems;
            var productPromoMaps = state.ProductPromoMaps;
            var cardInfo = context.CardInfo;
            var memberPayStatus = context.MemberPayStatus;
            var holidays = context.Holidays;

            if (cardInfo == null)
            {
                NotUseReason = "没有会员卡";
                return false;
            }

            // 检查范围条件
            if (!CanApplyByScope(order, memberPayStatus, cardInfo, holidays))
            {
                return false;
            }

            // 执行批量校验
            var promoItems = state.ItemAppliedAmount;
            // DoBatch serves as a dry run here: it only reads the maps and its results are
            // discarded, but it still updates NotUseReason.
            if (!DoBatch(orderItems.ToList(), productPromoMaps, promoItems, cardInfo, state, out _))
            {
                return false;
            }

            NotUseReason = string.Empty;
            return true;
        }
    }
}
