/*
 * Builds the operation-log entries written when dishes are ordered and when a dish's weight is
 * confirmed, and holds two helpers used while creating orders. SaveOrderDishLog turns an order
 * batch into one text entry and then hands any dishes with IsConfirmWeight 3 to WriteDishWeight.
 * UpdateConfirmWeight validates a weighed dish, recalculates its amounts, and adjusts request
 * quantities and cooking prices. For package members it also updates the sibling dishes and the
 * main dish, saves everything in one transaction, and then calls WriteDishWeight. CreateTeeDish
 * builds tea-fee dishes from current prices, and CreateOrderDishRequestMappingInfo appends request
 * mappings for one dish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.DTO;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// BusinessService
    /// </summary>
    public partial class BusinessService
        : BaseService
    {

        /// <summary>
        /// Writes one POS log entry for the ordered dishes, then one weighing log per dining order.
        /// Any exception is caught and logged, so the calling order flow never fails because of
        /// logging.
        /// </summary>
        internal void SaveOrderDishLog(System.Collections.Generic.List<long> orderIds, System.Collections.Generic.List<DALLALIN.RMS.DTO.OrderDishViewModel> orderDishs, System.Collections.Generic.List<DALLALIN.RMS.DTO.DataModel.DiningOrderInfo> listOrder, string waiterType, bool isOrderWithoutPrint = false)
        {
            try
            {
                System.Collections.Generic.List<string> logData = new System.Collections.Generic.List<string>();
                // Dishes with IsFreeDish of 1 or more are separated out, so their quantities and
                // amounts get their own gifted-goods section in the log.
                System.Collections.Generic.List<DALLALIN.RMS.DTO.OrderDishViewModel> freeDishList = orderDishs.FindAll((System.Predicate<DALLALIN.RMS.DTO.OrderDishViewModel>)((DALLALIN.RMS.DTO.OrderDishViewModel o) => o.IsFreeDish >= 1));
                // 赠送商品不放在此处记录
                System.Collections.Generic.List<DALLALIN.RMS.DTO.OrderDishViewModel> dishList = orderDishs.FindAll((DALLALIN.RMS.DTO.OrderDishViewModel o) => !freeDishList.Contains(o));

                // The entry is a list of text fragments joined with " | " further down, so the
                // order of these Add calls is the order shown in the log.
                if (isOrderWithoutPrint)
                    logData.Add("下单不打印");
                // Lists the distinct names of the staff who created the dishes, looked up from
                // each dish's CreatedBy.
                logData.Add($"点单员：{string.Join("，", orderDishs.Select((DALLALIN.RMS.DTO.OrderDishViewModel o) => DALLALIN.RMS.Business.UserBiz.Instance.GetUserNameById(o.CreatedBy)).Distinct())}");
                logData.Add($"餐台：{string.Join("，", listOrder.Select((DALLALIN.RMS.DTO.DataModel.DiningOrderInfo o) => DALLALIN.RMS.Business.TableBiz.Instance.GetDiningTableNameById(o.DiningTableId)).Distinct())}");
                // Groups non-free dishes by name and portion and sums the remaining quantity,
                // DishNum minus DishReturnCount. For example, two rows of the same dish and
                // portion with 2 ordered and 1 returned, plus 1 ordered and 0 returned, appear
                // once with 2.
                logData.Add($"商品名称：{string.Join("，", dishList.GroupBy((DALLALIN.RMS.DTO.OrderDishViewModel o) => new { Name = o.DishName, o.DishPortions }).Select(o => $"{o.Key.Name}({o.Sum((DALLALIN.RMS.DTO.OrderDishViewModel l) => l.DishNum - l.DishReturnCount)}{o.Key.DishPortions})").ToList())}");
                // The order amount sums DishSaleAmount over every dish in the batch, free ones
                // included, except those with DishProperty 2, and formats it to two decimals.
                logData.Add($"订单金额：{DALLALIN.RMS.Infrastructure.CommonUtil.ToFixed(orderDishs.FindAll((DALLALIN.RMS.DTO.OrderDishViewModel x) => x.DishProperty != 2).Sum((DALLALIN.RMS.DTO.OrderDishViewModel o) => o.DishSaleAmount), 2)}");
                if (freeDishList != null && freeDishList.Count > 0)
                {
                    // Free dishes are grouped by the comma-joined authorizers of their
                    // OperationType 1 authorizations, giving one fragment per authorizer set. The
                    // amount is CookingPrice for package children and the discounted sale amount
                    // for main packages. Other dishes get the discounted sale amount plus cooking
                    // price: sale 20 at discount 80 with cooking price 3 gives 16 + 3 = 19.
                    List<string> freeDishStr = freeDishList.GroupBy((DALLALIN.RMS.DTO.OrderDishViewModel o) => string.Join(",", o.OperationAuthorizers.FindAll((DALLALIN.RMS.DTO.DataModel.OrderDishOperationAuthorizerInfo t) => t.OperationType == 1).Select((DALLALIN.RMS.DTO.DataModel.OrderDishOperationAuthorizerInfo t) => t.Authorizer)))
                                        .Select(o => $"{string.Join("，", o.Select((DALLALIN.RMS.DTO.OrderDishViewModel l) => l.DishName).Distinct())}，赠送数量：{DALLALIN.RMS.Infrastructure.CommonUtil.ToFixDishNum(o.Sum((DALLALIN.RMS.DTO.OrderDishViewModel l) => l.DishNum - l.DishReturnCount)).ToString()}，金额：{DALLALIN.RMS.Infrastructure.CommonUtil.ToFixed(o.Sum((DALLALIN.RMS.DTO.OrderDishViewModel l) => l.IsPackageDishChild ? l.CookingPrice : (l.IsMainPackage ? (l.DishSaleAmount * (l.Discount / 100M)) : (l.DishSaleAmount * (l.Discount / 100M) + l.CookingPrice))), 2)}，授权人：")
                                        .ToList();
                    logData.Add($"赠送商品：{string.Join("；", freeDishStr)}");
                }
                DALLALIN.RMS.DTO.OperationLogViewModelNew plog = new DALLALIN.RMS.DTO.OperationLogViewModelNew()
                {
                    Authorizer = DALLALIN.RMS.Business.Infrastructure.ServiceContext.Current.LastOperateAuthorizer,
                    OperationDetail = string.Join(" | ", logData),
                    Operator = (int)DALLALIN.RMS.Business.Infrastructure.ServiceContext.Current.User.StaffId
                };
                // The bill id and serial are set only when exactly one order id is given. The
                // serial is then taken from the first order in listOrder.
                if (orderIds != null && orderIds.Count == 1)
                {
                    plog.BillId = orderIds[0];
                    plog.BillSerial = listOrder[0].SerialNumber;
                }
                DALLALIN.RMS.Business.OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.OrderDishes, plog);
                // Weighing logs use their own try, so a failure here is recorded separately and
                // comes after the order log has already been written.
                try
                {
                    // Keeps only dishes with IsConfirmWeight 3, groups them by DiningOrderId, and
                    // casts each to OrderDishInfo so they fit WriteDishWeight's parameter.
                    Dictionary<long, List<DALLALIN.RMS.DTO.DataModel.OrderDishInfo>> dicDish = (from o in orderDishs
                                                                                           where o.IsConfirmWeight == 3
                                                                                           group o by o.DiningOrderId into k
                                                                                           select k).ToDictionary(k => k.Key, v => v.Select(o => (DALLALIN.RMS.DTO.DataModel.OrderDishInfo)o).ToList());
                    foreach (var key in dicDish.Keys)
                    {
                        var res = listOrder.Find(o => o.OrderId == key);
                        WriteDishWeight(dicDish[key], res);
                    }
                }
                catch (Exception ex)
                {
                    DALLALIN.RMS.Infrastructure.LogUtil.Error("写称重日志失败", ex);
                }
            }
            catch (System.Exception ex)
            {

                DALLALIN.RMS.Infrastructure.LogUtil.Error("写入下单日志失败！原因：" + ex.ToString());
            }
        }

        /// <summary>
        /// Appends one mapping per request on the dish to the caller's list. It does nothing when
        /// the dish or its request list is null or empty.
        /// </summary>
        internal void CreateOrderDishRequestMappingInfo(ref List<DALLALIN.RMS.DTO.DataModel.OrderDishRequestMappingInfo> list, DALLALIN.RMS.DTO.OrderDishViewModel dish, long orderDishId, bool cookingNotUseCanRateDiscount, bool isDoneDish)
        {
            if (dish == null || dish.DishRequestList == null || dish.DishRequestList.Count == 0) return;
            // 口味默认按照商品折扣
            decimal discount = dish.Discount;
            // 口味加价不享受商品折扣计算
            if (cookingNotUseCanRateDiscount)
            {
                // 原折扣改成口味折扣
                if (dish.DiscountType != DALLALIN.RMS.DTO.DiscountType.时价菜 && dish.DiscountType != DALLALIN.RMS.DTO.DiscountType.外卖赠送)
                {
                    // With cookingNotUseCanRateDiscount set, requests use NormalDiscount instead
                    // of Discount. For example, a dish at Discount 80 with NormalDiscount 100
                    // gives its requests 100.
                    discount = dish.NormalDiscount;
                }
                else
                {
                    // Market-price and takeaway-gift dishes get discount 100 for their requests in
                    // this mode, meaning no reduction.
                    discount = 100;
                }
            }
            // RequestNum below 1 becomes 1. Done dishes keep their existing MappingId, while any
            // other dish gets a fresh SnowFlake id for each request.
            list.AddRange(dish.DishRequestList.Select(o => new DALLALIN.RMS.DTO.DataModel.OrderDishRequestMappingInfo()
            {
                OrderDishId = orderDishId,
                RequestId = o.RequestId,
                RequestName = o.RequestName,
                RequestNum = o.RequestNum > 0 ? o.RequestNum : 1,
                Discount = discount,
                RequestPrice = o.RequestPrice,
                MappingId = isDoneDish ? o.MappingId : DALLALIN.RMS.Infrastructure.SnowFlakeUtil.GetId(),
                StatusCode = 1,
                ExtendItemId = o.ExtendItemId,
                ExtendItemType = o.ExtendItemType
            }));
        }
        /// <summary>
        /// Creates tea-fee dishes at current prices for the given card, table type and floor. Fee
        /// entries whose dish or portion has no price entry are skipped.
        /// </summary>
        public List<DALLALIN.RMS.DTO.OrderDishViewModel> CreateTeeDish(List<DALLALIN.RMS.DTO.DataModel.TeaFeeInfo> listTeaFee, DALLALIN.RMS.DTO.MemberCardViewModel card, int tableTypeId, int floorId, int peopleNum)
        {
            var listDishPrice = DALLALIN.RMS.Business.OrderBiz.Instance.FindDishPriceViewList(DALLALIN.RMS.Infrastructure.RMSDateTime.Now, card, tableTypeId, floorId);
            var orderDishes = new List<DALLALIN.RMS.DTO.OrderDishViewModel>();
            foreach (var info in listTeaFee)
            {
                var dishPrice = listDishPrice.Find(o => o.Dish.DishId == info.DishId);
                if (dishPrice != null)
                {
                    var unitPrice = dishPrice.Units.Find(o => o.PortionsId == info.DishPortionsId);
                    if (unitPrice != null)
                    {
                        // The dish starts at quantity 1 and is ordered under the current staff
                        // member.
                        var dish = DALLALIN.RMS.Business.BusinessLogicBiz.OrderOneDish(dishPrice, unitPrice, 1, (int)DALLALIN.RMS.Business.Infrastructure.ServiceContext.Current.User.StaffId);
                        if (info.TeaFeeType == 0)
                        {
                            // TeaFeeType 0 charges per person: quantity 1 at 4 people becomes 4,
                            // and TeaType is set to 1.
                            dish.DishNum *= peopleNum;
                            dish.TeaType = 1;
                        }
                        else
                        {
                            if (info.FeeNum <= 0)
                            {
                                // A FeeNum of zero or less is raised to 1 on the passed-in
                                // TeaFeeInfo itself, so the caller's object also changes.
                                info.FeeNum = 1;
                            }
                            dish.DishNum = info.FeeNum;
                            dish.TeaType = 2;
                        }
                        orderDishes.Add(dish);
                    }
                }
            }
            return orderDishes;
        }
        /// <summary>
        /// 称重确认
        /// </summary>
        /// <param name="diningOrderId"></param>
        /// <param name="orderDishId"></param>
        /// <param name="dishNum"></param>
        /// <returns></returns>
        public bool UpdateConfirmWeight(long diningOrderId, long orderDishId, decimal dishNum)
        {
            // Same as the overload below, but the error message is thrown away and only the
            // success flag is returned.
            string temp;
            return UpdateConfirmWeight(diningOrderId, orderDishId, dishNum, out temp);
        }
        /// <summary>
        /// 称重确认
        /// </summary>
        /// <param name="diningOrderId"></param>
        /// <param name="orderDishId"></param>
        /// <param name="dishNum"></param>
        /// <returns></returns>
        public bool UpdateConfirmWeight(long diningOrderId, long orderDishId, decimal dishNum, out string errMsg)
        {
            // The checks run in order and the first failure returns false with its message, before
            // anything is changed. They require a positive quantity, a dish that exists, is not a
            // return record and is not fully returned, and an order that exists.
            if (dishNum <= 0)
            {
                errMsg = "商品数量必须大于0";
                return false;
            }
            var dish = DALLALIN.RMS.Business.OrderBiz.Instance.GetOrderDish(orderDishId);
            if (dish == null)
            {
                errMsg = "商品找不到";
                return false;
            }
            if (dish.ReturnOrderDishId > 0)
            {
                errMsg = $"商品为{DALLALIN.RMS.Business.ROMConfig.ReturnDishDescption}";
                return false;
            }
            if (dish.DishNum == dish.DishReturnCount)
            {
                errMsg = "商品已退完";
                return false;
            }
            var order = DALLALIN.RMS.Business.OrderBiz.Instance.GetOrder(diningOrderId);
            if (order == null)
            {
                errMsg = "找不到订单";
                return false;
            }
            // Besides a StatusCode of 0, the order must have OrderStatus 1 or 2, which the error
            // message describes as occupied or pre-settled.
            if (order.StatusCode == 0)
            {
                errMsg = "订单状态不正常";
                return false;
            }
            else if (order.OrderStatus != 1 && order.OrderStatus != 2)
            {
                errMsg = "不是占用或预结状态";
                return false;
            }
            // The old quantity is kept so that request quantities tied to the dish quantity can be
            // rescaled in proportion.
            decimal oldNum = dish.DishNum;
            dish.DishNum = dishNum;
            // The returned property names are appended to the column list in UpdateOrderDish, so
            // the recalculated amount fields are saved too.
            var proList = DALLALIN.RMS.Business.OrderBiz.Instance.CalculateDishInfoAmount(dish);
            dish.IsConfirmWeight = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.OrderDishConfirmWeightType.HasConfirmWeigh;
            List<DALLALIN.RMS.DTO.DataModel.OrderDishInfo> list = new List<DALLALIN.RMS.DTO.DataModel.OrderDishInfo>();
            list.Add(dish);
            var listRequests = new List<DALLALIN.RMS.DTO.DataModel.OrderDishRequestMappingInfo>();
            // Package members, meaning dishes with BelongOrderDishId set, other than DishProperty
            // 4 or TeaType 3, also load their sibling members so the whole package can be
            // repriced.
            if (dish.BelongOrderDishId > 0 && dish.DishProperty != 4 && dish.TeaType != 3)
            {
                var dishes = DALLALIN.RMS.Business.OrderBiz.Instance.GetOrderDishByOrderId(diningOrderId, false);
                list.AddRange(dishes.FindAll(o => o.BelongOrderDishId == dish.BelongOrderDishId && o.OrderDishId != dish.OrderDishId));
                var mainDish = dishes.Find(o => o.OrderDishId == dish.BelongOrderDishId);
                var request = DALLALIN.RMS.Business.OrderBiz.Instance.GetOrderDishRequestMappingsByOrderDishId(dish.OrderDishId);
                request.ForEach(o =>
                {
                    if (o.RequestId == 0) return;
                    var req = DALLALIN.RMS.Business.DishPracticeBiz.Instance.GetRequestInfo(o.RequestId);
                    if (req == null) return;
                    if (req.IsRequestNumWithDish == 1)
                    {
                        // Scales the request quantity by the new remaining quantity. For example,
                        // RequestNum 2 at old quantity 2 with new quantity 3 and 0 returned gives
                        // 2 / 2 * 3 = 3. Only these rescaled mappings are saved later.
                        o.RequestNum = o.RequestNum / oldNum * (dish.DishNum - dish.DishReturnCount);
                        listRequests.Add(o);
                    }
                });
                if (mainDish != null)
                {
                    var pack = DALLALIN.RMS.Business.DishBiz.Instance.GetDish(mainDish.DishId);
                    if (pack != null && pack.PackageCategory != (int)PackageCategoryType.Normal)
                    {
                        // In non-normal packages the weighed dish's cooking price becomes the sum
                        // of its request prices times quantities. The main dish's cooking price
                        // becomes the sum of ActualCookingPrice over the weighed dish and its
                        // siblings.
                        dish.ActualCookingPrice = dish.CookingPrice = request.Sum(t => t.RequestPrice * t.RequestNum);
                        DALLALIN.RMS.Business.OrderBiz.Instance.CalculateDishInfoAmount(dish);
                        mainDish.ActualCookingPrice = mainDish.CookingPrice = list.Sum(o => o.ActualCookingPrice);
                        DALLALIN.RMS.Business.OrderBiz.Instance.CalculateDishInfoAmount(mainDish);
                    }
                    else
                    {
                        // In a normal package the weighed member carries no cooking price of its
                        // own.
                        dish.ActualCookingPrice = dish.CookingPrice = 0;
                    }
                    DALLALIN.RMS.Business.OrderBiz.Instance.CalculatePackageSubDishPrice(mainDish, list);
                }
            }
            else
            {

                var request = DALLALIN.RMS.Business.OrderBiz.Instance.GetOrderDishRequestMappingsByOrderDishId(dish.OrderDishId);
                request.ForEach(o =>
                {
                    if (o.RequestId == 0) return;
                    var req = DALLALIN.RMS.Business.DishPracticeBiz.Instance.GetRequestInfo(o.RequestId);
                    if (req == null) return;
                    if (req.IsRequestNumWithDish == 1)
                    {
                        o.RequestNum = o.RequestNum / oldNum * (dish.DishNum - dish.DishReturnCount);
                        listRequests.Add(o);
                    }
                });
                // Outside packages, the cooking price is recomputed from all the dish's request
                // mappings, using rescaled quantities where they apply.
                dish.ActualCookingPrice = dish.CookingPrice = request.Sum(t => t.RequestPrice * t.RequestNum);
            }
            // Recalculates the amounts of every dish in the list after the cooking-price changes,
            // so the values saved below are up to date.
            list.ForEach(p => DALLALIN.RMS.Business.OrderBiz.Instance.CalculateDishInfoAmount(p)
            );
            // If the transaction fails it is rolled back and logged, and the method returns false
            // with an error message instead of writing the weighing log.
            try
            {
                DALLALIN.RMS.Business.Infrastructure.DbUtil.DataManager.BeginTransaction();
                if (listRequests.Count > 0)
                {
                    listRequests.ForEach(o => DALLALIN.RMS.Business.OrderBiz.Instance.UpdateOrderDishRequestMapping(o));
                }
                // The saved columns are the quantity, the weighing flag, the cooking price and the
                // recalculated amount fields. Cross-order dish quantities and the order total are
                // then refreshed in the same transaction.
                DALLALIN.RMS.Business.OrderBiz.Instance.UpdateOrderDish(list, "DishNum, IsConfirmWeight,CookingPrice, " + string.Join(",", proList));
                CrossOrderDish.ChangeCrossDishNum(orderDishId);
                KdsCrossOrderDish.ChangeCrossDishNum(orderDishId, order);
                ConsumptionOrder.UpdateOrderAmount(dish.DiningOrderId);
                DALLALIN.RMS.Business.Infrastructure.DbUtil.DataManager.CommitTransaction();
            }
            catch (System.Exception ex)
            {
                DALLALIN.RMS.Business.Infrastructure.DbUtil.DataManager.RollbackTransaction();
                DALLALIN.RMS.Infrastructure.LogUtil.Error("称重失败", ex);
                errMsg = "称重失败";
                return false;
            }
            // The weighing log is written only after a successful commit. It lists the weighed
            // dish and any package siblings.
            WriteDishWeight(list, order);
            errMsg = string.Empty;
            return true;
        }

        /// <summary>
        /// Writes one DishWeight log entry for an order, listing the table and each dish's quantity
        /// and portion name. Errors are logged and not rethrown.
        /// </summary>
        private void WriteDishWeight(List<DALLALIN.RMS.DTO.DataModel.OrderDishInfo> list, DALLALIN.RMS.DTO.DataModel.DiningOrderInfo order)
        {
            try
            {
                // When no last-operation authorizer is set (the value is 0 or less), the current
                // staff member is recorded as the authorizer.
                int authorizer = DALLALIN.RMS.Business.Infrastructure.ServiceContext.Current.LastOperateAuthorizer <= 0 ? (int)DALLALIN.RMS.Business.Infrastructure.ServiceContext.Current.User.StaffId : DALLALIN.RMS.Business.Infrastructure.ServiceContext.Current.LastOperateAuthorizer;
                List<string> logData = new List<string>();
                string tableName = "桌台:" + DALLALIN.RMS.Business.TableBiz.Instance.GetDiningTableNameById(order.DiningTableId);
                logData.Add(tableName);
                // Each fragment is "name:quantity" followed by the portion name. The fragments
                // come after the table name and are all joined with commas.
                list.ForEach(dish => logData.Add($"{dish.DishName}:{dish.DishNum}{DALLALIN.RMS.Business.DishDealBiz.Instance.GetPortionsNameById(dish.DishPortionsId)}"));
                DALLALIN.RMS.Business.OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.DishWeight, new DALLALIN.RMS.DTO.OperationLogViewModelNew()
                {
                    Authorizer = authorizer,
                    BillId = order.OrderId,
                    BillSerial = order.SerialNumber,
                    Operator = (int)DALLALIN.RMS.Business.Infrastructure.ServiceContext.Current.User.StaffId,
                    OperationDetail = string.Join(",", logData)
                });
            }
            catch (Exception ex)
            {
                DALLALIN.RMS.Infrastructure.LogUtil.Error("写称重日志错误", ex);
            }
        }
    }
}
