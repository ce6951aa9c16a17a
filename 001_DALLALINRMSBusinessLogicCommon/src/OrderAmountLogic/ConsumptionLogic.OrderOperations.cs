/*
 * Keeps the bill-wide state of a consumption in step as staff act on it. Manual promotions are
 * built and inserted into the shared ConsumptionPromos list, where each new entry takes SortIndex
 * 0 and pushes existing entries down, so the newest promo comes first. CalcDishAmount gives the
 * base amount that item-level manual discounts are worked out from. Cancel and return change the
 * consumption, every item and every order together. Marking, locking, item return, reminder and
 * fee operations are sent to each order in Orders, and the ones that change amounts end with
 * CalcConsumptionAmount so totals are refreshed.
 */
using KellermanSoftware.CompareNetObjects;
using MessagePack;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Exceptions;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
/// <summary>
/// 消费
/// </summary>
public partial class ConsumptionLogic
{
    /// <summary>
    /// 手动折扣菜品优惠
    /// </summary>
    /// <param name="orderedItems"></param>
    /// <param name="promotionType"></param>
    private void AddManualItemPromotion(List<OrderItemData> orderedItems, ManualItemDiscountParamVModel promotionType)
    {
        // The promo is built from the first ordered item only; an empty list passes null to
        // ApplyPromoItem.
        var promoItem = ApplyPromoItem(Consumption, orderedItems.FirstOrDefault());
        promoItem.ActivityId = FixedActivityData.POS_SINGLE_DISCOUNT.Id;
        promoItem.ActivityName = FixedActivityData.POS_SINGLE_DISCOUNT.Name;
        promoItem.ActivityType = FixedActivityData.POS_SINGLE_DISCOUNT.ActivityType;
        promoItem.ActivityTypeName = FixedActivityData.POS_SINGLE_DISCOUNT.ActivityTypeName;
        promoItem.PromoDimension = PromoDimensionType.Item;
        promoItem.PromoCode = promotionType.GetPromMotionCode();
        // The discount value is not kept in ItemPromoAmount here; it travels in OriginValue and
        // the serialized PromoInfo below, and the amount starts at 0.
        promoItem.ItemPromoAmount = 0;
        // The count covers every selected item, for example ItemNum 2 and 1 give 3.
        promoItem.ItemNum = orderedItems.Sum(p => p.ItemNum);
        promoItem.PromoName = promotionType.GetPromoName();
        promoItem.Reason = promotionType.ReasonName ?? "";
        promoItem.ReasonId = promotionType.ReasonId;
        promoItem.AuthId = promotionType.AuthId;
        promoItem.AuthName = promotionType.AuthName;
        promoItem.CreatedBy = promotionType.OperatorId;
        promoItem.CreatedName = promotionType.OperatorName;
        promoItem.IsManual = 1;
        promoItem.ItemBatchId = string.Empty;
        promoItem.PromoType = OrderPromoType.Manual;
        // A fresh 32-digit hex Guid is made on each call, so repeated single-item discounts never
        // share an id. The same value is written into PromoInfo.UniqueId so the record and its
        // payload match.
        promoItem.ActivityUniqueId = Guid.NewGuid().ToString("N");
        // PromoInfo stores the UId of every selected item, so the discount is tied to all of them
        // and not only to the first item used above.
        promoItem.RefreshExtraVm(new PromoExtraInfoVModel()
        {
            OriginValue = promotionType.GetPromoValue().ToString(),
            PromoInfo = ConsumptionPromoData.SerializePromoInfo(new PromoManualSingleDiscountVModel()
            {
                OrderItemIds = orderedItems.Select(k => k.UId).ToList(),
                PromoValue = promotionType.GetPromoValue(),
                UniqueId = promoItem.ActivityUniqueId,
            })
        });

        // Existing promos are shifted before the Add, so the new promo stays at 0. For example,
        // indexes 0 and 1 become 1 and 2, and the new one is 0.
        promoItem.SortIndex = 0;
        foreach (var promo in ConsumptionPromos)
        {
            promo.SortIndex++;
        }
        ConsumptionPromos.Add(promoItem);
    }

    /// <summary>
    /// lib库专用方法
    /// 计算菜品的整体原价
    /// 一些手动优惠需要细分原价是多少
    /// </summary>
    /// <param name="item"></param>
    /// <param name="forceAutoDishCalc"></param>
    /// <returns></returns>
    internal decimal CalcDishAmount(OrderItemData item, bool forceAutoDishCalc = false)
    {
        // A returned item counts as 0. For a returned package main, its children and boxes are not
        // visited at all.
        if (item.IsReturn == 1)
        {
            return 0;
        }
        // For a package main item, the main dish counts only if it allows manual discount or the
        // calculation is forced; children and boxes are added recursively, so the same rules apply
        // to each of them.
        if (item.PackageFlag == OrderDishPackageFlag.Main)
        {
            //主菜金额  注意不为座位打包大份、散拼
            var amount = item.DishConfig.IsManualDiscount || forceAutoDishCalc ? item.ItemOriginAmount : 0;
            //子菜金额
            foreach (var child in item.PackageChildItems)
            {
                // Each child goes through this method again, so its own feeds, boxes and cooks are
                // handled by the normal-dish branch below.
                amount += CalcDishAmount(child, forceAutoDishCalc);
            }
            //外带明细金额
            foreach (var box in item.BoxItems)
            {
                // Boxes of a package are also visited recursively, so returned boxes add 0.
                amount += CalcDishAmount(box, forceAutoDishCalc);
            }
            return amount;
        }

        //普通菜品金额：注意 单品（标品、商品）和散拼、座位打包小份，以及打包子菜 计算逻辑
        var dishCalcAmount = item.DishConfig.IsManualDiscount || forceAutoDishCalc ? item.ItemOriginAmount : 0;
        // For a package child its own origin amount is set back to 0, while the feed, box and cook
        // amounts below are still added.
        if (item.PackageFlag == OrderDishPackageFlag.Child)
        {
            //打包子菜不计算配菜金额
            dishCalcAmount = 0;
        }
        //配菜金额
        if (item.FeedItems != null)
        {
            // Each feed is checked against its own IsManualDiscount flag, not the parent's. A
            // parent that is excluded can still contribute its feeds.
            foreach (var feedItem in item.FeedItems)
            {
                if (feedItem.DishConfig.IsManualDiscount || forceAutoDishCalc)
                {
                    dishCalcAmount += feedItem.ItemOriginAmount;
                }
            }
        }
        //外带明细金额
        if (item.BoxItems != null)
        {
            foreach (var boxItem in item.BoxItems)
            {
                if (boxItem.DishConfig.IsManualDiscount || forceAutoDishCalc)
                {
                    dishCalcAmount += boxItem.ItemOriginAmount;
                }
            }
        }
        //做法金额
        if (item.CookItems != null)
        {
            // Cook amounts are added without checking IsManualDiscount or forceAutoDishCalc. A
            // non-discountable 30 dish with a 2 cook therefore yields 2 when the calculation is
            // not forced.
            foreach (var cookItem in item.CookItems)
            {
                dishCalcAmount += cookItem.ItemOriginAmount;
            }
        }
        // Worked example: dish 30 and feed 5 allow discount, feed 3 does not, cook 2. The result
        // is 30 + 5 + 2 = 37, or 40 when the calculation is forced.
        return dishCalcAmount;
    }

    #region 手动优惠

    /// <summary>
    /// 移除所有优惠
    /// </summary>
    internal void RemoveAllPromo()
    {
        // Only FreeProject promos survive, so manual and activity promos alike are removed.
        ConsumptionPromos.RemoveAll(p => p.PromoType != OrderPromoType.FreeProject);
    }

    /// <summary>
    /// 单品整单减免
    /// </summary>
    /// <param name="param"></param>
    internal void ManualOrderReduce(ManualOrderDiscountParamVModel param)
    {
        //移除其他整单优惠
        ConsumptionPromos.RemoveAll(p => p.PromoCode is PromotionCode.POS_WHOLE_MANUAL_DISCOUNT or PromotionCode.POS_WHOLE_MANUAL_REDUCE);
        // No item is passed, so the promo is built at whole-order level.
        var promoItem = ApplyPromoItem(Consumption);
        promoItem.ActivityId = FixedActivityData.POS_WHOLE_REDUCE.Id;
        promoItem.ActivityName = FixedActivityData.POS_WHOLE_REDUCE.Name;
        promoItem.ActivityType = FixedActivityData.POS_WHOLE_REDUCE.ActivityType;
        promoItem.ActivityTypeName = FixedActivityData.POS_WHOLE_REDUCE.ActivityTypeName;
        promoItem.PromoCode = PromotionCode.POS_WHOLE_MANUAL_REDUCE;
        promoItem.PromoName = "手动整单减免";
        promoItem.PromoDimension = PromoDimensionType.WholeOrder;
        // For a reduce, ItemPromoAmount holds the amount to take off. ManualOrderDiscount puts a
        // discount value in the same field.
        promoItem.ItemPromoAmount = param.DiscountOrAmount;
        promoItem.Reason = param.ReasonName ?? "";
        promoItem.ReasonId = param.ReasonId;
        promoItem.AuthId = param.AuthId;
        promoItem.AuthName = param.AuthName;
        promoItem.CreatedBy = param.OperatorId;
        promoItem.CreatedName = param.OperatorName;
        // A fixed id, not a Guid, so every whole-order reduce carries the same ActivityUniqueId.
        promoItem.ActivityUniqueId = "MANUAL_FREE_REDUCE";
        promoItem.IsManual = 1;
        promoItem.ItemBatchId = string.Empty;
        promoItem.PromoType = OrderPromoType.Manual;
        promoItem.RefreshExtraVm(new PromoExtraInfoVModel()
        {
            OriginValue = param.DiscountOrAmount.ToString(),
            ForceManualPromo = param.IsForce,
            PromoInfo = ConsumptionPromoData.SerializePromoInfo(new PromoManualOrderReduceVModel()
            {
                ForceUse = param.IsForce,
                PromoValue = param.DiscountOrAmount
            })
        });
        // The duplicate check runs after the earlier whole-order removal, so it only trips on a
        // reduce that was not matched by that removal; when it trips, the new promo is built but
        // never added.
        if (ConsumptionPromos.Any(p => p.PromoCode == promoItem.PromoCode))
        {
            return;
        }

        // The new promo takes the first sort position after every existing index moves up by one.
        promoItem.SortIndex = 0;
        foreach (var promo in ConsumptionPromos)
        {
            promo.SortIndex++;
        }
        ConsumptionPromos.Add(promoItem);
    }

    /// <summary>
    /// 手动整单优惠
    /// </summary>
    /// <param name="param"></param>
    internal void ManualOrderDiscount(ManualOrderDiscountParamVModel param)
    {
        //移除所有整单优惠
        ConsumptionPromos.RemoveAll(p => p.PromoCode is PromotionCode.POS_WHOLE_MANUAL_DISCOUNT or PromotionCode.POS_WHOLE_MANUAL_REDUCE);
        // Whole-order discount and reduce exclude each other: both codes were removed above before
        // this promo is built.
        var promoItem = ApplyPromoItem(Consumption);
        promoItem.ActivityId = FixedActivityData.POS_WHOLE_DISCOUNT.Id;
        promoItem.ActivityName = FixedActivityData.POS_WHOLE_DISCOUNT.Name;
        promoItem.ActivityType = FixedActivityData.POS_WHOLE_DISCOUNT.ActivityType;
        promoItem.ActivityTypeName = FixedActivityData.POS_WHOLE_DISCOUNT.ActivityTypeName;
        promoItem.PromoCode = PromotionCode.POS_WHOLE_MANUAL_DISCOUNT;
        promoItem.PromoName = "手动整单" + param.DiscountOrAmount.ToString("g0") + "折扣";
        promoItem.PromoDimension = PromoDimensionType.WholeOrder;
        // Here the field holds the discount value that the operator entered, not a money amount.
        promoItem.ItemPromoAmount = param.DiscountOrAmount;
        promoItem.Reason = param.ReasonName ?? "";
        promoItem.ReasonId = param.ReasonId;
        promoItem.AuthId = param.AuthId;
        promoItem.AuthName = param.AuthName;
        promoItem.CreatedBy = param.OperatorId;
        promoItem.CreatedName = param.OperatorName;
        // A fixed id shared by every whole-order discount.
        promoItem.ActivityUniqueId = "MANUAL_ORDER_DISCOUNT";
        promoItem.IsManual = 1;
        promoItem.PromoType = OrderPromoType.Manual;
        promoItem.ItemBatchId = string.Empty;
        promoItem.RefreshExtraVm(new PromoExtraInfoVModel()
        {
            OriginValue = param.DiscountOrAmount.ToString(),
            ForceManualPromo = param.IsForce,
            PromoInfo = ConsumptionPromoData.SerializePromoInfo(new PromoManualOrderDiscountVModel()
            {
                ForceUse = param.IsForce,
                PromoValue = param.DiscountOrAmount
            })
        });

        // Same late duplicate check as the reduce path: after the RemoveAll above, an existing
        // discount with this code blocks the new one, and the new promo is dropped silently.
        if (ConsumptionPromos.Any(p => p.PromoCode == promoItem.PromoCode))
        {
            return;
        }

        // The new promo takes the first sort position after every existing index moves up by one.
        promoItem.SortIndex = 0;
        foreach (var promo in ConsumptionPromos)
        {
            promo.SortIndex++;
        }
        ConsumptionPromos.Add(promoItem);
    }

    /// <summary>
    /// 撤回其他优惠
    /// </summary>
    /// <param name="activityId"></param>
    internal void RevokeActivityPromo(long activityId)
    {
        //所有点菜活动
        var promoList = ConsumptionPromos.Where(p => p.ActivityId == activityId);

        //是否包含手动单品总免
        foreach (var promoData in promoList)
        {
            //包含执行菜品免
            if (promoData.PromoCode == PromotionCode.POS_MANUAL_FREE)
            {
                // promoList is a deferred Where, so it must be walked before the RemoveAll below.
                // Removing first would leave nothing to scan, and free types would stay set. Items
                // whose GroupUniFlag matches a POS_MANUAL_FREE promo of this activity are reset.
                foreach (var order in OrderItems)
                {
                    if (order.GroupUniFlag == promoData.ItemGroupUniFlag)
                    {
                        // Resets the free type of the matched item's collected sub items.
                        FixDishFreeType(order);
                    }
                }
            }
        }

        //移除活动优惠
        ConsumptionPromos.RemoveAll(f => f.ActivityId == activityId);

        //如果撤回的是活动优惠，则代表有撤回活动优惠情况
        if (activityId > 100000000000)
        {
            // Only ids greater than 100000000000 set the flag. The extra model is written back
            // through RefreshExtra so the change is kept on the main order.
            MainOrder.Order.BusinessExtraVm.HasRevokeActivityPromo = true;
            MainOrder.Order.RefreshExtra(MainOrder.Order.BusinessExtraVm);
        }
    }

    /// <summary>
    /// 修正 菜品免类型
    /// </summary>
    /// <param name="item"></param>
    private void FixDishFreeType(OrderItemData item)
    {
        // Sub items are collected through the shared _subItemCache. Each collected entry gets
        // FreeType None.
        var list = new List<OrderItemData>();
        OrderModel.GetItemAllSubItemsCached(_subItemCache, list, item, false, false);
        foreach (var subItem in list)
        {
            subItem.FreeType = FreeDishType.None;
        }
    }

    //总免优惠 :传入优惠id
    internal void ManualOrderFree(long promoId, MemberEquitiesCardVModel? memberEquitiesCardVModel = null)
    {
        // An id not found in totalPromoActivites makes the call a silent no-op.
        var promotion = totalPromoActivites.FirstOrDefault(p => p.Id == promoId);

        if (promotion == null)
            return;

        // A promo for the same activity (revoked ones are removed) blocks a second application,
        // making repeated calls harmless.
        if (ConsumptionPromos.Any(p => p.ActivityId == promotion.Id))
        {
            return;
        }

        //创建活动优惠
        var promoItem = CreateOrderPromo(promotion);
        promoItem.SortIndex = 0;
        promoItem.IsManual = 1;
        // Without a card model the card id is 0 and the name is empty.
        promoItem.EquitiesCardId = memberEquitiesCardVModel?.EquitiesCardId ?? 0;
        promoItem.EquitiesCardName = memberEquitiesCardVModel?.EquitiesName ?? "";
        foreach (var promo in ConsumptionPromos)
        {
            promo.SortIndex++;
        }
        ConsumptionPromos.Add(promoItem);


        //如果是权益卡权益，则代表有撤回活动优惠情况
        if (promoId > 100000000000)
        {
            // Same threshold as in RevokeActivityPromo. The flag is stored on the main order only.
            MainOrder.Order.BusinessExtraVm.HasRevokeActivityPromo = true;
            MainOrder.Order.RefreshExtra(MainOrder.Order.BusinessExtraVm);
        }
    }

    //整单免，只有等额免支持
    internal void ManualOrderFree(FreeOrderParamVModel param)
    {
        // Amounts are taken from Consumption.TotalOriginAmount at call time. This path neither
        // removes nor checks existing promos before adding.
        var promoItem = ApplyPromoItem(Consumption);
        promoItem.ActivityId = FixedActivityData.POS_FREE_ORDER.Id;
        promoItem.ActivityName = FixedActivityData.POS_FREE_ORDER.Name;
        promoItem.ActivityType = FixedActivityData.POS_FREE_ORDER.ActivityType;
        promoItem.ActivityTypeName = FixedActivityData.POS_FREE_ORDER.ActivityTypeName;
        promoItem.PromoCode = PromotionCode.POS_FREE_ORDER;
        promoItem.PromoName = "免单";
        promoItem.PromoDimension = PromoDimensionType.WholeOrder;
        // ItemPromoAmount and TotalPromoAmount are both set to the full origin amount.
        promoItem.ItemPromoAmount = Consumption.TotalOriginAmount;
        promoItem.TotalPromoAmount = Consumption.TotalOriginAmount;
        promoItem.Reason = param.ReasonName ?? "";
        promoItem.ReasonId = param.ReasonId;
        promoItem.AuthId = param.AuthId;
        promoItem.AuthName = param.AuthName;
        promoItem.CreatedBy = param.OperatorId;
        promoItem.CreatedName = param.OperatorName;
        promoItem.IsManual = 1;
        promoItem.ItemBatchId = string.Empty;
        promoItem.PromoType = OrderPromoType.Manual;
        var promoVM = new PromoManualFreeOrderVModel();
        promoItem.RefreshExtraVm(new PromoExtraInfoVModel()
        {
            PromoInfo = ConsumptionPromoData.SerializePromoInfo(promoVM)
        });
        // The unique id comes from the PromoManualFreeOrderVModel instance itself, so the record
        // and the serialized payload carry the same value.
        promoItem.ActivityUniqueId = promoVM.UniqueId;

        promoItem.SortIndex = 0;
        foreach (var promo in ConsumptionPromos)
        {
            promo.SortIndex++;
        }
        ConsumptionPromos.Add(promoItem);
    }

    #endregion

    #region 消费操作

    /// <summary>
    /// 退单
    /// </summary>
    /// <param name="param"></param>
    public void ReturnOrder(ReturnOrderParamVModel param)
    {
        // A return only stamps ModifiedOn. Unlike cancel, it sets no end or bill time and does not
        // recalculate amounts.
        SetCancelOrder(param.ReasonId, param.ReasonName, param.AuthId, param.AuthName, param.OperatorId, param.OperatorName, DiningOrderStatus.Returned);
        Consumption.ModifiedOn = DateTime.Now;
    }

    /// <summary>
    /// 取消订单
    /// </summary>
    /// <param name="param"></param>
    public void CancelOrder(CancelOrderParamVModel param)
    {
        // SetCancelOrder runs first, so the orders copy Consumption.EndTime and BillDate as they
        // were before the next two lines. Those lines then update only the consumption.
        SetCancelOrder(param.ReasonId, param.ReasonName, param.AuthId, param.AuthName, param.OperatorId, param.OperatorName, DiningOrderStatus.Canceled);
        Consumption.EndTime = DateTime.Now;
        Consumption.BillDate = DateTime.Now;
        // Recalculation is forced so amounts reflect the cleared promos and the returned items.
        CalcConsumptionAmount(forceCalcAmount: true);
    }

    /// <summary>
    /// 订单状态变更
    /// </summary>
    /// <param name="cancelReasonId"></param>
    /// <param name="cancelReason"></param>
    /// <param name="cancelAuthId"></param>
    /// <param name="cancelAuthName"></param>
    /// <param name="cancelStaffId"></param>
    /// <param name="cancelStaffName"></param>
    /// <param name="orderStatus"></param>
    private void SetCancelOrder(long cancelReasonId, string cancelReason, long cancelAuthId, string cancelAuthName, long cancelStaffId, string cancelStaffName, DiningOrderStatus orderStatus)
    {
        // The cancel time is taken once here and again per item and per order, so the stamps can
        // differ slightly.
        Consumption.CancelReasonId = cancelReasonId;
        Consumption.CancelReason = cancelReason;
        Consumption.CancelTime = DateTime.Now;
        var extra = new CancelOrderExtraVModel()
        {
            AuthId = cancelAuthId,
            AuthName = cancelAuthName,
            OperatorId = cancelStaffId,
            OperatorName = cancelStaffName
        };
        Consumption.RefreshCancelOrderExtra(extra);
        // Every promo is dropped, FreeProject ones included, unlike RemoveAllPromo.
        ConsumptionPromos.Clear();
        foreach (var item in OrderItems)
        {
            // FreeType is cleared on every item. Return stamps go only to items not yet returned,
            // so earlier returns keep their own staff, time and type.
            item.FreeType = FreeDishType.None;
            if (item.IsReturn != 1)
            {
                item.IsReturn = 1;
                item.ReturnAuthId = cancelAuthId;
                item.ReturnAuthName = cancelAuthName;
                item.ReturnLossMaterial = 0;
                item.ReturnStaffId = cancelStaffId;
                item.ReturnStaffName = cancelStaffName;
                item.ReturnTime = System.DateTime.Now;
                // The return type follows the target status: Canceled marks items as Cancel, any
                // other status marks them as Return.
                if (orderStatus == DiningOrderStatus.Canceled)
                {
                    item.ReturnType = (int)OrderDishReturnType.Cancel;
                }
                else
                {
                    item.ReturnType = (int)OrderDishReturnType.Return;
                }
            }
        }
        // Every order in the consumption gets the same status and reason.
        foreach (var order in Orders)
        {
            order.Order.OrderStatus = orderStatus;
            order.Order.CancelReasonId = cancelReasonId;
            order.Order.CancelReason = cancelReason;
            order.Order.CancelTime = DateTime.Now;
            // End and bill times are copied only when the status is below the value 99.
            if (order.Order.OrderStatus < (DiningOrderStatus)99)
            {
                order.Order.EndTime = Consumption.EndTime;
                order.Order.BillDate = Consumption.BillDate;
            }
            order.Order.IsClearTable = 1;
            order.Order.RefreshExtra(extra);
            // All fees of each order are cleared along with the table flag.
            order.OrderFees.Clear();
        }
        Consumption.ConsumptionStatus = orderStatus;
    }

    /// <summary>
    /// 散拼拆菜
    /// </summary>
    public List<OrderItemData> SplitOrderItem(string groupUniFlag, int splitNum)
    {
        // Splitting is refused for a group order.
        if (IsGroupOrder)
        {
            throw new BusinessLogicException("联台不允许拆菜");
        }
        // Any promo tied to this group blocks the split, and the message names that promo's
        // activity.
        var existsPromo = ConsumptionPromos.FirstOrDefault(f => f.ItemGroupUniFlag == groupUniFlag);
        if (existsPromo != null)
        {
            throw new BusinessLogicException($"该菜品存在{existsPromo.ActivityName}优惠，需移除优惠后操作");
        }
        //执行拆菜
        var item = MainOrder.SplitOrderItem(groupUniFlag, splitNum);
        // Amounts are recalculated without forcing right after the split.
        CalcConsumptionAmount(forceCalcAmount: false);
        // The recalculation can rebuild the item list, so the split item is looked up again by
        // Id before its sub items are collected.
        item = MainOrder.OrderItems.Where(p => p.Id == item.Id).FirstOrDefault();
        var list = new List<OrderItemData>();
        // The split item's sub items are collected through the shared cache and returned to the
        // caller.
        OrderModel.GetItemAllSubItemsCached(_subItemCache, list, item, false, false);
        return list;
    }

    /// <summary>
    /// 设置订单备注
    /// </summary>
    /// <param name="remarks"></param>
    public void SetOrderRemarks(List<string> remarks)
    {
        foreach (var order in Orders)
        {
            // Every order receives the same JSON list of remarks. An empty list still overwrites
            // earlier remarks.
            order.Order.OrderRemark = SystemJsonConvert.Serialize(remarks);
        }
    }

    #region 标记操作

    /// <summary>
    /// 设置菜品加急
    /// </summary>
    /// <param name="groupUniKeys"></param>
    /// <param name="isCancel"></param>
    public void SetItemIsUrgent(List<string> groupUniKeys, bool isCancel)
    {
        foreach (var order in Orders)
        {
            // Each order gets the same keys and the same cancel flag.
            order.UrgentItemBatch(groupUniKeys, isCancel);
        }
    }

    /// <summary>
    /// 设置菜品加急
    /// </summary>   
    public void SetBatchItemsIsUrgent(List<string> groupUniKeys)
    {
        foreach (var order in Orders)
        {
            // Each order gets the same keys through its single-item urgent call.
            order.UrgentItemOne(groupUniKeys);
        }
    }

    /// <summary>
    /// 设置等叫上菜
    /// </summary>
    /// <param name="groupUniKeys"></param>
    /// <param name="isCancel"></param>
    public void SetItemWaitCall(List<string> groupUniKeys, bool isCancel)
    {
        foreach (var order in Orders)
        {
            // Wait-call marking is sent to every order with the same keys and cancel flag.
            order.CallUpBatch(groupUniKeys, isCancel);
        }
    }

    /// <summary>
    /// 设置等叫上菜
    /// </summary>
    /// <param name="groupUniKeys"></param>
    public void SetBatchItemsWaitCall(List<string> groupUniKeys)
    {
        foreach (var order in Orders)
        {
            // Each order gets the same keys through its single-item call-up method.
            order.CallUpItemOne(groupUniKeys);
        }
    }

    /// <summary>
    /// 客户呼叫上菜
    /// </summary>
    /// <param name="groupUniKeys"></param>
    /// <exception cref="BusinessLogicException"></exception>
    public void SetItemCallUp(List<string> groupUniKeys)
    {
        foreach (var order in Orders)
        {
            // Sent to every order through its SoldoutBatch method.
            order.SoldoutBatch(groupUniKeys);
        }
    }

    #endregion

    #region 锁台

    /// <summary>
    /// 锁台订单
    /// </summary>
    public void LockOrder(LockOrderParamVModel param)
    {
        foreach (var order in Orders)
        {
            // The same lock parameters are applied to every order.
            order.LockOrder(param);
        }
    }

    /// <summary>
    /// 解锁订单
    /// </summary>
    public void UnLockOrder()
    {
        foreach (var order in Orders)
        {
            // Every order is unlocked.
            order.UnLockOrder();
        }
    }

    #endregion

    #region 退菜

    /// <summary>
    /// 撤销退菜
    /// </summary>
    public void CancelReturnOrderItem(string groupUniKey)
    {
        foreach (var order in Orders)
        {
            // The undo is sent to every order with the same group key.
            order.ReturnItemUndo(groupUniKey);
        }
    }

    /// <summary>
    /// 退菜：退菜必须先有优惠方案，再计息服务费
    /// </summary>
    /// <param name="param">退菜参数</param>
    public void ReturnOrderItem(ReturnOrderItemParamVModel param)
    {
        OrderItemData item;
        // Only weighed dishes that are top-level and not returned count toward this total, summed
        // by weight.
        decimal totalItemNum = OrderItems.Where(p => p.ParentItemId == 0 && p.IsReturn != 1 && p.ConfirmWeightStatus != OrderDishConfirmWeightType.NotNeedConfirmWeight).Sum(p => p.ItemNum);
        // True when the requested counts add up to that total. For example, weighed top-level
        // items of 1 and 2 give 3, and a request of {a:1, b:2} returns the whole table. Zero or
        // negative entries are included in this sum even though the loop skips them.
        bool isReturnTable = param.ItemIdNumMaps.Values.Sum() == totalItemNum;
        foreach ((long itemId, decimal num) in param.ItemIdNumMaps)
        {
            // Entries with a non-positive count are skipped. An id of 0, or an item that is
            // missing or already returned, throws, and items returned earlier in the same loop
            // stay returned.
            if (num <= 0) continue;
            if (itemId == 0)
            {
                throw new BusinessLogicException("退菜参数错误");
            }
            item = OrderItems.FirstOrDefault(k => k.Id == itemId);
            if (item == null || item.IsReturn == 1)
            {
                throw new BusinessLogicException("菜品不存在或已退菜");
            }
            // The owning order is found by list membership, and that order performs the actual
            // return. Manual free promos are then dropped so they can be worked out again.
            var itemOrder = Orders.FirstOrDefault(k => k.OrderItems.Contains(item));
            itemOrder.ReturnItemById(item, num, param, isReturnTable);

            //单品优惠：退菜后需重新计算单品优惠情况
            ConsumptionPromos.RemoveAll(static f => f.PromoCode == PromotionCode.POS_MANUAL_FREE);
        }

        // Amounts are recalculated once, after all entries are processed.
        CalcConsumptionAmount(forceCalcAmount: false);
    }

    #endregion

    #region  催菜

    /// <summary>
    /// 催菜优惠
    /// </summary>
    /// <returns></returns>
    public void ReminderOrderItem(List<string> groupUniKeys)
    {
        foreach (var order in Orders)
        {
            // The reminder is sent to every order with the same keys.
            order.RemindBatch(groupUniKeys);
        }
    }

    #endregion

    #endregion

    #region 计时、收费项

    /// <summary>
    /// 计算服务费（不真正加入到主订单）
    /// </summary>
    /// <param name="orderId"></param>
    /// <param name="plan"></param>
    /// <returns></returns>
    public decimal CalcServiceFee(long orderId, ServiceFeePlanVModel plan)
    {
        // An unknown order id gives 0. The fee is only computed and passed through ToFixed;
        // nothing is added to the order.
        var sourceOrder = Orders.FirstOrDefault(p => p.Order.Id == orderId);
        var calcAmount = sourceOrder?.CalcServiceFee(plan) ?? 0;
        return calcAmount.ToFixed();
    }

    /// <summary>
    /// 移除服务费
    /// </summary>
    /// <param name="feeId"></param>
    /// <exception cref="BusinessLogicException"></exception>
    public void RemoveOrderServiceFee(long feeId)
    {
        foreach (var order in Orders)
        {
            // Every order is asked to remove the fee id, and totals are then recalculated.
            order.RemoveOrderAdditionalFee(feeId);
        }
        CalcConsumptionAmount(forceCalcAmount: false);
    }

    /// <summary>
    /// 切换计时费状态
    /// </summary>
    public void ChangeTimeServiceFeeStatus(long feeId, ServiceFeeTimeStatus status)
    {
        foreach (var order in Orders)
        {
            // The new timer status is applied to the fee on every order, then amounts are
            // recalculated.
            order.SetServiceFeeTimeStatus(status, feeId);
        }
        CalcConsumptionAmount(forceCalcAmount: false);
    }

    /// <summary>
    /// 计时停止
    /// </summary>
    public void TimerServiceStopDuration(long feeId, int stopDuration)
    {
        foreach (var order in Orders)
        {
            // Stops the timer on every order with the given duration before the recalculation.
            order.SetServiceFeeTimeStatus(ServiceFeeTimeStatus.Stop, feeId, stopDuration);
        }
        CalcConsumptionAmount(forceCalcAmount: false);
    }

    /// <summary>
    /// 修改自定义/计时收费项
    /// </summary>
    public void ChangeServieFeeOriginAmount(long feeId, ChangeServiceFeeParamVModel param)
    {
        foreach (var order in Orders)
        {
            // The change is sent to each order before totals are refreshed.
            order.ChangeServiceFee(feeId, param);
        }
        CalcConsumptionAmount(forceCalcAmount: false);
    }

    /// <summary>
    /// 修改计时费开始时间（仅针对于已开启未停止的计时费）
    /// </summary>
    public void ChangeServieFeeBeginTime(long feeId, DateTime beginTime)
    {
        foreach (var order in Orders)
        {
            // The begin time is updated on every order, then amounts are recalculated.
            order.UpdateServiceFeeBeginTime(feeId, beginTime);
        }
        CalcConsumptionAmount(forceCalcAmount: false);
    }

    /// <summary>
    /// 添加订单收费项
    /// </summary>
    /// <param name="orderFeeData"></param>
    public void AddOrderFee(OrderFeeData? orderFeeData)
    {
        // The fee is added only to the order whose Id matches. If none matches, nothing is added,
        // but amounts are still recalculated.
        foreach (var order in Orders)
        {
            if (order.Order.Id == orderFeeData.OrderId)
            {
                order.OrderFees.Add(orderFeeData);
            }
        }
        CalcConsumptionAmount(forceCalcAmount: false);
    }
    #endregion

    #region 定金逻辑

    /// <summary>
    /// 创建定金
    /// </summary>
    /// <param name="consumptionDepositData"></param>
    public void AddConsumptionDeposit(ConsumptionDepositData consumptionDepositData)
    {
        // A deposit whose DepositId is already present is ignored. No recalculation follows.
        if (!ConsumptionDeposits.Exists(d => d.DepositId == consumptionDepositData.DepositId))
        {
            ConsumptionDeposits.Add(consumptionDepositData);
        }
    }

    #endregion


    /// <summary>
    /// 是否使用了会员价
    /// </summary>
    /// <returns></returns>
    public bool HasUseMemberPriceActivity()
    {
        // Without card info this returns false even when a member-price promo exists.
        if (CardInfo == null)
        {
            return false;
        }
        // The null-conditional with == true turns a null list into false.
        return ConsumptionPromos?.Any(a => a.PromoCode == PromotionCode.ACTIVITE_MEMBER_PRICE) == true;
    }

    /// <summary>
    /// 是否使用了会员日优惠
    /// </summary>
    /// <returns></returns>
    public bool HasUseMemberDayActivity()
    {
        if (CardInfo == null)
        {
            return false;
        }
        // Same card check as above, for the member-day promo code.
        return ConsumptionPromos?.Any(a => a.PromoCode == PromotionCode.ACTIVITE_MEMBER_DAY) == true;
    }

    /// <summary>
    /// 是否有会员价活动可用
    /// </summary>
    /// <returns></returns>
    public int HasCanUsedMemberPriceActivity()
    {
        if (CardInfo == null)
        {
            return 0;
        }
        // Returns 0 when there is no card or no member-price activity at all.
        var activites = totalPromoActivites?.Where(p => p.PromoCode == PromotionCode.ACTIVITE_MEMBER_PRICE);
        if (activites == null || !activites.Any())
            return 0;

        //是否展示提示会员价
        foreach (var activity in activites)
        {
            // The first activity that passes CheckCanUseActivityPromo decides the result. The
            // unique id it outputs is not used.
            if (CheckCanUseActivityPromo(activity.Id, out string activityUniqueId))
            {
                return (int)MemberPromoTipType.HasMemberPrice;
            }
        }

        // Member-price activities exist, but none can be used now, so the original-price tip is
        // returned.
        return (int)MemberPromoTipType.HasOrigin;
    }
}
