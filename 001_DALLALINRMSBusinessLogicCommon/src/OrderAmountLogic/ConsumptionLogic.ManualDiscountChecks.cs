/*
 * Attaches or clears a member card on the consumption, looks up and reprices order items, and
 * answers what-if questions about whole-order discounts, item discounts, frees, returns and promo
 * activities. The what-if methods run the candidate action on a clone made by DeepClone or
 * DeepCloneShallow rather than on this instance, recalculate the clone, and then read its promos,
 * its payable amount, or the promo keys kept by its PromoEngine. Conflict checks pass the current
 * ConsumptionPromos and the clone's PromoOfItems keys to ComparePromoData and return the promo
 * names it reports. ChangeItemPrice and CancelWholeOrderManualDiscount change this instance and
 * then call CalcConsumptionAmount.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.BusinessLogicCommon.Exceptions;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic
{
    public partial class ConsumptionLogic
    {
        /// <summary>
        /// Copies the card's member, card, card type and level fields onto Consumption. With a null
        /// card each string field becomes empty and each id becomes 0, which detaches the member.
        /// </summary>
        public void UseMemberCard(CardDetailVModel card, MemberLoginType usedFromType, bool hasCheckCardPwd = false)
        {

            Consumption.MemberMobile = card?.Mobile ?? "";
            Consumption.MemberName = card?.MemberName ?? "";
            // CardExtra holds the serialized card, and is set to an empty string instead of
            // serializing a null card.
            Consumption.CardExtra = card == null ? string.Empty : SerializeMemberCard(card);
            Consumption.CardId = card?.CardId ?? 0;
            Consumption.CardNo = card?.CardFaceNo ?? "";
            Consumption.CardTypeId = card?.CardTypeId ?? 0;
            Consumption.CardTypeName = card?.CardTypeName ?? "";
            Consumption.MemberId = card?.MemberId ?? 0;
            Consumption.LevelId = card?.LevelId ?? 0;
            Consumption.LevelName = card?.LevelName ?? string.Empty;

            // cardInfo is assigned even when card is null. The null-forgiving operator only
            // silences the compiler, so the field can hold null.
            cardInfo = card!;

            // The equities card is cleared only when the card is removed. Attaching a new card
            // leaves the current equities card fields unchanged.
            if (card == null)
            {
                Consumption.EquitiesCardId = 0;
                Consumption.EquitiesCardName = string.Empty;
            }
            // MainOrder receives the same arguments, including a null card, so it can mirror the
            // attach or detach.
            MainOrder.UseMemberCard(card, usedFromType, hasCheckCardPwd);
        }

        /// <summary>
        /// 根据订单菜品Id 获取菜品信息
        /// </summary>
        public OrderItemData? GetOrderItemById(long itemId)
        {
            // Returns null when no item has this id.
            OrderItemData? firstOrDefault = OrderItems.FirstOrDefault(t => t.Id == itemId);
            return firstOrDefault ?? null;
        }

        /// <summary>
        /// 根据独立标识获取菜品集合
        /// </summary>
        /// <param name="groupUniFlag">整单改价的标记id为:FreeChangePrice</param>
        public List<OrderItemData> GetOrderItemByUniFlag(string groupUniFlag)
        {
            return OrderItems.FindAll(t => t.GroupUniFlag == groupUniFlag);
        }

        /// <summary>
        /// 更改菜品价格
        /// </summary>
        /// <param name="groupUniFlag">整单改价的标记id为:FreeChangePrice</param>
        public void ChangeItemPrice(string groupUniFlag, ChangePriceExtraVModel priceExtra)
        {
            // The query is lazy and is evaluated again by Any and by the foreach.
            IEnumerable<OrderItemData> itemDatas = OrderItems.Where(t => t.GroupUniFlag == groupUniFlag);

            if (itemDatas.Any())
            {
                foreach (OrderItemData item in itemDatas!)
                {
                    // Each item is routed to the OrderModel whose order id matches the item's
                    // OrderId. That order must be in Orders, otherwise the dereference throws.
                    Orders.FirstOrDefault(t => t.Order.Id == item.OrderId)!.ChangeOrderItemPrice(item.Id, priceExtra);
                }
            }

            // Recalculation runs even when no item carried the flag.
            CalcConsumptionAmount();
        }

        /// <summary>
        /// Sets the same price on every given item through its owning order. Items whose order is
        /// not in Orders are skipped silently, and totals are not recalculated here.
        /// </summary>
        public void AutoChangeOriginalItemPrice(IEnumerable<OrderItemData> items, decimal price)
        {
            foreach (OrderItemData item in items)
            {
                OrderModel? order = Orders.FirstOrDefault(t => t.Order.Id == item.OrderId);
                order?.SetDishPrice(item.Id, price);
            }
        }

        #region 优惠方法：整单优惠

        /// <summary>
        /// 是否存在整单优惠
        /// </summary>
        public bool ExistsWholeOderManualDiscount()
        {
            // Besides the two POS manual codes, this also counts the full-reduce and
            // whole-discount activities. ConsumptionPromos is assumed non-null here.
            return ConsumptionPromos!.Any(t =>
                    (
                    t.PromoCode == PromotionCode.POS_WHOLE_MANUAL_REDUCE
                    || t.PromoCode == PromotionCode.POS_WHOLE_MANUAL_DISCOUNT
                    || t.PromoCode == PromotionCode.ACTIVITE_FULL_REDUCE
                    || t.PromoCode == PromotionCode.ACTIVITE_WHOLE_DISCOUNT
                    ));
        }

        /// <summary>
        /// 取消整单优惠券
        /// </summary>
        public void CancelWholeOrderManualDiscount()
        {
            // Only the two POS manual codes are removed. Activity-based whole-order promos stay,
            // so ExistsWholeOderManualDiscount may still return true afterwards.
            ConsumptionPromos.RemoveAll(p => p.PromoCode is PromotionCode.POS_WHOLE_MANUAL_DISCOUNT or PromotionCode.POS_WHOLE_MANUAL_REDUCE);

            CalcConsumptionAmount();
        }

        /// <summary>
        /// 获取可能的财务账的优惠金额
        /// </summary>
        public decimal GetMaxManualOrderDiscountAmount(bool isForce)
        {
            // Applies a Discount-type manual discount with value 0 to a clone. The
            // TotalPromoAmount of the clone's resulting POS_WHOLE_MANUAL_DISCOUNT promo is then
            // returned as the maximum.
            ConsumptionLogic consumptionLogicCpy = DeepCloneShallow();
            consumptionLogicCpy.SetOrderManualDiscount(new ManualOrderDiscountParamVModel()
            {
                Type = ManualOrderDiscountParamVModel.DiscountType.Discount,
                DiscountOrAmount = 0,
                IsForce = isForce,
            });
            // The recalculation is what fills in the promo's TotalPromoAmount before it is read.
            consumptionLogicCpy.CalcConsumptionAmount();
            // 获取当前最大值
            ConsumptionPromoData? result = consumptionLogicCpy.ConsumptionPromos?.FirstOrDefault((t) => t.PromoCode == PromotionCode.POS_WHOLE_MANUAL_DISCOUNT);
            // No whole-order manual discount promo on the copy means nothing could be
            // discounted, so the result is 0.
            if (result is null) return 0;
            return result.TotalPromoAmount;
        }

        /// <summary>
        /// 获取结算金额 (整单负折扣，负金额，不要求优惠类型)
        /// </summary>
        /// <param name="promoType">1百分比，2 减价</param>
        public decimal GetEstimateConsumptionAmount(bool isForce, int promoType, decimal promoValue)
        {
            ConsumptionLogic consumptionLogicCpy = DeepCloneShallow();
            // Only promoType 1 selects a Discount. Any other value, for example 2 or 3, is treated
            // as Reduce. The clone's NeedPayAmount after recalculation is returned.
            if (promoType == 1)
            {
                // 折扣
                consumptionLogicCpy.SetOrderManualDiscount(new ManualOrderDiscountParamVModel()
                {
                    Type = ManualOrderDiscountParamVModel.DiscountType.Discount,
                    DiscountOrAmount = promoValue,
                    IsForce = isForce,
                });
            }
            else
            {
                // 减钱
                consumptionLogicCpy.SetOrderManualDiscount(new ManualOrderDiscountParamVModel()
                {
                    Type = ManualOrderDiscountParamVModel.DiscountType.Reduce,
                    DiscountOrAmount = promoValue,
                    IsForce = isForce,
                });
            }
            consumptionLogicCpy.CalcConsumptionAmount();
            return consumptionLogicCpy.NeedPayAmount;
        }

        /// <summary>
        /// 检索冲突
        /// </summary>
        public List<string> CheckManualFreeOrderPromoConflict(FreeOrderParamVModel param)
        {
            // Frees the whole order on a clone and recalculates promos only, so the clone's
            // PromoEngine shows which promos still apply.
            ConsumptionLogic consumptionLogicCpy = DeepClone();
            consumptionLogicCpy.FreeWholeOrderItem(param);
            consumptionLogicCpy.CalcConsumptionAmount(onlyCalPromo: true);
            // A null ConsumptionPromos, PromoEngine, PromoOfItems or comparison result falls back
            // to an empty list, so callers never get null.
            return ComparePromoData(ConsumptionPromos ?? new(), consumptionLogicCpy.PromoEngine?.PromoOfItems?.Keys.ToList() ?? new())?.Select(t => t.PromoName).ToList() ?? new();
        }

        /// <summary>
        /// Private wrapper that delegates the whole-order free to ManualOrderFree.
        /// </summary>
        private void FreeWholeOrderItem(FreeOrderParamVModel param)
        {
            ManualOrderFree(param);
        }

        /// <summary>
        /// 检索冲突
        /// </summary>
        public List<string> CheckManualOrderDiscountPromoConflict(ManualOrderDiscountParamVModel val)
        {
            ConsumptionLogic consumptionLogicCpy = DeepClone();
            // SetOrderManualDiscount takes onlyCalPromo itself, so unlike the item checks there is
            // no separate CalcConsumptionAmount call.
            consumptionLogicCpy.SetOrderManualDiscount(val, onlyCalPromo: true);
            return ComparePromoData(ConsumptionPromos ?? new(), consumptionLogicCpy.PromoEngine?.PromoOfItems?.Keys.ToList() ?? new())?.Select(t => t.PromoName).ToList() ?? new();
        }
        #endregion

        #region 优惠方法：菜品优惠

        /// <summary>
        /// 检索冲突
        /// </summary>
        public List<string> CheckManualItemDiscountPromoConflict(ManualItemDiscountParamVModel val)
        {
            ConsumptionLogic consumptionLogicCpy = DeepClone();
            // Applies the item discount on the clone first, then recalculates promos only.
            consumptionLogicCpy.SetItemManualDiscount(val);
            consumptionLogicCpy.CalcConsumptionAmount(onlyCalPromo: true);
            return ComparePromoData(ConsumptionPromos ?? new(), consumptionLogicCpy.PromoEngine?.PromoOfItems?.Keys.ToList() ?? new())?.Select(t => t.PromoName).ToList() ?? new();
        }

        /// <summary>
        /// 检索冲突
        /// </summary>
        public List<string> CheckManualItemFreePromoConflict(ManualPresentParamVModel val)
        {
            ConsumptionLogic consumptionLogicCpy = DeepClone();
            // Same pattern for presenting an item for free.
            consumptionLogicCpy.OrderItemPresent(val);
            consumptionLogicCpy.CalcConsumptionAmount(onlyCalPromo: true);
            return ComparePromoData(ConsumptionPromos ?? new(), consumptionLogicCpy.PromoEngine?.PromoOfItems?.Keys.ToList() ?? new())?.Select(t => t.PromoName).ToList() ?? new();
        }


        /// <summary>
        /// 检索冲突
        /// </summary>
        public List<string> CheckReturnOrderItemPromoConflict(ReturnOrderItemParamVModel val)
        {
            ConsumptionLogic consumptionLogicCpy = DeepClone();
            // Same pattern for returning an item.
            consumptionLogicCpy.ReturnOrderItem(val);
            consumptionLogicCpy.CalcConsumptionAmount(onlyCalPromo: true);
            return ComparePromoData(ConsumptionPromos ?? new(), consumptionLogicCpy.PromoEngine?.PromoOfItems?.Keys.ToList() ?? new())?.Select(t => t.PromoName).ToList() ?? new();
        }
        #endregion

        #region 优惠方法：推广优惠活动
        /// <summary>
        /// 检索冲突
        /// </summary>
        public List<string> CheckPromoActivityPromoConflict(long activityId)
        {
            ConsumptionLogic consumptionLogicCpy = DeepClone();
            // ManualUsePromoActivity recalculates promos itself through onlyCalPromo.
            consumptionLogicCpy.ManualUsePromoActivity(activityId, equitiesCard: null, onlyCalPromo: true);
            return ComparePromoData(ConsumptionPromos ?? new(), consumptionLogicCpy.PromoEngine?.PromoOfItems?.Keys.ToList() ?? new())?.Select(t => t.PromoName).ToList() ?? new();
        }
        /// <summary>
        /// 检索冲突
        /// </summary>
        public List<string> CheckPromoActivityPromoConflict(long activityId, MemberEquitiesCardVModel? equitiesCard = null)
        {
            ConsumptionLogic consumptionLogicCpy = DeepClone();
            // The activity is applied without an equities card, and the given card is then applied
            // separately through UseEquitiesCard on the clone.
            consumptionLogicCpy.ManualUsePromoActivity(activityId, equitiesCard: null, onlyCalPromo: true);
            consumptionLogicCpy.UseEquitiesCard(equitiesCard);
            return ComparePromoData(ConsumptionPromos ?? new(), consumptionLogicCpy.PromoEngine?.PromoOfItems?.Keys.ToList() ?? new())?.Select(t => t.PromoName).ToList() ?? new();
        }

        /// <summary>
        /// Finds a member price activity that CheckIsAllowUsePromo accepts and reports its id
        /// through activityId. It throws BusinessLogicException when no such activity exists or
        /// none is allowed.
        /// </summary>
        public List<string> CheckMemberPriceActivityPromoConflict(out long activityId)
        {
            activityId = 0;

            // Only member price activities are considered; a null TotalPromoActivites is
            // treated the same as an empty one and throws.
            IEnumerable<PromoBaseVModel>? memberDayActivity = TotalPromoActivites?.Where(t => t.PromoCode == PromotionCode.ACTIVITE_MEMBER_PRICE);

            if (memberDayActivity == null || !memberDayActivity.Any())
            {
                throw new BusinessLogicException("没有会员日活动");
            }

            PromoBaseVModel? curPromoActivity = null;

            foreach (PromoBaseVModel? t in memberDayActivity)
            {
                // The first allowed activity in sequence order wins, and errorMsg is discarded.
                if (CheckIsAllowUsePromo(t, out string errorMsg))
                {
                    curPromoActivity = t;
                    break;
                }
            }

            if (curPromoActivity == null)
            {
                throw new BusinessLogicException("没有可用会员价活动");
            }

            // The clone is made only after an allowed activity is found, so the throwing paths
            // never clone.
            ConsumptionLogic consumptionLogicCpy = DeepClone();
            consumptionLogicCpy.ManualUsePromoActivity(curPromoActivity.Id, equitiesCard: null, onlyCalPromo: true);
            activityId = curPromoActivity.Id;
            return ComparePromoData(ConsumptionPromos ?? new(), consumptionLogicCpy.PromoEngine?.PromoOfItems?.Keys.ToList() ?? new())?.Select(t => t.PromoName).ToList() ?? new();
        }
        #endregion
    }
}
