/*
 * Handles pad requests that call dishes up to the kitchen, record confirmed weights, and give or
 * withdraw a free dish. Each method loads the order or order dish by id and rejects bad input with
 * MessageException or BusinessException before it changes anything. It then hands the changes to
 * business singletons such as OrderBiz and BusinessService. Calling dishes up follows a fixed
 * sequence: update the kitchen remark, print a kitchen bill, broadcast a cross-terminal message
 * whose payload is a serialized KdsMsgDataForTakeupDishVModel, and write a POS operation log. The
 * weight and free-dish methods first rebuild dependent values (request quantities, cooking price,
 * authorisation, member data) and then make one final business call.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.DataModel.ViewModels;
using DALLALIN.RMS.Print;
using DALLALIN.RMS.Services.PadApi;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.Services.PadApi
{
    public partial class PadApiServiceFacade
    {
        /// <summary>
        /// pad提交上菜请求
        /// </summary>
        public void PadTakeOrderDishes(PadV2Requests.TakeOrderDishesReuest query)
        {   
            // Every branch below applies this same remark value to the dishes it calls up.
            KitchenRemarkType remark = KitchenRemarkType.Called;

            var order = OrderBiz.Instance.GetOrder(query.OrderId); ;
            // A canceled order is treated the same as a missing one, so none of its dishes can be
            // called up.
            if (order == null || order.OrderStatus == (int)DiningOrderStatus.Canceled) throw new MessageException("订单不存在或状态已发生变化");
            var allDishes = BusinessService.Instance.GetOrderDishes(order.OrderId);
            var diningBaleInfo = TableBiz.Instance.GetDiningTableById(order.DiningTableId);

            // Request types above Cancle work on the order's eligible dishes rather than on
            // validated ids. Recall takes every eligible dish; any other such type takes only the
            // eligible dishes among OrderDishIds. Types at or below Cancle skip this block and use
            // the per-dish path after it.
            if (query.QcType > QcCallType.Cancle)
            {
                // A dish is eligible when it is not itself a return line (ReturnOrderDishId <= 0),
                // has quantity left after returns, is still Undone and has IsDoneOrder set. For
                // example, DishNum 3 with DishReturnCount 3 is excluded.
                List<OrderDishViewModel> removeReturnDishes = allDishes.FindAll(o => o.ReturnOrderDishId <= 0 && (o.DishNum - o.DishReturnCount) > 0 && o.OrderDishStatus == (int)OrderDishStatusType.Undone && o.IsDoneOrder == true);
                if (removeReturnDishes == null || removeReturnDishes.Count == 0) throw new MessageException($"该餐台没有点单无需整单{ROMConfig.TakeCalledDescption}");
                if (query.QcType == QcCallType.Recall)
                {
                    // The list overload runs first. Then each view model's KitchenRemark is
                    // recomputed from its current value and the new remark, so the objects held
                    // here carry the updated remark for the rest of the method.
                    OrderBiz.Instance.UpdateOrderDishKitchenRemark(removeReturnDishes, remark);
                    removeReturnDishes.ForEach(o => o.KitchenRemark = OrderBiz.Instance.UpdateOrderDishKitchenRemark((KitchenRemarkType)o.KitchenRemark, remark));
                    // With CallUpAll, a null id list prints the whole order; the category branch
                    // below passes explicit ids instead.
                    PrintService.Instance.PrintKitDishBill(KitPrintType.CallUpAll, order.OrderId, null);
                    //广播'整单上菜'消息
                    CrossRemindMessageBiz.Instance.AddMessage(CrossRemindMessageDataType.Order, order.OrderId, $"桌台[{diningBaleInfo.TableName}]整单上菜", "整单起菜", order.OrderId, 0, CrossMsgType.TakeUpDish, JsonConvert.SerializeObject(new KdsMsgDataForTakeupDishVModel()
                    {
                        takeUpType = (int)KdsTakeupDishType.whole,
                        tableName = diningBaleInfo.TableName,
                    }));
                    //写POS操作日志
                    OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.WholeBillTakeup, new OperationLogViewModelNew()
                    {
                        Authorizer = ServiceContext.Current.LastOperateAuthorizer,
                        Operator = (int)ServiceContext.Current.User.StaffId,
                        BillId = order?.OrderId ?? 0,
                        BillSerial = order?.SerialNumber,
                        OperationDetail = $"整单起菜",
                    });
                    // Returning here keeps a whole-order recall from also producing category
                    // messages and a category log.
                    return;
                }
                // Requested ids that are not eligible are dropped without an error, unlike the
                // per-dish path below.
                List<OrderDishViewModel> dishes = removeReturnDishes.FindAll(t => query.OrderDishIds.Contains(t.OrderDishId));
                OrderBiz.Instance.UpdateOrderDishKitchenRemark(dishes, remark);
                dishes.ForEach(o => o.KitchenRemark = OrderBiz.Instance.UpdateOrderDishKitchenRemark((KitchenRemarkType)o.KitchenRemark, remark));
                // The order id is taken from the first matched dish, so at least one requested id
                // must be eligible to reach this call.
                PrintService.Instance.PrintKitDishBill(KitPrintType.CallUpAll, dishes[0].DiningOrderId, dishes.Select(o => o.OrderDishId).ToList());

                IEnumerable<int> dishTypeIds = dishes.Select(m => m.DishTypeId).Distinct();
                // The distinct type ids of the selected dishes are matched against the full type
                // list to get names for the payload and the log. A type id missing from that list
                // contributes no name.
                var dishTypes = DishCategoryBiz.Instance.FindDishTypesList().Where(m => dishTypeIds.Contains(m.DishTypeId));
                string dishTypeNames = dishTypes != null ? string.Join(",", dishTypes.Select(m => m.DishTypeName).ToList()) : "";
                //根据分单类别起菜， 用于跨终端类别消息提示
                var dishType = DishCategoryBiz.Instance.GetDishTypeById(dishes[0].DishTypeId);
                // The message is titled with the first dish's type and switches to the
                // several-categories wording only when more than one matching type was found. For
                // example, dishes of types 4, 4 and 7 give two types. Without the first dish's
                // type record no message is sent, but the log is still written.
                if (dishType != null)
                {
                    string takeMsg = dishTypes.Count() > 1 ? $"桌台[{diningBaleInfo.TableName}]的[{dishType.DishTypeName}]等多个类别上菜" : $"桌台[{diningBaleInfo.TableName}]的[{dishType.DishTypeName}]类别上菜";
                    CrossRemindMessageBiz.Instance.AddMessage(CrossRemindMessageDataType.DishType, dishes[0].DishTypeId, takeMsg, "类别起菜", order.OrderId, 0, CrossMsgType.TakeUpDish, JsonConvert.SerializeObject(new KdsMsgDataForTakeupDishVModel()
                    {
                        takeUpType = (int)KdsTakeupDishType.category,
                        dishTypeIds = dishTypeIds.ToList(),
                        dishTypeNames = dishTypes.Select(m => m.DishTypeName).ToList(),
                        tableName = diningBaleInfo.TableName,
                    }));
                }
                //写POS操作日志
                OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.DishTypeTakeup, new OperationLogViewModelNew()
                {
                    Authorizer = ServiceContext.Current.LastOperateAuthorizer,
                    Operator = (int)ServiceContext.Current.User.StaffId,
                    BillId = order?.OrderId ?? 0,
                    BillSerial = order?.SerialNumber,
                    OperationDetail = $"类别起菜 商品类别:{dishTypeNames}",
                });
                return;
            }

            // Every id is validated before anything is changed, so one bad id aborts the request
            // with nothing updated. Status 2 is rejected as already crossed off, and so is a dish
            // whose whole quantity is returned or which is itself a return line.
            foreach (long orderDishId in query.OrderDishIds)
            {
                var dish = allDishes.Find(o => o.OrderDishId == orderDishId);
                if (dish == null) throw new MessageException("找不到要起菜的商品");
                if (dish.OrderDishStatus == 2) throw new MessageException("商品已划单");
                if (dish.DishNum == dish.DishReturnCount || dish.ReturnOrderDishId > 0) throw new MessageException($"商品已退不可{ROMConfig.TakeCalledDescption}");
            }
            // allDish lives outside the loop, so it collects every requested dish and package
            // child across iterations, and it is also what the log after the loop describes.
            List<OrderDishViewModel> allDish = new List<OrderDishViewModel>();
            foreach (var orderDishId in query.OrderDishIds)
            {
                var dish = allDishes.Find(o => o.OrderDishId == orderDishId);
                allDish.Add(dish);
                // For a package's main line, every dish whose BelongOrderDishId points to it is
                // added, so its children are called up together with the package.
                if (dish.IsMainPackage)
                {
                    var packageChildListDish = new List<OrderDishViewModel>();
                    allDishes.ForEach(o => { if (o.BelongOrderDishId > 0) { if (o.BelongOrderDishId.Equals(dish.OrderDishId)) { packageChildListDish.Add(o); } } });
                    if (packageChildListDish != null && packageChildListDish.Count > 0) allDish.AddRange(packageChildListDish);
                }
                OrderBiz.Instance.UpdateOrderDishKitchenRemark(allDish, remark);
                allDish.ForEach(o => o.KitchenRemark = OrderBiz.Instance.UpdateOrderDishKitchenRemark((KitchenRemarkType)o.KitchenRemark, remark));
                // Package main lines are left out of the print list, so the kitchen bill lists the
                // package children and ordinary dishes.
                var mainDishList = allDish.FindAll(o => !o.IsMainPackage).Select(o => o.OrderDishId).ToList();
                PrintService.Instance.PrintKitDishBill(KitPrintType.CallUpOne, dish.DiningOrderId, mainDishList);

                // A single requested id produces a per-dish message; more ids produce a category
                // message instead.
                if (query.OrderDishIds.Count == 1)
                {
                    //广播'单品上菜'消息
                    CrossRemindMessageBiz.Instance.AddMessage(CrossRemindMessageDataType.Dish, dish.DishId, $"桌台[{diningBaleInfo.TableName}]的[{dish.DishName}]上菜", "单品起菜", dish.DiningOrderId, dish.OrderDishId, CrossMsgType.TakeUpDish, JsonConvert.SerializeObject(new KdsMsgDataForTakeupDishVModel()
                    {
                        takeUpType = (int)KdsTakeupDishType.single,
                        dishId = dish.DishId,
                        dishName = dish.DishName,
                        orderDishId = dish.OrderDishId,
                        tableName = diningBaleInfo.TableName,
                    }));
                }
                else
                {
                    //根据分单类别起菜， 用于跨终端类别消息提示
                    var dishTypeInfoList = allDishes.Where(t => query.OrderDishIds.Contains(t.OrderDishId)).Select(t => t.DishTypeId);
                    // Type ids here are not de-duplicated, and the loop only needs the first id
                    // that resolves to a type record. The break after sending stops it there, so
                    // at most one category message is sent per pass of the outer loop.
                    foreach (var dishTypeId in dishTypeInfoList)
                    {
                        var dishType = DishCategoryBiz.Instance.GetDishTypeById(dishTypeId);
                        if (dishType != null)
                        {
                            IEnumerable<int> dishTypeIds = dishTypeInfoList;
                            var dishTypes = DishCategoryBiz.Instance.FindDishTypesList().Where(m => dishTypeIds.Contains(m.DishTypeId));
                            // dishTypes yields each known type once, so repeated ids do not
                            // inflate the count that chooses the several-categories wording.
                            string takeMsg = dishTypes.Count() > 1 ? $"桌台[{diningBaleInfo.TableName}]的[{dishType.DishTypeName}]等多个类别上菜" : $"桌台[{diningBaleInfo.TableName}]的[{dishType.DishTypeName}]类别上菜";
                            CrossRemindMessageBiz.Instance.AddMessage(CrossRemindMessageDataType.DishType, dishTypeId, takeMsg, "类别起菜", order.OrderId, 0, CrossMsgType.TakeUpDish, JsonConvert.SerializeObject(new KdsMsgDataForTakeupDishVModel()
                            {
                                takeUpType = (int)KdsTakeupDishType.category,
                                dishTypeIds = dishTypeIds.ToList(),
                                dishTypeNames = dishTypes.Select(m => m.DishTypeName).ToList(),
                                tableName = diningBaleInfo.TableName,
                            }));
                            break;
                        }
                    }
                }
            }
            //写POS操作日志
            string operDetail = string.Format("单品起菜 商品名称:{0}",
                string.Join(",", allDish.GroupBy(m => new
                {
                    Name = m.DishName,
                    m.DishPortions
                }).Select(o => $"{o.Key.Name}({o.Key.DishPortions})").ToList()));
            // The detail text groups allDish by name and portion, with one Name(portions) entry
            // per group. For example, two lines of the same dish and portion appear once.
            OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.Takeup, new OperationLogViewModelNew()
            {
                Authorizer = ServiceContext.Current.LastOperateAuthorizer,
                Operator = (int)ServiceContext.Current.User.StaffId,
                BillId = order?.OrderId ?? 0,
                BillSerial = order?.SerialNumber,
                OperationDetail = operDetail,
            });
        }

        /// <summary>
        /// pad获取订单待称重的菜品列表
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public List<OrderDishViewModel> PadFindNeedWeightDishes(long orderId)
        {
            // Finding the dishes that still need weighing is left to a ConsumptionOrder built from
            // the order id; this method only returns its result.
            var order = new ConsumptionOrder(orderId);
            return order.FindNeedWeightDishes();
        }

        /// <summary>
        /// pad提交称重确认中商品的新重量，更新点单菜品重量
        /// </summary>
        public void PadUpdateConfirmWeight(PadV2Requests.UpdateConfirmWeightRequest request)
        {
            // Data maps order dish ids to newly confirmed quantities.
            Dictionary<long, decimal> configData = request.Data;
            if (configData.Count == 0) throw new MessageException("称重数据错误");
            foreach (long orderDishId in configData.Keys)
            {
                // Any zero or negative id or quantity rejects the whole request before anything is
                // loaded.
                if (configData[orderDishId] <= 0 || orderDishId <= 0) throw new MessageException("称重数据错误");
            }
            // The first key locates the dining order. Only that order's dishes are matched below,
            // so an entry for a dish of another order is not applied.
            var orderDishInfo = OrderBiz.Instance.FindOrderDishById(configData.Keys.FirstOrDefault());
            if (orderDishInfo == null) throw new MessageException("找不到商品");

            // ConsumptionSettle supplies the order's dishes. The objects changed below come from
            // this list, and the full list is passed on at the end alongside the changed ones.
            var command = new ConsumptionSettle(orderDishInfo.DiningOrderId);
            var dishes = command.Dishes;

            List<OrderDishViewModel> weightDishes = new List<OrderDishViewModel>();
            List<OrderDishRequestMappingInfo> listRequests = new List<OrderDishRequestMappingInfo>();
            dishes.ForEach(dish =>
            {
                decimal newNum;
                if (configData.TryGetValue(dish.OrderDishId, out newNum))
                {
                    // The old quantity must be kept before it is overwritten, because request
                    // quantities are scaled by the ratio of the new quantity to the old.
                    var oldNum = dish.DishNum;
                    dish.DishNum = newNum;
                    var list = OrderBiz.Instance.GetOrderDishRequestMappingsByOrderDishId(dish.OrderDishId);

                    list.ForEach(o =>
                    {
                        // Mappings with RequestId 0, or whose request info is not found, keep
                        // their quantity.
                        if (o.RequestId == 0) return;
                        var requestInfo = DishPracticeBiz.Instance.GetRequestInfo(o.RequestId);
                        if (requestInfo == null) return;
                        //需要跟随做法份量变化
                        if (requestInfo.IsRequestNumWithDish == 1)
                        {
                            // Requests that follow the dish quantity are scaled from the old
                            // quantity to the new quantity net of returns. For example, RequestNum
                            // 2 with old 1.0, new 1.5 and none returned becomes 3. Only these
                            // changed mappings go into listRequests.
                            o.RequestNum = o.RequestNum / oldNum * (dish.DishNum - dish.DishReturnCount);
                            listRequests.Add(o);
                        }
                    });
                    //商品做法变动需要重新计算商品价格。
                    dish.CookingPrice = dish.ActualCookingPrice = list.Sum(t => t.RequestPrice * t.RequestNum);

                    OrderBiz.Instance.CalculateDishInfoAmount(dish);
                    weightDishes.Add(dish);
                }
            });
            // One call hands over the weighed dishes, the scaled request mappings and every dish
            // of the order.
            BusinessService.Instance.UpdateConfirmWeight(weightDishes, listRequests, dishes);
        }

        /// <summary>
        /// 赠送或取消赠送商品
        /// </summary>
        public string PadSetOrCanelFreeDish(PadV2Requests.SetOrCanelFreeDishRequest query)
        {
            // The ids and the quantity are checked before any lookup is made.
            if (query.DiningOrderId <= 0 || query.OrderDishId <= 0) throw new BusinessException("提交的订单ID或订单商品ID不能为空！");
            if (query.DishNum <= 0) throw new BusinessException("提交的赠送数量必须大于0！");


            var orderInfo = OrderBiz.Instance.GetOrder(query.DiningOrderId);
            if (orderInfo == null) throw new BusinessException("订单号不存在!");

            // The table lock is checked only for normal orders, using the whole bill id.
            if (orderInfo.OrderProperty == (int)OrderPropertyType.Normal)
                CheckTableLocked(orderInfo.WholeBillId);

            var dishInfo = OrderBiz.Instance.FindOrderDishById(query.OrderDishId);
            if (dishInfo == null) throw new BusinessException("操作的商品不存在！");
            // isOpe is true when the dish is not currently free, so this call gives it away;
            // otherwise the call withdraws the gift.
            bool isOpe = dishInfo.IsFreeDish == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.IsFreeDishType.None;

            // Dishes made free by ticket exchange can be neither given nor withdrawn here.
            if (dishInfo.IsFreeDish == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.IsFreeDishType.TicketExchange) throw new BusinessException("票券兑换的商品不能赠送/取消");

            // The authorizer comes from the current pad request and is used both for the rights
            // check and for the business call.
            int OperateAuthorizer = PadApiHelper.GetOperateAuthorizer(_request);
            // Only giving a dish requires the present-right check for the requested quantity;
            // withdrawing a gift skips it.
            if (isOpe)
            {
                CheckUserRightResultDTO resultDTO = CheckUserPresentRight(dishInfo, OperateAuthorizer,query.DishNum);
                if (!resultDTO.flag) throw new AuthorizationException(resultDTO.Message, resultDTO.Message);
            }

            //会员积分计算
            MemberCardViewModel memberModel = null;
            // Member data is loaded only when withdrawing a gift (current state Present) on an
            // order with a member card; otherwise null is passed.
            if (dishInfo.IsFreeDish == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.IsFreeDishType.Present && orderInfo.MemberCardId > 0)
                memberModel = ROMMemberProxy.Instance.GetMemberInfoByCardId(orderInfo.MemberCardId, false);

            // The string returned by the business call is passed back unchanged.
            return BusinessService.Instance.SetOrCancelFreeDish(query.OrderDishId, query.DiningOrderId, true, query.DishNum, query.DishFreeReasonId, OperateAuthorizer, memberModel);
        }
    }
}
