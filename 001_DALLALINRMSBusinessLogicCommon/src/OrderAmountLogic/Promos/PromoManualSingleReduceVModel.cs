/*
 * Applies a fixed manual reduction to each order line whose UId is in OrderItemIds. For each
 * selected line, Apply collects the sub-lines that allow discount and caps the reduction at their
 * remaining total. It spreads the reduction over them in proportion, records the entries in
 * PromoItemMaps and registers the promo under each line id in ProductPromoMaps. Its identity comes
 * from FixedActivityData.POS_SINGLE_REDUCE, and it is shared with every other kind of promo. Its
 * scope and context checks always pass, so the line filters in Apply and CanApply(order, item) are
 * the only gates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionActivity.Promotion;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.BusinessLogicCommon.Interfaces;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos
{
    public class PromoManualSingleReduceVModel : PromoBaseSystemVModel
    {

        /// <summary>
        /// 优惠活动ID
        /// 改写父类时是Replace的
        /// </summary>
        public override long Id => FixedActivityData.POS_SINGLE_REDUCE.Id;

        /// <summary>
        /// 改写父类时是Replace的
        /// </summary>
        public override int ActivityType => FixedActivityData.POS_SINGLE_REDUCE.ActivityType;


        /// <summary>
        /// 改写父类时是Replace的
        /// </summary>
        public override string ActivityTypeName => FixedActivityData.POS_SINGLE_REDUCE.ActivityTypeName;

        /// <summary>
        /// 改写父类时是Replace的
        /// </summary>
        public override string Name => FixedActivityData.POS_SINGLE_REDUCE.Name;



        /// <summary>
        /// 会员优惠关系
        /// </summary>
        public override PromoRelationType MemberPromoRelationType => PromoRelationType.Shared;

        /// <summary>
        /// 系统优惠关系
        /// </summary>
        public override PromoRelationType SystemPromoRelationType => PromoRelationType.Shared;

        /// <summary>
        /// 单品优惠关系
        /// </summary>
        public override PromoRelationType ActivityPromoRelationType => PromoRelationType.Shared;

        /// <summary>
        /// 优惠券优惠关系
        /// </summary>
        public override PromoRelationType CouponPromoRelationType => PromoRelationType.Shared;

        /// <summary>
        /// 提货卡优惠关系
        /// </summary>
        public override PromoRelationType PayCouponPromoRelationType => PromoRelationType.Shared;

        /// <summary>
        /// 默认优先级
        /// </summary>
        public override int DefaultPriority => 4;



        /// <summary>
        /// UIds of the lines picked for the reduction; Apply and CanApply(order, item) compare them
        /// with each line's UId, not its Id.
        /// </summary>
        public List<string> OrderItemIds { get; set; } = [];




        public override string UniqueId { get; set; }

        /// <summary>
        /// 优惠代码：一单手动优惠（折让）
        /// </summary>
        public override PromotionCode PromoCode => PromotionCode.POS_SINGLE_MANUAL_REDUCE;

        /// <summary>
        /// 手动单品优惠：只进主菜，不用拆分直接计算
        /// </summary>
        /// <param name="context"></param>
        /// <param name="state"></param>
        internal override void Apply(PromoContext context, PromoState state)
        {
            var orderItems = context.OrderItems;
            var productPromoMaps = state.ProductPromoMaps;
            var promoItemMaps = state.PromoItemMaps;
            var promoItems = state.ItemAppliedAmount;

            var promotions = new List<ItemPromoVModel>();
            foreach (var item in orderItems)
            {
                // Skips returned lines, unselected lines, non-dish lines and set-meal children;
                // children are reached through their main line below.
                if (item.IsReturn == 1 || !OrderItemIds.Contains(item.UId) || item.ItemType != OrderDishItemType.Dish || item.PackageFlag == OrderDishPackageFlag.Child)
                {
                    continue;
                }

                if (!item.DishConfig.IsManualDiscount)
                {
                    continue;
                }


                //优惠订单行已经命中了其他活动，并和该优惠为互斥
                if (productPromoMaps.TryGetValue(item.Id, out var itemPromos))
                {
                    // A mutex rule or a refusal from CanApplyRule skips only this line and leaves
                    // its reason in NotUseReason; the other selected lines are still processed.
                    if (ExistMutexRule(itemPromos, out var dupItem))
                    {
                        NotUseReason = $"与[{dupItem.Name}]不能同享";
                        continue;
                    }

                    if (!CanApplyRule(itemPromos, out var appliedPromo))
                    {
                        NotUseReason = $"适用菜品已命中与当前优惠互斥的优惠:[{appliedPromo.Name}]";
                        continue;
                    }
                }

                var allItems = new List<OrderItemData>();

                // Main lines are dropped from the lines GetItemAllSubItems collects, so a set meal
                // is reduced through its children; the main line itself is handled at the end.
                OrderModel.GetItemAllSubItems(allItems, item);

                //子菜品不是主品的都直接参与优惠计算
                var currentItems = allItems.Where(x => x.PackageFlag != OrderDishPackageFlag.Main);

                var promoDishItems = new List<OrderItemData>();
                // A dish joins only if it allows manual discount, and it then brings its cooking
                // lines along whether or not they allow it. Feeding and packing box lines need
                // their own flag.
                foreach (var dishItem in currentItems.Where(x => x.ItemType == OrderDishItemType.Dish))
                {
                    if (dishItem.DishConfig.IsManualDiscount)
                    {
                        promoDishItems.Add(dishItem);
                        promoDishItems.AddRange(currentItems.Where(x => x.ItemType == OrderDishItemType.Cooking && x.ParentItemId == dishItem.Id));
                    }
                }

                promoDishItems.AddRange(currentItems.Where(x => x.ItemType == OrderDishItemType.Feeding && x.DishConfig.IsManualDiscount));
                promoDishItems.AddRange(currentItems.Where(x => x.ItemType == OrderDishItemType.PackingBox && x.DishConfig.IsManualDiscount));
                // Remaining amount of the chosen lines after earlier promos.
                decimal dishTotal = promoDishItems.Sum(x => x.ItemOriginAmount - promoItems.GetValueOrDefault(x.Id));

                //优惠金额最大只能为他们的整体价格
                var itemReduce = Math.Min(PromoValue, dishTotal);

                // Checked before the division; since itemReduce is the smaller of the two, a
                // positive itemReduce means dishTotal is positive too.
                if (itemReduce <= 0 || !promoDishItems.Any())
                {
                    continue;
                }

                // For example, PromoValue 10 on 40 left gives 0.25, while PromoValue 30 on 20 left
                // is capped to 20 and gives 1.
                var itemRatio = itemReduce / dishTotal;

                //按比例将优惠金额平摊到每个子菜上
                var promoItemDatas = ItemCalcPromoAmount(itemRatio, promoItems, itemReduce, -99, promoDishItems);
                promotions.AddRange(promoItemDatas);


                //如果优惠菜品行是套餐主菜，则将优惠提取并抵消主菜金额
                if (item.PackageFlag == OrderDishPackageFlag.Main)
                {
                    NotShareDirectlyToItem([item], itemReduce, promotions, promoItems, 0);
                }
            }

            // No entry is created for this promo when no line received a reduction.
            if (promotions.Count == 0)
            {
                return;
            }

            if (!promoItemMaps.ContainsKey(this))
            {
                promoItemMaps[this] = [];
            }
            promoItemMaps[this].AddRange(promotions);

            // Each affected line id, children included, lists this promo so that later promos'
            // conflict checks see it.
            foreach (var promoItem in promotions)
            {
                if (!productPromoMaps.TryGetValue(promoItem.Id, out var maps))
                {
                    maps = [];
                    productPromoMaps[promoItem.Id] = maps;
                }
                maps.Add(this);
            }
        }

        /// <summary>
        /// True only for a selected OrderItemData whose dish allows manual discount.
        /// </summary>
        public override bool CanApply(OrderData order, IOrderItem item)
        {

            //只有行项目的折让才会计算
            if (item is OrderItemData orderDish)
            {
                if (!orderDish.DishConfig.IsManualDiscount)
                {
                    return false;
                }

                if (OrderItemIds.Contains(orderDish.UId))
                {
                    return true;
                }
            }
            return false;
        }

        public override bool CanApplyByScope(OrderData order, MemberPayStatus memberPayStatus, CardVModel cardInfo, List<DateTime> holidays)
        {
            // No time, channel or card limits apply to a manual reduction.
            return true;
        }

        public override bool CanApply(PromoContext context, PromoState state)
        {
            // Always accepted; whether any line is reduced is decided in Apply.
            return true;
        }
    }
}
