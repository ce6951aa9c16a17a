/*
 * Moves part or all of an ordered dish from one table's order to another, and cancels the
 * free-dish and discount settings on order dishes. SingleChangeDishDiningTable does all its
 * database work in one transaction. A whole transfer rewrites the order id and sort index of the
 * dish and its related rows. A partial transfer splits off copies, reprices them for the target
 * table and inserts them, then recalculates and saves the reduced source rows.
 * GetChangeDishRequest is its helper for rescaling request quantities. CancelFreeOrderDishes
 * resets discount fields, reprices through ReFetchDishPrice and saves, inside its own transaction
 * only when asked to.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using Newtonsoft.Json;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.DataModel.ViewModels;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Print;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Transactions;
using DALLALIN.RMS.BusinessLogicCommon;


namespace DALLALIN.RMS.Services
{
    public partial class BusinessService : BaseService
    {
        /// <summary>
        /// 单品转台
        /// </summary>
        private List<LocalPrintReturnResult> SingleChangeDishDiningTable(DiningTableViewModel originalTable, DiningTableViewModel aimTable, OrderDishInfo dish, bool isPrint, decimal singleTransferNum)
        {
            //打印、KDS对象
            var kitOrderCollection = new KitOrderCollection(KitPrintType.ChangeDishTable);
            //将修改内容一起打印
            var kitOrderInfo = kitOrderCollection.Add(originalTable.OrderId, null, aimTable.TableName);

            // Stays null unless isPrint is true and the print call runs, so callers must accept a
            // null result.
            List<LocalPrintReturnResult> printResult = null;
            // These checks run before the transaction opens, so a rejected dish leaves nothing to
            // roll back. The dish must exist, not be deleted, belong to the source order and not
            // be a return row.
            if (dish == null || dish.StatusCode == (int)DALLALIN.RMS.Business.StatusCodeEnum.Deleted || dish.DiningOrderId != originalTable.OrderId || dish.ReturnOrderDishId > 0)
                throw new BusinessException("1090014");

            //茶商品不允许转台
            if (dish.TeaType == 1)
                throw new MessageException("茶位不允许转台！");
            //子商品不允许转台
            if (dish.BelongOrderDishId > 0)
                throw new MessageException("子商品不允许转台！");
            try
            {
                // Everything up to the commit shares this transaction, including the printing and
                // cache deletion near the end.
                DbUtil.DataManager.BeginTransaction();
                var listOrderDishIds = new List<long>();
                var sbSql = new StringBuilder();
                // A snapshot of every source-order row, used in both branches to find related rows
                // and package children by id.
                var orders = OrderBiz.Instance.GetOrderDishViewsByOrderId(originalTable.OrderId);
                // The target order's highest sort index; moved or copied rows are numbered after
                // it. A negative result is clamped to 0, so the first row placed then gets index
                // 1.
                var sortIndex = GetMaxOrderDishSortIndex(aimTable.OrderId);
                if (sortIndex < 0) sortIndex = 0;
                // Transferring at least the full quantity moves the existing rows. For example,
                // DishNum 2 with singleTransferNum 3 moves everything, while DishNum 5 with
                // singleTransferNum 2 takes the split branch.
                if (dish.DishNum <= singleTransferNum)
                {
                    //修改订单
                    dish.DiningOrderId = aimTable.OrderId;
                    // Related rows are ordered by their old sort index so they keep their relative
                    // order on the target order.
                    var needUpdateDishes = OrderBiz.Instance.FindRelationOrderDish(dish.OrderDishId, orders).OrderBy(t => t.SortIndex).ToList();
                    needUpdateDishes.ForEach(t =>
                    {
                        t.DiningOrderId = aimTable.OrderId;
                        sortIndex += 1;
                        t.SortIndex = sortIndex;
                        // Updates are only queued here. The batch runs once, after the reminder
                        // messages are added.
                        sbSql.AppendFormat(
                            "UPDATE order_dish SET dining_order_id='{0}', sort_index='{1}' WHERE order_dish_id='{2}';",
                            t.DiningOrderId, t.SortIndex, t.OrderDishId);
                    });
                    needUpdateDishes.ForEach(orderdish =>
                    {
                        listOrderDishIds.Add(orderdish.OrderDishId);
                    });

                    // Main package rows get no reminder message. Each message records the source
                    // dish's full DishNum next to the requested transfer amount.
                    foreach (OrderDishViewModel vod in needUpdateDishes)
                    {
                        // 交叉提醒(商品换台)
                        if (!vod.IsMainPackage)
                        {
                            var msg = "商品[" + vod.DishName + "]由[" + originalTable.TableName + "]换到[" + aimTable.TableName + "]";
                            CrossRemindMessageBiz.Instance.AddMessage(
                                CrossRemindMessageDataType.Dish, vod.DishId, msg, "转台", aimTable.OrderId,
                                vod.OrderDishId, CrossMsgType.SwitchDishTable, JsonConvert.SerializeObject(new  KdsMsgDataForSwitchDishTableVModel
                                            {
                                                fromTableName = originalTable.TableName,
                                                fromOrderId = originalTable.OrderId,
                                                dishName = vod.DishName,
                                                dishNum = dish.DishNum,
                                                changeNum = singleTransferNum,
                                                orderDishId = dish.OrderDishId    //子菜改为主菜(为了与整单菜转台做区分)
                                            }));
                        }
                    }

                    // Every queued UPDATE runs in a single call; with no related rows the string
                    // is empty.
                    DbUtil.DataManager.IData.ExecuteNonQuery(sbSql.ToString());
                }
                else
                {
                    // In a split, the print job lists only the new copies, assigned at the end of
                    // this branch.
                    kitOrderInfo.ListAllOrderLine.Clear();
                    var originalTmOrderdish = orders.Find(o => o.OrderDishId == dish.OrderDishId);
                    var subOrders = orders.FindAll(o => o.IsPackageDishChild && o.BelongOrderDishId == dish.OrderDishId);
                    // The original row and its package children are split by singleTransferNum.
                    // The returned copies are priced below for the target table.
                    var copyDishes = SplitDish(originalTmOrderdish, subOrders, singleTransferNum);
                    var aimConsumption = ConsumptionBiz.Instance.Get(aimTable.ConsumptionId);
                    var cardId = aimConsumption?.MemberCardId;
                    MemberCardViewModel aim = null;
                    // A member card is used for repricing only when the target consumption has a
                    // positive card id; otherwise ReFetchDishPrice gets null.
                    if (cardId.HasValue && cardId.Value > 0)
                        aim = MemberBiz.Instance.TryGetFormCacheFirst(cardId.Value);
                    var reFetcher = new ReFetchDishPrice(aim, aimTable.DiningTableTypeId);
                    reFetcher.ReFetch(ref copyDishes);
                    copyDishes.ForEach(o =>
                    {
                        if (o.DishRequestList != null && o.DishRequestList.Count > 0)
                        {
                            o.DishRequestList.ForEach(t =>
                            {
                                //附属菜的价格数量重新计算
                                if (t.DishNumMultiple > 0)
                                {
                                    // Requests tied to the dish quantity scale with it. For
                                    // example, a multiple of 2 on a copy with DishNum 3 gives
                                    // RequestNum 6.
                                    t.RequestNum = t.DishNumMultiple * o.DishNum;
                                }
                            });

                            //重新计算商品做法价格
                            o.CookingPrice = o.ActualCookingPrice = o.DishRequestList.Sum(t => t.RequestNum * t.RequestPrice);
                        }
                    });

                    // 商品做法以第一项作为商品的做法
                    if (copyDishes.Count > 1)
                    {
                        copyDishes[0].ActualCookingPrice = copyDishes.Take(1).Sum(o => o.ActualCookingPrice);
                        copyDishes[0].CookingPrice = copyDishes.Take(1).Sum(o => o.CookingPrice);
                    }
                    var listCrossOrderDishInfo = new List<CrossOrderDishInfo>();//交叉提醒套用
                    var listKdsCrossOrderDishInfo = new List<KdsCrossOrderDishInfo>();//厨显交叉提醒套用
                    var aimOrder = OrderBiz.Instance.GetOrder(aimTable.OrderId);
                    var originalOrder = OrderBiz.Instance.GetOrder(originalTable.OrderId);
                    // Pre-increment numbers the copies from one past the target maximum: with
                    // maxIdx 4, three copies get 5, 6 and 7.
                    var maxIdx = sortIndex;
                    copyDishes.ForEach(o =>
                    {
                        // The old id is kept so package children that still point at it can be
                        // re-pointed at the new id.
                        var oldOrderDishId = o.OrderDishId;
                        o.OrderDishId = SnowFlakeUtil.GetId();
                        o.DiningOrderId = aimTable.OrderId;
                        o.SortIndex = ++maxIdx;
                        OrderBiz.Instance.CalculateDishInfoAmount(o);
                        // The row is inserted before its authorizers and request mappings are
                        // given its new id and saved.
                        OrderBiz.Instance.AddOrderDish(o);
                        listOrderDishIds.Add(o.OrderDishId);
                        if (o.DishProperty == (short)DishProperty.Package)
                        {
                            // Children are re-linked only in memory. A child processed after its
                            // parent is inserted with the new parent id.
                            OrderDishExtend.GetPackageChildDishes(copyDishes, oldOrderDishId).ForEach(t =>
                            {
                                t.BelongOrderDishId = o.OrderDishId;
                            });
                        }

                        //操作权限
                        o.OperationAuthorizers.ForEach(t =>
                        {
                            t.OrderDishId = o.OrderDishId;
                            t.OperationAuthorizerId = SnowFlakeUtil.GetId();
                        });

                        OrderBiz.Instance.AddOperationAuthorizers(o.OperationAuthorizers);

                        //添加做法映射关系
                        if (o.DishRequestList != null && o.DishRequestList.Count > 0)
                        {
                            o.DishRequestList.ForEach(t =>
                            {
                                t.OrderDishId = o.OrderDishId;
                                t.MappingId = SnowFlakeUtil.GetId();
                            });

                            OrderBiz.Instance.CreateOrderDishRequestMapping(o.DishRequestList);
                        }

                        // The list is passed by ref and grows across iterations. The filter keeps
                        // only this row's entries, so each iteration inserts just its own
                        // cross-dish rows.
                        CrossOrderDish.CreateCrossDishData(ref listCrossOrderDishInfo, o);//只是对客显做送厨确认
                        if (listCrossOrderDishInfo.Count > 0)
                        {
                            var sqlcrossdishstr = CrossDishBiz.Instance.CreateAddSql(
                                listCrossOrderDishInfo.FindAll(x => x.OrderDishId == o.OrderDishId));
                            if (!string.IsNullOrWhiteSpace(sqlcrossdishstr))
                            {
                                DbUtil.DataManager.IData.ExecuteNonQuery(sqlcrossdishstr);
                            }
                        }
                        if (KdsCrossDishBiz.EnabledKds)
                        {
                            // Multi-dish child rows pass the first copy as their reference dish;
                            // all other rows pass null.
                            OrderDishViewModel oldOrderDish = o.IsMultiDishChild ? copyDishes[0] : null;
                            KdsCrossOrderDish.CreateCrossDishData(ref listKdsCrossOrderDishInfo, o, aimOrder, oldOrderDish);//反之：对厨显做客显交叉提醒   
                            if (listKdsCrossOrderDishInfo.Count > 0)
                            {
                                // The online order id comes from the reference dish when there is
                                // one, and is 0 otherwise.
                                KdsCrossOrderDish.InitCrossDishData(listKdsCrossOrderDishInfo, aimOrder, null, oldOrderDish?.OnlineOrderId ?? 0);
                                var sqlCrossDishstr = KdsCrossDishBiz.Instance.CreateAddSql(
                                    listKdsCrossOrderDishInfo.FindAll(x => x.OrderDishId == o.OrderDishId));
                                if (!string.IsNullOrWhiteSpace(sqlCrossDishstr))
                                {
                                    DbUtil.DataManager.IData.ExecuteNonQuery(sqlCrossDishstr);
                                }
                                foreach (var kdsacrossdish in listKdsCrossOrderDishInfo)
                                {
                                    // The word for "partly" in this message separates split
                                    // transfers from the whole-dish message above.
                                    var msg = "商品[" + kdsacrossdish.DishName + "]部分由[" + originalTable.TableName + "]换到[" + aimTable.TableName + "]";
                                    CrossRemindMessageBiz.Instance.AddMessage(
                                        CrossRemindMessageDataType.Dish, kdsacrossdish.DishId, msg, "转台", aimOrder.OrderId, kdsacrossdish.OrderDishId,
                                        CrossMsgType.SwitchDishTable,
                                    JsonConvert.SerializeObject(new KdsMsgDataForSwitchDishTableVModel
                                    {
                                        fromTableName = originalTable.TableName,
                                        fromOrderId = originalTable.OrderId,
                                        dishName = kdsacrossdish.DishName,
                                        dishNum= dish.DishNum,
                                        changeNum= singleTransferNum,
                                        orderDishId=dish.OrderDishId
                                    }));
                                }
                            }
                        }
                    });
                    // The copies become the print lines, replacing the lines cleared at the start
                    // of this branch.
                    kitOrderInfo.ListAllOrderLine = PrintUnitl.ConvertToOrderDishList(copyDishes);

                    //源菜扣减份数
                    var allOrderDishes  = new List<OrderDishViewModel>();
                    var alldishrequests = new List<OrderDishRequestMappingInfo>();

                    // These are the source rows from the snapshot taken before the split. They are
                    // recalculated here and saved back below.
                    allOrderDishes.Add(originalTmOrderdish);
                    allOrderDishes.AddRange(subOrders);

                    //重新计算源菜单价
                    foreach (OrderDishViewModel vl in allOrderDishes)
                    {
                        // Only rows with quantity-scaled requests have their amounts recalculated
                        // and their mappings queued for update.
                        List<OrderDishRequestMappingInfo> requests = GetChangeDishRequest(vl);
                        if(requests.Count > 0)
                        {
                            OrderBiz.Instance.CalculateDishInfoAmount(vl);
                            alldishrequests.AddRange(requests);
                        }
                    }

                    // 商品做法以第一项作为商品的做法
                    if (allOrderDishes.Count > 1)
                    {
                        allOrderDishes[0].ActualCookingPrice = allOrderDishes.Take(1).Sum(o => o.ActualCookingPrice);
                        allOrderDishes[0].CookingPrice = allOrderDishes.Take(1).Sum(o => o.CookingPrice);

                        // When the source has package children, the amount of the first (main) row
                        // is calculated again.
                        OrderBiz.Instance.CalculateDishInfoAmount(allOrderDishes[0]);
                    }

                    // Request mappings are saved before the order rows they belong to.
                    foreach (var request in alldishrequests)
                    {
                        OrderBiz.Instance.UpdateOrderDishRequestMapping(request);
                    }

                    foreach (var subdish in allOrderDishes)
                    {
                        OrderBiz.Instance.UpdateOrderDish(subdish);
                    }

                    // Cross-dish quantities on the customer display and the kitchen display follow
                    // the source row's new quantity.
                    CrossOrderDish.ChangeCrossDishNum(originalTmOrderdish);
                    KdsCrossOrderDish.ChangeCrossDishNum(originalTmOrderdish, originalOrder);//厨显菜
                }
                // Both orders' totals are recalculated in both branches, because either branch
                // changes rows on both sides.
                ConsumptionOrder.UpdateOrderAmount(originalTable.OrderId);
                ConsumptionOrder.UpdateOrderAmount(aimTable.OrderId);

                //目标餐桌已结账
                if (aimTable.ConsumptionId > 0)
                    ConsumptionSettle.ForceCreateConsumptionSync(aimTable.ConsumptionId);

                // 设置交叉提醒标志
                CrossDishBiz.Instance.SetCrossDishMark(listOrderDishIds, CrossDishMarkType.SwitchDishTable);
                // Every moved or newly created row id is handed to the kitchen display, so its
                // tickets move to the target table.
                KdsCrossDishBiz.Instance.SwapOrder(listOrderDishIds, aimTable);
                //设置交叉提醒标志(厨显)
                KdsCrossDishBiz.Instance.SetCrossDishMark(listOrderDishIds, CrossDishMarkType.SwitchDishTable);
                // The print job carries the same id list used for the cross-dish marks.
                kitOrderInfo.SetOrderDishIds(listOrderDishIds);//设置换首单的改单号码为合单单号
                //转台打印
                if (isPrint)
                    printResult = PrintBiz.Instance.PrintKitDishBill(kitOrderCollection);
                //转台后删除服务器缓存
                ROMConsumptionProxy.Instance.DeleteOrderDishes(listOrderDishIds);
                // Commit comes last, so a failure in printing or cache deletion also rolls back
                // the database changes.
                DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception ex)
            {
                DbUtil.DataManager.RollbackTransaction();
                LogUtil.Error("商品转台失败", ex);
                // Rethrowing the caught object sends the same exception to the caller after
                // rollback and logging.
                throw ex;
            }
            var cacheMsg = "对餐桌:{0} 中 {1} 转至餐桌:{2}(单号{3})";
            // The operation log is written only after a successful commit. It names the dish with
            // its portion name and the target order serial number.
            cacheMsg = string.Format(cacheMsg, originalTable.TableName, dish.DishName + "(" + DishDealBiz.Instance.GetPortionsNameById(dish.DishPortionsId) + ")", aimTable.TableName, aimTable.OrderSerialNumer);
            OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.DishTransferTable, new OperationLogViewModelNew
            {
                BillId = originalTable.OrderId,
                BillSerial = originalTable.OrderSerialNumer,
                OperationDetail = cacheMsg
            });
            LogUtil.WriteBizLog("商品转台操作结束");
            return printResult;
        }

        /// <summary>
        /// 计算换台菜的份数，重点关注做法商品5111556
        /// </summary>
        /// <param name="dish"></param>
        /// <returns></returns>
        private List<OrderDishRequestMappingInfo> GetChangeDishRequest(OrderDishViewModel dish)
        {
            // Returns only the requests whose quantity was rescaled. With no requests at all, the
            // list is empty and the dish prices stay unchanged.
            List<OrderDishRequestMappingInfo> list = new List<OrderDishRequestMappingInfo>();
            if (dish.DishRequestList != null && dish.DishRequestList.Count > 0)
            {
                foreach (OrderDishRequestMappingInfo t in dish.DishRequestList)
                {
                    //附属菜的价格数量重新计算
                    if (t.DishNumMultiple > 0)
                    {
                        // Mutates the request in place; with a multiple of 3 and DishNum 2,
                        // RequestNum becomes 6.
                        t.RequestNum = t.DishNumMultiple * dish.DishNum;
                        list.Add(t);
                    }
                }
                //重新计算商品做法价格
                dish.CookingPrice = dish.ActualCookingPrice = dish.DishRequestList.Sum(t => t.RequestPrice * t.RequestNum);
            }
            return list;
        }

        /// <summary>
        /// 取消赠送
        /// </summary>
        public void CancelFreeOrderDishes(DiningOrderInfo order, List<OrderDishInfo> updateDishes, MemberCardViewModel memberCard, bool useTransaction = true, List<OrderDishInfo> allDishes = null)
        {
            // Only a null order is checked. An empty updateDishes fails at the index below, before
            // the try block. A null allDishes leaves the copied list empty.
            if (order == null)
                throw new MessageException("赠送参数错误！");
            // Used only in the log text; here it is read as an absolute value.
            var freeAmount = 0.0M;
            // The first dish names the log entry, and its order dish id becomes the log's bill id.
            var mainOd = updateDishes[0];
            try
            {
                // With useTransaction false, the caller owns the transaction and the order-total
                // update, and this method neither commits nor rolls back.
                if (useTransaction)
                    DbUtil.DataManager.BeginTransaction();
                // A discount of 100 and zeroed scheme, coupon and extend ids return each dish to
                // undiscounted, non-free pricing before repricing.
                updateDishes.ForEach(o =>
                {
                    o.CouponOfferId = 0;
                    o.IsFreeDish = 0;
                    o.Discount = 100;
                    o.NormalDiscount = 100;
                    o.MemberDiscount = 100;
                    o.DiscountSchemeId = 0;
                    o.ExtendItemId = 0;
                    o.ExtendItemType = 0;
                    o.DiscountType = 0;
                });
                var diningTable = TableBiz.Instance.GetDiningTableById(order.DiningTableId); //当前所在的餐台
                var _updateDishes = new List<OrderDishViewModel>();
                var _allDishes = new List<OrderDishViewModel>();
                // The updated dishes are copied into view models marked as already ordered; the
                // repricing and saving below work only on these copies.
                updateDishes.ForEach(o => { var temp = ObjectCopyUtil.CopyFrom<OrderDishInfo, OrderDishViewModel>(o); temp.IsDoneOrder = true; _updateDishes.Add(temp); });
                allDishes?.ForEach(o => { var temp = ObjectCopyUtil.CopyFrom<OrderDishInfo, OrderDishViewModel>(o); temp.IsDoneOrder = true; _allDishes.Add(temp); });
                // The member card applies only if the consumption may use member preferential
                // pricing. A missing table gives table type 0.
                var reFetcher = new ReFetchDishPrice(ConsumptionOrder.IsCanUseMemberPreferential(order.ConsumptionId, memberCard) ? memberCard : null, diningTable == null ? 0 : diningTable.DiningTableTypeId);
                // The full dish list is passed along with the changed dishes, so repricing can see
                // the rest of the order.
                reFetcher.ReFetch(_updateDishes, _allDishes, false, false);
                _updateDishes.ForEach(o =>
                {
                    OrderBiz.Instance.CalculateDishInfoAmount(o);
                    OrderBiz.Instance.UpdateOrderDish(o);

                    //操作权限
                    OrderBiz.Instance.DeleteOperationAuthorizers(o.OrderDishId, OperationAuthoredType.Discount);
                    OrderBiz.Instance.DeleteOperationAuthorizers(o.OrderDishId, OperationAuthoredType.Present);
                });
                if (useTransaction)
                {
                    // Order totals are refreshed only inside this method's own transaction;
                    // otherwise that is left to the caller.
                    ConsumptionOrder.UpdateOrderAmount(order.OrderId);
                    DbUtil.DataManager.CommitTransaction();
                }
            }
            catch (Exception ex)
            {
                if (useTransaction)
                    DbUtil.DataManager.RollbackTransaction();
                LogUtil.Error("取消赠送商品错误", ex);
                // Only the message is kept, rewrapped as a BusinessException; a rollback happens
                // only if this method opened the transaction.
                throw new BusinessException(ex.Message);
            }
            var content = "取消赠送商品:{0},数量：{1},金额:{2}";
            // The log is written only when no exception occurred. It records the first dish's name
            // and its formatted quantity.
            content = String.Format(content, mainOd.DishName, mainOd.DishNum.ToFixDishNum(), Math.Abs(freeAmount));
            OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.PresentDishes, new OperationLogViewModelNew
            {
                BillId = mainOd.OrderDishId,
                BillSerial = string.Empty,
                OperationDetail = content
            });
        }
    }
}
