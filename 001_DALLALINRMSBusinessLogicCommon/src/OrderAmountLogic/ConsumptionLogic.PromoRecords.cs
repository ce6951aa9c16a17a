/*
 * Builds and maintains the order's promotion records (ConsumptionPromoData) in the
 * ConsumptionPromos list for automatic activities, coupons, manual gifts and single-dish manual
 * discounts or reductions, and turns stored records back into promotion view models. Each record
 * starts from ApplyPromoItem(Consumption), gets its identity and type fields filled, and stores
 * the serialized promotion model in its extra info through RefreshExtraVm. Manual operations are
 * keyed by an item group flag: setting one first removes the group's existing Manual records, and
 * cancelling one removes them. Ordering lives in SortIndex: records from CreatePromoRecord go
 * last, while manual gift and single-dish records go first and push every other record up by one.
 */
using MessagePack;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Exceptions;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon;

using ZstdSharp;
using KellermanSoftware.CompareNetObjects;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Channels;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using System.Runtime.CompilerServices;
using MessagePack.Resolvers;
using System.Collections.Concurrent;
using TinyPinyin;
using static DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams.ManualItemDiscountParamVModel;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic
{
    /// <summary>
    /// 整单消费逻辑
    /// </summary>
    public partial class ConsumptionLogic
    {
        /// <summary>
        ///CreatePromoRecord
        /// </summary>
        private void CreatePromoRecord(PromoBaseVModel activity, List<ItemPromoVModel> promoItems)
        {
            // Only promotion types up to CouponBatch in the enum's order get a record; any type
            // ordered after it is ignored.
            if (activity.PType > OrderPromoType.CouponBatch)
            {
                return;
            }
            // A record is reused when one with the same promo type and activity id exists, so
            // applying the same activity again updates its amounts instead of adding a duplicate.
            var promoData = ConsumptionPromos.FirstOrDefault(p =>
                p.PromoType == activity.PType && p.ActivityId == activity.Id);
            if (promoData == null)
            {
                //忽略不满足的优惠券
                if (activity.PType == OrderPromoType.Coupon)
                {
                    // A coupon with no existing record is skipped here, so this path only updates
                    // coupon records that were created earlier.
                    return;
                }
                promoData = CreateOrderPromo(activity);
                // This overwrites the type that CreateOrderPromo derived from the class, so the
                // record takes the caller's PType.
                promoData.PromoType = activity.PType;
                // New records go after all existing ones, e.g. with sort indexes 0, 1 and 4 the
                // new record gets 5; the first record of an empty list gets 0.
                promoData.SortIndex = ConsumptionPromos.Count > 0 ? ConsumptionPromos.Max(p => p.SortIndex) + 1 : 0; //后面表示的是和老版一致方便查看
                ConsumptionPromos.Add(promoData);
            }
            if (promoData != null)
            {
                // 优惠券编辑历史编号/类型赋值
                if (activity is BaseCouponVModel coupon)
                {
                    // Coupon usage counts are copied on every call, so the record follows the
                    // coupon's current and real used numbers.
                    promoData.CurrentUseNum = coupon.CurrentUsedNum;
                    promoData.ExtraVm.RealUsedCouponNum = coupon.RealUsedNum;
                }
                promoData.ExtraVm.PromoItems = promoItems;
                // The activity is serialized again after it has been applied, so the stored promo
                // info holds its latest state.
                promoData.ExtraVm.PromoInfo = ConsumptionPromoData.SerializePromoInfo(activity);
                promoData.RefreshExtraVm(promoData.ExtraVm);
                // Comp-item (feeding, cooking, box) and sub-item amounts are kept apart. With
                // promo items of 3 (comp), 2 (sub) and 1 (sub), CompItemPromoAmount is 3 and
                // SubItemPromoAmount is 3.
                promoData.CompItemPromoAmount = promoItems.Where(p => IsCompItem(p)).Sum(p => p.PromoAmount);
                promoData.SubItemPromoAmount = promoItems.Where(p => !IsCompItem(p)).Sum(p => p.PromoAmount);
                // The total is both parts, 3 + 3 = 6 with the items above.
                promoData.TotalPromoAmount = promoData.ItemPromoAmount = promoData.CompItemPromoAmount + promoData.SubItemPromoAmount;
            }
        }

        /// <summary>
        /// CreateCouponPromo
        /// </summary>
        /// <param name="coupon"></param>
        /// <param name="usedNum"></param>
        public ConsumptionPromoData CreateCouponPromo(BaseCouponVModel coupon, int usedNum)
        {
            // Coupon records are marked manual (IsManual = 1), and CastToPromoVM turns that back
            // into IsManualApply on the view model.
            var promoData = ApplyPromoItem(Consumption);
            promoData.ActivityId = coupon.Id;
            promoData.ActivityName = coupon.Name;
            promoData.ActivityType = coupon.ActivityType;
            promoData.ActivityTypeName = coupon.ActivityTypeName;
            promoData.ActivityUniqueId = coupon.UniqueId;
            promoData.PromoCode = coupon.PromoCode;
            promoData.PromoName = coupon.ActivityTypeName;
            promoData.PromoType = OrderPromoType.Coupon;
            promoData.Reason = string.Empty;
            promoData.AuthName = string.Empty;
            promoData.CreatedName = string.Empty;
            promoData.IsManual = 1;
            promoData.ItemBatchId = string.Empty;
            // The coupon's Id is written both as ActivityId and as CouponId.
            promoData.CouponId = coupon.Id;
            promoData.CouponNo = coupon.CouponNo;
            promoData.CurrentUseNum = usedNum;
            promoData.CouponTemplateId = coupon.TemplateRecordId;
            promoData.CouponTemplateName = coupon.TemplateName;
            promoData.CouponType = (int)coupon.CouponType;
            // The config lookup is attached to the coupon before it is serialized into the extra
            // info.
            coupon.GetConfigFunc = GetOrAddPromoConfig<object>;
            // CouponTradeNo takes the first trade number on the consumption, or the default value
            // when there is none.
            promoData.RefreshExtraVm(new PromoExtraInfoVModel()
            {
                CouponTradeNo = Consumption.BizExtraVm.CouponTradeNos.FirstOrDefault(),
                CouponGroupId = coupon.GroupId,
                PromoInfo = ConsumptionPromoData.SerializePromoInfo(coupon),
            });
            return promoData;
        }

        /// <summary>
        /// Builds an unsaved record for an automatic activity; the caller adds it to
        /// ConsumptionPromos and may overwrite its PromoType.
        /// </summary>
        public ConsumptionPromoData CreateOrderPromo(PromoBaseVModel activity)
        {
            var promoData = ApplyPromoItem(Consumption);
            promoData.ActivityId = activity.Id;
            promoData.ActivityName = activity.Name;
            promoData.ActivityType = activity.ActivityType;
            promoData.ActivityTypeName = activity.ActivityTypeName;
            promoData.ActivityUniqueId = activity.UniqueId;
            promoData.PromoCode = activity.PromoCode;
            promoData.PromoName = activity.ActivityTypeName;
            // These promotion codes count as whole-order promotions; every other code is recorded
            // per item.
            if (activity.PromoCode == PromotionCode.ACTIVITE_CATEGORY_DISCOUNT ||
                activity.PromoCode == PromotionCode.ACTIVITE_WHOLE_DISCOUNT ||
                activity.PromoCode == PromotionCode.POS_FREE_ORDER ||
                activity.PromoCode == PromotionCode.POS_AUTO_ROUNDOFF ||
                activity.PromoCode == PromotionCode.POS_MANUAL_ROUNDOFF ||
                activity.PromoCode == PromotionCode.ELEME_PROMO ||
                activity.PromoCode == PromotionCode.MEITUAN_MERCHANT_PROMO
                )
            {
                promoData.PromoDimension = PromoDimensionType.WholeOrder;
            }
            else
            {
                promoData.PromoDimension = PromoDimensionType.Item;
            }
            // PromoActivity is the default when none of the class checks below match.
            promoData.PromoType = OrderPromoType.PromoActivity;
            // The generic definition of the base type is compared with the open generic, so a
            // closed base such as PromoBaseMemberActivityVModel<X,Y> matches its branch.
            if (activity.GetType().BaseType is { IsGenericType: true } activityBase && activityBase.GetGenericTypeDefinition() == typeof(PromoBaseActivityVModel<,>))
            {
                promoData.PromoType = OrderPromoType.PromoActivity;
            }
            else if (activity.GetType().BaseType is { IsGenericType: true } memberBase && memberBase.GetGenericTypeDefinition() == typeof(PromoBaseMemberActivityVModel<,>))
            {
                promoData.PromoType = OrderPromoType.MemberActivity;
            }
            else if (activity is PromoAutoRoundoffVModel)
            {
                promoData.PromoType = OrderPromoType.System;
            }
            else if (activity is PromoManualRoundoffVModel)
            {
                promoData.PromoType = OrderPromoType.Manual;
            }

            promoData.Reason = string.Empty;
            promoData.AuthName = string.Empty;
            promoData.CreatedName = string.Empty;
            // Automatic activities are recorded as not manual, unlike coupon, gift and single-dish
            // records.
            promoData.IsManual = 0;
            promoData.ItemBatchId = string.Empty;
            // Coupon fields are filled only when the activity is a coupon model, and the template
            // name comes from the coupon's Name.
            if (activity is BaseCouponVModel coupon)
            {
                promoData.CouponId = coupon.CouponId;
                promoData.CouponTemplateId = coupon.TemplateRecordId;
                promoData.CouponNo = coupon.CouponNo;
                promoData.CouponType = (int)coupon.CouponType;
                promoData.CouponTemplateName = coupon.Name;
            }

            activity.GetConfigFunc = GetOrAddPromoConfig<object>;
            promoData.RefreshExtraVm(new PromoExtraInfoVModel()
            {
                PromoInfo = ConsumptionPromoData.SerializePromoInfo(activity)
            });
            return promoData;
        }


        /// <summary>
        /// Restores a promotion view model from a stored record and writes the record's live values
        /// onto it before returning the same object.
        /// </summary>
        public PromoBaseVModel CastToPromoVM(ConsumptionPromoData promo)
        {
            var results = promo.ExtraVm.PromoInfoVm;

            // IsManual is stored as 1 or 0, so any value other than 1 gives false.
            results.IsManualApply = promo.IsManual == 1;
            if (results is BaseCouponVModel coupon)
                coupon.CurrentUsedNum = promo.CurrentUseNum;
            else if (results is PromoAutoRoundoffVModel autoRoundoff)
                autoRoundoff.RoundoffAmount = promo.TotalPromoAmount;
            else if (results is PromoManualRoundoffVModel manualRoundoff)
                manualRoundoff.RoundoffAmount = promo.TotalPromoAmount;
            results.GetConfigFunc = GetOrAddPromoConfig<object>;
            // ApplySortIndex carries the record's position, which keeps the order of the restored
            // models.
            results.ApplySortIndex = promo.SortIndex;
            return results;
        }

        #region 执行-整单减免

        /// <summary>
        /// ItemManualValue
        /// </summary>
        /// <param name="groupUniFlag"></param>
        internal void ItemManualValue(string groupUniFlag)
        {
            // Each order is asked to clear the free state of items in the group before the group's
            // gift records are removed.
            foreach (var order in Orders)
            {
                order.ClearFreeTypeFromUniFlag(groupUniFlag);
            }
            // Records with a null or empty group flag never match, so an empty groupUniFlag
            // removes no records.
            ConsumptionPromos.RemoveAll(p =>
                p.PromoType == OrderPromoType.Manual && string.IsNullOrEmpty(p.ItemGroupUniFlag) == false &&
                p.ItemGroupUniFlag == groupUniFlag);
        }
        /// <summary>
        /// ExecManualPresent
        /// </summary>
        /// <param name="param"></param>
        /// <exception cref="BusinessLogicException"></exception>
        internal void ExecManualPresent(ManualPresentParamVModel param)
        {
            // Gifted items are collected by their new group flag, so each group gets one gift
            // record however many ids map to it.
            var presentItemInfos = new Dictionary<string, List<(string itemUid, decimal originAmount)>>();
            foreach (var (itemId, presentQuantity) in param.ItemIdNumMaps)
            {
                // A zero or negative quantity is skipped without an error.
                if (presentQuantity <= 0)
                {
                    continue;
                }
                if (itemId == 0)
                {
                    throw new BusinessLogicException("赠送参数错误");
                }
                var orderItem = OrderItems.FirstOrDefault(i => i.Id == itemId);
                if (orderItem == null)
                {
                    throw new BusinessLogicException("菜品不存在");
                }
                // An item that is already a gift has its earlier gift undone first, then is looked
                // up again because the group state has changed.
                if (orderItem.FreeType == FreeDishType.Present)
                {
                    ItemManualValue(orderItem.GroupUniFlag);
                    orderItem = OrderItems.FirstOrDefault(i => i.Id == itemId);
                    if (orderItem == null)
                    {
                        throw new BusinessLogicException("菜品不存在");
                    }
                }

                var order = Orders.FirstOrDefault(o => o.Order.Id == orderItem.OrderId);
                // ResetItemNumGive returns the item that holds the gifted quantity, and its group
                // flag is the key used from here on.
                var addedItem = order.ResetItemNumGive(orderItem, presentQuantity, out var _);
                var newGroupUniFlag = addedItem.GroupUniFlag;
                if (presentItemInfos.TryGetValue(newGroupUniFlag, out var existingItems))
                {
                    // For an existing group the added item's uid and origin amount are recorded,
                    // as for the first entry of a group.
                    existingItems.Add((addedItem.UId, addedItem.TotalOriginAmount));
                }
                else
                {
                    presentItemInfos[newGroupUniFlag] = new List<(string, decimal)>
                    {
                        (addedItem.UId, addedItem.TotalOriginAmount)
                    };
                }
            }

            // Runs after all items are processed, so a group that several input ids map to gets
            // one record covering all of them.
            foreach (var (key, value) in presentItemInfos)
            {
                var manualFreeValue = new PromoManualItemFreeVModel()
                {
                    OrderItemIds = value.Select(i => i.itemUid).ToList(),
                    UniqueId = Guid.NewGuid().ToString("N")
                }; //新的优惠
                // Every item carrying the group flag is marked as a gift, not only the items that
                // were added.
                foreach (var ford in OrderItems.Where(f => f.GroupUniFlag == key))
                {
                    ford.FreeType = FreeDishType.Present;
                }
                // param.Amount is overwritten for each group with that group's origin total, e.g.
                // items of 20 and 15 give 35, and that value is stored as OriginValue.
                param.Amount = value.Sum(d => d.originAmount);
                CreateManualPresentPromoRecord(key, param, manualFreeValue);
            }
        }

        /// <summary>
        /// Builds a manual gift record under the fixed POS_FREE activity, tied to one item group.
        /// </summary>
        private void CreateManualPresentPromoRecord(string uniflg,
            ManualPresentParamVModel param,
            PromoManualItemFreeVModel vModel)
        {
            var promoData = ApplyPromoItem(Consumption);
            promoData.ActivityId = FixedActivityData.POS_FREE.Id;
            promoData.ActivityName = FixedActivityData.POS_FREE.Name;
            promoData.ActivityType = FixedActivityData.POS_FREE.ActivityType;
            promoData.ActivityTypeName = FixedActivityData.POS_FREE.ActivityTypeName;
            promoData.PromoDimension = PromoDimensionType.Item;
            promoData.PromoCode = PromotionCode.POS_MANUAL_FREE;
            promoData.ItemPromoAmount = decimal.Zero;
            promoData.PromoName = "手动赠送";
            promoData.Reason = param.ReasonName ?? "";
            promoData.ReasonId = param.ReasonId;
            promoData.AuthId = param.AuthId;
            promoData.AuthName = param.AuthName;
            promoData.CreatedBy = param.OperatorId;
            promoData.CreatedName = param.OperatorName;
            promoData.IsManual = 1;
            promoData.ItemBatchId = string.Empty;
            promoData.PromoType = OrderPromoType.Manual;
            // This assignment is replaced two lines later, so the record's group flag is the
            // uniflg argument.
            promoData.ItemGroupUniFlag = param.UniFlag;
            // The activity unique id matches the UniqueId written into the serialized gift model.
            promoData.ActivityUniqueId = vModel.UniqueId;
            promoData.ItemGroupUniFlag = uniflg;
            promoData.RefreshExtraVm(new PromoExtraInfoVModel()
            {
                PromoInfo = ConsumptionPromoData.SerializePromoInfo(vModel),
                OriginValue = param.Amount.ToString()
            });
            // The new record goes first: existing indexes 0 and 1 become 1 and 2, and the new one
            // takes 0.
            promoData.SortIndex = 0;
            foreach (var o in ConsumptionPromos)
                o.SortIndex++;
            ConsumptionPromos.Add(promoData);
        }

        #endregion
        #region 执行-单品整单万一减免

        /// <summary>
        /// ItemReduceValue 单菜品手动折扣取消
        /// </summary>
        /// <param name="groupUniFlag"></param>
        internal void ItemReduceValue(string groupUniFlag)
        {
            // Only the first item with the flag is checked, and it must be a dish, or the call
            // throws.
            var item = OrderItems.FirstOrDefault(i => i.GroupUniFlag == groupUniFlag);
            if (item == null)
            {
                throw new BusinessLogicException("未找到该菜品");
            }
            if (item.ItemType != OrderDishItemType.Dish)
            {
                throw new BusinessLogicException("未找到该菜品");
            }
            // Only the group's Manual records are removed; nothing on the items themselves is
            // changed here.
            ConsumptionPromos.RemoveAll(p => p.PromoType == OrderPromoType.Manual && string.IsNullOrEmpty(p.ItemGroupUniFlag) == false &&
                p.ItemGroupUniFlag == groupUniFlag);
        }

        /// <summary>
        /// ItemDiscountValueCancel 单菜品手动折扣取消
        /// </summary>
        /// <param name="groupUniFlag"></param>
        internal void ItemDiscountValueCancel(string groupUniFlag)
        {
            // Validates in the same way as ItemReduceValue; a missing group or a non-dish item
            // throws.
            var item = OrderItems.FirstOrDefault(i => i.GroupUniFlag == groupUniFlag);
            if (item == null)
            {
                throw new BusinessLogicException("未找到该菜品");
            }
            if (item.ItemType != OrderDishItemType.Dish)
            {
                throw new BusinessLogicException("未找到该菜品");
            }
            // Removing the group's Manual records is the whole cancel step.
            ConsumptionPromos.RemoveAll(p =>
                p.PromoType == OrderPromoType.Manual && string.IsNullOrEmpty(p.ItemGroupUniFlag) == false &&
                p.ItemGroupUniFlag == groupUniFlag);
        }

        /// <summary>
        /// 减免
        /// </summary>
        /// <param name="param"></param>
        /// <exception cref="BusinessLogicException"></exception>
        internal void SingleHandaleDiscount(ManualItemDiscountParamVModel param)
        {
            if (param.Type == DiscountType.Discount)
            {
                // A discount is a rate strictly between 0 and 10, e.g. 8.5 passes while 0 or 10
                // throw; reduction amounts are not range-checked here.
                if (param.DiscountOrAmount <= 0 || param.DiscountOrAmount >= 10)
                {
                    throw new BusinessLogicException("折扣范围在0到10之间");
                }
            }

            // Groups are handled one at a time, so an error on a later group is thrown after the
            // earlier groups have already changed.
            foreach (var guid in param.GroupUniFlags)
            {
                var items = OrderItems.FindAll(i => i.GroupUniFlag == guid);
                if (items == null || items.Count <= 0)
                {
                    throw new BusinessLogicException("未找到该菜品");
                }
                // Only the first item decides whether the group is a dish and whether manual
                // discount is allowed.
                if (items.FirstOrDefault().ItemType != OrderDishItemType.Dish)
                {
                    throw new BusinessLogicException("未找到该菜品");
                }
                //菜品是否能打折
                if (!items.FirstOrDefault().DishConfig.IsManualDiscount)
                {
                    throw new BusinessLogicException("该菜品不允许手动折扣和减免");
                }
                // Existing Manual records for the group are removed before the new discount or
                // reduction is added, so the group never has two at once.
                ConsumptionPromos.RemoveAll(p =>
                    p.PromoType == OrderPromoType.Manual && string.IsNullOrEmpty(p.ItemGroupUniFlag) == false &&
                    p.ItemGroupUniFlag == guid);
                if (param.Type == DiscountType.Discount)
                {
                    AddManualItemPromotion(items, param);
                }
                else
                {
                    // The reduction cap comes from CalcDishAmount on the first item only, e.g. a
                    // cap of 30 rejects an amount of 35.
                    var maxDiscount = CalcDishAmount(items.FirstOrDefault(), false);
                    if (param.DiscountOrAmount > maxDiscount)
                    {
                        // The group's earlier Manual record was removed above, so an amount that
                        // is rejected here leaves the group with none.
                        throw new BusinessLogicException($"此菜品最高减免金额为{maxDiscount}");
                    }

                    CreateSingleManualPromoRecord(items, param);
                }
            }
        }
        /// <summary>
        /// 创建单菜品折扣处理记录
        /// </summary>
        /// <param name="items"></param>
        /// <param name="param"></param>
        private void CreateSingleManualPromoRecord(List<OrderItemData> items, ManualItemDiscountParamVModel param)
        {
            // The record is built from the group's first item, and the param supplies the
            // promotion code, name and value.
            var promoData = ApplyPromoItem(Consumption, items.FirstOrDefault());
            promoData.ActivityId = FixedActivityData.POS_SINGLE_REDUCE.Id;
            promoData.ActivityName = FixedActivityData.POS_SINGLE_REDUCE.Name;
            promoData.ActivityType = FixedActivityData.POS_SINGLE_REDUCE.ActivityType;
            promoData.ActivityTypeName = FixedActivityData.POS_SINGLE_REDUCE.ActivityTypeName;
            promoData.PromoDimension = PromoDimensionType.Item;
            promoData.PromoCode = param.GetPromMotionCode();
            promoData.ItemPromoAmount = decimal.Zero;
            promoData.PromoName = param.GetPromoName();
            promoData.Reason = param.ReasonName ?? "";
            promoData.ReasonId = param.ReasonId;
            promoData.AuthId = param.AuthId;
            promoData.AuthName = param.AuthName;
            promoData.CreatedBy = param.OperatorId;
            promoData.CreatedName = param.OperatorName;
            promoData.IsManual = 1;
            promoData.ItemBatchId = string.Empty;
            promoData.PromoType = OrderPromoType.Manual;
            // ItemNum adds up the quantities of every item in the group, e.g. 2 and 1 give 3.
            promoData.ItemNum = items.Sum(b => b.ItemNum);
            // A fresh id is generated for each record; the same id is written into the serialized
            // model so that the two can be matched.
            promoData.ActivityUniqueId = Guid.NewGuid().ToString("N");

            //整单唯一属性填充
            promoData.RefreshExtraVm(new PromoExtraInfoVModel()
            {
                OriginValue = param.GetPromoValue().ToString(),
                PromoInfo = ConsumptionPromoData.SerializePromoInfo(new PromoManualSingleReduceVModel
                {
                    OrderItemIds = items.Select(b => b.UId).ToList(),
                    PromoValue = param.GetPromoValue(),
                    UniqueId = promoData.ActivityUniqueId,
                })
            });

            // As with gift records, the new record takes index 0 and every existing record moves
            // up by one.
            promoData.SortIndex = 0;
            foreach (var o in ConsumptionPromos)
                o.SortIndex++;
            ConsumptionPromos.Add(promoData);
        }
        #endregion
    }
}
