/*
 * Manages the dishes of a dining order by combining rows already stored for the order with an
 * in-memory working set of unsubmitted dishes held by UserOrderDishDataBiz. Reads merge both
 * sources, while adds and removals touch only the in-memory set and then refresh its last-update
 * time. Setting a dish discount first applies the new values to deep-cloned copies, recalculates
 * their amounts and asks OrderBiz whether the author's role permits the change. Only when that
 * check's flag is set are the real dishes changed. Unsubmitted dishes are edited in memory;
 * submitted ones are written, with their request mappings, authorizer records and order amount,
 * inside one database transaction and then logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Infrastructure.Util;
using Evt.Framework.Common;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Services
{
    public partial class BusinessService : BaseService
    {
        /// <summary>
        /// Returns the role-check result whether or not the discount was applied, so callers read
        /// its flag to learn whether anything changed. The dishes come from GetOrderDishes and are
        /// narrowed to the same submitted or unsubmitted state as isDoneOrder, so the dish must be
        /// found in that half. Free dishes, return rows, fully returned dishes and package children
        /// are rejected; a package child gets its discount only through its main dish.
        /// </summary>
        public CheckUserRightResultDTO SetDishDiscount(long orderId, long orderDishId, bool isDoneOrder, int discount, int discountReasonId, int author)
        {
            var dishes = GetOrderDishes(orderId);
            dishes = dishes.FindAll(o => o.IsDoneOrder == isDoneOrder);
            var dish = dishes.Find(o => o.OrderDishId == orderDishId);
            if (dish == null || dish.IsFreeDish != 0 || dish.ReturnOrderDishId > 0 || dish.DishNum == dish.DishReturnCount || dish.IsPackageDishChild) throw new BusinessException("所选商品不允许设置折扣！");

            //折扣后订单，更新订单菜品折扣，直接更新菜品，并生成折扣授权
            if (!dish.IsDoneOrder)
            {
                // Snapshot of every dish in this state before any change, passed to the role check
                // as the before state.
                var beforeDish = ObjectCopyUtil.DeepClone(dishes);
                var packChildDishes = dishes.GetPackageChildDishes(dish.OrderDishId);
                var updates = new List<OrderDishViewModel>();
                updates.Add(dish);
                if (packChildDishes != null) updates.AddRange(packChildDishes);

                // Cloning keeps the trial values off the live in-memory dishes, so a refused role
                // check leaves them untouched.
                updates = ObjectCopyUtil.DeepClone(updates);

                // The selected dish was added to the list first, so index 0 is the main dish and
                // the rest are its package children.
                var omainDish = updates[0];
                omainDish.NormalDiscount = discount;
                if (!OrderBiz.Instance.CanDoubleDiscount(omainDish))
                {
                    omainDish.MemberDiscount = 100;
                }
                // Percent of a percent with integer division: discount 80 and member discount 90
                // give 80*90/100 = 72. When double discount is not allowed, member discount was
                // forced to 100, so the result equals the entered discount.
                omainDish.Discount = discount * omainDish.MemberDiscount / 100;
                omainDish.DiscountSchemeId = 0;
                //只有特价折扣的才能进行组合折扣
                omainDish.DiscountType = 4;

                // Package children copy the main dish's values so the whole package carries the
                // same discount.
                updates.ForEach(o =>
                {
                    if (o.OrderDishId != omainDish.OrderDishId)
                    {
                        o.NormalDiscount = omainDish.NormalDiscount;
                        o.MemberDiscount = omainDish.MemberDiscount;
                        o.Discount = omainDish.Discount;
                        o.DiscountSchemeId = 0;
                        //特价折扣的
                        o.DiscountType = 4;
                    }
                });

                // Amounts are recalculated only after every discount field is set, since the
                // calculation works from those fields.
                updates.ForEach(o =>
                {
                    OrderBiz.Instance.CalculateDishInfoAmount(o);
                });

                // Compares the before snapshot with the recalculated clones for this author; the
                // result is returned as is.
                var dicountRole = OrderBiz.Instance.CheckDishDiscountRole(beforeDish, updates, author);
                if (dicountRole.flag)
                {
                    // Applies the approved values to the live objects: the main dish plus its
                    // package children, fetched again from the uncloned list.
                    var dishWithChild = dishes.GetPackageChildDishes(dish.OrderDishId);
                    dishWithChild.Insert(0, dish);

                    //更新OperationAuthorizers
                    dish.OperationAuthorizers.RemoveAll(t => t.OperationType == (int)OperationAuthoredType.Discount);
                    // Any earlier discount authorization on the dish is replaced. It is created
                    // before dish.Discount is overwritten, so it receives both the new discount
                    // and the dish's still unchanged previous discount.
                    dish.OperationAuthorizers.Add(OrderBiz.CreateOperationAuthorizerInfo(OperationAuthoredType.Discount, decimal.Zero, author, dish.OrderDishId, omainDish.Discount, dish.Discount, discountReasonId));

                    //更新Discount
                    dish.Discount = omainDish.Discount;
                    dish.NormalDiscount = omainDish.NormalDiscount;
                    dish.MemberDiscount = omainDish.MemberDiscount;
                    dish.DiscountSchemeId = 0;

                    //更新计算其他属性值
                    dishWithChild.ForEach(t =>
                    {
                        t.Discount = omainDish.Discount;
                        t.MemberDiscount = omainDish.MemberDiscount;
                        t.NormalDiscount = omainDish.NormalDiscount;
                        //特价折扣的
                        t.DiscountType = 4;
                        t.DiscountSchemeId = 0;
                        OrderBiz.Instance.CalculateDishInfoAmount(t);  
                    });
                }
                //更新数据
                UserOrderDishDataBiz.Instance.UpdateLastUpdateTime();
                // Nothing reaches the database on this path; the in-memory set's update time above
                // is refreshed even when the check refused the change.
                return dicountRole;
            }

            //已经提交的，直接更新数据库了
            var order = OrderBiz.Instance.GetOrder(dish.DiningOrderId);
            // Submitted dishes may change only while the order exists, its StatusCode is not 0 and
            // its status is Take or Bill.
            if (order == null || order.StatusCode == 0 || (order.OrderStatus != (int)DiningOrderStatus.Take && order.OrderStatus != (int)DiningOrderStatus.Bill)) throw new BusinessException("商品或订单状态发生变化，操作失败！");
            var mainDish = dishes.Find(o => o.OrderDishId == orderDishId);

            if (mainDish == null) throw new BusinessException("商品或订单状态发生变化，操作失败！");

            // Collects the dishes tied to the main dish from the merged list; the first entry of
            // the result is used as the main dish below.
            var relationDishes = OrderBiz.Instance.FindRelationOrderDish(mainDish.OrderDishId, dishes, true);

            var cloneRelationDishes = new List<OrderDishViewModel>();

            cloneRelationDishes.AddRange(relationDishes);

            // The clones carry the trial values for the role check; relationDishes stays unchanged
            // until the check passes.
            cloneRelationDishes = ObjectCopyUtil.DeepClone(cloneRelationDishes);

            var mainOrderDish = cloneRelationDishes[0];
            mainOrderDish.NormalDiscount = discount;
            mainOrderDish.DiscountSchemeId = 0;
            if (!OrderBiz.Instance.CanDoubleDiscount(mainOrderDish))
            {
                mainOrderDish.MemberDiscount = 100;
            }
            mainOrderDish.Discount = discount * mainOrderDish.MemberDiscount / 100;

            //只有特价折扣的才能进行组合折扣
            mainOrderDish.DiscountType = 4;

            cloneRelationDishes.ForEach(o =>
            {
                if (o.OrderDishId != mainOrderDish.OrderDishId)
                {
                    o.NormalDiscount = mainOrderDish.NormalDiscount;
                    o.MemberDiscount = mainOrderDish.MemberDiscount;
                    o.DiscountSchemeId = 0;
                    o.Discount = mainOrderDish.Discount;
                    //特价折扣的
                    o.DiscountType = 4;
                }
            });

            cloneRelationDishes.ForEach(o =>
            {
                OrderBiz.Instance.CalculateDishInfoAmount(o);
            });

            // Unlike the unsubmitted path, the before state here is the full merged list from
            // GetOrderDishes.
            var roleRole = OrderBiz.Instance.CheckDishDiscountRole(dishes, cloneRelationDishes, author);

            if (roleRole.flag)
            {
                var updates = new List<OrderDishViewModel>();
                var listOperations = new List<OrderDishOperationAuthorizerInfo>();
                // Every related dish is updated, but authorizer records are built only for dishes
                // that still have unreturned units and are not return rows.
                relationDishes.ForEach(o =>
                {
                    updates.Add(o);
                    if (o.DishNum > o.DishReturnCount && o.ReturnOrderDishId <= 0)
                    {
                        var preDiscount = o.Discount;
                        o.Discount = mainOrderDish.Discount;
                        listOperations.Add(OrderBiz.CreateOperationAuthorizerInfo(OperationAuthoredType.Discount, decimal.Zero, author, o.OrderDishId, mainOrderDish.Discount, preDiscount, discountReasonId));
                    }
                });
                var strFiled = new List<string>();

                updates.ForEach(o =>
                {
                    o.Discount = mainOrderDish.Discount;
                    o.MemberDiscount = mainOrderDish.MemberDiscount;
                    o.NormalDiscount = mainOrderDish.NormalDiscount;
                    //特价折扣的
                    o.DiscountType = 4;
                    o.DiscountSchemeId = 0;
                    // strFiled ends up holding the field names from the calculation of the last
                    // dish in the loop; they are appended to the fixed discount columns in each
                    // update.
                    strFiled = OrderBiz.Instance.CalculateDishInfoAmount(o);
                });

                try
                {
                    // Dish updates, authorizer replacement, mapping discounts and the order amount
                    // run in one transaction, so a failure rolls all of them back together.
                    DbUtil.DataManager.BeginTransaction();

                    var mappings = new List<OrderDishRequestMappingInfo>();

                    // This dining config setting is passed to CreateOrderDishRequestMappingInfo,
                    // which adds mapping entries for each updated dish.
                    var isCanDoubleDiscount = BusinessSettingBiz.Instance.GetDiningConfig().CookingNotUseCanRateDiscount;
                    updates.ForEach(t =>
                    {
                        OrderBiz.Instance.UpdateOrderDish(t, "DiscountSchemeId,Discount,DiscountType,MemberDiscount,NormalDiscount,"+string.Join(",",strFiled));
                        // Old discount authorizations are deleted dish by dish; the new list is
                        // added only after the loop.
                        OrderBiz.Instance.DeleteOperationAuthorizers(t.OrderDishId, OperationAuthoredType.Discount);

                        CreateOrderDishRequestMappingInfo(ref mappings, t, t.OrderDishId, isCanDoubleDiscount, true);
                    });

                    StringBuilder stringBuilder = new StringBuilder();
                    foreach (var item in mappings)
                    {
                        // One UPDATE statement per mapping is concatenated and sent in a single
                        // call, skipped when no mapping was produced.
                        stringBuilder.Append(string.Format("UPDATE order_dish_request_mapping SET discount='{0}' WHERE mapping_id='{1}';", item.Discount, item.MappingId));
                    }
                    if (stringBuilder.Length > 0)
                    {
                        DbUtil.DataManager.IData.ExecuteNonQuery(stringBuilder.ToString());
                    }

                    // New authorizers are added after all deletes so the deletes cannot remove
                    // them, and the order amount is then recomputed within the same transaction.
                    OrderBiz.Instance.AddOperationAuthorizers(listOperations);
                    //更新订单
                    ConsumptionOrder.UpdateOrderAmount(orderId);

                    DbUtil.DataManager.CommitTransaction();
                }
                catch (Exception ex)
                {
                    // Any failure rolls back and is rethrown as a BusinessException carrying the
                    // original message; no POS log is written then.
                    DbUtil.DataManager.RollbackTransaction();
                    LogUtil.Error("设置折扣出现错误", ex);
                    throw new BusinessException("操作出现错误，" + ex.Message);
                }

                // Written only after a successful commit; the detail names the table and the
                // entered discount percent, not the combined discount.
                OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.PaymentDiscount
                    , new OperationLogViewModelNew()
                    {
                        BillId = order.ConsumptionId
                        ,
                        BillSerial = order.SerialNumber
                        ,
                        OperationDetail ="桌台:"+TableBiz.Instance.GetDiningTableNameById(order.DiningTableId) +",对商品【"+dish.DishName+"】折扣:"+discount.ToString()+"%"

                    });
            }

            return roleRole;
        }
        /// <summary>
        /// Marks every incoming dish as unsubmitted and as belonging to orderId before handing it
        /// to the in-memory set. With fromLocal, the dish config and catalog come from
        /// POSLocalDataCache; otherwise a new config collection and the full dish list from DishBiz
        /// are used. checkOrderDisdMerge is passed through to AddDishes, whose list is returned.
        /// </summary>
        public List<OrderDishViewModel> AddDishToOrderData(long orderId, List<OrderDishViewModel> dishes, bool fromLocal = false, bool checkOrderDisdMerge = true)
        {
            dishes.ForEach(o =>
            {
                o.IsDoneOrder = false;
                o.DiningOrderId = orderId;
            });

            OrderDishConfigKeyValueCollect orderDishConfig = null;
            List<DishInfo> dishes_ = null;
            if (!fromLocal)
            {
                orderDishConfig = new OrderDishConfigKeyValueCollect();
                dishes_ = DishBiz.Instance.FindAllDishList();
            }
            else
            {
                orderDishConfig = POSLocalDataCache.Instance.OrderDishConfig as OrderDishConfigKeyValueCollect;
                dishes_ = POSLocalDataCache.Instance.Dishes;
            }

            var result = UserOrderDishDataBiz.Instance.AddDishes(orderId, dishes, orderDishConfig, dishes_, checkOrderDisdMerge);

            UserOrderDishDataBiz.Instance.UpdateLastUpdateTime();
            return result;
        }

        /// <summary>
        /// Stored dishes come first, loaded with DateTime.MinValue, and are skipped for a snack
        /// order or an orderId of 0 or less. In-memory dishes are appended only when the working
        /// set belongs to the same orderId, so a set for another order is ignored. When neither
        /// source applies, the list is empty.
        /// </summary>
        public List<OrderDishViewModel> GetOrderDishes(long orderId, bool isSnack = false)
        {
            var data = UserOrderDishDataBiz.Instance.OrderData;
            var orderDishes = new List<OrderDishViewModel>();
            if (!isSnack && orderId > 0)
            {
                orderDishes.AddRange(OrderBiz.Instance.GetOrderDishesByOrderId(orderId, DateTime.MinValue));
            }

            if (data != null)
            {
                if (data.OrderId == orderId)
                {
                    orderDishes.AddRange(data.Dishes);
                }
            }

            return orderDishes;
        }



        /// <summary>
        /// 获取历史订单菜品
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public List<OrderDishViewModel> GetHistoryOrderDishes(long orderId)
        {
            var result = new List<OrderDishViewModel>();
            // Current orders are checked first and their dishes loaded with DateTime.MinValue;
            // otherwise a history order's BusinessDate is passed instead. An id found in neither
            // gives an empty list.
            var order = OrderBiz.Instance.GetOrder(orderId);
            if(order != null)
            {
                result.AddRange(OrderBiz.Instance.GetOrderDishesByOrderId(orderId, DateTime.MinValue));
                return result;
            }

            var hOrder = OrderBiz.Instance.GetHistoryOrder(orderId);
            if (hOrder!=null)
            {
                result.AddRange(OrderBiz.Instance.GetOrderDishesByOrderId(orderId, hOrder.BusinessDate));
                return result;
            }

            return new List<OrderDishViewModel>();
        }

        /// <summary>
        /// Concatenates stored dishes for each id in turn, then appends the whole in-memory set
        /// without checking which order it belongs to; null or empty ids load nothing from storage.
        /// </summary>
        public List<OrderDishViewModel> GetOrderDishes(List<long> orderIds)
        {
            var data = UserOrderDishDataBiz.Instance.OrderData;
            var orderDishes = new List<OrderDishViewModel>();
            if (orderIds != null && orderIds.Count > 0)
            {
                orderIds.ForEach(o =>
                {
                    orderDishes.AddRange(OrderBiz.Instance.GetOrderDishesByOrderId(o,DateTime.MinValue));
                });
            }

            if (data != null)
            {
                orderDishes.AddRange(data.Dishes);
            }
            return orderDishes;
        }

        public void ClearTempOrderData()
        {
            // Drops the entire in-memory working set, including any unsubmitted dishes.
            UserOrderDishDataBiz.Instance.ClearOrderData();
        }

        /// <summary>
        /// Removes dishes from the in-memory set only and returns their ids. An id of 0 or less, a
        /// missing set or an unknown id gives an empty list.
        /// </summary>
        public List<long> RemoveTmepOrderDishData(long orderDishId)
        {
            var removeDetailIds = new List<long>();
            if (orderDishId > 0)
            {
                var data = UserOrderDishDataBiz.Instance.OrderData;
                if (data != null)
                {
                    var dish = data.Dishes.Find(o => o.OrderDishId == orderDishId);
                    if (dish != null)
                    {
                        // Package children cannot be removed alone, only together with their main
                        // dish.
                        if (dish.IsPackageDishChild)
                        {
                            throw new BusinessException("套餐子商品不能删除！");
                        }

                        //删除套餐以及关联的子单项目
                        if (dish.IsMainPackage || dish.IsMultiMain)
                        {
                            List<OrderDishViewModel> childDishes = new List<OrderDishViewModel>();
                            if (dish.IsMainPackage)
                            {
                                childDishes = data.Dishes.GetPackageChildDishes(dish.OrderDishId);
                            }
                            else
                            {
                                childDishes = data.Dishes.GetMultiDishChildDishes(dish.OrderDishId);
                            }

                            foreach (var item in childDishes)
                            {
                                data.Dishes.Remove(item);
                                removeDetailIds.Add(item.OrderDishId);
                            }
                        }


                        data.Dishes.Remove(dish);
                        removeDetailIds.Add(dish.OrderDishId);

                        // The update time is refreshed only when a dish was actually removed.
                        UserOrderDishDataBiz.Instance.UpdateLastUpdateTime();
                    }
                }
            }


            return removeDetailIds;
        }

        

    }
}
