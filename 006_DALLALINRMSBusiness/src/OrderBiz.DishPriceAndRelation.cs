/*
 * Handles the order-dish side of ordering: discounts, dish price lookups, and finding and
 * converting order dishes. It also marks dishes as urgent in the kitchen and sends them to the
 * kitchen, which is called take or call-up. Price lookups resolve a table type into a price type
 * and pass everything on to BusinessLogicBiz. Live order-dish rows are read first, and the history
 * table is used only as a fallback. Package dishes (DishProperty 5) pull in their children through
 * BelongOrderDishId, both when urging and when printing. Printing builds a KitOrderCollection,
 * sends it to PrintBiz, and then flags the dishes as Printed through KitchenRemark.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Print;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Business
{
  public partial class OrderBiz : BaseBiz
  {
    /// <summary>
    /// Changes the given model in place and returns the same instance; if discount is outside
    /// 0..100 or the dish is free, nothing changes. Example: discount 90 with MemberDiscount 95
    /// gives Discount 85.5 when a double discount is allowed. If it is not allowed, MemberDiscount
    /// is reset to 100 and Discount becomes 90.
    /// </summary>
    private OrderDishInfo ApplyDiscount(OrderDishInfo model, int discount, OrderDishDiscountType discountType, bool isRateDiscount, bool forceNotAllowDoubleDiscount = false)
    {
      if (discount < 0 || discount > 100)
      {
        return model;
      }
      if (model.IsFreeDish != 0)
      {
        return model;
      }
      // A rate discount first clears any earlier normal discount, so Discount falls back to the
      // member rate alone. Dishes with DishProperty 2 are left untouched.
      if (isRateDiscount)
      {
        if (model.DishProperty == 2)
        {
          return model;
        }
        model.NormalDiscount = 100M;
        model.DiscountType = 0;
        model.Discount = model.NormalDiscount * model.MemberDiscount / 100M;
        model.DiscountSchemeId = 0;
        // If the dish is unknown or cannot take a rate discount, the reset values stay on the
        // model, but the amounts are not recalculated.
        if (DishBiz.Instance.GetDish(model.DishId) == null || !OrderBiz.Instance.CanDishRateDiscount(model))
        {
          return model;
        }
      }
      model.NormalDiscount = discount;
      // forceNotAllowDoubleDiscount drops the member rate even when CanDoubleDiscount would allow
      // both rates.
      if (forceNotAllowDoubleDiscount || !OrderBiz.Instance.CanDoubleDiscount(model))
      {
        model.MemberDiscount = 100M;
      }
      model.Discount = model.NormalDiscount * model.MemberDiscount / 100M;
      model.DiscountType = (int)discountType;
      // Amounts are recalculated only after NormalDiscount, MemberDiscount and Discount have their
      // final values.
      OrderBiz.Instance.CalculateDishInfoAmount(model);
      model.DiscountSchemeId = 0;
      return model;
    }

    public List<DishPriceModel> FindDishPriceViewList(DateTime orderTime)
    {
      // No member card, which through the chain below means table type 0, floor 0, the Price type
      // and dish id 0.
      return this.FindDishPriceViewList(orderTime, null);
    }

    #region 菜价格

    public List<DishPriceModel> FindDishPriceViewList(DateTime orderTime, MemberCardViewModel memberCard, TableTypeDishPriceType priceType, int dishId, int diningTableTypeId, int floorId)
    {
      // The false argument and the full parameter set go straight to the shared business logic, so
      // every overload ends here.
      return BusinessLogicBiz.FindDishPriceViewList(memberCard, priceType, orderTime, false, dishId, diningTableTypeId, floorId);
    }

    public List<DishPriceModel> FindDishPriceViewList(DateTime orderTime, MemberCardViewModel memberCard, int tableTypeId, int dishId, int floorId)
    {
      // Turns the table type into its price type before the lookup that also filters by dish.
      TableTypeDishPriceType tableTypeDishPriceType = this.GetTableTypeDishPriceType(tableTypeId);
      return this.FindDishPriceViewList(orderTime, memberCard, tableTypeDishPriceType, dishId, tableTypeId, floorId);
    }

    public List<DishPriceModel> FindDishPriceViewList(DateTime orderTime, MemberCardViewModel memberCard)
    {
      // Table type 0 and floor 0 resolve to TableTypeDishPriceType.Price.
      return this.FindDishPriceViewList(orderTime, memberCard, 0, 0);
    }

    public List<DishPriceModel> FindDishPriceViewList(DateTime orderTime, MemberCardViewModel memberCard, int tableTypeId, int floorId)
    {
      TableTypeDishPriceType tableTypeDishPriceType = this.GetTableTypeDishPriceType(tableTypeId);
      return this.FindDishPriceViewList(orderTime, memberCard, tableTypeDishPriceType, 0, tableTypeId, floorId);
    }

    public TableTypeDishPriceType GetTableTypeDishPriceType(int tableTypeId)
    {
      // Price is the default when the id is zero or negative, or when no table type with this id
      // exists.
      TableTypeDishPriceType tableTypeDishPriceType = TableTypeDishPriceType.Price;
      if (tableTypeId > 0)
      {
        DiningTableTypeInfo diningTableTypeInfo = TableTypeBiz.Instance.FindDiningTableTypeById(tableTypeId);
        if (diningTableTypeInfo != null)
        {
          // The stored integer DishPriceType is cast directly to the enum.
          tableTypeDishPriceType = (TableTypeDishPriceType)diningTableTypeInfo.DishPriceType;
        }
      }
      return tableTypeDishPriceType;
    }

    public DishPriceModel FindPackageSubDishViewList(int portionsId, int dishId)
    {
      // Only dishId filters the query, so portionsId has no effect on the result.
      List<DishViewModel> list = DishBiz.Instance.FindDishViewList(null, null, 0, dishId, -1);
      // Converts the first matching dish view, or null when the list is empty.
      return (list.Count == 0 ? null : list[0]).ToDishPriceModel();
    }
    #endregion

    #region 订单

    public List<int> FindTableIdList(long orderId)
    {
      // Gives one table id for each related order, in the order FindRelationOrders returns them,
      // so duplicates are kept.
      return (from o in this.FindRelationOrders(orderId)
              select o.DiningTableId).ToList<int>();
    }

    public string GetOrderSerialByOrderDishId(long orderDishId)
    {
      OrderDishInfo orderDish = this.GetOrderDish(orderDishId);
      // A missing dish or a DiningOrderLogId of 0 both give an empty string; TakeOrderDish treats
      // that as having no order number.
      if (orderDish == null || orderDish.DiningOrderLogId == 0L)
      {
        return string.Empty;
      }
      return orderDish.DiningOrderLogId.ToString();
    }

    public OrderDishInfo FindOrderDishById(long orderDishId)
    {
      // These conditions are used only for the history lookup; the live lookup goes by id alone.
      ConditionCollection conditionCollection = new ConditionCollection();
      conditionCollection.Add(new Condition("order_dish_id", orderDishId));
      conditionCollection.Add(new Condition("status_code", 1));
      OrderDishInfo orderDishInfo = this.GetOrderDish(orderDishId);
      if (orderDishInfo == null)
      {
        // Falls back to the history table only when the live row is missing, and matches
        // status_code 1 there.
        OrderDishHistoryInfo model = base.GetRepository<OrderDishHistoryInfo>(null).GetModel(conditionCollection);
        if (model != null)
        {
          orderDishInfo = this.ConvertToOrderDishInfo(model);
        }
      }
      return orderDishInfo;
    }

    public bool ExistsOrdeDish(long orderDishId)
    {
      return this.GetOrderDish(orderDishId) != null;
    }

    private OrderDishInfo ConvertToOrderDishInfo(OrderDishHistoryInfo model)
    {
      // Copies the history record field by field into a new live-dish model.
      return ObjectCopyUtil.CopyFrom<OrderDishHistoryInfo, OrderDishInfo>(model);
    }

    public void CreateReminderDish(long orderDishId, QuickDishType quickDishType = QuickDishType.Urgent)
    {
      LogUtil.WriteBizLog("催菜操作开始【商品明细ID：" + orderDishId.ToString() + "】");
      OrderDishInfo orderDish = this.GetOrderDish(orderDishId);
      // Checks run in a fixed order: the dish exists, its status is not 2, it is not returned, its
      // order exists, and the order status is 1 or 2. Each failure throws its own
      // BusinessException code.
      if (orderDish == null)
      {
        throw new BusinessException("1090006");
      }
      if (orderDish.OrderDishStatus == 2)
      {
        throw new BusinessException("1090001");
      }
      if (orderDish.ReturnOrderDishId > 0L)
      {
        throw new BusinessException("1090003");
      }
      DiningOrderInfo order = this.GetOrder(orderDish.DiningOrderId);
      if (order == null)
      {
        throw new BusinessException("1090004");
      }
      if (order.OrderStatus != 1 && order.OrderStatus != 2)
      {
        throw new BusinessException("1090018");
      }
      // The reminder time is taken once, so the dish and its kitchen remark are updated together.
      DateTime now = RMSDateTime.Now;
      orderDish.DishReminderDate = now;
      // QuickDishType.Urgent maps to the QuickDish remark; any other type maps to UrgentQuickDish.
      if (quickDishType == QuickDishType.Urgent)
      {
        orderDish.KitchenRemark = OrderBiz.Instance.UpdateOrderDishKitchenRemark((KitchenRemarkType)orderDish.KitchenRemark, KitchenRemarkType.QuickDish);
      }
      else
      {
        orderDish.KitchenRemark = OrderBiz.Instance.UpdateOrderDishKitchenRemark((KitchenRemarkType)orderDish.KitchenRemark, KitchenRemarkType.UrgentQuickDish);
      }
      // Only the two listed columns are written back, so other fields on orderDish are not saved.
      this.UpdateOrderDish(orderDish, "dish_reminder_date, kitchen_remark");
      // For a package, the children with dish_property 2 under this dish get the database time and
      // a remark flag ORed in. Which flag depends on the same Urgent check.
      if (orderDish.DishProperty == 5)
      {
        DALLALIN.RMS.Business.Infrastructure.DbUtil.DataManager.IData.ExecuteNonQuery(string.Format("UPDATE order_dish SET dish_reminder_date=NOW(),kitchen_remark=kitchen_remark|{0} WHERE belong_order_dish_id='{1}' AND dish_property=2", (quickDishType == QuickDishType.Urgent) ? 1 : 8, orderDishId));
      }
      LogUtil.WriteBizLog("催菜操作结束");
    }

    public decimal GetRemainderDishNum(long orderDishId)
    {
      OrderDishInfo orderDish = this.GetOrderDish(orderDishId);
      if (orderDish == null)
      {
        throw new BusinessException("1090008");
      }
      // Example: DishNum 3 with DishReturnCount 1 leaves 2.
      return orderDish.DishNum - orderDish.DishReturnCount;
    }

    /// <summary>
    /// The result lists the dish itself, then its package children, then multi-dish children if
    /// asked, then return records. When no dish has orderDishId, the first entry is null.
    /// </summary>
    public List<OrderDishInfo> FindRelationOrderDish(long orderDishId, List<OrderDishInfo> dishList, bool isIncludeReturn = false, bool isIncludeMulti = false)
    {
      List<OrderDishInfo> list = new List<OrderDishInfo>();
      list.Add(dishList.FirstOrDefault((OrderDishInfo o) => o.OrderDishId == orderDishId));
      list.AddRange(OrderDishExtend.GetPackageChildDishes(dishList, orderDishId));
      if (isIncludeMulti)
      {
        list.AddRange(OrderDishExtend.GetMultiDishChildDishes(dishList, orderDishId));
      }
      // Return records are collected for every dish gathered so far, but not for the return
      // records themselves, so only one level is added.
      if (isIncludeReturn)
      {
        List<OrderDishInfo> newList = new List<OrderDishInfo>();
        list.ForEach(delegate (OrderDishInfo o)
        {
          List<OrderDishInfo> returnDishes = OrderDishExtend.GetReturnDishes(dishList, o.OrderDishId);
          if (returnDishes != null && returnDishes.Count > 0)
          {
            newList.AddRange(returnDishes);
          }
        });
        if (newList.Count > 0)
        {
          list.AddRange(newList);
        }
      }
      return list;
    }

    /// <summary>
    /// Same gathering as the OrderDishInfo overload above, done on view models.
    /// </summary>
    public List<OrderDishViewModel> FindRelationOrderDish(long orderDishId, List<OrderDishViewModel> dishList, bool isIncludeReturn = false, bool isIncludeMulti = false)
    {
      List<OrderDishViewModel> list = new List<OrderDishViewModel>();
      list.Add(dishList.FirstOrDefault((OrderDishViewModel o) => o.OrderDishId == orderDishId));
      list.AddRange(OrderDishExtend.GetPackageChildDishes(dishList, orderDishId));
      if (isIncludeMulti)
      {
        list.AddRange(OrderDishExtend.GetMultiDishChildDishes(dishList, orderDishId));
      }
      if (isIncludeReturn)
      {
        List<OrderDishViewModel> newList = new List<OrderDishViewModel>();
        list.ForEach(delegate (OrderDishViewModel o)
        {
          List<OrderDishViewModel> returnDishes = OrderDishExtend.GetReturnDishes(dishList, o.OrderDishId);
          if (returnDishes != null && returnDishes.Count > 0)
          {
            newList.AddRange(returnDishes);
          }
        });
        if (newList.Count > 0)
        {
          list.AddRange(newList);
        }
      }
      return list;
    }

    /// <summary>
    /// Groups the flat list into relation chains and flattens them back, so each dish is followed
    /// by its sub-dishes and then by its related dish chain.
    /// </summary>
    public List<OrderDishViewModel> SortOrderDish(List<OrderDishViewModel> listOrderDish)
    {
      List<OrderDishViewModel> list = new List<OrderDishViewModel>();
      foreach (OrderDishRelationViewModel relation in OrderDishRelationViewModel.ConvertToOrderDishRelation(listOrderDish))
      {
        this.GetOrderDishViewModelsByOrderDishRelation(relation, ref list);
      }
      return list;
    }

    /// <summary>
    /// Appends the dish, then its SubDishes, then recurses into RelationDish until that is null,
    /// keeping the chain order in the shared list.
    /// </summary>
    private void GetOrderDishViewModelsByOrderDishRelation(OrderDishRelationViewModel r, ref List<OrderDishViewModel> list)
    {
      if (r == null)
      {
        return;
      }
      list.Add(r.Dish);
      list.AddRange(r.SubDishes);
      this.GetOrderDishViewModelsByOrderDishRelation(r.RelationDish, ref list);
    }

    public List<OrderDishViewModel> ConvertDishInfoToOrderDishViewModel(IEnumerable<OrderDishInfo> infos)
    {
      // A null input gives an empty list rather than null.
      if (infos == null)
      {
        return new List<OrderDishViewModel>();
      }
      List<OrderDishViewModel> list = new List<OrderDishViewModel>();
      foreach (OrderDishInfo obj in infos)
      {
        OrderDishViewModel item = this.ConvertToOrderDishViewModel(obj);
        list.Add(item);
      }
      return list;
    }

    /// <summary>
    /// Each call looks up the dish, the waiter and the whole dish-type list, so converting a long
    /// list repeats these lookups for every item.
    /// </summary>
    public OrderDishViewModel ConvertToOrderDishViewModel(OrderDishInfo obj)
    {
      DishInfo dish = DishBiz.Instance.GetDish(obj.DishId);
      StaffInfo staffById = StaffBiz.Instance.GetStaffById(obj.Waiter);
      // A missing dish or staff member is replaced by an empty object, so names and serials get
      // their default values instead of causing a null failure.
      if (dish == null)
      {
        dish = new DishInfo();
      }
      if (staffById == null)
      {
        staffById = new StaffInfo();
      }
      DishTypeInfo dishTypeInfo = DishCategoryBiz.Instance.FindDishTypesList().Find((DishTypeInfo o) => o.DishTypeId == dish.DishTypeId);
      // Starts from a field copy, then fills in display fields and resets request and authorizer
      // lists to empty.
      OrderDishViewModel orderDishViewModel = ObjectCopyUtil.CopyFrom<OrderDishInfo, OrderDishViewModel>(obj);
      orderDishViewModel.DishRequestList = new List<OrderDishRequestMappingInfo>();
      orderDishViewModel.DishNum = CommonUtil.ToFixDishNum(orderDishViewModel.DishNum);
      orderDishViewModel.IsDoneOrder = true;
      orderDishViewModel.OperationAuthorizers = new List<OrderDishOperationAuthorizerInfo>();
      orderDishViewModel.WaiterName = staffById.StaffName;
      orderDishViewModel.DishName2 = dish.DishName2;
      orderDishViewModel.DishPortions = DishDealBiz.Instance.GetPortionsNameById(obj.DishPortionsId);
      orderDishViewModel.DishSerial = dish.DishSerial;
      // DishTypeId is 0 when the dish's type is not in the type list.
      orderDishViewModel.DishTypeId = ((dishTypeInfo == null) ? 0 : dishTypeInfo.DishTypeId);
      orderDishViewModel.IsTemporary = (dish.IsTemporary == 1);
      return orderDishViewModel;
    }
    #endregion

    /// <summary>
    /// With isTakeAll, the whole order is sent to the kitchen at once. Otherwise only the selected
    /// dishes and their package children are sent. The result gathers the local print results.
    /// </summary>
    public List<LocalPrintReturnResult> TakeOrderDish(long orderId, bool isTakeAll = true, List<long> currentOrderDishIds = null)
    {
      List<LocalPrintReturnResult> list = new List<LocalPrintReturnResult>();
      LogUtil.WriteBizLog(string.Format("起菜操作开始【商品明细ID：{0}；订单ID：{1}】", currentOrderDishIds, orderId));
      // A zero or negative order id is rejected with ArgumentNullException before any lookup.
      if (orderId <= 0L)
      {
        throw new ArgumentNullException("orderId");
      }
      List<OrderDishInfo> currentOrderAllDish = this.GetOrderDishByOrderId(orderId, false);
      string strOperate = ROMConfig.TakeCalledDescption;
      if (isTakeAll)
      {
        // Dishes qualify if they are not return records, have quantity left after returns, and
        // have OrderDishStatus 1.
        List<OrderDishInfo> dishesToTake = currentOrderAllDish.FindAll((OrderDishInfo o) => o.ReturnOrderDishId == 0L && o.DishNum - o.DishReturnCount > 0m && o.OrderDishStatus == 1);
        if (dishesToTake == null || dishesToTake.Count == 0)
        {
          throw new MessageException("该餐台无需整单" + strOperate);
        }
        // Only the first qualifying dish's order number is checked.
        if (string.IsNullOrWhiteSpace(this.GetOrderSerialByOrderDishId(dishesToTake[0].OrderDishId)))
        {
          throw new MessageException("下单号为空不可" + strOperate);
        }
        // In this branch the dishes are flagged Printed before the print call; the selective
        // branch flags them after printing.
        OrderBiz.Instance.UpdateOrderDishKitchenRemark(dishesToTake, KitchenRemarkType.Printed);
        KitOrderCollection kitOrder = new KitOrderCollection(KitPrintType.CreateDish);
        // A null id list prints the kitchen menu for the whole order, not just dishesToTake.
        kitOrder.Add(dishesToTake[0].DiningOrderId, null, "", false);
        list.AddRange(PrintBiz.Instance.PrintKitDishBill(kitOrder));
        return list;
      }
      // Returns null, not an empty list, when no positive id is given.
      if (currentOrderDishIds == null || currentOrderDishIds.Where((long t) => t > 0L).Count<long>() == 0)
      {
        return null;
      }
      List<OrderDishInfo> currentOrderDish = currentOrderAllDish.FindAll((OrderDishInfo o) => currentOrderDishIds.Contains(o.OrderDishId));
      // If none of the ids match dishes in this order, the list is empty and All returns true, so
      // this first message is thrown.
      if (currentOrderDish.All((OrderDishInfo t) => t.OrderDishStatus == 2))
      {
        throw new MessageException("商品已划单");
      }
      if (currentOrderDish.All((OrderDishInfo t) => t.ReturnOrderDishId > 0L))
      {
        throw new MessageException("商品已退不可" + strOperate);
      }
      // Both checks above fail only when every dish is in that state; dishes in a mixed selection
      // are filtered out here.
      currentOrderDish = (from t in currentOrderDish
                          where t.OrderDishStatus != 2 && t.ReturnOrderDishId == 0L
                          select t).ToList<OrderDishInfo>();
      if (currentOrderDish == null || currentOrderDish.Count == 0)
      {
        throw new MessageException("只有已下单的商品才可以" + strOperate);
      }
      List<OrderDishInfo> dishesToFlag = new List<OrderDishInfo>();
      dishesToFlag.AddRange(currentOrderDish);
      List<long> pkgDishId = new List<long>();
      // Each package gets one CallUpOne bill for its children, and other dishes get one bill each.
      foreach (OrderDishInfo selectedDish in currentOrderDish)
      {
        if (selectedDish.DishProperty == 5)
        {
          List<OrderDishInfo> packageChildListDish = new List<OrderDishInfo>();
          currentOrderAllDish.ForEach(delegate (OrderDishInfo o)
          {
            // Children with TeaType 3 are left out of both the package bill and the Printed flag.
            if (o.BelongOrderDishId.Equals(selectedDish.OrderDishId) && o.TeaType != 3)
            {
              packageChildListDish.Add(o);
            }
          });
          if (packageChildListDish != null && packageChildListDish.Count > 0)
          {
            KitOrderCollection kitOrder2 = new KitOrderCollection(KitPrintType.CallUpOne);
            kitOrder2.Add(selectedDish.DiningOrderId, (from o in packageChildListDish
                                                            select o.OrderDishId).ToList<long>(), "", false);
            list.AddRange(PrintBiz.Instance.PrintKitDishBill(kitOrder2));
            dishesToFlag.AddRange(packageChildListDish);
            pkgDishId.AddRange(from o in packageChildListDish
                               select o.OrderDishId);
          }
        }
        else if (!pkgDishId.Contains(selectedDish.OrderDishId))
        {
          KitOrderCollection kitOrder3 = new KitOrderCollection(KitPrintType.CallUpOne);
          kitOrder3.Add(selectedDish.DiningOrderId, new List<long>
                    {
                        selectedDish.OrderDishId
                    }, "", false);
          list.AddRange(PrintBiz.Instance.PrintKitDishBill(kitOrder3));
        }
      }
      // Flags the selected dishes and every printed package child only after all bills are sent.
      OrderBiz.Instance.UpdateOrderDishKitchenRemark(dishesToFlag, KitchenRemarkType.Printed);
      LogUtil.WriteBizLog(strOperate + "操作结束");
      return list;
    }
    #region 餐牌菜

    /// <summary>
    /// The base-type list holds the same objects as listSubDishes, so prices worked out by the
    /// OrderDishInfo overload show up in the returned list.
    /// </summary>
    public List<OrderDishViewModel> CalculatePackageSubDishPrice(OrderDishViewModel mainDish, List<OrderDishViewModel> listSubDishes)
    {
      List<OrderDishInfo> list = new List<OrderDishInfo>();
      listSubDishes.ForEach(delegate (OrderDishViewModel l)
      {
        list.Add(l);
      });
      this.CalculatePackageSubDishPrice(mainDish, list);
      return listSubDishes;
    }

    #endregion 餐牌菜
  }
}
