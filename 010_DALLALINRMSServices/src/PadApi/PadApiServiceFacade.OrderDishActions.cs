/*
 * Serves the pad client's requests that act on single ordered dishes and whole orders: setting
 * discounts, confirming weights, moving dishes between tables, finishing, changing quantities,
 * rushing dishes to the kitchen, pre-settling or cancelling pre-settlement, and reprinting table
 * bills. Most public methods follow the same path: validate the query's ids, load the order, call
 * CheckTableLocked on its whole bill, then pass the work to OrderBiz, BusinessService,
 * ConsumptionBiz or PrintService singletons. The rushing path prints kitchen tickets, sends a
 * message to the kitchen display, writes POS logs and marks dishes as rushed, in that order.
 * Operator checks, password change, shop info for the pad screen and the connection check sit
 * alongside.
 */
using System;
using System.Net.Http;
using System.Collections.Generic;
using System.Linq;
using Evt.Framework.Common;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.API;
using DALLALIN.RMS.DTO.API.QueryModels;
using DALLALIN.RMS.DTO.Common;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.DataModel.ViewModels;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Print;
using Newtonsoft.Json;
using System.Transactions;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Services.PadApi
{
    public partial class PadApiServiceFacade
    {
        /// <summary>
        /// Looks the dish up first among active order dishes and then among user order dish data.
        /// isUnPayOrderDish records which store held it and is passed to
        /// BusinessService.SetDishDiscount. A failed right check becomes an AuthorizationException,
        /// so callers only ever get back a result whose flag is true.
        /// </summary>
        public CheckUserRightResultDTO SetDishDiscount(DishDiscountQueryModel query)
        {
            if (query.OrderDishId <= 0)
            {
                throw new BusinessException("提交的订单商品ID不能为空");
            }

            // The bounds are inclusive, so 0 and 100 are accepted and 100.5 or -1 is rejected.
            if (query.Discount < 0 || query.Discount > 100)
            {
                throw new BusinessException("非法的折扣数据");
            }

            string ErrMsg = string.Empty;
            // The authorizer is resolved from the request before any lookup and becomes the user
            // id the right check is made against.
            int loginUserId = PadApiHelper.GetOperateAuthorizer(_request);

            var orderDish = OrderBiz.Instance.FindOrderDishById(query.OrderDishId);
            bool isUnPayOrderDish = false;
            if (orderDish != null)
            {
                isUnPayOrderDish = true;
            }
            else
            {
                orderDish = UserOrderDishDataBiz.Instance.GetByOrderDishId(query.OrderDishId);
                if (orderDish == null)
                {
                    throw new BusinessException("操作的商品不存在！");
                }
            }
            var order = OrderBiz.Instance.GetOrder(orderDish.DiningOrderId);
            // The order must exist, have a non-zero StatusCode and have OrderStatus exactly 1,
            // otherwise it is treated as missing or already settled.
            if (order == null || order.StatusCode == 0 || order.OrderStatus != 1)
            {
                throw new BusinessException("订单不存在或者订单已结账");
            }
            // The table lock check runs only for orders whose OrderProperty is 1, so other orders
            // skip it.
            if (order.OrderProperty == 1)
            {
                CheckTableLocked(order.WholeBillId);
            }

            // Applies the discount and checks the authorizer's right in one call; the result's
            // flag says whether the right check passed.
            CheckUserRightResultDTO checkUserRightResultDTO = BusinessService.Instance.SetDishDiscount(orderDish.DiningOrderId,
                                                                query.OrderDishId, isUnPayOrderDish, query.Discount,
                                                                query.DishDiscountReasonId, loginUserId);

            if (!checkUserRightResultDTO.flag)
            {
                throw new AuthorizationException(checkUserRightResultDTO.Message, checkUserRightResultDTO.Message);
            }
            return checkUserRightResultDTO;
        }


        /// <summary>
        /// Returns the flag from UpdateConfirmWeight and passes its message out through errMsg. The
        /// whole bill must not be locked before the weight is written.
        /// </summary>
        public bool ConfirmWeight(ConfirmWeightQueryModel query, out string errMsg)
        {
            if (query.OrderDishId <= 0)
            {
                throw new BusinessException("提交的订单商品ID不能为空");
            }

            // Zero and negative weights are rejected before any data access.
            if (query.Weight <= 0)
            {
                throw new BusinessException("非法的重量数据");
            }

            var orderDish = OrderBiz.Instance.FindOrderDishById(query.OrderDishId);
            var order = OrderBiz.Instance.GetOrder(orderDish.DiningOrderId);
            if (order == null)
            {
                throw new BusinessException("主单不存在");
            }
            // Unlike SetDishDiscount, the lock check here does not depend on OrderProperty.
            CheckTableLocked(order.WholeBillId);
            
            bool returnFlag = false;
            errMsg = string.Empty;
            if (orderDish != null)
            {
                returnFlag = BusinessService.Instance.UpdateConfirmWeight(orderDish.DiningOrderId, orderDish.OrderDishId,
                                                                  query.Weight, out errMsg);
            }
            return returnFlag;
        }
      
        /// <summary>
        /// Moves one dish from a source order and table to a target order and table, and returns
        /// the local print results produced by the move. All four ids and the dish id must be
        /// positive.
        /// </summary>
        public List<LocalPrintReturnResult> ChangeDishDiningTable(ChangeDishDiningTableQueryModel query)
        {
            if (query.OrderDishId <= 0)
            {
                throw new BusinessException("提交的订单商品ID不能为空");
            }
            if (query.OriginalTableId <= 0)
            {
                throw new BusinessException("提交的源餐台ID不能为空");
            }
            if (query.OriginalDiningOrderId <= 0)
            {
                throw new BusinessException("提交的源订单ID不能为空");
            }
            if (query.AimTableId <= 0)
            {
                throw new BusinessException("提交的目标餐台ID不能为空");
            }
            if (query.AimOrderId <= 0)
            {
                throw new BusinessException("提交的目标订单ID不能为空");
            }

            var currOrder = OrderBiz.Instance.GetOrder(query.OriginalDiningOrderId);
            if (currOrder == null)
            {
                throw new BusinessException("订单不存在");
            }
            // Both the source and the target whole bills are checked for locks, so a lock on
            // either side stops the move.
            CheckTableLocked(currOrder.WholeBillId);
            var transferOrder = OrderBiz.Instance.GetOrder(query.AimOrderId);
            if (transferOrder == null)
            {
                throw new BusinessException("订单不存在");
            }
            CheckTableLocked(transferOrder.WholeBillId);
            var dish = OrderBiz.Instance.FindOrderDishById(query.OrderDishId);
            // A dish counts as fully returned only when every portion was returned. With DishNum 2
            // and DishReturnCount 2 the move is refused; with a DishReturnCount of 1 it goes
            // ahead.
            if (dish.DishNum == dish.DishReturnCount)
            {
                throw new BusinessException("该商品已退，不能进行转台操作");
            }

            return BusinessService.Instance.ChangeDishDiningTable(query.OrderDishId,
                query.OriginalTableId, query.OriginalDiningOrderId, query.AimTableId, query.AimOrderId);
        }


        /// <summary>
        /// Marks the dish as finished through the cross-dish operation, using the default warn
        /// level and the complete-operation code.
        /// </summary>
        public void SetFinishOrderDish(OrderDishIdQueryModel query)
        {
            if (query.OrderDishId <= 0)
            {
                throw new BusinessException("提交的订单商品ID不能为空");
            }

            CrossOrderDish.CrossDish(query.OrderDishId, CrossDishWarnLevel.Default, (int)OrderDishOperate.CompleteOperate);
        }

        /// <summary>
        /// Loads the consumption settlement for the order and changes the quantity through it. The
        /// order dish is converted to a view model first because ChangeOrderedDishNum takes that
        /// form.
        /// </summary>
        public void ChangeOrderedDishNum(ChangeOrderedDishNumQueryModel query)
        {
            if (query.OrderDishId <= 0)
            {
                throw new BusinessException("提交的订单商品ID不能为空");
            }
            var consumption = GetConsumptionSettle(query.OrderId);
            var orderDish = OrderBiz.Instance.GetOrderDish(query.OrderDishId);
            OrderDishViewModel model = OrderBiz.Instance.ConvertToOrderDishViewModel(orderDish);
            consumption.ChangeOrderedDishNum(model, query.DishNum);
        }

        /// <summary>
        /// Rushes a single dish. The full dish list of its order is loaded as well, so the private
        /// ReminderDish can find the sub-items of a package.
        /// </summary>
        public bool ReminderDish(OrderDishIdQueryModel query)
        {
            OrderDishInfo orderDishInfo = OrderBiz.Instance.GetOrderDish(query.OrderDishId);
            var dishes = OrderBiz.Instance.GetOrderDishesByOrderId(orderDishInfo.DiningOrderId);
            // FindAll rather than Find keeps the argument a list. An id not found in the order
            // gives an empty list, and ReminderDish then returns false.
            var _dishes = dishes.FindAll(x => x.OrderDishId == query.OrderDishId);
            return ReminderDish(KitPrintType.QuickDish, _dishes, dishes);
        }

        /// <summary>
        /// 整单催菜
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public bool ReminderWholeOrder(ReminderWholeOrderQueryModel query)
        {
            var dishes = OrderBiz.Instance.GetOrderDishesByOrderId(query.OrderId);
            // The same list is passed both as the dishes to rush and as the full order list.
            return ReminderDish(KitPrintType.QuickAllDish, dishes, dishes);
        }

        /// <summary>
        /// 催菜：单品催菜与整单催菜
        /// </summary>
        /// <param name="printType"></param>
        /// <param name="dishes"></param>
        /// <returns></returns>
        private bool ReminderDish(KitPrintType printType, List<OrderDishViewModel> dishes, List<OrderDishViewModel> _allOrderDish)
        {
            // Returns true once a non-empty list has been processed and printed, and false for a
            // null or empty list. All order and table data is taken from the first dish's
            // DiningOrderId, so every dish passed must belong to one order.
            bool flag = false;
            List<OrderDishViewModel> newDishes = new List<OrderDishViewModel>();
            var cookIds = new List<long>();
            List<LocalPrintReturnResult> localPrintReturnResults = new List<LocalPrintReturnResult>();
            if (dishes != null && dishes.Count > 0)
            {
                if (printType == KitPrintType.QuickAllDish)
                {
                    //后台没有过滤已经退的商品
                    newDishes = DALLALIN.RMS.BusinessLogicCommon.ObjectCopyUtil.DeepCloneByEmit<List<OrderDishViewModel>>(_allOrderDish);
                    foreach (var item in _allOrderDish)
                    {
                        if (item.MergeOrderDishes != null && item.MergeOrderDishes.Count > 0)
                        {
                            newDishes.AddRange(item.MergeOrderDishes);
                        }
                    }
                    // 餐台信息
                    DiningOrderInfo diningOrderInfo = OrderBiz.Instance.GetOrder(dishes[0].DiningOrderId);
                    DiningTableInfo diningTableInfo = TableBiz.Instance.GetDiningTableById(diningOrderInfo.DiningTableId);

                    foreach (var item in newDishes)
                    {
                        // Each dish is checked and recorded on its own. A dish that fails the
                        // check, such as one already returned, is skipped silently and the rest
                        // are still processed.
                        try
                        {
                            CheckReminderDish(item);
                            OrderBiz.Instance.CreateReminderDish(item.OrderDishId, QuickDishType.ReminderWholeTable);
                        }
                        catch
                        {
                        }
                        // This log line sits outside the try, so it is written for every dish,
                        // including dishes that failed the check.
                        OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.ReminderDish, new OperationLogViewModelNew() { OperationDetail = "桌台:" + diningTableInfo.TableName + ",商品:" + item.DishName + "(" + item.DishPortions + ") 催单" });
                    }

                    // 打印厨打
                    localPrintReturnResults = PrintService.Instance.PrintKitDishBill(printType, dishes[0].DiningOrderId);
                    //发送信息到KDS
                    try
                    {
                        // Sending to the kitchen display is best effort: any failure is ignored
                        // and the print results are still used.
                        CrossRemindMessageBiz.Instance.AddMessage(CrossRemindMessageDataType.Order, dishes[0].DiningOrderId, "桌台[" + diningTableInfo.TableName + "]整单催菜", "整单催菜"
                           , diningOrderInfo.OrderId, 0, CrossMsgType.ReminderDish, JsonConvert.SerializeObject(new KdsMsgDataForReminderDishVModel() { reminderDishType = RemindDishType.WholeOrder, tableName = diningTableInfo.TableName }));
                    }
                    catch
                    { }
                }
                else
                {
                    // 订单信息
                    DiningOrderInfo diningOrderInfo = OrderBiz.Instance.GetOrder(dishes[0].DiningOrderId);

                    // 餐台信息
                    DiningTableInfo diningTableInfo = TableBiz.Instance.GetDiningTableById(diningOrderInfo.DiningTableId);

                    // In this path a failing check throws out of the method, so nothing is printed
                    // or marked for any dish of the request.
                    foreach (var item in dishes)
                    {
                        CheckReminderDish(item);
                        OrderBiz.Instance.CreateReminderDish(item.OrderDishId, QuickDishType.ReminderWholeTable);
                        newDishes.Add(item);
                        // For a package, the package line is not added to cookIds. Only its
                        // sub-items are added, and a tea-seat item inside the package (TeaType 3)
                        // is left out of both cookIds and newDishes. A dish that is not a package
                        // adds its own id.
                        if (item.IsMainPackage)
                        {
                            foreach (var sub in _allOrderDish)
                            {
                                if (sub.BelongOrderDishId == item.OrderDishId)//套餐下的单品，包含茶位不财打
                                {
                                    if (sub.TeaType != 3)// 不是套餐内的茶位费
                                    {
                                        cookIds.Add(sub.OrderDishId);
                                        newDishes.Add(sub);
                                    }
                                }
                            }
                        }
                        else 
                        {
                            cookIds.Add(item.OrderDishId);
                        }

                        OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.ReminderDish, new OperationLogViewModelNew() { OperationDetail = "桌台:" + diningTableInfo.TableName + ",商品:" + item.DishName + "(" + item.DishPortions + ") 催单" });
                    }

                    // 打印厨打
                    localPrintReturnResults = PrintService.Instance.PrintKitDishBill(printType, dishes[0].DiningOrderId, cookIds);
                    //发送信息到KDS
                    try
                    {
                        // The kitchen display message uses the first dish's id, name and order
                        // dish id, so it describes one dish even if more were passed.
                        CrossRemindMessageBiz.Instance.AddMessage(CrossRemindMessageDataType.Dish,dishes[0].DishId, "桌台[" + diningTableInfo.TableName + "]的[" + dishes[0].DishName + "]催菜", "单品催菜"
                            , diningOrderInfo.OrderId, dishes[0].OrderDishId, CrossMsgType.ReminderDish, JsonConvert.SerializeObject(new { reminderDishType = RemindDishType.SoloDish, dishName = dishes[0].DishName, dishId = dishes[0].DishId, orderDishId = dishes[0].OrderDishId }));
                    }
                    catch
                    { }
                }
                //打单后更改厨打状态
                newDishes.ForEach(o =>
                {
                    // Runs after printing for every dish in newDishes. The new kitchen remark
                    // state is computed from the current one plus Printed, and stored back on the
                    // view model.
                    o.KitchenRemark = OrderBiz.Instance.UpdateOrderDishKitchenRemark((KitchenRemarkType)o.KitchenRemark, KitchenRemarkType.Printed);
                });
                // Both the cross-dish store and the kitchen display store get the same rushed mark
                // for the same ids.
                CrossDishBiz.Instance.SetCrossDishMark(newDishes.Select(o => o.OrderDishId).ToList(), CrossDishMarkType.QuickDish);
                KdsCrossDishBiz.Instance.SetCrossDishMark(newDishes.Select(o => o.OrderDishId).ToList(), CrossDishMarkType.QuickDish);
                flag = true;
                // Local printing runs last, after the flag has been set and the marks written.
                DALLALIN.RMS.Print.LocalPrint.Instance.PrintLocalKitBill(localPrintReturnResults, DeviceConfig.Default);
            }
            else
            {
                flag = false;
            }

            return flag;
        }

        /// <summary>
        ///  判断是否可以催单
        /// </summary>
        /// <param name="dish"></param>
        /// <returns></returns>
        private void CheckReminderDish(OrderDishViewModel dish)
        {
            // A null dish passes without error. The remaining checks run in order: the dish must
            // be placed, not cancelled, and neither fully returned nor a return line
            // (ReturnOrderDishId greater than 0).
            if (dish == null)
            {
                return;
            }

            if (!dish.IsDoneOrder)
            {
                throw new BusinessException("只有已下单的商品才可以催单");
            }

            if (dish.OrderDishStatus == (Int32)OrderDishStatusType.Cancel)
            {
                throw new BusinessException("商品已划单");
            }

            // 已退除催单
            if (dish.DishNum == dish.DishReturnCount || dish.ReturnOrderDishId > 0)
            {
                throw new BusinessException("商品已退不可催单");
            }
        }

        public void CopyDiningOrder(string tableId, string aimTableIds)
        {
        }

        /// <summary>
        /// IsPay 1 asks for pre-settlement, which needs a Taken table. IsPay 0 cancels it, which
        /// needs a Bill table. Other IsPay values pass both checks. The table is found through the
        /// order id, and its whole bill must not be locked.
        /// </summary>
        public string PayOrCancelOrder(PayOrCancelOrderQueryModel query)
        {
            if (query.OrderId <= 0)
            {
                throw new BusinessException("提交的当前订单ID不能为空");
            }
            var diningTable = OrderBiz.Instance.FindDiningTable(0, query.OrderId);
            if (diningTable == null)
            {
                throw new BusinessException("提交的当前餐台ID无效");
            }
            else
            {
                CheckTableLocked(diningTable.WholeBillId);
            }
            if (query.IsPay == 1 && diningTable.DiningTableStatus != DiningTableStatusType.Taken)
            {
                throw new BusinessException(string.Format("{0}餐台的状态是{1}状态，不能预结，请确认餐台状态!", diningTable.TableName, GetDiningTableStatusDesc(diningTable.DiningTableStatus)));
            }
            if (query.IsPay == 0 && diningTable.DiningTableStatus != DiningTableStatusType.Bill)
            {
                throw new BusinessException(string.Format("{0}餐台的状态是{1}状态，不能取消预结，请确认餐台状态!", diningTable.TableName, GetDiningTableStatusDesc(diningTable.DiningTableStatus)));
            }

            string message = string.Empty;
            if (query.IsPay == 1)
            {
                // Pre-settlement is refused if any dish of the order is not in Cancel status or is
                // flagged with the NotNeedConfirmWeight value.
                foreach (var dish in OrderBiz.Instance.GetOrderDishByOrderId(diningTable.OrderId, false))
                {
                    if (dish.OrderDishStatus != (int)OrderDishStatusType.Cancel)
                    {
                        throw new BusinessException("还有未划的商品，不能预结！");
                    }
                    if (dish.IsConfirmWeight == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.OrderDishConfirmWeightType.NotNeedConfirmWeight)
                    {
                        throw new BusinessException("还有未称重的商品，不能预结！");
                    }
                }
            }

            // Derived only from the table state: a Bill table gives Take, anything else gives
            // Bill.
            DiningOrderStatus diningOrderStatus = DiningOrderStatus.Take;
            if (diningTable.DiningTableStatus == DiningTableStatusType.Bill)
            {
                diningOrderStatus = DiningOrderStatus.Take;
            }
            else
            {
                diningOrderStatus = DiningOrderStatus.Bill;
            }

            // A new pre-order is requested only when the table is not already in Bill. For
            // example, IsPay 1 on a Taken table gives true and the message "预结成功", while IsPay 0
            // on a Bill table gives false and the cancel message.
            var isCreatePreOrder = diningTable.DiningTableStatus != DiningTableStatusType.Bill;
            ConsumptionBiz.Instance.PreparePayment(new long[] { diningTable.OrderId }, isCreatePreOrder);

            // Any case other than IsPay 1 with a non-Bill table reports the cancel message.
            if (query.IsPay == 1 && diningOrderStatus == DiningOrderStatus.Bill)
            {
                message = "预结成功";
            }
            else
            {
                message = "取消预结成功";
            }

            return message;
        }

        /// <summary>
        /// Refuses when the print configuration's table-print moment equals RePrint; otherwise it
        /// reprints the table bill for the one order and returns true.
        /// </summary>
        public bool PrintTableBill(OrderIdQueryModel query)
        {
            if (query.DiningOrderId <= 0)
            {
                throw new BusinessException("您还没有输入订单ID！");
            }

            if (PrintBiz.Instance.GetPrintParamConfig().KIT_TABLE_PRINT_MONENT == (Int32)TablePrintMoment.RePrint)
            {
                throw new BusinessException("无法在本地打印台单");
            }
            // The second argument is passed as null.
            PrintBiz.Instance.RePrintTableBill(new List<long>() { query.DiningOrderId },null);
            return true;
        }

        public void DoOrderTiming(OrderTimeingQueryMode query)
        {
        }

        public ApiOrderTimingsViewModel GetOrderTimings(OrderTimingsQueryModel query)
        {
            return null;
        }
        #region 电视机
        /// <summary>
        /// 获取订单菜品信息
        /// </summary>
        /// <param name="diningOrderIds"></param>
        /// <param name="dishInfo"></param>
        /// <param name="dishOrders"></param>
        /// <returns></returns>
        private List<ApiOrderDishViewModelNew> GetOrderDishList(string diningOrderIds, string dishInfo, ref List<DiningOrderInfo> dishOrders)
        {
            if (string.IsNullOrWhiteSpace(diningOrderIds))
            {
                throw new BusinessException("您还没有传入订单ID，请传入订单ID！");
            }

            List<ApiOrderDishViewModelNew> apiOrderDishesNew = JsonConvert.DeserializeObject<List<ApiOrderDishViewModelNew>>(dishInfo);

            foreach (var orderId in diningOrderIds.Split(','))
            {
                // An id that is not numeric converts to 0, which is then looked up like any other
                // id.
                DiningOrderInfo order = OrderBiz.Instance.GetOrder(TryConvertUtil.ToLong(orderId, 0L));

                // A missing or cancelled order throws at once and stops the loop; a valid order
                // must also have an unlocked whole bill.
                if (order != null && order.OrderStatus != (Int32)DALLALIN.RMS.DTO.DiningOrderStatus.Canceled)
                {
                    CheckTableLocked(order.WholeBillId);
                    dishOrders.Add(order);
                }
                else
                {
                    throw new BusinessException("餐台状态有变化，订单提交失败！");
                }
            }
            return apiOrderDishesNew;
        }

        /// <summary>
        /// 根据订单Id获取该订单菜品信息
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        private List<OrderDishViewModel> CopyCurrentMenu(long orderId)
        {
            // Creates a new BusinessService instance here, unlike the Instance singleton used
            // elsewhere in the file, and requests the order's dishes with false as the second
            // argument.
            return new BusinessService().GetOrderDishes(orderId, false);
        }

        private void CheckAndInitializeOrder(List<ApiOrderDishViewModelNew> orderDishesNew, string diningOrderIds)
        {
        }

        /// <summary>
        /// 获取订单时段列表
        /// </summary>
        /// <param name="diningOrderId"></param>
        /// <returns></returns>
        private ApiOrderTimingsViewModel GetOrderTimings(long diningOrderId)
        {
            ApiOrderTimingsViewModel model = new ApiOrderTimingsViewModel();
            var dishistTime = new List<DiningOrderTimerInfo>();
            List<ApiOrderTimingsViewModel.OrderTimer> timerList = new List<ApiOrderTimingsViewModel.OrderTimer>();

            foreach (var item in dishistTime)
            {
                ApiOrderTimingsViewModel.OrderTimer orderTimer = new ApiOrderTimingsViewModel.OrderTimer();
                orderTimer.TheBeginTime = item.BeginTime;
                orderTimer.IsStop = item.IsStop;
                orderTimer.TheEndTime = item.EndTime;
                orderTimer.DiningOrderTimerId = item.DiningOrderTimerId;
                timerList.Add(orderTimer);
            }
            model.TimerList = timerList;
            return model;
        }

        /// <summary>
        /// 获取做法列表
        /// </summary>
        /// <param name="dishRequest"></param>
        /// <returns></returns>
        public List<ApiDishCookingViewModel> GetDishCookingList(List<OrderDishRequestMappingInfo> dishRequest)
        {
            List<ApiDishCookingViewModel> cooking = new List<ApiDishCookingViewModel>();
            if (dishRequest != null)
            {
                dishRequest.ForEach(o =>
                {
                    cooking.Add(new ApiDishCookingViewModel()
                    {
                        DishCookingId = o.RequestId,
                        DishCookingNum = o.RequestNum,
                        CookingName = o.RequestName,
                        Price = o.RequestPrice,
                        IsManual = o.IsManual ? 1 : 0,
                        ReturnedDishCookingNum = o.ReturnRequestNum
                    });
                });
            }
            return cooking;
        }
        /// <summary>
        /// 商品打钩
        /// </summary>
        public void TakeOrderDish(DoDishQueryModel query)
        {
            // The second argument is true when OrderDishId is zero or negative and false for a
            // positive id. The id list always holds that single id.
            OrderBiz.Instance.TakeOrderDish(query.DiningOrderId, query.OrderDishId > 0 ? false : true, new List<long>() { query.OrderDishId });
        }

        #endregion

        /// <summary>
        /// Checks the login name and password, then the account status, then the operation right.
        /// Super users return right after the status check, without the right check.
        /// </summary>
        public UserInfo VerifyOperation(VerifyOperationQueryModel query)
        {
            UserInfo user = UserBiz.Instance.GetUserInfoByLoginName(query.LoginName);
            // The password is hashed with MD5 and compared case-insensitively with the stored
            // value. A null password is hashed as an empty string, and an unknown user gives the
            // same message as a wrong password.
            if (user == null || SecurityUtil.ConvertToMD5(query.Password ?? string.Empty).ToLower() != user.LoginPassword.ToLower())
            {
                throw new MessageException("用户名或密码错误！");
            }

            if (user.UserStatus == (int)DALLALIN.RMS.DTO.UserStatusType.Stop)
            {
                throw new MessageException("您输入的账户已被停用！");
            }

            // 超级用户验证通过后返回
            if (user.IsSystem == RightType.Super)
            {
                return user;
            }

            // The numeric operation type from the query is cast to the POS operation enum. The
            // right is checked against the user's StaffId.
            DALLALIN.RMS.Infrastructure.POSSystem.Operation operation = (DALLALIN.RMS.Infrastructure.POSSystem.Operation)query.OperationType;
            CheckUserRightResultDTO resultEntiy = UserBiz.Instance.CheckUserRight(user.StaffId, operation);
            if (!resultEntiy.flag)
            {
                throw new MessageException(resultEntiy.Message);
            }
            // Runs only after a non-super user passes the right check; super users return before
            // this assignment.
            ServiceContext.Current.LastOperateAuthorizer = query.LoginUserId;
            return user;
        }

        /// <summary>
        /// Hashes the new and old passwords with MD5, treating null as empty, and lets
        /// UpdateUserPerson check the old hash for the staff id. A false result becomes a
        /// MessageException.
        /// </summary>
        public void ChangePassword(ChangePasswordQueryModel query, LoginInfo loginInfo)
        {
            UserInfo user = new UserInfo()
            {
                StaffId = (int)loginInfo.StaffId,
                LoginPassword = SecurityUtil.ConvertToMD5(query.NewPassword ?? string.Empty)
            };

            query.OldPassword = SecurityUtil.ConvertToMD5(query.OldPassword ?? string.Empty);
            if (!UserBiz.Instance.UpdateUserPerson(user.StaffId, query.OldPassword, user.LoginPassword))
            {
                throw new MessageException("操作失败，请稍后再试！");
            }
        }

        /// <summary>
        /// Returns the shop code, the shop_name setting (matched case-insensitively, empty if
        /// absent) and the merchant logo images for the pad logo type.
        /// </summary>
        public ApiShopInfoViewModel GetShopInfo()
        {
            var config = SystemBiz.Instance.FindSystemConfigList().Find(
                           o => o.Key.Equals("shop_name", StringComparison.CurrentCultureIgnoreCase));
            string shopName = string.Empty;
            if (config != null)
            {
                shopName = config.Value;
            }

            string shopId = string.Empty;//门店pos机编码
            shopId = ShopConfig.Instance.ShopCode;

            List<ApiBackgroundImageViewModel> list = new List<ApiBackgroundImageViewModel>();
            int logoType = GetLogoType();
            var images = BasicDataBiz.Instance.GetMerchantLogoImages();
            // The prefix is built from the request's authority with any trailing slashes removed,
            // then the image path is appended directly. A prefix "x/" and a path "/logo.png" give
            // "x/logo.png".
            string fixedUrl = GetImageUrlFix(_request.RequestUri.Authority).TrimEnd('/');
            foreach (var image in images)
            {
                // An image is skipped if its type differs, the prefix is blank or its path is
                // blank.
                if (image.LogoType == logoType && !string.IsNullOrWhiteSpace(fixedUrl)
                    && !string.IsNullOrWhiteSpace(image.Path))
                {
                    list.Add(new ApiBackgroundImageViewModel()
                    {
                        BackgroundImage = fixedUrl + image.Path,
                    });
                }
            }

            return new ApiShopInfoViewModel()
            {
                ShopId = shopId,
                ShopName = shopName,
                ShopImageList = list,
                LicenseInfo = string.Empty
            };
        }

        ///<summary>
        ///获得logo类型
        ///</summary>
        private int GetLogoType()
        {
            return (int)MerchantLogoType.KDSPad;
        }

        #region 长连接校验
        /// <summary>
        /// 传输文件前校验长连接
        /// </summary>
        /// <returns></returns>
        public bool Verify()
        {
            // Builds the check query from the request headers, using the device id as both
            // ClientId and OldClientId, and passes it to Verify(query).
            var query = new VerifyDongleQueryModel()
            {
                BusinessType = 1,
                ClientId = PadApiHelper.GetClientDeviceId(_request),
                ClientIP = PadApiHelper.GetClientIP(_request),
                ClientType = PadApiHelper.GetClientType(_request),
                OldClientId = PadApiHelper.GetClientDeviceId(_request)
            };
            return Verify(query);
        }

        /// <summary>
        /// 验证授权信息
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public bool Verify(VerifyDongleQueryModel query)
        {
            return true;
        }

        #endregion
    }
}
