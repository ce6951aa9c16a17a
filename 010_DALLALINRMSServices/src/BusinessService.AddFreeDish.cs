/*
 * Marks some or all of an order dish, together with its package child dishes, as a free gift, and
 * records who authorised it and why. It first merges the order's stored dishes with the in-memory
 * session dishes for the same order, then keeps only dishes on the same side of the "sent to
 * kitchen" flag as the target and validates it. Dishes not yet sent are changed only in memory and
 * in the pre-consumption JSON snapshot. Sent dishes are split or flagged and written in one
 * transaction, followed by an order total recalculation and a POS log entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using log4net;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure;
using System.Transactions;
using Newtonsoft.Json;

namespace DALLALIN.RMS.Services
{
    public partial class BusinessService : BaseService
    {
        /// <summary>
        /// 赠送商品
        /// </summary>
        /// <param name="orderDishId">菜品ID</param>
        /// <param name="orderId">餐单ID</param>
        /// <param name="isDoneOrder">是否已下单</param>
        /// <param name="num">数量</param>
        /// <param name="reasonId">理由ID</param>
        /// <param name="author">FreeDish/CancelDish授权人</param>
        private void AddFreeDish(long orderDishId, long orderId, bool isDoneOrder, decimal num, int reasonId, int author)
        {
            //当前订单
            var currOrder = UserOrderDishDataBiz.Instance.OrderData;

            // Starts empty, so an orderId of zero or less relies only on the in-memory session
            // order.
            var dishes = new List<OrderDishViewModel>();

            //获取餐单
            if (orderId > 0)
            {
                dishes = OrderBiz.Instance.GetOrderDishesByOrderId(orderId, DateTime.MinValue);
            }

            //如果餐厅就是当前订单则追加新增菜品。
            if (currOrder != null && currOrder.OrderId == orderId)
            {
                // Unsent dishes exist only in the session's OrderData, so they are appended when
                // that session holds the same order.
                dishes.AddRange(currOrder.Dishes);
            }

            if (orderDishId <= 0)
            {
                throw new ArgumentException();
            }

            // Keeps only rows whose sent state matches the caller's, so a sent row and an unsent
            // row that share an id cannot be confused.
            dishes = dishes.FindAll(o => o.IsDoneOrder == isDoneOrder);

            var dish = dishes.Find(o => o.OrderDishId == orderDishId);
            // A missing dish, or one already carrying any nonzero free flag, ends the call
            // silently without an error.
            if (dish == null || dish.IsFreeDish != 0)
            {
                return;
            }

            // The remaining quantity is DishNum minus DishReturnCount; zero, or a link to a return
            // row, means there is nothing left to gift.
            if ((dish.DishNum - dish.DishReturnCount) == 0 || dish.ReturnOrderDishId > 0)
            {
                //该商品已退货，无法赠送商品。
                throw new BusinessException("1090017");
            }

            //未下单的茶位，不允许赠送/打折
            if (!dish.IsDoneOrder && dish.TeaType == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.OrderDishTeaType.Tea)
            {
                throw new BusinessException(string.Format("未下单的茶位不允许赠送！"));
            }

            // The gift quantity may not exceed the remaining quantity; with DishNum 3 and 1
            // returned, at most 2 can be gifted.
            if (dish.DishNum - dish.DishReturnCount < num)
            {
                throw new BusinessException(string.Format("此商品可赠送数量最多为:{0}！", 
                    (dish.DishNum - dish.DishReturnCount).ToString().TrimEnd('0').TrimEnd('.')));
            }

            if (dish.IsFreeDish == 3)
            {
                throw new BusinessException(string.Format("票券兑换的商品不能赠送/取消"));
            }

            DiningOrderInfo currentOrder = null;

            //获取餐单
            if (orderId > 0)
            {
                // Only orders whose status is Take or Bill may be changed; if no order is found,
                // this check is skipped.
                currentOrder = OrderBiz.Instance.GetOrder(orderId);

                //订单状态不为已下单、堂食用餐。
                if (currentOrder != null && currentOrder.OrderStatus != (int)DALLALIN.RMS.DTO.DiningOrderStatus.Take && currentOrder.OrderStatus != (int)DALLALIN.RMS.DTO.DiningOrderStatus.Bill)
                {
                    //订单已更改，请重新加载。
                    throw new BusinessException("1090018");
                }
            }

            if ((dish.DishNum - dish.DishReturnCount) == 0 || dish.ReturnOrderDishId > 0)
            {
                //该商品已退货，无法赠送商品。
                throw new BusinessException("1090017");//"该菜品已退货，无法赠送菜品"
            }
            //是否全单赠送。
            bool fullGift = (dish.DishNum - dish.DishReturnCount) <= num;
            //赠送商品的子附加菜
            var childDishes = dishes.GetPackageChildDishes(dish.OrderDishId);
            //是否存在退菜
            bool hasReturn = dish.DishReturnCount > 0;
            // Passed to SetDishAllFree only; the remaining branches do not use it.
            bool hasResettle = ConsumptionBiz.Instance.IsReSettleByOrderId(orderId);

            #region 赠送商品--商品未下单

            // Unsent branch: nothing is written to the order dish tables here, only session data
            // and the pre-consumption snapshot.
            if (dish.IsDoneOrder == false)
            {
                if (fullGift)
                {
                    // A full gift flips the existing row and its children to free in place instead
                    // of creating new rows.
                    SetDishAllFree(dish, childDishes, IsFreeDishType.Present, hasResettle);
                    // Puts the main dish first so the loop below covers the main dish and each
                    // child.
                    childDishes.Insert(0, dish);
                    childDishes.ForEach(o =>
                    {
                        var sourceAmount = o.DishSaleAmount;
                        // Any earlier return or gift authorisations are replaced by a single
                        // Present entry valued at the current sale amount.
                        o.OperationAuthorizers.RemoveAll(t =>
                            t.OperationType == (int)OperationAuthoredType.Return ||
                            t.OperationType == (int)OperationAuthoredType.Present);
                        o.OperationAuthorizers.Add(OrderBiz.CreateOperationAuthorizerInfo(OperationAuthoredType.Present,
                            sourceAmount, author, o.OrderDishId, 0, sourceAmount, reasonId));
                    });

                    // The pre-consumption record for this order stores the dish list as JSON in
                    // DishData; it is rewritten only when one exists.
                    var preConsumption = PreConsumptionBiz.Instance.GetByConsumptionId(orderId).FirstOrDefault();
                    if (preConsumption != null && preConsumption.ConsumptionId > 0)
                    {
                        // Adds every other dish not already in the list, so the snapshot holds the
                        // whole dish list rather than just the gifted rows.
                        childDishes.AddRange(dishes.FindAll(t => !childDishes.Contains(t)));
                        preConsumption.DishData = JsonConvert.SerializeObject(childDishes);
                        PreConsumptionBiz.Instance.Update(preConsumption);
                    }

                }
                else
                {
                    // A partial gift creates separate free rows for the gifted quantity.
                    var newFreeDishes = CreateFreeDish(num, dish, childDishes, IsFreeDishType.Present);
                    newFreeDishes.ForEach(o => {
                        // The new free rows carry no cooking requests.
                        o.DishRequestList = new List<OrderDishRequestMappingInfo>();
                        var sourceAmount = o.DishSaleAmount;
                        o.OperationAuthorizers.RemoveAll(t =>
                            t.OperationType == (int)OperationAuthoredType.Return ||
                            t.OperationType == (int)OperationAuthoredType.Present);
                        o.OperationAuthorizers.Add(OrderBiz.CreateOperationAuthorizerInfo(OperationAuthoredType.Present,
                            sourceAmount, author, o.OrderDishId, 0, sourceAmount, reasonId));
                    });
                    // The new free rows are added to the session order data.
                    AddDishToOrderData(orderId, newFreeDishes, false, true);

                    var preConsumption = PreConsumptionBiz.Instance.GetByConsumptionId(orderId).FirstOrDefault();
                    if (preConsumption != null && preConsumption.ConsumptionId > 0)
                    {
                        // The new rows are appended to the stored snapshot rather than replacing
                        // it.
                        var preDishes = JsonConvert.DeserializeObject<List<OrderDishViewModel>>(preConsumption.DishData);
                        preDishes.AddRange(newFreeDishes);
                        preConsumption.DishData = JsonConvert.SerializeObject(preDishes);
                        PreConsumptionBiz.Instance.Update(preConsumption);
                    }
                }
            }

            #endregion

            #region 赠送商品--商品已下单

            else
            {
                var updateFreeDishes = new List<OrderDishViewModel>();
                var updateDoneDishes = new List<OrderDishViewModel>();
                var createFreeDishes = new List<OrderDishViewModel>();
                var updateRequestMappingList = new List<OrderDishRequestMappingInfo>();
                var deleteRequestMappingList = new List<OrderDishRequestMappingInfo>();
                // The target dish is sent and in the list, so this set is never empty; new rows
                // are numbered after the highest SortIndex.
                int maxSort = dishes.FindAll(o => o.IsDoneOrder).Max(o => o.SortIndex);

                if (fullGift)
                {
                    // With no returns, the existing rows can simply be flagged free.
                    if (!hasReturn)
                    {
                        SetDishAllFree(dish, childDishes, IsFreeDishType.Present, hasResettle);
                        updateFreeDishes.Add(dish);
                        childDishes.ForEach(o =>
                        {
                            updateFreeDishes.Add(o);
                        });
                    }
                    else
                    {
                        // With returns, the unreturned part moves to new free rows and the old
                        // rows keep only the returned part.
                        var newFreeDishes = CreateFreeDish(num, dish, childDishes, IsFreeDishType.Present);
                        var packageCookingPrice = 0.0M;
                        newFreeDishes.ForEach(o => {
                            if (o.DishRequestList != null)
                            {
                                // Request lines that were fully returned are dropped; the rest
                                // keep only their unreturned count, for example RequestNum 3 with
                                // 1 returned becomes 2 with no return.
                                o.DishRequestList.RemoveAll(r => r.RequestNum == r.ReturnRequestNum);
                                o.DishRequestList.ForEach(r =>
                                {
                                    r.RequestNum = r.RequestNum - r.ReturnRequestNum;
                                    r.ReturnRequestNum = 0;
                                });
                                // Cooking price is rebuilt from the remaining requests as quantity
                                // times price, summed.
                                o.CookingPrice = o.DishRequestList.Sum(r => r.RequestNum * r.RequestPrice);
                                packageCookingPrice += o.CookingPrice;
                            }
                        });
                        //所有主菜都有，就加在主单中，不用整道做法归集到子单中
                        newFreeDishes[0].CookingPrice = packageCookingPrice;
                        // Recalculates the first row's amounts after its cooking price is replaced
                        // with the sum over every new row.
                        CalculateDishInfoAmount(newFreeDishes[0]);

                        newFreeDishes.ForEach(o =>
                        {
                            createFreeDishes.Add(o);
                        });
                        var oldDishes = new List<OrderDishViewModel> { dish };
                        oldDishes.AddRange(childDishes);
                        oldDishes.ForEach(o =>
                        {
                            if (o.DishRequestList != null)
                            {
                                // Request lines with no returns now belong to the free rows, so
                                // they are removed from the old rows and queued for soft deletion.
                                var freeRequests = o.DishRequestList.FindAll(t => t.ReturnRequestNum == 0);
                                deleteRequestMappingList.AddRange(freeRequests);
                                freeRequests.ForEach(t =>
                                {
                                    o.DishRequestList.Remove(t);
                                });
                                o.DishRequestList.ForEach(r =>
                                {
                                    // A partly returned request is reduced to its returned count,
                                    // for example 3 with 1 returned becomes 1.
                                    if (r.RequestNum > r.ReturnRequestNum && r.ReturnRequestNum > 0)
                                    {
                                        //通知菜修改为退菜数量
                                        r.RequestNum = r.ReturnRequestNum;
                                        updateRequestMappingList.Add(r);
                                    }
                                    if (r.ReturnRequestNum == 0)
                                    {
                                        deleteRequestMappingList.Add(r);
                                    }
                                });
                            }
                            // The old rows keep only the cooking price of returned requests; with
                            // no request list this becomes 0.
                            o.CookingPrice = o.DishRequestList?.FindAll(t => t.ReturnRequestNum > 0).Sum(r => r.RequestNum * r.RequestPrice) ?? 0.0M;
                             o.ActualCookingPrice = 0.0M;                            
                            updateDoneDishes.Add(o);
                        });
                    }
                }
                else
                {
                    // Partial gift of a sent dish: the new free rows get no requests, and the
                    // source rows are queued so their DishNum and amounts are rewritten.
                    var newFreeDishes = CreateFreeDish(num, dish, childDishes, IsFreeDishType.Present);
                    newFreeDishes.ForEach(o =>
                    {
                        o.DishRequestList = new List<OrderDishRequestMappingInfo>();
                        createFreeDishes.Add(o);
                    });
                    var oldDishes = new List<OrderDishViewModel> { dish };
                    oldDishes.AddRange(childDishes);
                    oldDishes.ForEach(o =>
                    {
                        updateDoneDishes.Add(o);
                    });
                }

                createFreeDishes.ForEach(o =>
                {
                    // The authorised amount is the remaining quantity times the price plus the
                    // cooking price; for example, (3 - 1) × 20 + 5 = 45.
                    var sourceAmount = (o.DishNum - o.DishReturnCount) * o.DishPrice + o.CookingPrice;
                    o.IsFreeDish = (int)IsFreeDishType.Present;
                    // A discount of 100 with no scheme or type clears every discount on the free
                    // row.
                    o.Discount = 100;
                    o.NormalDiscount = 100;
                    o.MemberDiscount = 100;
                    o.DiscountSchemeId = 0;
                    o.DiscountType = 0;
                    // Sort indexes continue past the highest existing one, so the new rows list
                    // after the current sent dishes.
                    o.SortIndex = ++maxSort;
                    o.CreatedBy = (int)ServiceContext.Current.User.StaffId;
                    o.CreatedOn = RMSDateTime.Now;
                    o.StatusCode = 1;                
                    o.OperationAuthorizers = new List<OrderDishOperationAuthorizerInfo>()
                    {
                        OrderBiz.CreateOperationAuthorizerInfo(OperationAuthoredType.Present,
                            sourceAmount, author, o.OrderDishId, o.DishSaleAmount, sourceAmount, reasonId)
                    };
                    // For new rows, the authoriser is built before the amounts are recalculated.
                    OrderBiz.Instance.CalculateDishInfoAmount(o);
                });

                updateFreeDishes.ForEach(o =>
                {
                    var sourceAmount = (o.DishNum - o.DishReturnCount) * o.DishPrice + o.CookingPrice;
                    o.IsFreeDish = (int)IsFreeDishType.Present;
                    o.Discount = 100;
                    o.MemberDiscount = 100;
                    o.NormalDiscount = 100;
                    o.DiscountSchemeId = 0;
                    o.DiscountType = 0;
                    // For flagged rows, amounts are recalculated first, so the authoriser receives
                    // the recalculated DishSaleAmount.
                    OrderBiz.Instance.CalculateDishInfoAmount(o);
                    o.OperationAuthorizers = new List<OrderDishOperationAuthorizerInfo>()
                    {
                        OrderBiz.CreateOperationAuthorizerInfo(OperationAuthoredType.Present,
                            sourceAmount, author, o.OrderDishId, o.DishSaleAmount, sourceAmount, reasonId)
                    };
                });

                //重算金额

                ConsumptionSettle settle = null;
                // All writes below commit together when Complete is called; an exception before
                // that rolls them all back.
                using (var scope = new TransactionScope())
                {
                    var strFiled = new List<string>();
                    updateFreeDishes.ForEach(o =>
                    {                        
                        // Returns the names of the fields it changed, which are reused for the
                        // partial update further down.
                        strFiled = OrderBiz.Instance.CalculateDishInfoAmount(o);
                        OrderBiz.Instance.UpdateOrderDish(o);
                        // Return authorisations stored for the row are deleted before the new
                        // Present entry is inserted.
                        OrderBiz.Instance.DeleteOperationAuthorizers(o.OrderDishId, OperationAuthoredType.Return);
                        OrderBiz.Instance.AddOperationAuthorizers(o.OperationAuthorizers);
                    });
                    createFreeDishes.ForEach(o =>
                    {
                        var sourceId = o.OrderDishId;
                        // The source id is kept and the id cleared, so AddOrderDish inserts a new
                        // row; the code then reads OrderDishId as the new row's id.
                        o.OrderDishId = 0;
                        OrderBiz.Instance.CalculateDishInfoAmount(o);
                        OrderBiz.Instance.AddOrderDish(o);

                        if (o.DishProperty == (int)OrderDishProperty.PackageDishMain)
                        {
                            // Children still pointing at the main dish's old id are re-pointed to
                            // the new id, so they must come after the main dish in the list.
                            createFreeDishes.GetPackageChildDishes(sourceId).ForEach(t =>
                            {
                                t.BelongOrderDishId = o.OrderDishId;
                            });
                        }
                        // Authorisations are rebound to the inserted row's id before they are
                        // saved.
                        o.OperationAuthorizers.ForEach(t => t.OrderDishId = o.OrderDishId);
                        OrderBiz.Instance.AddOperationAuthorizers(o.OperationAuthorizers);

                        if (o.DishRequestList != null && o.DishRequestList.Count > 0)
                        {
                            o.DishRequestList.ForEach(t =>
                            {
                                t.OrderDishId = o.OrderDishId;
                                // Clearing MappingId makes the requests get created as new mapping
                                // records for the new dish.
                                t.MappingId = 0;
                            });
                            OrderBiz.Instance.CreateOrderDishRequestMapping(o.DishRequestList);
                        }
                    });
                    if (updateRequestMappingList.Count > 0)
                    {
                        //修改做法数量
                        OrderBiz.Instance.UpdateOrderDishRequestMapping(updateRequestMappingList);
                    }
                    if (deleteRequestMappingList.Count > 0)
                    {
                        //删除做法
                        deleteRequestMappingList.ForEach(o=>o.StatusCode=0);
                        // Deletion is a soft delete: StatusCode is set to 0 and the rows are
                        // updated.
                        OrderBiz.Instance.UpdateOrderDishRequestMapping(deleteRequestMappingList);                        
                    }
                    updateDoneDishes.ForEach(o =>
                    {
                        strFiled = OrderBiz.Instance.CalculateDishInfoAmount(o);
                        // Only DishNum, the cooking prices and the fields reported by
                        // CalculateDishInfoAmount are written to the old rows.
                        OrderBiz.Instance.UpdateOrderDish(o, "DishNum,ActualCookingPrice,CookingPrice," + string.Join(",", strFiled));
                    });

                    // Recalculates the order totals inside the transaction; the result is used
                    // only to find the table name.
                    settle = ConsumptionOrder.UpdateOrderAmount(orderId);

                    scope.Complete();
                }

                string tableName = string.Empty;
                if (settle != null)
                {
                    // The table name stays empty when the dish's order or its table cannot be
                    // found.
                    tableName = settle.Orders.Where(t => t.Order.OrderId == dish.DiningOrderId).FirstOrDefault()?.Table?.TableName;
                }
                var memo = "桌台:{3},赠送商品:{0},数量：{1},金额:{2}";
                // {0} is the name with portions, {1} is DishNum, {2} is the absolute value of num
                // × price + actual cooking price (for example, 2 × 18 + 4 = 40.00), and {3} is the
                // table.
                memo = string.Format(memo, dish.DishName + "(" + dish.DishPortions + ")",
                    dish.DishNum.ToFixDishNum(),
                    (Math.Abs(num * dish.DishPrice + dish.ActualCookingPrice)).ToFixedStr(2), tableName);

                // The log is keyed by the source order dish id; the serial is empty when no order
                // was loaded.
                OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.PresentDishes,
                    new OperationLogViewModelNew() { BillId = orderDishId, BillSerial = currentOrder == null ? string.Empty : currentOrder.SerialNumber, OperationDetail = memo, });
            }

            #endregion
        }
	}
}
