/*
 * Moves ordered dishes from one table's order to another and records weighed dishes.
 * UpdateConfirmWeight marks weighed dishes and reprices their package siblings. It saves dishes,
 * request mappings and order totals in one transaction, then writes weight logs outside it. Both
 * transfer methods run the same source and target table checks. Partial quantities and single
 * dishes go to SingleChangeDishDiningTable. The batch path rewrites order ids and sort indexes in
 * one SQL batch, reprices the moved dishes for the target table, refreshes totals, kitchen display
 * and print data, and prints, all inside one transaction that a failure rolls back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.DataModel.ViewModels;
using DALLALIN.RMS.DTO.ViewModels;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Services
{
    public partial class BusinessService : BaseService
    {
        #region 称重

        public void UpdateConfirmWeight(List<OrderDishViewModel> weightDishes,
            List<OrderDishRequestMappingInfo> listRequests, List<OrderDishViewModel> allDishes)
        {
            // Collects every row whose amount must be recalculated and saved: the weighed dishes
            // plus, for package children, their sibling rows.
            var list = new List<OrderDishInfo>();
            weightDishes.ForEach(dish =>
            {
                // Each weighed dish gets IsConfirmWeight set to 3 before it is saved.
                dish.IsConfirmWeight = 3;
                list.Add(dish);
                if (dish.IsPackageDishChild)
                {
                    // Siblings are added because the package split below changes their prices too.
                    // The weighed dish is excluded here because it was already added above.
                    list.AddRange(OrderDishExtend.GetPackageChildDishes(allDishes, dish.BelongOrderDishId)
                        .FindAll(o => o.OrderDishId != dish.OrderDishId));
                    var parentDish = allDishes.Find(o => o.OrderDishId == dish.BelongOrderDishId);
                    // Rebuilds the child set with the weighed instance in place of its stored
                    // copy, so the package split uses the new weight.
                    var allChildDishes =
                        OrderDishExtend.GetPackageChildDishes(allDishes, dish.BelongOrderDishId)
                            .FindAll(o => o.OrderDishId != dish.OrderDishId);
                    allChildDishes.Add(dish);
                    // With no parent row found, the package is not repriced, but the children are
                    // still saved.
                    if (parentDish != null)
                    {
                        OrderBiz.Instance.CalculatePackageSubDishPrice(parentDish,
                            allChildDishes);
                    }
                }
            });

            // Amounts are computed only after all package splits are done, so each row's amount
            // uses its split price.
            list.ForEach(l =>
            {
                OrderBiz.Instance.CalculateDishInfoAmount(l);
            });
            try
            {
                // Dish rows, request mappings and order totals commit or roll back together.
                DbUtil.DataManager.BeginTransaction();
                OrderBiz.Instance.UpdateOrderDish(list);
                if (listRequests.Count > 0)
                {
                    listRequests.ForEach(o =>
                    {
                        OrderBiz.Instance.UpdateOrderDishRequestMapping(o);
                    });
                }
                // Each order touched is recalculated once. Rows from orders A, A and B give two
                // UpdateOrderAmount calls.
                list.GroupBy(o => o.DiningOrderId).Select(o => o.Key).ToList().ForEach(orderId =>
                {
                    ConsumptionOrder.UpdateOrderAmount(orderId);
                });
                DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception ex)
            {
                DbUtil.DataManager.RollbackTransaction();
                LogUtil.Error("称重失败", ex);
                throw ex;
            }

            // Weight logging runs after the commit and its errors are only logged, so a logging
            // failure never undoes the saved weights.
            try
            {
                // Groups only the weighed dishes, not their siblings, by order, so each order is
                // fetched once for its log.
                var dictionary =
                    weightDishes.GroupBy(o => o.DiningOrderId)
                        .ToDictionary(k => k.Key, v => v.Select(o => o as OrderDishInfo).ToList());
                foreach (var orderId in dictionary.Keys)
                {
                    var order = OrderBiz.Instance.GetOrder(orderId);
                    this.WriteDishWeight(dictionary[orderId], order);
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("写称重日志失败", ex);
            }
        }

        #endregion

        #region 修改商品订单日志

        /// <summary>
        /// Creates one log row for the order, then stamps each dish with its id, writing only the
        /// dining_order_log_id column. It relies on CreateDiningOrderLogInfo filling
        /// log.DiningOrderLogId, because that id is read right after the call.
        /// </summary>
        private void CreateChangeDishOrderLog(List<OrderDishInfo> orders, long orderId)
        {
            var log = new DiningOrderLogInfo
            {
                CreateOn = RMSDateTime.Now,
                OrderId = orderId
            };
            OrderBiz.Instance.CreateDiningOrderLogInfo(log);
            foreach (var dish in orders)
            {
                dish.DiningOrderLogId = log.DiningOrderLogId;
                OrderBiz.Instance.UpdateOrderDish(dish, "dining_order_log_id");
            }
        }

        #endregion

        #region 整单转台

        /// <summary>
        /// singleTransferNum selects the path. -1 with three dishes moves them whole. 2 with one
        /// dish moves part of that dish. 2 with two dishes raises a parameter error. 0 with one
        /// dish moves it whole.
        /// </summary>
        public List<LocalPrintReturnResult> BatchChangeDishDiningTable(int originalTableId, long originalOrderId,
            int aimTableId, long aimOrderId, List<OrderDishViewModel> aimDishs, bool isPrint = true,
            decimal singleTransferNum = -1)
        {
            LogUtil.WriteBizLog("商品转台操作开始");
            var originalTable = OrderBiz.Instance.FindDiningTable(originalTableId, originalOrderId);
            var errorCode = "1090021";
            // The source table must exist, be Taken or Bill, and hold originalOrderId. Every
            // failure here raises error code 1090021.
            if (originalTable == null || originalTable.DiningTableStatus == DiningTableStatusType.CheckedOut)
            {
                throw new BusinessException(errorCode);
            }
            if (originalTable.DiningTableStatus != DiningTableStatusType.Taken &&
                originalTable.DiningTableStatus != DiningTableStatusType.Bill)
            {
                throw new BusinessException(errorCode);
            }

            if (originalTable.OrderId != originalOrderId)
            {
                throw new BusinessException(errorCode);
            }
            var aimTable = OrderBiz.Instance.FindDiningTable(aimTableId, aimOrderId);

            // The target checks mirror the source checks but do not compare aimTable.OrderId with
            // aimOrderId. Later steps write to aimTable.OrderId.
            errorCode = "1090022";
            if (aimTable == null || aimTable.DiningTableStatus == DiningTableStatusType.CheckedOut)
            {
                throw new BusinessException(errorCode);
            }
            if (aimTable.DiningTableStatus != DiningTableStatusType.Taken &&
                aimTable.DiningTableStatus != DiningTableStatusType.Bill)
            {
                throw new BusinessException(errorCode);
            }

            //如果转出的商品改菜数量与商品数量不相同 并且 转台的商品数量不为1的话 则报参数错误的提示
            if (singleTransferNum > -1 && aimDishs.Count != 1)
            {
                throw new MessageException("参数错误！");
            }
            //转出的商品改菜数量与商品数量不相同 并且 转台的商品数量为1的话  则开启单商品部分数量转台的逻辑
            if (singleTransferNum > 0 && aimDishs.Count == 1)
            {
                return SingleChangeDishDiningTable(originalTable, aimTable, aimDishs[0], isPrint, singleTransferNum);
            }

            // Gathers one UPDATE per moved row, run as a single batch after the loop.
            var sbSql = new StringBuilder();
            var printCollection = new KitOrderCollection(KitPrintType.CreateDish);

            // The print entry is keyed by the source order but labelled with the target table
            // name. Its dish ids are filled in after the move.
            var kitCollection = printCollection.Add(originalOrderId, null, aimTable.TableName, false);
            var listOrderDishIds = new List<long>();

            var dishes = OrderBiz.Instance.GetOrderDishByOrderId(originalOrderId);
            var modifyDishNames = new List<string>();
            List<LocalPrintReturnResult> returnValue = new List<LocalPrintReturnResult>();
            try
            {
                DbUtil.DataManager.BeginTransaction();


                //1.更改商品明细的餐单
                var sortIndex = GetMaxOrderDishSortIndex(aimTable.OrderId);
                // A negative maximum (target has no dishes) is raised to 0, so numbering starts at
                // 1.
                if (sortIndex < 0)
                {
                    sortIndex = 0;
                }

                foreach (var aimDish in aimDishs)
                {
                    // Looks the dish up among the source order's stored rows. The posted view
                    // model supplies only its id and quantity.
                    var currentDish = dishes.Find(t => t.OrderDishId == aimDish.OrderDishId);

                    // Rejects missing rows, rows with StatusCode 0, rows of another order and
                    // return rows. Any of these aborts the whole batch inside the transaction.
                    if (currentDish == null || currentDish.StatusCode == 0 ||
                        currentDish.DiningOrderId != originalOrderId ||
                        currentDish.ReturnOrderDishId > 0)
                    {
                        throw new BusinessException("1090014");
                    }
                    
                    if (currentDish.TeaType == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.OrderDishTeaType.PackageBox)
                    {
                        throw new MessageException("茶位不允许转台！");
                    }

                    if (currentDish.BelongOrderDishId > 0)
                    {
                        throw new MessageException("子商品不允许转台！");
                    }

                    currentDish.DiningOrderId = aimTable.OrderId;

                    var relationDishes =
                        OrderBiz.Instance.FindRelationOrderDish(currentDish.OrderDishId, dishes, true, true)
                            .OrderBy(t => t.SortIndex).ToList();

                    relationDishes.ForEach(t =>
                    {
                        t.DiningOrderId = aimTable.OrderId;
                        // Related rows are numbered after the target's highest sort index, in
                        // their existing order. With a maximum of 5 and three related rows they
                        // get 6, 7 and 8, and the next dish continues at 9.
                        t.SortIndex = ++sortIndex;
                        sbSql.AppendFormat("UPDATE order_dish SET dining_order_id='{0}', sort_index='{1}' WHERE order_dish_id='{2}';",
                            t.DiningOrderId, t.SortIndex,
                            t.OrderDishId);
                    });

                    relationDishes.ForEach(orderdish => { listOrderDishIds.Add(orderdish.OrderDishId); });
                    // Stores the name with its portion name for the operation log text built after
                    // the commit.
                    modifyDishNames.Add(currentDish.DishName + "(" + DishDealBiz.Instance.GetPortionsNameById(currentDish.DishPortionsId) + ")");
                    #region 添加未提示记录

                    // Queues a cross-remind message on the target order with a JSON payload.
                    // dishNum and changeNum both carry the full quantity because whole dishes move
                    // on this path.
                    CrossRemindMessageBiz.Instance.AddMessage(CrossRemindMessageDataType.Dish, currentDish.DishId,
                        $"商品[{currentDish.DishName}]由[{originalTable.TableName}]换到[{aimTable.TableName}]", "转台", aimOrderId,
                        currentDish.OrderDishId, CrossMsgType.SwitchDishTable,
                        Newtonsoft.Json.JsonConvert.SerializeObject(new KdsMsgDataForSwitchDishTableVModel()
                        {
                            fromTableName = originalTable.TableName,//老台桌名
                            fromOrderId = originalOrderId,//老单号
                            dishName = currentDish.DishName,//菜名
                            dishNum = aimDish.DishNum,
                            changeNum = aimDish.DishNum,
                            orderDishId = aimDish.OrderDishId
                        }));

                    #endregion

                }

                // Runs all UPDATEs in the open transaction. The repricing reads below find the
                // moved rows in the target order only because this runs first.
                DbUtil.DataManager.IData.ExecuteNonQuery(sbSql.ToString());
                //2.更新老餐台的总金额
                ConsumptionOrder.UpdateOrderAmount(originalTable.OrderId);
                //3.重新计算新餐台的价格
                var aimOrder = OrderBiz.Instance.GetOrder(aimTable.OrderId);
                MemberCardViewModel memberCardViewModel = null;
                if (aimOrder.MemberCardId > 0)
                {
                    memberCardViewModel = MemberBiz.Instance.TryGetFormCacheFirst(aimOrder.MemberCardId);
                }

                var aimTableDishList = OrderBiz.Instance.GetOrderDishViewsByOrderId(aimTable.OrderId);
                var needFetchDishList = new List<OrderDishViewModel>();
                aimDishs.ForEach(x =>
                {
                    // Picks each moved dish plus the child rows and return rows tied to it that
                    // are now in the target order. Other target dishes keep their prices.
                    var list=aimTableDishList.FindAll(z => z.OrderDishId == x.OrderDishId || z.BelongOrderDishId == x.OrderDishId ||
                             z.ReturnOrderDishId == x.OrderDishId);
                    if (list != null)
                    {
                        needFetchDishList.AddRange(list);
                    }
                    
                });

                // Prices come from the target order's member card, the target table type and its
                // floor setting. ReFetch can replace the list through ref, so the loop below uses
                // the list as returned.
                var reFetchDishPrice = new ReFetchDishPrice(memberCardViewModel, aimTable.DiningTableTypeId,
                    aimTable.FloorSettingId);
                reFetchDishPrice.ReFetch(ref needFetchDishList);
                foreach (var dishViewModel in needFetchDishList)
                {
                    OrderBiz.Instance.UpdateOrderDish(dishViewModel);
                }

                // Runs after repricing so the target total uses the new prices.
                ConsumptionOrder.UpdateOrderAmount(aimTable.OrderId);

                //3.1如果目标台桌有消费单，更改消费单价格
                if (aimTable.ConsumptionId > 0)
                {
                    ConsumptionSettle.ForceCreateConsumptionSync(aimTable.ConsumptionId);
                }

                // The cross marks and the KDS swap use every related row id, not only the dishes
                // passed in.
                CrossDishBiz.Instance.SetCrossDishMark(listOrderDishIds, CrossDishMarkType.CrossAll);

                KdsCrossDishBiz.Instance.SwapOrder(listOrderDishIds, aimTable);

                KdsCrossDishBiz.Instance.SetCrossDishMark(listOrderDishIds, CrossDishMarkType.CrossAll);

                kitCollection.SetOrderDishIds(listOrderDishIds);

                //5. 出品
                if (isPrint)
                {
                    // Printing runs inside the transaction, so an exception while printing rolls
                    // back the move. When isPrint is false, the result stays an empty list.
                    returnValue = PrintBiz.Instance.PrintKitDishBill(printCollection);
                }

                ROMConsumptionProxy.Instance.DeleteOrderDishes(listOrderDishIds);
                DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception ex)
            {
                // Any failure reverts all database changes, and the exception is rethrown to the
                // caller.
                DbUtil.DataManager.RollbackTransaction();
                LogUtil.Error("商品转台失败", ex);
                throw ex;
            }

            // The operation log is written after the commit against the source order. An error
            // from here on does not undo the move.
            var modifyLog = "对餐桌:{0} 中 {1} 转至餐桌:{2}(单号{3})";
            modifyLog = string.Format(modifyLog, originalTable.TableName, string.Join(",", modifyDishNames),
                aimTable.TableName, aimTable.OrderSerialNumer);

            OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.DishTransferTable,
                new OperationLogViewModelNew
                {
                    BillId = originalTable.OrderId,
                    BillSerial = originalTable.OrderSerialNumer,
                    OperationDetail = modifyLog
                });
            LogUtil.WriteBizLog("商品转台操作结束");

            return returnValue;
        }



        #endregion

        #region 单菜转台
        /// <summary>
        /// Moves one dish through the partial-transfer path with its full DishNum, and always
        /// prints.
        /// </summary>
        public List<LocalPrintReturnResult> ChangeDishDiningTable(long orderDishId, int originalTableId, long originalOrderId,
            int aimTableId, long aimOrderId)
        {
            LogUtil.WriteBizLog("商品转台操作开始【商品明细ID:" + orderDishId.ToString() + "】");
            var originalTable = OrderBiz.Instance.FindDiningTable(originalTableId, originalOrderId);
            var errorCode = "1090021";
            if (originalTable == null || originalTable.DiningTableStatus == DiningTableStatusType.CheckedOut)
            {
                throw new BusinessException(errorCode);
            }
            if (originalTable.DiningTableStatus != DiningTableStatusType.Taken &&
                originalTable.DiningTableStatus != DiningTableStatusType.Bill)
            {
                throw new BusinessException(errorCode);
            }

            if (originalTable.OrderId != originalOrderId)
            {
                throw new BusinessException(errorCode);
            }

            errorCode = "1090022";
            // The target checks match the batch path, including no comparison of the target's
            // order id.
            var aimTable = OrderBiz.Instance.FindDiningTable(aimTableId, aimOrderId);
            if (aimTable == null || aimTable.DiningTableStatus == DiningTableStatusType.CheckedOut)
            {
                throw new BusinessException(errorCode);
            }
            if (aimTable.DiningTableStatus != DiningTableStatusType.Taken &&
                aimTable.DiningTableStatus != DiningTableStatusType.Bill)
            {
                throw new BusinessException(errorCode);
            }
            var dishes = OrderBiz.Instance.GetOrderDishByOrderId(originalOrderId);
            var currentDish = dishes.Find(t => t.OrderDishId == orderDishId);

            if (currentDish == null || currentDish.StatusCode == 0 || currentDish.DiningOrderId != originalOrderId ||
                currentDish.ReturnOrderDishId > 0)
            {
                throw new BusinessException("1090014");
            }
            
            if (currentDish.TeaType == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.OrderDishTeaType.PackageBox)
            {
                throw new MessageException("茶位不允许转台！");
            }

            // Unlike the batch path, a child row of Snack tea type may move on its own.
            if (currentDish.BelongOrderDishId > 0 && currentDish.TeaType != (int)DALLALIN.RMS.BusinessLogicCommon.Enums.OrderDishTeaType.Snack)
            {
                throw new MessageException("子商品不允许转台！");
            }
            return this.SingleChangeDishDiningTable(originalTable, aimTable, currentDish, true, currentDish.DishNum);
        }

        #endregion


    }
}
