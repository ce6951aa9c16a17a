/*
 * Builds everything a pad client needs to open the ordering screen for an order. It validates the
 * order and resolves its table lock, member card and dining table. It narrows the priced menu by
 * terminal binding, dish flags and role rights, and picks default tea and snack items. It then
 * returns placed and pending dishes, sale-out data and ordering settings as one anonymous object.
 * UserOrderDishDataBiz.Instance.OrderData is shared state: it is cleared first when the query asks
 * for it and read later to restore pending dishes. GetAlreadyOrderedDishes uses the same
 * conversion as the non-snack branch to return only the placed dishes.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using JHFPay;
using DALLALIN.RMS.DTO;
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.DTO.API;
using System.Web.Http;
using System.Net.Http;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.Common;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;
using System.Transactions;
using System.Data;
using System.Data.SqlClient;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.Infrastructure.Util;
using static DALLALIN.RMS.Infrastructure.POSSystem;

namespace DALLALIN.RMS.Services.PadApi
{
    public partial class PadApiServiceFacade
    {
        #region 点单

        /// <summary>
        /// status starts at 0 and is set to 3 only when another user holds the table lock and
        /// multi-user ordering is off. Because an out parameter writes straight to the caller's
        /// variable, a caller that catches the MessageException still sees the 3.
        /// </summary>
        public object LoadOrderDishDatas(LoadOrderDishDatasQueryModel query, out int status)
        {
            status = 0;
            // Only the first id drives the order lookup and the pending-dish match below; a null
            // or empty list is rejected before any state is touched.
            var orderIds = query.ToArgmentOrderIds();
            if (orderIds == null || orderIds.Count == 0)
            {
                throw new BusinessException("点单参数错误！");
            }

            // The clear runs before OrderData is read further down, so a caller asking for a fresh
            // start never gets stale pending dishes from the shared store.
            if (query.NeedClearOrderDish)
            {
                UserOrderDishDataBiz.Instance.ClearOrderData();
            }

            DiningOrderInfo wholeOrder = new DiningOrderInfo();
            List<OrderDishViewModel> dishes = new List<OrderDishViewModel>();
            MemberCardViewModel memberCard = null;
            // Ordering settings are read from this collection by string key further down, for
            // waiter type, cookie display, the special-item cap and weight rounding.
            OrderDishConfigKeyValueCollect orderDishConfig = new OrderDishConfigKeyValueCollect();
            var firstOrderId = orderIds[0];
            DiningTableInfo diningTable = null;
            bool isRapidOrderPoint = false;
            // A missing or canceled order fails at once. A pre-settled (Over) order is let through
            // only when the system setting allows ordering after pre-settlement.
            wholeOrder = OrderBiz.Instance.GetOrder(firstOrderId);
            if (wholeOrder == null || wholeOrder.OrderStatus == (int)DiningOrderStatus.Canceled)
            {
                throw new BusinessException("订单不存在或已完成");
            }
            if (wholeOrder.OrderStatus == (int)DiningOrderStatus.Over && new SystemKeyValueCollect().IsAllowOrderDishAfterPreSettle() == false)
                throw new BusinessException("已预结，不能点单！");
            // Snack (fast-food) orders skip all table-lock handling, use the default snack table
            // and take their pending dishes from the shared store instead of from saved dishes.
            isRapidOrderPoint = wholeOrder.OrderProperty == (int)OrderPropertyType.Snack;

            LogUtil.Debug(string.Format("进入订单点餐页面,订单ID:{0},当前用户:{1}\r\n                            ,当前用户SessionId:{2}\r\n                            ,当前IP:{3},当前Mac:{4}\r\n                            ,是否允许多人同时点餐:{5}，是否为快餐单:{6}",
                                  wholeOrder.OrderId,
                                  ServiceContext.Current.User.UserName,
                                  PadApiHelper.GetSessionId(_request),
                                  PadApiHelper.GetClientIP(_request), PadApiHelper.GetClientDeviceId(_request),
                                   query.EnabledMutilOrderDish,
                                   isRapidOrderPoint));

            if (isRapidOrderPoint == false)
            {
                //判断此台是否允许多人同时点菜
                if (query.EnabledMutilOrderDish == 1)
                {
                    //解锁桌台同时点菜锁定
                    var lockInfo = LockTableForOrderDish(new LockTableForSettleQueryModel() { WholeOrderId = wholeOrder.WholeBillId }, true);

                    // With multi-user ordering on, a lock held for payment still blocks entry. The
                    // message names the locking staff member, or shows blanks if that staff record
                    // is missing.
                    if (lockInfo != null && lockInfo.LockOrderStatus == (int)LockOrderStatusType.Pay)
                    {
                        StaffInfo staff = (StaffBiz.Instance.GetStaffById(lockInfo.LockUser));
                        var staffSerial = null == staff ? string.Empty : staff.StaffSerial;
                        var staffName = null == staff ? string.Empty : staff.StaffName;
                        throw new MessageException(string.Format("此台正在被{0}【{1}】进行{2}，不允许操作！", staffSerial, staffName, ((LockOrderStatusType)(lockInfo.LockOrderStatus)).GetDescription()));
                    }

                    // Any other existing lock may be released, but only after CheckRole passes for
                    // the unlock operation. The second LockTableForOrderDish call, passing false,
                    // runs only after that check.
                    if (lockInfo != null)
                    {//只有解锁才验证权限
                        CheckRole(Operation.OP_OfficeForDesktop_UnlockOrderDishSame, "解锁桌台同时点菜权限");
                        LockTableForOrderDish(new LockTableForSettleQueryModel() { WholeOrderId = wholeOrder.WholeBillId }, false);
                    }
                }
                else
                {
                    //系统已经开启 【不开单台是否允许多人同时点菜】功能 3：示message提示并不允许进入点菜页面
                    //如果不允许多人点菜，则需要判断是否已加锁
                    var lockInfo = LockTableForOrderDish(new LockTableForSettleQueryModel() { WholeOrderId = wholeOrder.WholeBillId }, true);
                    // With multi-user ordering off, any lock found by the call passing true blocks
                    // entry, whatever its status.
                    if (lockInfo != null)
                    {
                        StaffInfo staff = (StaffBiz.Instance.GetStaffById(lockInfo.LockUser));
                        var staffSerial = null == staff ? string.Empty : staff.StaffSerial;
                        var staffName = null == staff ? string.Empty : staff.StaffName;
                        status = 3;
                        throw new MessageException(string.Format("此台正在被{0}【{1}】进行{2}，不允许操作！", staffSerial, staffName, ((LockOrderStatusType)(lockInfo.LockOrderStatus)).GetDescription()));
                    }
                }
            }

            // The card is looked up in the cache first and then through MemberService. An order
            // with a positive card id whose card is found in neither place cannot be ordered.
            if (wholeOrder.MemberCardId > 0)
            {
                memberCard = ROMDataCache.GetMemberCard(wholeOrder.MemberCardId);
                if (memberCard == null)
                    memberCard = MemberService.Instance.GetMemberInfoByCardId(wholeOrder.MemberCardId);
                if (memberCard == null)
                    throw new BusinessException("会卡不存在，无法点单！");
            }

            // The order's own table must exist and be enabled even for snack orders, although a
            // snack order then swaps it for the default snack table.
            diningTable = TableBiz.Instance.GetDiningTableById(wholeOrder.DiningTableId);
            if (diningTable == null || diningTable.TableStatus == (int)YesOrNo.No)
            {
                throw new MessageException("餐台不存在或没有启用!");
            }

            if (isRapidOrderPoint)
            {
                diningTable = TableBiz.Instance.GetDefaultSnackTable();
                if (diningTable == null
                    || diningTable.TableStatus == (int)YesOrNo.No)
                    throw new MessageException("定义的快餐餐台不存在或未启用!");
            }

            // These are the big dish-type ids bound to this device. If none are bound, every
            // sub-type (ParentId > 0) stays; if for example only 10 is bound, only sub-types whose
            // ParentId is 10 stay.
            var binderBigDishTypeIds = PosComputerBiz.Instance.FindBinderDataIdbySerial(PadApiHelper.GetClientDeviceId(_request),
                ((int)DALLALIN.RMS.DTO.TerminalsBindType.DishType), PadApiHelper.GetRegisterTerminalType(_request));
            List<DishTypeInfo> smallDishTypes = DishCategoryBiz.Instance.FindDishTypesList().FindAll(
                    o => o.ParentId > 0);
            if (binderBigDishTypeIds != null && binderBigDishTypeIds.Count > 0)
            {
                smallDishTypes = smallDishTypes.FindAll(delegate (DishTypeInfo o)
                {
                    return binderBigDishTypeIds.Contains(o.ParentId);
                });
            }

            // The member card is passed to the price lookup only when the order's consumption type
            // allows member pricing; otherwise prices are computed as for a non-member.
            var isUseMemberPreferential = ConsumptionOrder.IsCanUseMemberPreferential(
                                                                wholeOrder.ConsumptionId, memberCard);

            var allDishList = OrderBiz.Instance.FindDishPriceViewList(RMSDateTime.Now,isUseMemberPreferential ? memberCard : null,
                                                                        diningTable.DiningTableTypeId, diningTable.FloorId);
            // A dish is kept only if it is enabled, can be ordered on its own, is not in the
            // Normal package category, is either not a package or a non-temporary package, and has
            // at least one unit.
            allDishList = allDishList.Where(o => o.Dish.IsEnable == (int)YesOrNo.Yes
                        && o.Dish.IsSingleOrder == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes
                        && o.Dish.PackageCategory != (int)PackageCategoryType.Normal
                        && (o.Dish.PackageCategory == (int)PackageCategoryType.None ||
                                (o.Dish.PackageCategory > (int)PackageCategoryType.None && o.Dish.IsTemporary == 0))
                        && o.Units != null && o.Units.Count > 0
                ).ToList();
            // A dish is then kept only if its type is one of the sub-types left after the terminal
            // binding filter.
            allDishList = allDishList.FindAll(delegate (DishPriceModel o)
            {
                return smallDishTypes.Exists(delegate (DishTypeInfo t)
                {
                    return t.DishTypeId == o.DishType.DishTypeId;
                });
            });

            // No role filter applies when there is no user, when the user is a super admin, or
            // when GetRoleDishOperation returns false. Otherwise a dish stays if a rule allows its
            // dish id or its dish type id.
            LoginInfo user = ServiceContext.Current.GetUserWithoutError();
            List<RoleDishOperationViewModel> roleDishOperationList = null;
            //如果不是超级管理员则过滤部分
            if (user != null && user.IsSupperAdmin == false && RoleBiz.Instance.GetRoleDishOperation((int)user.StaffId, RoleDishOperationType.Order, out roleDishOperationList))
            {
                allDishList = allDishList.FindAll(delegate (DishPriceModel o)
                {
                    return roleDishOperationList.Exists(delegate (RoleDishOperationViewModel m)
                    {
                        return m.ItemType == (int)RoleDishOperationItemType.Dish && m.ItemId == o.Dish.DishId
                        || m.ItemType == (int)RoleDishOperationItemType.DishType && m.ItemId == o.DishType.DishTypeId;
                    });
                });
            }
            // Sub-types left with no dish after all the filtering are dropped, so the client is
            // not sent empty categories.
            smallDishTypes = smallDishTypes.FindAll(delegate (DishTypeInfo o)
            {
                return allDishList.Exists(delegate (DishPriceModel t)
                {
                    return t.DishType.DishTypeId == o.DishTypeId;
                });
            });

            var teas = new List<object>();
            var snacks = new List<object>();
            // Default tea and snack items are offered only on a fresh entry into a non-snack order
            // that has no dishes yet.
            if (query.NeedClearOrderDish
                && isRapidOrderPoint == false && wholeOrder.OrderDishCount == 0
                )
            {
                // Tea and snack fees are chosen by the table's type and the order's business time
                // span.
                var teaFeeList = TeaFeeBiz.Instance.FindTeaFee(diningTable.DiningTableTypeId,
                                                                wholeOrder.BusinessTimespanId);

                teaFeeList.FindAll(o => o.TeaFeeType == (int)TeaFeeType.Tea).ForEach(delegate (TeaFeeInfo o)
                {
                    // A tea item is skipped if its dish was filtered out of the menu, is
                    // temporary, is a package, or its portion is not among the dish's priced
                    // units.
                    var currentDish = allDishList.Find(t => t.Dish.DishId == o.DishId);
                    if (null == currentDish)
                        return;
                    if (currentDish.Dish.IsTemporary == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes
                        || currentDish.Dish.PackageCategory > (int)DALLALIN.RMS.DTO.PackageCategoryType.None)
                        return;
                    if (currentDish.Units.Find(t => t.PortionsId == o.DishPortionsId) == null)
                        return;
                    teas.Add(new
                    {
                        DishId = o.DishId,
                        PortionsId = o.DishPortionsId,
                        IsDefault = o.IsDefault == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes ? true : false
                    });
                });

                teaFeeList.FindAll(o => o.TeaFeeType == (int)TeaFeeType.Snack).ForEach(delegate (TeaFeeInfo o)
                {
                    var currentDish = allDishList.Find(t => t.Dish.DishId == o.DishId);
                    if (null == currentDish)
                        return;
                    if (currentDish.Dish.IsTemporary == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes
                        || currentDish.Dish.PackageCategory > (int)DALLALIN.RMS.DTO.PackageCategoryType.None)
                        return;
                    if (currentDish.Units.Find(t => t.PortionsId == o.DishPortionsId) == null)
                        return;
                    // Snack items carry FeeNum as Num; tea items carry no quantity.
                    snacks.Add(new
                    {
                        DishId = o.DishId,
                        PortionsId = o.DishPortionsId,
                        IsDefault = o.IsDefault == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes ? true : false,
                        Num = o.FeeNum
                    });
                });
            }

            if (isRapidOrderPoint == false)
            {
                UserOrderDishDataBiz.OrderDishData orderData = UserOrderDishDataBiz.Instance.OrderData;
                if (orderData != null
                        && orderData.OrderId == orderIds[0] /*判断是否为当前选择的点单*/)
                    dishes = orderData.Dishes;
            }
            var saleOutList = DishSaleOutBiz.Instance.FindSaleOutAllList();
            var saleOutPortions = DishSaleOutBiz.Instance.FindAllDishSaleOutPortions();

            object addedOrderInfo = null;
            object addingOrderInfo = null;
            // Pending dishes from the shared store are restored only when they belong to this same
            // first order id.
            if (wholeOrder.OrderProperty == (int)OrderPropertyType.Snack)
            {
                //快餐单
                UserOrderDishDataBiz.OrderDishData orderData = UserOrderDishDataBiz.Instance.OrderData;
                if (orderData != null
                         && orderData.OrderId == orderIds[0] /*判断是否为当前选择的点单*/)
                    dishes = orderData.Dishes;

                // For a snack order, the pending dishes fill AddingOrderInfo. AddedOrderInfo is an
                // empty list so the client always gets a list shape.
                addingOrderInfo = dishes.Select(o => GetOrderDishViewModel(o)).ToList();
                addedOrderInfo = new List<OrderDishViewModel>().Select(o => GetOrderDishViewModel(o)).ToList();
            }
            else
            {
                // For a table order, saved dishes are converted together with their KDS and
                // cross-dish records into AddedOrderInfo, and AddingOrderInfo is sent empty.
                var orderDishList = OrderBiz.Instance.GetOrderDishesByOrderId(wholeOrder.OrderId);
                var kdsCrossOrderDishList = KdsCrossDishBiz.Instance.FindByOrderId(wholeOrder.OrderId);
                var crossOrderDishList = CrossDishBiz.Instance.FindByOrderId(wholeOrder.OrderId);
                addedOrderInfo = orderDishList.Select(o => ConvertOrderDishView(o, kdsCrossOrderDishList, crossOrderDishList)).ToList();

                addingOrderInfo = (new List<OrderDishViewModel>()).Select(o => GetOrderDishViewModel(o)).ToList();
            }
            var weightDishRoundRule = WeightDishRoundRule.None;
            // Weight rounding stays None unless ENABLED_DISH_SMALL_AMOUNT is exactly "1"; only
            // then is DISH_SMALL_AMOUNT_TYPE read and cast to the rule.
            if (orderDishConfig["ENABLED_DISH_SMALL_AMOUNT"].Equals("1"))
            {
                weightDishRoundRule = (WeightDishRoundRule)TryConvertUtil.ToInt(orderDishConfig["DISH_SMALL_AMOUNT_TYPE"]);
            }
            var specialPriceSchemeList = SpecialPriceSchemeBiz.Instance.SpecialPriceSchemes;

            // When the per-table special-item cap is off, the client is sent 99999999999 as the
            // cap and 0 as the current count, so the cap does not bind.
            var isRestrictSpecialNum = TryConvertUtil.ToInt(orderDishConfig["IS_MAX_SPECIAL_NUM_PER_TABLE"]) == 1;
            var maxSpecialNum = TryConvertUtil.ToDecimal(orderDishConfig["MAX_SPECIAL_NUM_PER_TABLE"]);
            var orderExtendInfo = OrderBiz.Instance.GetOrderExtend(wholeOrder.OrderId);
            var tableBanquetNum = 0;
            // The banquet table count is passed on only when it is above 1. A count of 1 or a
            // missing extend record sends 0.
            if (orderExtendInfo != null && orderExtendInfo.TableBanquetNum > 1)
                tableBanquetNum = orderExtendInfo.TableBanquetNum;
            // IsShowDishQuantCookies is negated, and its key defaults to 1 when absent. So a
            // missing or 1 setting sends false, and 0 sends true. Units are ordered default first.
            // DiningTableId is the snack table's id for snack orders.
            return new
            {
                SystemSetting = new
                {
                    OrderWaiterSettingType = TryConvertUtil.ToInt(orderDishConfig["INPUT_WAITER_TYPE"], (int)DALLALIN.RMS.DTO.WaiterType.Order),
                    IsShowDishTypeQuantCookies = TryConvertUtil.ToInt(orderDishConfig["IS_SHOW_DISH_TYPE_COOKIE_AFTER_ORDER"]) == 1,
                    IsShowDishQuantCookies = !(TryConvertUtil.ToInt(orderDishConfig["IS_SHOW_DISH_COOKIE_AFTER_ORDER"], 1) == 1),
                    MaxSpecialNumPerTable = isRestrictSpecialNum ? maxSpecialNum : 99999999999,
                    WeightDishRoundRule = weightDishRoundRule,
                    SpecialPriceSchemes = specialPriceSchemeList.Select(t => new
                    {
                        SchemeId = t.PriceScheme.PriceSchemeId,
                        IsDiscount = t.PriceScheme.IsDiscount
                    }).ToList(),
                    CurrentSpecialNum = isRestrictSpecialNum ? OrderBiz.Instance.GetMaxSpecialNum(wholeOrder.WholeBillId) : 0,
                    PeopleNum = wholeOrder.PeopleNum,
                    DiningTable = diningTable?.TableName ?? "",
                    FirstWholeBillId = wholeOrder.WholeBillId
                },
                MemberCard = ConvertOutMemberCard(memberCard),
                Teas = teas,
                Snacks = snacks,
                DishInfo = new
                {
                    Dishes = allDishList.Select(o => new
                    {
                        DishId = o.Dish.DishId,
                        Units = o.Units.OrderByDescending(t => t.IsDefault)
                        .Select(t => new
                        {
                            CurrentPrice = t.CurrentPrice.CurrentPrice,
                            MemberDiscount = t.MemberDiscount,
                            Discount = t.Discount,
                            DiscountType = t.DiscountType,
                            PortionsId = t.PortionsId,
                            PriceType = t.PriceType,
                            MemberPrice = t.MemberPrice.CurrentPrice,
                            SpecialPrice = t.SpecialPrice.CurrentPrice,
                            NormalPrice = t.NormalPrice.CurrentPrice,
                            CurrentPriceSchemeId = t.CurrentPrice.SchemeId,
                            NormalPriceSchemeId = t.NormalPrice.SchemeId,
                            IsDoubleDiscount = t.IsDoubleDiscount,
                            MemberDiscountSchemeId = t.MemberDiscountSchemeId,
                            MemberPriceSchemeId = t.MemberPrice.SchemeId
                        }).ToList()
                    }).ToList(),
                    SaleOutInfo = new
                    {
                        SaleOutDishList = saleOutList.Select(t => new { DishId = t.DishId, Num = t.Num, IsPortions = t.IsPortions, IsWeight = t.IsWeight, SaleOutType = t.SaleOutType }).ToList(),
                        SaleOutDishPortionsList = saleOutPortions.Select(t => new { Num = t.Num, DishId = t.DishId, DishPortionsId = t.DishPortionsId }).ToList()
                    }
                },
                AddedOrderInfo = addedOrderInfo,
                AddingOrderInfo = addingOrderInfo,
                DiningTableId = diningTable.DiningTableId,
                TableBanquetNum = tableBanquetNum
            };
        }

        /// <summary>
        ///   获取已点的菜品信息
        /// </summary>
        /// <param name="orderId"></param>
        public object GetAlreadyOrderedDishes(long orderId)
        {
            // Returns the same converted list that LoadOrderDishDatas puts in AddedOrderInfo for a
            // table order, using the same three lookups by order id.
            var orderDishList = OrderBiz.Instance.GetOrderDishesByOrderId(orderId);
            var kdsCrossOrderDishList = KdsCrossDishBiz.Instance.FindByOrderId(orderId);
            var crossOrderDishList = CrossDishBiz.Instance.FindByOrderId(orderId);
            return orderDishList.Select(o => ConvertOrderDishView(o, kdsCrossOrderDishList, crossOrderDishList)).ToList();
        }

        #endregion
    }
}
