/*
 * Rebuilds and recalculates the point-of-sale shopping cart held by a ConsumptionLogic, and builds
 * new ConsumptionLogic objects for a default snack cart and for third-platform takeout orders.
 * Each refresh method takes the caller's logic, or builds one with promotions from the consumption
 * and database. It strips non-dish items and re-adds packing boxes, fees, must-order items and
 * dish data before promotions and amounts are recomputed. CreateConsumptionLogic is the shared
 * builder: it converts stored pay, refund, deposit, promo, order, fee and dish records into logic
 * models, can merge cart state from an older logic through MergeWithOldInfo, and ends with
 * SetPromoActivity. SetPromoActivity is also called by the full refresh and the default cart
 * builder.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.ThirdPlatform;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.Common;
using SqlSugar;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

#nullable disable
namespace DALLALIN.RMS.Business.Services;

public partial class ConsumptionService
{
  /// <summary>
  /// Lighter refresh: it drops every non-dish cart item and adds one packing box per packable item,
  /// using the box id and count stored on each item. It runs no order-type check, no promotion pass
  /// and no amount recalculation.
  /// </summary>
  public async Task RefreshStandShopCart(PosConsumptionInfo consumption, SqlSugarClient db, ConsumptionLogic logic = null)
  {
    if (logic == null)
    {
      // A logic the caller passes in is used and changed in place, so the caller sees the new
      // cart; otherwise a fresh one is built with promotions from the consumption and database.
      logic = await ConsumptionLogic.CreateConsumptionLogicWithPromoAsync(consumption, db);
    }
    if (logic.ShopCartItems.IsNullOrEmpty())
    {
      return;
    }
    // Items are removed by ItemOriginalId, so every cart entry sharing an original id with a
    // non-dish item is removed too.
    logic.RemoveShopCartItem(logic.ShopCartItems.Where<OrderItemData>((Func<OrderItemData, bool>) (o => o.ItemOriginalType != GoodsType.Dish)).Select<OrderItemData, long>((Func<OrderItemData, long>) (o => o.ItemOriginalId)).ToList<long>());
    foreach (OrderItemData item in logic.ShopCartItems.Where<OrderItemData>((Func<OrderItemData, bool>) (o => o.CanPackingShopCart)).ToList<OrderItemData>())
    {
      // FindPackingBox returns null when the item has no box id or a zero box count, and then no
      // box is added.
      OrderItemData data = ConsumptionService.FindPackingBox(item);
      if (data != null)
        logic.AddShopCartPackingBox(new Dictionary<string, OrderItemData>((IEnumerable<KeyValuePair<string, OrderItemData>>) new KeyValuePair<string, OrderItemData>[1]
        {
          new KeyValuePair<string, OrderItemData>(item.ItemId, data)
        }));
    }
  }

  /// <summary>
  /// Full refresh: it strips derived items (fees, boxes, must-order items), rewrites each dish's
  /// stored order data from the cart item, and re-adds dishes, boxes, temporary fees and must-order
  /// items. Promotions and amounts are then recomputed.
  /// </summary>
  public async Task RefreshShopCart(PosConsumptionInfo consumption, SqlSugarClient db, ConsumptionLogic logic = null)
  {
    if (logic == null)
    {
      logic = await ConsumptionLogic.CreateConsumptionLogicWithPromoAsync(consumption, db);
    }
    if (logic.ShopCartItems.IsNullOrEmpty())
    {
      return;
    }
    // Each item's Num is cast to int before summing, so fractional quantities are truncated in
    // this logged total only; nothing else reads it.
    int num = 0;
    foreach (OrderItemData shopCartItem in logic.ShopCartItems)
    {
      num += (int) shopCartItem.Num;
    }
    Logger.Print((object) $"购物车数量Num:{num}");
    // Only the first order of the logic is used for dish lookups, and First throws when Orders is
    // empty, so the logic must hold at least one order.
    OrderModel order = logic.GetOrderById(((IEnumerable<OrderModel>) logic.Orders).First<OrderModel>().Id);
    // Temporary fee ids must be read before the next line removes all non-dish items, or they
    // would be lost and could not be re-added as fees later.
    List<long> tempFeeIds = logic.ShopCartItems.Where<OrderItemData>((Func<OrderItemData, bool>) (o => o.ItemOriginalType == GoodsType.DishTempFee)).Select<OrderItemData, long>((Func<OrderItemData, long>) (o => o.ItemOriginalId)).ToList<long>();
    logic.RemoveShopCartItem(logic.ShopCartItems.Where<OrderItemData>((Func<OrderItemData, bool>) (o => o.ItemOriginalType != GoodsType.Dish)).Select<OrderItemData, long>((Func<OrderItemData, long>) (o => o.ItemOriginalId)).ToList<long>());
    // Must-order items are taken out of the cart here and kept in this dictionary, so they can be
    // re-added at the end unless a shopcart promo already covers them.
    Dictionary<DishMustOrderPlanModel, List<OrderItemData>> mustOrderItems = logic.GetMustOrderItems();
    logic.RemoveShopCartItem(mustOrderItems.SelectMany<KeyValuePair<DishMustOrderPlanModel, List<OrderItemData>>, OrderItemData>((Func<KeyValuePair<DishMustOrderPlanModel, List<OrderItemData>>, IEnumerable<OrderItemData>>) (o => (IEnumerable<OrderItemData>) o.Value)).ToList<OrderItemData>());
    // Cap passed to every re-added dish package as its maximum order count.
    int dishMaxOrderNum = DataCache.Instance.OnlineConfigAll.DishMaxOrderNum;
    bool flagLimit = false;
    foreach (OrderItemData orderItemData in logic.ShopCartItems.Where<OrderItemData>((Func<OrderItemData, bool>) (o => o.ItemOriginalType == GoodsType.Dish)).ToList<OrderItemData>())
    {
      OrderItemData itemData = orderItemData;
      // The order item must match on both Id and ItemOriginalId and carry OrderDishInfo data.
      // Otherwise the whole cart item is skipped: its data is not rewritten and it is not
      // re-added.
      OrderDishInfo orderDishInfo = order.OrderItems.FirstOrDefault<OrderItemData>((Func<OrderItemData, bool>) (o => o.Id == itemData.ItemId && o.ItemOriginalId == itemData.ItemOriginalId))?.OrderOriginData as OrderDishInfo;
      if (orderDishInfo != null)
      {
        // The flag only ever turns true. Once one free or pick-price dish exceeds its limit,
        // AddShopCartDish is skipped for that dish and for every later dish in this loop, though
        // their OrderDishInfo fields are still updated.
        flagLimit = flagLimit || itemData is OrderFreeItemData && Utility.IsMoreAmountOfFreeDishExceeded(itemData.ItemOriginalId, db) || itemData is OrderPickPriceItemData && Utility.IsMoreAmountOfPickPriceDishExceeded(itemData.ItemOriginalId, db);
        // The quantity cast to int drops any fractional part, e.g. 2.5 is stored as 2.
        orderDishInfo.DishNum = (int) itemData.Num;
        orderDishInfo.DishAmount = itemData.ItemAmountAfterDiscount;
        orderDishInfo.DishActualAmount = itemData.ItemActualAmount;
        orderDishInfo.DishOriginAmount = itemData.ItemAmountAfterDiscount;
        orderDishInfo.DiscountType = (int) itemData.DiscountType;
        orderDishInfo.PromoDescription = itemData.PromoDescription;
        // The item's price extras are stored as JSON text on the dish info.
        orderDishInfo.ExtraInfo = JsonConvert.SerializeObject((object) itemData.PriceItemExtraVm);
        // A special-offer group exists only when the dish's SetMealDishId is found in the cache;
        // otherwise this block is skipped.
        SpecialOfferGroupJson infoById = DataCache.Instance.GetSpecialOfferGroupJsonInfoById(orderDishInfo.SetMealDishId);
        if (infoById != null)
        {
          multipleSenceDishSetMealMap special = infoById.SpecialOffer;
          bool flag1 = special.ModuleSource == 0 && Enumerable.Contains<long>(special.ScopeIds, 0L);
          List<OrderItemData> second = mustOrderItems.SelectMany<KeyValuePair<DishMustOrderPlanModel, List<OrderItemData>>, OrderItemData>((Func<KeyValuePair<DishMustOrderPlanModel, List<OrderItemData>>, IEnumerable<OrderItemData>>) (p => (IEnumerable<OrderItemData>) p.Value)).ToList<OrderItemData>();
          foreach (PosConsumptionPromoInfo current in DataCache.Instance.PromoActivityCache.Values)
          {
            PosConsumptionInfo tempConsumption = new PosConsumptionInfo()
            {
              ConsumptionNo = consumption.ConsumptionNo
            };
            List<OrderItemData> lst;
            if (BusinessLogicBiz.CheckDiscountPlanForSpecialOffer(tempConsumption, special, out lst))
            {
              if (!lst.Any<OrderItemData>())
              {
                // When the discount plan check passes with an empty item list, a must-order entry
                // keyed by the special offer's id is added to the dictionary, and the promo loop
                // stops.
                mustOrderItems.AddRange<KeyValuePair<DishMustOrderPlanModel, List<OrderItemData>>, Dictionary<DishMustOrderPlanModel, List<OrderItemData>>>((IEnumerable<KeyValuePair<DishMustOrderPlanModel, List<OrderItemData>>>) new Dictionary<DishMustOrderPlanModel, List<OrderItemData>>()
                {
                  {
                    new DishMustOrderPlanModel()
                    {
                      Id = special.Id,
                      IsCheckActivity = true,
                      IsTempOpen = false,
                      IsTempClose = false
                    },
                    lst
                  }
                });
                break;
              }
              foreach (OrderItemData orderItemData1 in lst)
              {
                OrderItemData checkItemData = orderItemData1;
                flag1 = flag1 || second.Any<OrderItemData>((Func<OrderItemData, bool>) (o => o.ItemId == checkItemData.ItemId));
              }
              if (flag1)
                flag1 = false;
            }
          }
        }
        // Re-adding goes through PackageModel built from the cart item, carrying the configured
        // max order count.
        if (!flagLimit)
          logic.AddShopCartDish(new PackageModel(itemData)
          {
            MaxDishOrderNum = dishMaxOrderNum
          });
      }
    }
    // Packing boxes are re-added only for order type 3, and only for packable dish items that are
    // still in the cart after the loop above.
    if (logic.Consumption.OrderType == 3)
    {
      foreach (OrderItemData orderItemData in logic.ShopCartItems.Where<OrderItemData>((Func<OrderItemData, bool>) (o => o.CanPackingShopCart && o.ItemOriginalType == GoodsType.Dish)).ToList<OrderItemData>())
      {
        Dictionary<string, OrderItemData> packingBoxes = ConsumptionService.GetPackingBoxes(orderItemData);
        logic.AddShopCartPackingBox(packingBoxes);
      }
    }
    // Discount history is rebuilt after dishes and boxes are back, and before fees and must-order
    // items are added.
    logic.RebuildOrderItemDataHistoryDiscountInfo();
    // Temporary fees are re-added by their original ids, taken from the cart before removal.
    logic.AddShopCartFee(tempFeeIds);
    // Each stripped must-order item, plus any added above for special offers, is considered for
    // re-adding.
    foreach (OrderItemData orderItemData in mustOrderItems.SelectMany<KeyValuePair<DishMustOrderPlanModel, List<OrderItemData>>, OrderItemData>((Func<KeyValuePair<DishMustOrderPlanModel, List<OrderItemData>>, IEnumerable<OrderItemData>>) (o => (IEnumerable<OrderItemData>) o.Value)).ToList<OrderItemData>())
    {
      bool flag2 = false;
      foreach (PosOrderInfo order1 in consumption.Orders)
      {
        PosOrderInfo item = order1;
        // OrderDic indexing throws when an order of the passed consumption has no entry in the
        // logic's consumption, so both must describe the same orders.
        if (((IEnumerable<PosConsumptionPromoInfo>) logic.Consumption.OrderDic[item.Id].ShopCartPromos).Any<PosConsumptionPromoInfo>((Func<PosConsumptionPromoInfo, bool>) (o => o.ObjectId == orderItemData.ItemOriginalId && o.ObjectOriginId == item.Id)))
          flag2 = true;
      }
      // Items already targeted by a shopcart promo on any order (matching original id and order
      // id) are not added again, which keeps a promo-granted item from appearing twice.
      if (!flag2)
        logic.AddShopCartItem(orderItemData);
    }
    // Promotions must be matched before the amount calculation, so the totals include their
    // discounts.
    SetPromoActivity(logic);
    logic.CalcConsumptionAmount();
  }

  /// <summary>
  /// Recalculates amounts without changing cart contents; returns null when the cart is empty,
  /// otherwise the string from CalcConsumptionAmount.
  /// </summary>
  public async Task<string> RefreshShopCartOnly(PosConsumptionInfo consumption, SqlSugarClient db, ConsumptionLogic logic = null)
  {
    if (logic == null)
    {
      logic = await ConsumptionLogic.CreateConsumptionLogicWithPromoAsync(consumption, db);
    }
    return logic.ShopCartItems.IsNullOrEmpty() ? (string) null : logic.CalcConsumptionAmount();
  }

  /// <summary>
  /// Builds a new one-order snack consumption for the given POS user, fills its cart with
  /// must-order items and an optional deposit fee, and returns the logic in serialized form.
  /// </summary>
  internal static string CreateDefaultShopCart(string posUserId)
  {
    PosOrderInfo e = BaseService.CreateDefaultSnackOrder(posUserId, 0);
    PosConsumptionInfo posConsumptionInfo = BaseService.CreateDefaultConsumption(e);
    PosConsumptionInfo consumption = posConsumptionInfo;
    List<PosConsumptionPayInfo> payItems = new List<PosConsumptionPayInfo>();
    List<PosConsumptionPayRefundInfo> posConsumptionPayRefundInfos = new List<PosConsumptionPayRefundInfo>();
    List<PosConsumptionDepositInfo> posConsumptionDepositInfos = new List<PosConsumptionDepositInfo>();
    List<PosConsumptionPayRefundInfo> payRefunds = posConsumptionPayRefundInfos;
    List<PosConsumptionDepositInfo> deposits = posConsumptionDepositInfos;
    List<PosOrderInfo> orders = new List<PosOrderInfo>(1);
    // SetCount makes the list hold one empty slot, which the span write fills, leaving a
    // one-element list with the new order.
    CollectionsMarshal.SetCount<PosOrderInfo>(orders, 1);
    CollectionsMarshal.AsSpan<PosOrderInfo>(orders)[0] = e;
    List<PosOrderFeeInfo> orderFees = new List<PosOrderFeeInfo>();
    List<PosOrderDishInfo> orderDishes = new List<PosOrderDishInfo>();
    List<PosConsumptionPromoInfo> consumptionPromos = new List<PosConsumptionPromoInfo>();
    ConsumptionLogic logic1 = ConsumptionService.CreateConsumptionLogic(consumption, payItems, payRefunds, deposits, orders, orderFees, orderDishes, consumptionPromos);
    // Must-order items are generated for the new order's people count; a null result becomes an
    // empty list.
    Dictionary<MustOrderPlanVModel, List<OrderItemData>> dictionary = BaseService.CreateMustOrderItemForCreateOrder(0L, e.PeopleNum, 1);
    List<OrderItemData> list = (dictionary == null ? (List<OrderItemData>) null : dictionary.SelectMany<KeyValuePair<MustOrderPlanVModel, List<OrderItemData>>, OrderItemData>((Func<KeyValuePair<MustOrderPlanVModel, List<OrderItemData>>, IEnumerable<OrderItemData>>) (o => (IEnumerable<OrderItemData>) o.Value)).ToList<OrderItemData>()) ?? new List<OrderItemData>();
    List<OrderItemData> shopCartItems = list;
    // A deposit fee is added only when all of these hold: deposits enabled (1), a module list
    // containing 1, a positive collection amount, and auto-add set to 1.
    if (DataCache.Instance.OnlineConfig.DepositSettings == 1 && DataCache.Instance.OnlineConfig.DepositApplicationModule != null && ((IEnumerable<int>) DataCache.Instance.OnlineConfig.DepositApplicationModule).Contains<int>(1) && DataCache.Instance.OnlineConfig.DepositCollectionAmount > 0M && DataCache.Instance.OnlineConfig.AutoAddToOrder == 1)
    {
      PosOrderFeeInfo depositFee = BaseService.CreateDepositFee(e.PeopleNum, e, posConsumptionInfo, DataCache.Instance.OnlineConfig.DepositCollectionMethod, DataCache.Instance.OnlineConfig.DepositCollectionAmount);
      logic1.AddOrderFee(ObjectCopyUtil.CopyFrom<PosOrderFeeInfo, OrderFeeData>(depositFee));
    }
    if (!shopCartItems.IsNullOrEmpty<OrderItemData>())
    {
      // AddToShopCart returns the added dishes, which are the ones given packing boxes below for
      // order type 3.
      List<OrderItemData> shopCartDish = logic1.AddToShopCart(shopCartItems, false, false, (List<long>) null);
      if (e.OrderType == 3)
      {
        foreach (OrderItemData data in shopCartDish)
        {
          Dictionary<string, OrderItemData> packingBoxes = ConsumptionService.GetPackingBoxes(data);
          logic1.AddShopCartPackingBox(packingBoxes);
        }
      }
      // CreateConsumptionLogic already ran a promo pass on the empty cart; this second pass covers
      // the items just added, and it is skipped when none were added.
      ConsumptionService.SetPromoActivity(logic1);
    }
    return ConsumptionLogic.SerializeAmountLogic(logic1);
  }

  /// <summary>
  /// Builds a consumption logic for an incoming third-platform takeout order from its header data
  /// only; no dishes or fees are added here, so the cart starts empty.
  /// </summary>
  internal static ConsumptionLogic CreateThirdPlatformTakeoutOrder(
    OrderSourceType orderSource,
    ThirdTakeoutOrderInfoModel ordrInfo)
  {
    PosOrderInfo posOrderInfo = BaseService.CreateDefaultSnackOrder(string.Empty, 0);
    posOrderInfo.OrderProperty = 4;
    posOrderInfo.OrderSource = (int) orderSource;
    posOrderInfo.OrderType = 4;
    posOrderInfo.ChannelType = 2000;
    posOrderInfo.ThirdOrderId = ordrInfo.Order.ThirdOrderId;
    posOrderInfo.FlowNo = posOrderInfo.SnackTakeNumber = ordrInfo.Order.ThirdDaySeq;
    // The single remark is stored as a one-element JSON array of strings.
    posOrderInfo.OrderRemark = JsonConvert.SerializeObject((object) new List<string>()
    {
      ordrInfo.Order.OrderRemark
    });
    // Delivery, receiver and payment details are kept as one JSON string on the order rather than
    // as separate columns.
    posOrderInfo.ThirdOrderExtra = JsonConvert.SerializeObject((object) new ThirdOrderExtraVModel()
    {
      DeliveryTime = ordrInfo.Order.ExpectTime,
      OrderTime = ordrInfo.Order.OrderTime,
      DyaSeq = ordrInfo.Order.ThirdDaySeq,
      InvoiceInfo = string.Empty,
      IsSelfTake = ordrInfo.Order.DeliveryType == 2,
      Remark = ordrInfo.Order.OrderRemark,
      ThirdOrderId = ordrInfo.Order.ThirdOrderId,
      IsBook = ordrInfo.Order.IsBook,
      Amount = ordrInfo.Order.TotalOriginAmount,
      Addresss = ordrInfo.Order.DeliveryAddress,
      DeliveryFee = ordrInfo.Order.DeliveryFeeAmount,
      ReceiverName = ordrInfo.Order.ReceiverName,
      ReceiverPhone = ordrInfo.Order.ReceiverPhone,
      PayAmount = ordrInfo.Order.TotalActualAmount,
      PromoAmount = ordrInfo.Order.TotalOriginAmount - ordrInfo.Order.MerchantIncomeAmount
    });
    // Creation point is minutes since midnight, e.g. 13:45 gives 825.
    posOrderInfo.CreatePointTime = (int) RMSDateTime.Now.TimeOfDay.TotalMinutes;
    PosConsumptionInfo consumptionInfo = BaseService.CreateDefaultConsumption(posOrderInfo);
    PosConsumptionInfo posConsumptionInfo = consumptionInfo;
    posConsumptionInfo.SnackTakeNumber = posConsumptionInfo.FlowNo = posOrderInfo.FlowNo;
    List<PosConsumptionPayInfo> payItems = new List<PosConsumptionPayInfo>();
    List<PosConsumptionPayRefundInfo> posConsumptionPayRefundInfos = new List<PosConsumptionPayRefundInfo>();
    List<PosConsumptionDepositInfo> posConsumptionDepositInfos = new List<PosConsumptionDepositInfo>();
    List<PosConsumptionPayRefundInfo> payRefunds = posConsumptionPayRefundInfos;
    List<PosConsumptionDepositInfo> deposits = posConsumptionDepositInfos;
    List<PosOrderInfo> posOrderInfoList = new List<PosOrderInfo>(1);
    CollectionsMarshal.SetCount<PosOrderInfo>(posOrderInfoList, 1);
    CollectionsMarshal.AsSpan<PosOrderInfo>(posOrderInfoList)[0] = posOrderInfo;
    List<PosOrderInfo> orders = posOrderInfoList;
    List<PosOrderFeeInfo> orderFees = new List<PosOrderFeeInfo>();
    List<PosOrderDishInfo> orderDishes = new List<PosOrderDishInfo>();
    List<PosConsumptionPromoInfo> consumptionPromos = new List<PosConsumptionPromoInfo>();
    ConsumptionLogic logic = ConsumptionService.CreateConsumptionLogic(consumptionInfo, payItems, payRefunds, deposits, orders, orderFees, orderDishes, consumptionPromos);
    return logic;
  }

  /// <summary>
  /// Converts the stored pay, refund, deposit, promo, order, fee and dish records into a new
  /// ConsumptionLogic. Only payItems and logic may be null; every other list is enumerated
  /// directly.
  /// </summary>
  private static ConsumptionLogic CreateConsumptionLogic(
    PosConsumptionInfo consumption,
    List<PosConsumptionPayInfo> payItems,
    List<PosConsumptionPayRefundInfo> payRefunds,
    List<PosConsumptionDepositInfo> deposits,
    List<PosOrderInfo> orders,
    List<PosOrderFeeInfo> orderFees,
    List<PosOrderDishInfo> orderDishes,
    List<PosConsumptionPromoInfo> consumptionPromos,
    ConsumptionLogic logic = null)
  {
    List<ConsumptionPayVModel> consumptionPayVModelList1;
    if (payItems == null)
    {
      consumptionPayVModelList1 = (List<ConsumptionPayVModel>) null;
    }
    else
    {
      IEnumerable<ConsumptionPayVModel> consumptionPayVModels = payItems.Select<PosConsumptionPayInfo, ConsumptionPayVModel>((Func<PosConsumptionPayInfo, ConsumptionPayVModel>) (o =>
      {
        ConsumptionPayVModel vmodel = ObjectCopyUtil.CopyFrom<PosConsumptionPayInfo, ConsumptionPayVModel>(o);
        // PayNum is the total refund count of refund rows whose ConsumptionPayId matches this
        // payment, not the payment's own count.
        vmodel.PayNum = payRefunds.Where<PosConsumptionPayRefundInfo>((Func<PosConsumptionPayRefundInfo, bool>) (g => g.ConsumptionPayId == vmodel.ConsumptionPayId)).Sum<PosConsumptionPayRefundInfo>((Func<PosConsumptionPayRefundInfo, int>) (g => g.RefundNum));
        // Pay and refund amounts are made non-negative, so a stored -50 becomes 50.
        vmodel.PayAmount = vmodel.PayAmount >= 0M ? vmodel.PayAmount : vmodel.PayAmount * -1M;
        vmodel.PayRefundAmount = vmodel.PayRefundAmount >= 0M ? vmodel.PayRefundAmount : vmodel.PayRefundAmount * -1M;
        vmodel.PayRefundedAmount = payRefunds.Where<PosConsumptionPayRefundInfo>((Func<PosConsumptionPayRefundInfo, bool>) (g => g.ConsumptionPayId == vmodel.ConsumptionPayId)).Sum<PosConsumptionPayRefundInfo>((Func<PosConsumptionPayRefundInfo, decimal>) (g => g.RefundAmount));
        // PayedAmount adds the absolute refunded total to the pay amount, e.g. pay 50 with refunds
        // of 20 and 10 gives 30 refunded and 80 payed.
        vmodel.PayedAmount = Math.Abs(payRefunds.Where<PosConsumptionPayRefundInfo>((Func<PosConsumptionPayRefundInfo, bool>) (g => g.ConsumptionPayId == vmodel.ConsumptionPayId)).Sum<PosConsumptionPayRefundInfo>((Func<PosConsumptionPayRefundInfo, decimal>) (g => g.RefundAmount))) + vmodel.PayAmount;
        return vmodel;
      }));
      consumptionPayVModelList1 = consumptionPayVModels != null ? consumptionPayVModels.ToList<ConsumptionPayVModel>() : (List<ConsumptionPayVModel>) null;
    }
    // A null payItems list ends up as an empty pay list.
    List<ConsumptionPayVModel> consumptionPayVModelList2 = consumptionPayVModelList1 ?? new List<ConsumptionPayVModel>();
    ConsumptionLogic consumptionLogic = ConsumptionLogic.CreateConsumptionLogic(ObjectCopyUtil.CopyFrom<PosConsumptionInfo, ConsumptionData>(consumption), consumptionPayVModelList2, consumptionPromos.Select<PosConsumptionPromoInfo, ConsumptionPromoData>((Func<PosConsumptionPromoInfo, ConsumptionPromoData>) (o => ObjectCopyUtil.CopyFrom<PosConsumptionPromoInfo, ConsumptionPromoData>(o))).ToList<ConsumptionPromoData>(), deposits.Select<PosConsumptionDepositInfo, ConsumptionDepositData>((Func<PosConsumptionDepositInfo, ConsumptionDepositData>) (o => ObjectCopyUtil.CopyFrom<PosConsumptionDepositInfo, ConsumptionDepositData>(o))).ToList<ConsumptionDepositData>(), orders.Select<PosOrderInfo, OrderModel>((Func<PosOrderInfo, OrderModel>) (o =>
    {
      // Each order gets only the fees and dishes whose OrderId equals its Id; records for other
      // orders are not attached.
      OrderModel orderModel = new OrderModel(ObjectCopyUtil.CopyFrom<PosOrderInfo, OrderData>(o), orderFees.Where<PosOrderFeeInfo>((Func<PosOrderFeeInfo, bool>) (g => g.OrderId == o.Id)).Select<PosOrderFeeInfo, OrderFeeData>((Func<PosOrderFeeInfo, OrderFeeData>) (g => ObjectCopyUtil.CopyFrom<PosOrderFeeInfo, OrderFeeData>(g))).ToList<OrderFeeData>(), orderDishes.Where<PosOrderDishInfo>((Func<PosOrderDishInfo, bool>) (g => g.OrderId == o.Id)).Select<PosOrderDishInfo, OrderDishData>((Func<PosOrderDishInfo, OrderDishData>) (g => ObjectCopyUtil.CopyFrom<PosOrderDishInfo, OrderDishData>(g))).ToList<OrderDishData>());
      // For pay status 1 or 2 the BusinessFlowNo is set from the stored order after the copy.
      if (o.PayStatus == 1 || o.PayStatus == 2)
        orderModel.Order.BusinessFlowNo = o.BusinessFlowNo;
      return orderModel;
    })).ToList<OrderModel>());
    // Merging happens before the promo pass, so carried-over cart items and promos are included in
    // it.
    if (logic != null)
      ConsumptionService.MergeWithOldInfo(consumptionLogic, logic);
    ConsumptionService.SetPromoActivity(consumptionLogic);
    return consumptionLogic;
  }

  /// <summary>
  /// Carries state from an older logic into a newly built one: staff commission, coupons and card
  /// info are assigned by reference, then old cart items and shopcart promos are added.
  /// </summary>
  private static void MergeWithOldInfo(ConsumptionLogic logic, ConsumptionLogic oldLogic)
  {
    if (oldLogic == null)
      return;
    logic.ShopCartCommissStaffId = oldLogic.ShopCartCommissStaffId;
    logic.ShopCartCommissStaffName = oldLogic.ShopCartCommissStaffName;
    logic.MemberCoupons = oldLogic.MemberCoupons;
    logic.CardInfo = oldLogic.CardInfo;
    List<OrderItemData> oldShopCartItems = oldLogic.GetShopCartItems();
    if (oldShopCartItems.IsNullOrEmpty())
      return;
    IEnumerable<ConsumptionPromoData> oldShopCartPromos = ((IEnumerable<ConsumptionPromoData>) oldLogic.ConsumptionPromos).Where<ConsumptionPromoData>((Func<ConsumptionPromoData, bool>) (o => o.ShopCart));
    // Old cart items are grouped by OrderId and appended to the new logic's order with that id.
    // FirstOrDefault yields null when that order is missing, so every old item's order must exist
    // in the new logic.
    foreach (KeyValuePair<long, List<OrderItemData>> keyValuePair in oldShopCartItems.GroupBy<OrderItemData, long>((Func<OrderItemData, long>) (o => o.OrderId)).ToDictionary<IGrouping<long, OrderItemData>, long, List<OrderItemData>>((Func<IGrouping<long, OrderItemData>, long>) (o => o.Key), (Func<IGrouping<long, OrderItemData>, List<OrderItemData>>) (o => o.ToList<OrderItemData>())))
    {
      long orderId;
      List<OrderItemData> orderItems;
      keyValuePair.Deconstruct(out orderId, out orderItems);
      long itemOrderId = orderId;
      List<OrderItemData> orderItems1 = orderItems;
      if (!orderItems1.IsNullOrEmpty<OrderItemData>())
        ((IEnumerable<OrderModel>) logic.Orders).FirstOrDefault<OrderModel>((Func<OrderModel, bool>) (o => o.Id == itemOrderId)).OrderItems.AddRange((IEnumerable<OrderItemData>) orderItems1);
    }
    // oldShopCartPromos is a lazy filter over the old logic's promos and is evaluated here and
    // again by the loop below.
    if (oldShopCartPromos.IsNullOrEmpty<ConsumptionPromoData>())
      return;
    foreach (ConsumptionPromoData newModel in oldShopCartPromos)
    {
      // An old shopcart promo is added only when the new logic does not already hold a promo with
      // ConsumptionPromoId 0 that matches it on every listed field, so the comparison covers
      // identity, amounts, target object and the ShopCart flag together.
      if (!((IEnumerable<ConsumptionPromoData>) logic.ConsumptionPromos).Any<ConsumptionPromoData>((Func<ConsumptionPromoData, bool>) (o => o.ConsumptionPromoId == 0L && o.CompareExpression(newModel, "PromoId", "PromoType", "DiscountValue", "DiscountPercent", "DiscountedAmount", "DiscountAmount", "DiscountRelationDict", "EachPromoDiscountDetails", "CreateTime", "ObjectId", "ObjectType", "ObjectOriginId", "ShopCart"))))
        logic.ConsumptionPromos.Add(newModel);
    }
  }

  /// <summary>
  /// Builds a packing-box order item from the box id and count stored in the given item's price
  /// extras, or returns null when either is not positive or the box dish is not cached.
  /// </summary>
  private static OrderItemData FindPackingBox(OrderItemData id)
  {
    if (id.PriceItemExtraVm.PackingBoxId > 0L && id.PriceItemExtraVm.PackingBoxNum > 0M)
    {
      DishViewModel dishView = DataCache.Instance.GetDishViewById(id.PriceItemExtraVm.PackingBoxId);
      if (dishView != null)
      {
        DishPriceModel priceModel = dishView.ToDishPriceModel();
        // The cached dish view must have at least one spec; its first spec's price becomes the
        // box's original price.
        decimal originPrice = dishView.Specs.FirstOrDefault<DishSpecViewModel>().DishPrice;
        // The box is ordered through the dish's first price spec with the stored box count as
        // quantity, e.g. a count of 2 orders two boxes; MultipleNum below repeats that count.
        OrderItemData packingBox = BusinessLogicBiz.OrderOneDish(priceModel, priceModel.Specs.FirstOrDefault<DishSpecModel>(), id.PriceItemExtraVm.PackingBoxNum);
        packingBox.ItemOriginPrice = originPrice;
        packingBox.MultipleNum = id.PriceItemExtraVm.PackingBoxNum;
        packingBox.ItemType = OrderDishItemType.PackingBox;
        return packingBox;
      }
    }
    return (OrderItemData) null;
  }

  /// <summary>
  /// Third-platform consumptions skip promotion matching and only recalculate amounts with all four
  /// flags false. Other consumptions get cached promo activities, coupon dish maps, deduction maps,
  /// promo detail maps and the auto round-off rule.
  /// </summary>
  public static void SetPromoActivity(BusinessLogicCommon.OrderAmountLogic.ConsumptionLogic logic)
  {
    if (logic.Consumption.OrderProperty == OrderPropertyType.ThirdPlatform)
    {
      logic.CalcConsumptionAmount(false, false, false, false);
    }
    else
      logic.SetPromoActivity(ConsumptionService.GetPromoActivites(), DataCache.GetCouponTemplateDishMapDic(), DataCache.Instance.DeductionCoupDishMaps, DataCache.Instance.PromoActivityDetailMaps, DataCache.GetAutoRoundOffRule());
  }
}
