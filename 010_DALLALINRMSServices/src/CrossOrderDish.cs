using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Runtimes;
using DALLALIN.RMS.Infrastructure.Util;
using Evt.Framework.Common;
using System.Data;
using System.Threading.Tasks;
using System.Text;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// Instance members serve only the panel refresh and read Mode, which is fixed when the object
    /// is built; all other members are static and need no instance.
    /// </summary>
    public class CrossOrderDish
    {
        /// <summary>
        /// 划菜模式
        /// </summary>
        public CrossDishMode Mode { get; set; }

        public CrossOrderDish(CrossDishMode mode)
        {
            Mode = mode;
        }

        /// <summary>
        /// 刷新划菜面板的划单明细
        /// </summary>
        public List<CrossDishDetailViewModel> RefreshCrossDishDetail(List<int> containDishTypeIds, List<int> containDishIds,List<int> excludeDishIds, bool showOnlineOrderAfterScan, bool enableCrossDishByTerminalFloorTable, bool crossByOrderSaveDish)
        {
            // When crossing is switched off, the panel gets an empty list and no query runs.
            if (!CrossDishBiz.EnabledCrossDish)
            {
                return new List<CrossDishDetailViewModel>();
            }
            // Mode and both flags go to the query, so the rows it returns already depend on them
            // before any filtering here.
            var dt = CrossDishBiz.Instance.FindCrossDishes(Mode,showOnlineOrderAfterScan, crossByOrderSaveDish);
            // Rows come back with empty Details lists and with the Settled mark already merged
            // into DishRemark.
            var list = ConvertFromDataTable(dt);
            //美团外卖配送时间
            var takeoutOrderIds = list.Where(t => t.OrderSource == (int)OrderSourceType.MTTakeout).Select(t => t.OrderId).ToList();
            // ToList never returns null, so the Count test is what matters here: it skips the
            // delivery-time query when no Meituan rows exist.
            if (takeoutOrderIds != null && takeoutOrderIds.Count > 0)
            {
                var dtTakeoutList = MtTakeoutOrderBiz.Instance.QueryDeliveryTimeByIds(takeoutOrderIds);
                // The loop runs over every row, and the dictionary lookup limits the update to
                // orders it returned; rows of the same order all get the same send time, and rows
                // it lacks keep their default.
                foreach (var item in list)
                {
                    if (dtTakeoutList.ContainsKey(item.OrderId))
                    {
                        item.TakeoutSendTime = dtTakeoutList[item.OrderId];
                    }
                }
            }

            //饿了么外卖配送时间
            var elmTakeoutOrderIds = list.Where(t => t.OrderSource == (int)OrderSourceType.ELETakeout).Select(t => t.OrderId).ToList();
            // Same lookup as the block above, for ELETakeout rows, with its own delivery-time
            // source.
            if (elmTakeoutOrderIds != null && elmTakeoutOrderIds.Count > 0)
            {
                var dtElmTakeoutList = ElmTakeoutOrderBiz.Instance.QueryDeliveryTimeByIds(elmTakeoutOrderIds);
                foreach (var item in list)
                {
                    if (dtElmTakeoutList.ContainsKey(item.OrderId))
                    {
                        item.TakeoutSendTime = dtElmTakeoutList[item.OrderId];
                    }
                }
            }

            //抖音
            var dyTakeoutOrderIds = list.Where(t => t.OrderSource == (int)OrderSourceType.DyTakeout).Select(t => t.OrderId).ToList();
            // Same lookup again, for DyTakeout rows.
            if (dyTakeoutOrderIds != null && dyTakeoutOrderIds.Count > 0)
            {
                var dtDyTakeoutList = DyTakeoutOrderBiz.Instance.QueryDeliveryTimeByIds(dyTakeoutOrderIds);
                foreach (var item in list)
                {
                    if (dtDyTakeoutList.ContainsKey(item.OrderId))
                    {
                        item.TakeoutSendTime = dtDyTakeoutList[item.OrderId];
                    }
                }
            }

            //京东
            var jdTakeoutOrderIds = list.Where(t => t.OrderSource == (int)OrderSourceType.JdTakeout).Select(t => t.OrderId).ToList();
            // Same lookup again, for JdTakeout rows.
            if (jdTakeoutOrderIds != null && jdTakeoutOrderIds.Count > 0)
            {
                var dtjdTakeoutList = JdTakeoutOrderBiz.Instance.QueryDeliveryTimeByIds(jdTakeoutOrderIds);
                foreach (var item in list)
                {
                    if (dtjdTakeoutList.ContainsKey(item.OrderId))
                    {
                        item.TakeoutSendTime = dtjdTakeoutList[item.OrderId];
                    }
                }
            }

            // Terminal filtering: when the POS computer is registered, the table set is narrowed
            // to its bound floors or tables, and the rows are then limited to that table set.
            if (enableCrossDishByTerminalFloorTable)
            {
                var tables = BusinessService.Instance.FindDiningTableList(true, false, false, false);
                var posComputerInfo = default(PosComputerInfo);
                // An empty MAC leaves posComputerInfo null, so the table set stays unfiltered, but
                // the row filter below still runs against it.
                string mac = AppRuntimes.CurrentMacAddress;
                if (!String.IsNullOrEmpty(mac))
                {
                    posComputerInfo = PosComputerBiz.Instance.GetPosComputerInfoByCode(mac);
                }
                // The registration record only gates this block; the binding lookups below are
                // keyed by SecurityUtil.ClientId, not by the record found.
                if (posComputerInfo != null)
                {
                    //指定楼层
                    var floorIds = PosComputerBiz.Instance.FindBinderDataIdbySerial(SecurityUtil.ClientId, (int)DALLALIN.RMS.DTO.TerminalsBindType.FloorSetting, TerminalsType.AndroidPAD);
                    // Floor bindings win: table bindings are read only when no floor is bound.
                    if (floorIds != null && floorIds.Count > 0)
                    {
                        tables = tables.FindAll((l) => floorIds.Contains(l.FloorSettingId));
                    }

                    //指定餐桌
                    else
                    {
                        var tableIds = PosComputerBiz.Instance.FindBinderDataIdbySerial(SecurityUtil.ClientId, (int)DALLALIN.RMS.DTO.TerminalsBindType.TableInfo, TerminalsType.AndroidPAD);
                        // Only null skips the table filter; an empty binding list leaves no
                        // tables, and the later row filter then leaves no rows.
                        if (tableIds != null)
                        {
                            tables = tables.FindAll((l) => tableIds.Contains(l.DiningTableId));
                        }
                    }
                }

                // A row survives only if its TableId is in the table set, so rows for tables not
                // returned by FindDiningTableList drop out even without any binding.
                list = list.FindAll((x) => tables.Select(l => l.DiningTableId).Contains(x.TableId));
            }

            // A row is kept if its dish type or its dish id is listed; if both lists are empty,
            // nothing survives.
            list = list.FindAll((o) =>
            {
                return
                    (containDishTypeIds.Contains(o.DishTypeId) || containDishIds.Contains(o.DishId));
            });
            // Exclusion runs after inclusion, so it always wins: with containDishTypeIds [2] and
            // excludeDishIds [5], dish 5 of type 2 is removed.
            list.RemoveAll((o) =>
            {
                return excludeDishIds.Contains(o.DishId);
            });

            var dishRequests = new List<OrderDishRequestMappingInfo>();
            // The request query runs only when rows remain, so an empty list never reaches it.
            if (list.Count > 0)
            {
                // Distinct is needed because split cross records share one OrderDishId and would
                // repeat the id.
                dishRequests = OrderBiz.Instance.GetOrderDishRequestMappingsByOrderDishIds(list.Select(o => o.OrderDishId).Distinct().ToList());
            }

            list.ForEach(o =>
            {
                // Each row gets its own matching subset; rows without requests get an empty list,
                // never null.
                o.DishRequestList = dishRequests.FindAll(t => t.OrderDishId == o.OrderDishId);
            });

            var resultList = new List<CrossDishDetailViewModel>();
            // When showOnlineOrderAfterScan is off, rows are sorted with the largest ElapsedTime
            // first; when it is on, the query's order is kept.
            if (!showOnlineOrderAfterScan)
            {
                resultList = list.OrderByDescending(o => o.ElapsedTime).ToList();
            }
            else
            {
                resultList = list;
            }

            //过滤出全部划单的订单
            if (Mode == CrossDishMode.Detail && crossByOrderSaveDish)
            {
                // Orders whose rows all have CrossStatus 1 are dropped; order 7 with statuses 1,1
                // disappears, while order 8 with 1,0 keeps both rows, so a partly crossed order
                // stays fully visible.
                var excludeOrders = resultList.GroupBy(g => g.OrderId).ToDictionary(k => k.Key, v => v.ToList().All(t => t.CrossStatus == 1)).Where(t => t.Value).Select(t => t.Key).ToList();
                if (excludeOrders.Count > 0)
                {
                    resultList.RemoveAll((t) => { return excludeOrders.Contains(t.OrderId); });
                }
            }

            // Summary mode still returns the per-row list; the grouping only supplies each row's
            // Details.
            if (Mode == CrossDishMode.Summary)
            {
                // Rows group by name and unit, not by dish id, so DishId is taken from the first
                // row; for rows of 2 and 3 units DishNum is 5, and ReturnDishNum counts only rows
                // whose DishRemark has the ReturnDish bit.
                var sumList = resultList.GroupBy(c => new { c.DishName, c.UnitName })
                                        .Select((b) =>
                                        {
                                            return new CrossDishDetailViewModel
                                            {
                                                DishId = b.FirstOrDefault().DishId,
                                                DishName = b.Key.DishName,
                                                UnitName = b.Key.UnitName,
                                                DishNum = b.Sum((o) => o.DishNum),
                                                Details = b.ToList(),
                                                SummaryFlag = b.Key.DishName + "_" + b.Key.UnitName,
                                                ReturnDishNum = b.Where((o) => (o.DishRemark & (int)CrossDishMarkType.ReturnDish) == (int)CrossDishMarkType.ReturnDish).Sum(o => o.ReturnDishNum),
                                                DishRequestList = new List<OrderDishRequestMappingInfo>()
                                            };
                                        }).ToList();

                // Each detail row gets a cloned copy of its group's details, matched by name and
                // unit, so the panel's summary and detail lists do not share objects.
                var copysummarydetailList = ObjectCopyUtil.DeepCloneByEmit(sumList);
                // Matching is by the same name and unit key as the grouping, so every row finds
                // its group; the null checks only guard the lookup.
                resultList.ForEach(dish =>
                {
                    var summarydetail = copysummarydetailList.Find((o) => o.DishName == dish.DishName && o.UnitName == dish.UnitName);
                    if (summarydetail != null && summarydetail.Details != null)
                    {
                        // The cloned group rows still carry the empty Details from conversion, so
                        // assigning them never makes a row contain itself.
                        dish.Details = summarydetail.Details;
                    }
                });
            }

            return resultList;
        }


        /// <summary>
        /// A null table gives an empty list; TryConvertUtil fallbacks keep bad values from
        /// throwing, with missing dates set to RMS_MinDate, IsWeighDish defaulting to true and
        /// IsSettled to false.
        /// </summary>
        private List<CrossDishDetailViewModel> ConvertFromDataTable(DataTable dt)
        {
            var list = new List<CrossDishDetailViewModel>();
            if (dt != null)
            {
                foreach (DataRow row in dt.Rows)
                {
                    var model = new CrossDishDetailViewModel
                    {
                        BeginTime = TryConvertUtil.ToDateTime(row["BeginTime"], Consts.RMS_MinDate),
                        EndTime = TryConvertUtil.ToDateTime(row["EndTime"], Consts.RMS_MinDate),
                        CrossId = TryConvertUtil.ToLong(row["CrossId"]),
                        Details = new List<CrossDishDetailViewModel>(),
                        DishId = TryConvertUtil.ToInt(row["DishId"]),
                        DishName = row["DishName"].ToString(),
                        DishNum = TryConvertUtil.ToDecimal(row["DishNum"]),
                        ReturnDishNum = TryConvertUtil.ToDecimal(row["ReturnDishNum"]),
                        DishRemark= TryConvertUtil.ToInt(row["DishRemark"]),
                        DishSerial = row["DishSerial"].ToString(),
                        DishSpell = row["DishSpell"].ToString(),
                        OrderDishId = TryConvertUtil.ToLong(row["OrderDishId"]),
                        TableId = TryConvertUtil.ToInt(row["TableId"]),
                        TableName = row["TableName"].ToString(),
                        UnitId = TryConvertUtil.ToInt(row["UnitId"]),
                        UnitName = row["UnitName"].ToString(),
                        WaitCallStatus = TryConvertUtil.ToInt(row["WaitCallStatus"]),
                        DishTypeId = TryConvertUtil.ToInt(row["DishTypeId"]),
                        //是否称重菜
                        IsWeighDish = TryConvertUtil.ToInt(row["IsWeighDish"], 1) == 1,
                        //茶饮商品描述
                        TeaType = (OrderDishTeaType)TryConvertUtil.ToInt(row["TeaType"]),
                        //是否已日结
                        IsSettled = TryConvertUtil.ToInt(row["IsSettled"], 0) == 1,

                        OrderId = TryConvertUtil.ToLong(row["OrderId"]),
                        OrderBeginTime = TryConvertUtil.ToDateTime(row["OrderBeginTime"], Consts.RMS_MinDate),
                        OrderSource = TryConvertUtil.ToInt(row["OrderSource"]),
                        SnackTakeNumber = row["SnackTakeNumber"].ToString(),
                        SnackType = TryConvertUtil.ToInt(row["SnackType"]),
                        PeopleNum = TryConvertUtil.ToInt(row["PeopleNum"]),
                        IsTempDish = TryConvertUtil.ToInt(row["IsTempDish"]) == 1,
                        IsPayvoice = TryConvertUtil.ToInt(row["IsPayvoice"]),
                        CrossStatus =TryConvertUtil.ToInt(row["CrossStatus"]),
                        FloorId = TryConvertUtil.ToInt(row["floor_id"]),
                        OrderRemark= row["dining_remark"].ToString(),
                        CurrentScene= TryConvertUtil.ToInt(row["CurrentScene"]),
                        IsTakeOut = TryConvertUtil.ToInt(row["is_take_out"])
                    };

                    // Setting the Settled bit in DishRemark lets display code tell settled rows
                    // apart by the mark alone, with no extra field.
                    if (model.IsSettled)
                    {//标记为已日结状态，区别正常状态
                        model.DishRemark = model.DishRemark | (int)CrossDishMarkType.Settled;
                    }
                    list.Add(model);

                }
            }
            return list;
        }


        /// <summary>
        /// 划单
        /// </summary>
        public static long CrossDish(long crossId, CrossTimeoutType timeoutType, decimal num, int createTakeoutMealOffineType)
        {
            // Loads nothing itself; passes true for both trailing flags, so the method opens and
            // commits its own transaction.
            return CrossDish(crossId, timeoutType, num, createTakeoutMealOffineType, true, true);
        }

        /// <summary>
        /// 划单
        /// </summary>
        public static long CrossDish(CrossOrderDishInfo crossDishModel, CrossTimeoutType timeoutType, decimal num, int createTakeoutMealOffineType)
        {
            // Same defaults as the overload above, for a record that is already loaded.
            return CrossDish(crossDishModel, timeoutType, num, createTakeoutMealOffineType, true, true);
        }

        /// <summary>
        /// 划单
        /// </summary>
        public static long CrossDish(long crossId, CrossTimeoutType timeoutType, decimal num, int createTakeoutMealOffineType, bool needPrint, bool useTran)
        {
            // A record id that no longer exists gives null here, which the main overload turns
            // into a caught MessageException and a result of 0.
            var crossDishModel = CrossDishBiz.Instance.GetById(crossId);
            return CrossDish(crossDishModel, timeoutType, num, createTakeoutMealOffineType, needPrint, useTran);
        }

        /// <summary>
        /// 划单
        /// </summary>
        public static long CrossDish(CrossOrderDishInfo crossDishModel, CrossTimeoutType timeoutType, decimal num, int createTakeoutMealOffineType, bool needPrint, bool useTran)
        {
            // Returns the id of the crossed record, or 0 on any failure; every exception is caught
            // and logged here, so callers must test for 0 rather than rely on an exception.
            long result = 0;
            try
            {
                // The transaction opens before validation, so a validation failure also ends in
                // the rollback below.
                if (useTran)
                {
                    DbUtil.DataManager.BeginTransaction();
                }

                // StatusCode 0 is what ChangeCrossDishNum writes to retire a record, so a retired
                // record can't be crossed.
                if (crossDishModel == null || crossDishModel.StatusCode == 0)
                {
                    throw new MessageException("要划的商品数据已发生变化，请刷新！");
                }
                var orderDish = OrderBiz.Instance.FindOrderDishById(crossDishModel.OrderDishId);
                if (orderDish == null)
                {
                    throw new MessageException("要划的商品不存在，请刷新！");
                }

                // Asking to cross more than the record holds is rejected; after this check, the
                // next test can only be true when num equals DishNum.
                if (crossDishModel.DishNum < num)
                {
                    throw new MessageException("要划的商品数据已发生变化，请刷新！");
                }

                // Whole-record cross, done in place: with DishNum 5 and num 5 this record is
                // crossed, while num 2 goes to the split branch below.
                if (crossDishModel.DishNum <= num)
                {
                    crossDishModel.DishNum = num;
                    // The flow step may only advance CurrentScene without setting CrossStatus, so
                    // a full cross in a multi-step flow can leave the record uncrossed; the
                    // CrossStatus check further down depends on this.
                    DisposeCrossDishFlow(crossDishModel);
                    crossDishModel.CrossEndTime = RMSDateTime.Now;

                    // For wait-call records, the begin time is moved to the end time, so the
                    // waiting period counts as zero minutes and the timeout is always Normal.
                    if (crossDishModel.IsWaitCall == (int)OrderDishWaitCallStatus.WaitCall)
                    {
                        crossDishModel.CrossBeginTime = crossDishModel.CrossEndTime;
                        crossDishModel.TimeoutType = (int)CrossTimeoutType.Normal;
                    }
                    else
                    {
                        crossDishModel.TimeoutType = (int)timeoutType;
                    }

                    // A missing user on ServiceContext.Current throws here and is caught below, so
                    // the result is 0.
                    crossDishModel.CrossUser = (int)ServiceContext.Current.User.StaffId;

                    // Only the listed columns are written; DishMark and ReturnDishNum keep their
                    // stored values.
                    CrossDishBiz.Instance.Update(crossDishModel, "DishNum,CrossStatus,CrossEndTime,IsWaitCall,CrossBeginTime,CrossUser,TimeoutType,CurrentScene,PrepareEndTime,MakedEndTime");

                    // The crossed count is compared with the ordered quantity without subtracting
                    // returns: with DishNum 3, the order dish turns Crossed once crossed records
                    // total 3.
                    if (CrossDishBiz.Instance.GetCrossedDishCount(orderDish.OrderDishId) >= orderDish.DishNum)
                    {
                        orderDish.OrderDishStatus = (int)OrderDishStatusType.Crossed;
                        OrderBiz.Instance.UpdateOrderDish(orderDish, "OrderDishStatus");
                    }
                    // The result is set before the take-meal block, which has its own catch, so a
                    // take-meal failure is only logged and the cross still succeeds.
                    result = crossDishModel.CrossId;
                    //创建取餐报号
                    try
                    {
                        // A take-meal number is created only when this call finished crossing the
                        // record, not when it only advanced a flow step.
                        if (crossDishModel.CrossStatus == 1)
                        {
                            var diningOrder = OrderBiz.Instance.GetOrder(orderDish.DiningOrderId);
                            // The label defaults to the snack take number; type 2 switches to the
                            // table name except for WxTakeout orders, and a missing table leaves
                            // it null, so no number is created.
                            string tableName = diningOrder.SnackTakeNumber;
                            if (createTakeoutMealOffineType == 2 && diningOrder.OrderSource != (int)OrderSourceType.WxTakeout)
                            {
                                tableName = TableBiz.Instance.GetDiningTableById(diningOrder.DiningTableId)?.TableName;
                            }
                            // One CanTakeMeal check gates both the background reminder and the
                            // take-meal number.
                            bool canTakeMeal = TakeMealBiz.CanTakeMeal(diningOrder.OrderId);
                            if (canTakeMeal)
                            {
                                // Fire-and-forget: it runs outside this transaction, its errors
                                // are swallowed, and nothing waits for it.
                                Task.Run(() =>
                                {
                                    // Only online orders with a positive OnlineOrderId get the
                                    // pickup reminder.
                                    if (diningOrder.OrderProperty==(int)OrderPropertyType.OnlineOrder && orderDish.OnlineOrderId>0)
                                    {
                                        try
                                        {
                                            //写入催取记录表，prod当前统计只统计“商家小程序”或者“pad通知”方式的催取
                                            ConsumptionPickupRemindLogBiz.Instance.Save(diningOrder.ConsumptionId, diningOrder.BusinessDate);
                                            //调起VIP在线餐小程序推送
                                            ROMOnlineOrderProxy.Instance.PickupRemindNotify(diningOrder.OrderId);
                                        }
                                        catch { }
                                    }
                                });
                            }
                            if (!String.IsNullOrWhiteSpace(tableName) && canTakeMeal)
                            {
                                TakeMealBiz.CreateTakeMeal(result, tableName);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("创建取餐报号错误", ex);
                    }
                }
                else
                {
                    // Partial cross: the deep clone keeps the original's order dish, marks,
                    // wait-call state and scene; with DishNum 5 and num 2, the clone crosses 2 and
                    // the original keeps 3 uncrossed.
                    var newCrossedModel = ObjectCopyUtil.DeepCloneByEmit(crossDishModel);
                    newCrossedModel.DishNum = num;
                    DisposeCrossDishFlow(newCrossedModel);
                    newCrossedModel.CrossEndTime = RMSDateTime.Now;

                    if (newCrossedModel.IsWaitCall == (int)OrderDishWaitCallStatus.WaitCall)
                    {
                        newCrossedModel.CrossBeginTime = newCrossedModel.CrossEndTime;
                        newCrossedModel.TimeoutType = (int)CrossTimeoutType.Normal;
                    }
                    else
                    {
                        newCrossedModel.TimeoutType = (int)timeoutType;
                    }

                    newCrossedModel.CrossUser = (int)ServiceContext.Current.User.StaffId;

                    // A new snowflake id is needed before Create, because the clone still holds
                    // the original's CrossId.
                    newCrossedModel.CrossId = SnowFlakeUtil.GetId();
                    CrossDishBiz.Instance.Create(newCrossedModel);
                    // Only DishNum is written back, so the original keeps its scene and stays
                    // uncrossed; the order dish status is not re-checked on this path.
                    crossDishModel.DishNum -= num;
                    CrossDishBiz.Instance.Update(crossDishModel, "DishNum");

                    result = newCrossedModel.CrossId;
                }

                // The dining order id is used as the consumption id, as RevokeCrossDish does, to
                // flag the consumption for sync.
                ConsumptionBiz.Instance.UpdateConsumption(new ConsumptionInfo()
                {
                    ConsumptionId = orderDish.DiningOrderId,
                    SyncStatus = (int)SyncStatus.Yes,
                }, "SyncStatus");

                // With useTran false nothing is committed here; the caller's commit or rollback
                // decides everything written above.
                if (useTran)
                {
                    DbUtil.DataManager.CommitTransaction();
                }

                // ServiceContext.Current is passed in as task state and set inside the task, so
                // the log records the calling user on the worker thread; any failure is swallowed.
                Task.Factory.StartNew((object context) =>
                {
                    ServiceContext.Current = context as ServiceContext;
                    //增加操作日志
                    try
                    {
                        // The order dish is read again by id to reach its dining order and
                        // consumption for the log text.
                        var diningOrder = OrderBiz.Instance.GetOrder(OrderBiz.Instance.GetOrderDish(orderDish.OrderDishId).DiningOrderId);
                        var consumptionInfo = ConsumptionBiz.Instance.Get(diningOrder.ConsumptionId);
                        OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.CrossDish, new OperationLogViewModelNew()
                        {
                            BillId = orderDish.OrderDishId,
                            BillSerial = diningOrder.SerialNumber,
                            OperationDetail = "商品： " + orderDish.DishName + " 划菜，消费单号: " + consumptionInfo.SerialNumber + "，划菜用户: " + ServiceContext.Current.User.UserName

                        });
                    }
                    catch { }
                }, ServiceContext.Current);

                return result;
            }
            catch (Exception ex)
            {
                // Only a transaction this call opened is rolled back; with useTran false the
                // caller sees just the 0 result, which the order-dish overload turns into an
                // exception and a rollback of the whole batch.
                if (useTran)
                {
                    DbUtil.DataManager.RollbackTransaction();
                }
                LogUtil.Error("划单失败！", ex);
                return 0;
            }
        }

        /// <summary>
        /// Moves a record one step through the flow and sets CrossStatus only when the configured
        /// flow ends there. With PrepareMakedCompleted, a Prepare record goes to Maked, then to
        /// Completed, and only the third call crosses it; with PrepareMaked, Prepare goes to Maked
        /// and the next call sets Completed and crosses it; with PrepareCompleted or
        /// MakedCompleted, there is one step to Completed, then a cross. The None and Completed
        /// scenes cross at once, before the config is read.
        /// </summary>
        private static void DisposeCrossDishFlow(CrossOrderDishInfo crossDishModel)
        {
            if (crossDishModel.CurrentScene == (int)CrossDishFlowStatus.None || crossDishModel.CurrentScene == (int)CrossDishFlowStatus.Completed)
            {
                crossDishModel.CrossStatus = (int)CrossDishStatus.Crossed;
                return;
            }

            // The flow config is read fresh on each call, so a settings change applies to the next
            // step taken.
            var configValue = new SystemKeyValueCollect().CrossDishFlowType();

            if (crossDishModel.CurrentScene == (int)CrossDishFlowStatus.Prepare)
            {
                crossDishModel.PrepareEndTime = RMSDateTime.Now;
                // Only flows that include a make step send a prepared record to Maked; all other
                // configs skip straight to Completed.
                if (configValue == CrossDishFlowType.PrepareMaked || configValue == CrossDishFlowType.PrepareMakedCompleted)
                {
                    crossDishModel.CurrentScene = (int)CrossDishFlowStatus.Maked;
                }
                else
                {
                    crossDishModel.CurrentScene = (int)CrossDishFlowStatus.Completed;
                }
            }
            else if (crossDishModel.CurrentScene == (int)CrossDishFlowStatus.Maked)
            {
                crossDishModel.MakedEndTime = RMSDateTime.Now;
                crossDishModel.CurrentScene = (int)CrossDishFlowStatus.Completed;

                if (configValue == CrossDishFlowType.PrepareMaked)
                {
                    crossDishModel.CrossStatus = (int)CrossDishStatus.Crossed;
                }
            }

            // NoFlow crosses the record whatever scene it was just moved to.
            if (configValue == CrossDishFlowType.NoFlow)
            {
                crossDishModel.CrossStatus = (int)CrossDishStatus.Crossed;
            }
        }

        /// <summary>
        /// Crosses the returned part of a record; it does nothing when there is no return quantity
        /// or when the return is larger than the record. It has no try/catch or transaction of its
        /// own, so errors reach the caller.
        /// </summary>
        public static void CrossReturnDish(CrossOrderDishInfo crossDishModel, CrossTimeoutType timeoutType)
        {
            if (crossDishModel == null || crossDishModel.ReturnDishNum == 0)
            {
                return;
            }

            if (crossDishModel.DishNum < crossDishModel.ReturnDishNum)
            {
                return;
            }

            var orderDish = OrderBiz.Instance.FindOrderDishById(crossDishModel.OrderDishId);
            if (orderDish == null)
            {
                throw new MessageException("要划的商品不存在，请刷新！");
            }

            // Partial return: with DishNum 5 and ReturnDishNum 2, a clone of 2 is crossed and the
            // original keeps 3, with its return count cleared.
            if (crossDishModel.DishNum > crossDishModel.ReturnDishNum)
            {
                // The clone keeps the ReturnDishNum and ReturnDish mark, so the crossed record
                // still shows as a return.
                var newCrossedModel = ObjectCopyUtil.DeepCloneByEmit(crossDishModel);
                newCrossedModel.DishNum = crossDishModel.ReturnDishNum;
                DisposeCrossDishFlow(newCrossedModel);
                newCrossedModel.CrossEndTime = RMSDateTime.Now;

                if (newCrossedModel.IsWaitCall == (int)OrderDishWaitCallStatus.WaitCall)
                {
                    newCrossedModel.CrossBeginTime = newCrossedModel.CrossEndTime;
                    newCrossedModel.TimeoutType = (int)CrossTimeoutType.Normal;
                }
                else
                {
                    newCrossedModel.TimeoutType = (int)timeoutType;
                }

                newCrossedModel.CrossUser = (int)ServiceContext.Current.User.StaffId;

                newCrossedModel.CrossId = SnowFlakeUtil.GetId();
                CrossDishBiz.Instance.Create(newCrossedModel);

                crossDishModel.DishNum -= crossDishModel.ReturnDishNum;
                crossDishModel.ReturnDishNum = 0;
                // The ReturnDish mark is cleared by subtracting its value, because the return
                // quantity now lives on the clone.
                crossDishModel.DishMark -= (int)CrossDishMarkType.ReturnDish;
                CrossDishBiz.Instance.Update(crossDishModel, "DishNum,ReturnDishNum,DishMark");
            }
            else
            {
                // Equal quantities: the whole record is crossed in place and keeps its return
                // count and mark.
                DisposeCrossDishFlow(crossDishModel);
                crossDishModel.CrossEndTime = RMSDateTime.Now;

                if (crossDishModel.IsWaitCall == (int)OrderDishWaitCallStatus.WaitCall)
                {
                    crossDishModel.CrossBeginTime = crossDishModel.CrossEndTime;
                    crossDishModel.TimeoutType = (int)CrossTimeoutType.Normal;
                }
                else
                {
                    crossDishModel.TimeoutType = (int)timeoutType;
                }

                crossDishModel.CrossUser = (int)ServiceContext.Current.User.StaffId;

                CrossDishBiz.Instance.Update(crossDishModel, "CrossStatus,CrossEndTime,CrossBeginTime,TimeoutType,CrossUser,CurrentScene,PrepareEndTime,MakedEndTime");

                // Same completion test as in CrossDish: the order dish becomes Crossed once
                // crossed records reach its ordered quantity.
                if (CrossDishBiz.Instance.GetCrossedDishCount(orderDish.OrderDishId) >= orderDish.DishNum)
                {
                    orderDish.OrderDishStatus = (int)OrderDishStatusType.Crossed;
                    OrderBiz.Instance.UpdateOrderDish(orderDish, "OrderDishStatus");
                }
            }
        }

        /// <summary>
        /// 撤销划单
        /// </summary>
        public static void RevokeCrossDish(Int64 crossId)
        {
            // A missing record is reported as already settled, so this message also covers ids
            // that never existed.
            var crossModel = CrossDishBiz.Instance.GetById(crossId);
            if (crossModel == null)
            {
                throw new MessageException("此数据已日结，无法操作");
            }
            // Revoking an uncrossed or retired record is a silent no-op.
            if (crossModel.CrossStatus == 0 || crossModel.StatusCode == 0)
            {
                return;
            }
            var orderDish = OrderBiz.Instance.FindOrderDishById(crossModel.OrderDishId);
            if (orderDish == null)
            {
                throw new MessageException("要划的商品不存在，请刷新！");
            }

            var diningOrder = OrderBiz.Instance.GetOrder(orderDish.DiningOrderId);
            if (diningOrder == null || diningOrder.StatusCode == 0)
            {
                throw new MessageException("要划的商品订单不存在，请刷新！");
            }

            // Only Normal orders that are Over are locked; orders with any other property can
            // still be revoked after checkout.
            if (diningOrder.OrderProperty == (int)OrderPropertyType.Normal && diningOrder.OrderStatus == (int)DiningOrderStatus.Over)
            {
                throw new MessageException("订单已结账，不能操作！");
            }

            // If the cross records together hold more than the valid quantity, returns came after
            // crossing: with DishNum 4, one returned and records totalling 4, 4 > 3 refuses the
            // revoke.
            if (CrossDishBiz.Instance.FindByOrderDishId(crossModel.OrderDishId).Sum((o) => o.DishNum) > orderDish.DishNum - orderDish.DishReturnCount)
            {
                throw new MessageException("此菜已" + ROMConfig.ReturnDishDescption + "，无法撤销划单！");
            }

            try
            {
                DbUtil.DataManager.BeginTransaction();

                // The record goes back to uncrossed with no end time, user or timeout;
                // CurrentScene and the prepare/make times are left as they are.
                crossModel.CrossStatus = (int)CrossDishStatus.UnCross;
                crossModel.CrossEndTime = RMSDateTime.MinValue;
                crossModel.CrossUser = 0;
                crossModel.TimeoutType = 0;
                CrossDishBiz.Instance.Update(crossModel, "CrossStatus,CrossEndTime,CrossUser,TimeoutType");

                // The order dish is set to Done even when its other records stay crossed.
                orderDish.OrderDishStatus = (int)OrderDishStatusType.Done;
                OrderBiz.Instance.UpdateOrderDish(orderDish, "OrderDishStatus");

                ConsumptionBiz.Instance.UpdateConsumption(new ConsumptionInfo()
                {
                    ConsumptionId = diningOrder.OrderId,
                    SyncStatus = (int)SyncStatus.Yes,
                }, "SyncStatus");

                // The revoke log is written inside the transaction, so a logging failure rolls
                // back the revoke too.
                OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.RevokeCrossDish, new OperationLogViewModelNew()
                {
                    Authorizer = ServiceContext.Current.LastOperateAuthorizer,
                    Operator = (int)ServiceContext.Current.User.StaffId,
                    OperationDetail = orderDish.DishName + " 撤销划单",
                    BillId = orderDish.DiningOrderId,
                    BillSerial = diningOrder.SerialNumber,
                }, false);

                DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception ex)
            {
                DbUtil.DataManager.RollbackTransaction();
                LogUtil.Error("撤销划单错误", ex);
                // Every failure, including the MessageExceptions thrown above, reaches the caller
                // with a prefixed message after the rollback.
                throw new MessageException("划单错误：" + ex.Message);
            }
        }

        /// <summary>
        /// Returns null when the record is missing, retired or its order dish is gone, and on any
        /// error, so callers must handle null.
        /// </summary>
        public static Print.PrintEngine.PGrid GetCrossDishPrintContent(long crossId, long printForamtId)
        {
            try
            {
                var kitOrderCollection = new KitOrderCollection(KitPrintType.CrossDish);
                var crossedDishInfo = CrossDishBiz.Instance.GetById(crossId);

                if (crossedDishInfo == null)
                {
                    return null;
                }

                if (crossedDishInfo.StatusCode == 0)
                {
                    return null;
                }

                var orderDish = OrderBiz.Instance.FindOrderDishById(crossedDishInfo.OrderDishId);
                if (orderDish == null)
                {
                    return null;
                }
                var allOrderDishes = OrderBiz.Instance.GetOrderDishByOrderId(orderDish.DiningOrderId, false);
                // The collection holds every dish of the order, while the crossed record is passed
                // separately to pick out what this print is about.
                kitOrderCollection.Add(orderDish.DiningOrderId, allOrderDishes.Select(o => o.OrderDishId).ToList(), "", false);

                return PrintBiz.Instance.PrintCrossDishBill(kitOrderCollection, crossedDishInfo, printForamtId);

            }
            catch (Exception ex)
            {
                LogUtil.Error("生成划单打印单出错", ex);
                return null;
            }

        }

        /// <summary>
        /// 按订单菜品进行划菜
        /// </summary>
        public static void CrossDish(long orderDishId, CrossDishWarnLevel level, int createTakeoutMealOffineType)
        {
            // Crosses everything still uncrossed for one order dish in a single transaction; all
            // checks before the transaction throw without writing anything.
            if (!CrossDishBiz.EnabledCrossDish)
            {
                throw new MessageException("未开启划单功能！");
            }

            LogUtil.WriteBizLog("划单操作开始【商品明细ID：" + orderDishId.ToString() + "】");

            var orderDish = OrderBiz.Instance.FindOrderDishById(orderDishId);
            if (orderDish == null)
            {
                throw new BusinessException("1090006");
            }
            if (orderDish.OrderDishStatus == (int)OrderDishStatusType.Crossed)
            {
                throw new BusinessException("1090001");
            }
            // Rows with a ReturnOrderDishId set are never crossed.
            if (orderDish.ReturnOrderDishId > 0)
            {
                throw new BusinessException("1090002");
            }
            var diningOrder = OrderBiz.Instance.GetOrder(orderDish.DiningOrderId);
            if (diningOrder == null)
            {
                throw new BusinessException("1090004");
            }
            else if (diningOrder.OrderStatus != (int)DiningOrderStatus.Take && diningOrder.OrderStatus != (int)DiningOrderStatus.Bill)
            {
                throw new BusinessException("1090018");
            }

            // Set-menu main dishes get no cross records, matching the list overload of
            // CreateCrossDishData, which skips them.
            if (orderDish.DishProperty == (int)DishPropertyType.MealSetted)
            {
                throw new MessageException("套餐主商品不允许划单");
            }

            try
            {
                DbUtil.DataManager.BeginTransaction();
                var orderedCrossModels = CrossDishBiz.Instance.FindByOrderDishId(orderDishId);
                var needCrossModelData = new List<CrossOrderDishInfo>();

                // With no records yet, one is created for the full valid quantity and crossed at
                // once.
                if (orderedCrossModels == null || orderedCrossModels.Count == 0)
                {
                    var crossedModel = CreateCrossDishData(orderDish);
                    CrossDishBiz.Instance.Create(crossedModel);
                    needCrossModelData.Add(crossedModel);
                }
                else
                {
                    foreach (var item in orderedCrossModels)
                    {
                        if (item.CrossStatus == (int)CrossDishStatus.UnCross)
                        {
                            needCrossModelData.Add(item);
                        }
                    }
                }

                foreach (var item in needCrossModelData)
                {
                    // Forcing the scene to None makes DisposeCrossDishFlow cross each record in
                    // one step, bypassing the configured flow.
                    item.CurrentScene = (int)CrossDishFlowStatus.None;
                    // Each record is crossed in full with useTran false, so all records share this
                    // transaction, and a 0 from any of them rolls back the whole batch.
                    if (CrossDish(item, GetTimeoutType(GetElapsedTime(item), level), item.DishNum,createTakeoutMealOffineType, false, false) == 0)
                    {
                        throw new MessageException("划单失败！");
                    }
                }

                DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception ex)
            {
                DbUtil.DataManager.RollbackTransaction();
                LogUtil.Error("划单错误", ex);
                throw new MessageException("划单错误：" + ex.Message);
            }
        }

        #region cross report

        /// <summary>
        /// Paged report query; the record count comes back through the out parameter and the rows
        /// go through the shared converter.
        /// </summary>
        public static List<CrossDishReportModel> QueryCrossDishReport(DateTime beginDate, DateTime endDate, string dishSerial,
            int tableId, List<int> dishIds, int pageIndex, int pageSize, out int recordCount)
        {
            var dt = CrossDishBiz.Instance.QueryCrossDishReport(beginDate, endDate, dishSerial,
                tableId, dishIds, pageIndex, pageSize, out recordCount);
            return ConvertToCrossDishReports(dt);
        }

        /// <summary>
        /// Shared by both report queries, so each one must return every column read here, or the
        /// indexer throws.
        /// </summary>
        private static List<CrossDishReportModel> ConvertToCrossDishReports(DataTable dt)
        {
            var list = new List<CrossDishReportModel>();
            if (dt != null)
            {
                foreach (DataRow row in dt.Rows)
                {
                    var model = new CrossDishReportModel
                    {
                        ConsumptionStatus = TryConvertUtil.ToInt(row["ConsumptionStatus"]) == (int)DALLALIN.RMS.DTO.ConsumptionStatusType.Over,
                        CrossId = TryConvertUtil.ToLong(row["CrossId"]),
                        CrossStatus = TryConvertUtil.ToInt(row["CrossStatus"]) == 1,
                        DishName = row["DishName"].ToString(),
                        DishNum = TryConvertUtil.ToDecimal(row["DishNum"]),
                        OrderTime = TryConvertUtil.ToDateTime(row["OrderTime"]),
                        SerialNumber = row["SerialNumber"].ToString(),
                        TableName = row["TableName"].ToString(),
                        UnitName = row["UnitName"].ToString(),
                        DishMark = String.Empty,
                        ElapsedTime = 0,
                        TimeoutType = String.Empty,
                        OrderProperty = (OrderPropertyType)TryConvertUtil.ToInt(row["OrderProperty"], 0),
                        IsHistory = TryConvertUtil.ToInt(row["IsHistory"], 0) == 1,
                        ReturnDishNum = TryConvertUtil.ToDecimal(row["ReturnDishNum"], 0),
                        CrossDishTime = TryConvertUtil.ToDateTime(row["CrossEndTime"]),
                        CrossDishPerson = TryConvertUtil.ToString(row["CrossDishPerson"]),
                        OrderDishPerson = TryConvertUtil.ToString(row["OrderDishPerson"]),
                        DishId = TryConvertUtil.ToInt(row["DishId"]),
                        SnackTakeNumber = row["SnackTakeNumber"].ToString(),
                        CurrentScene = TryConvertUtil.ToInt(row["CurrentScene"]),
                    };

                    // Uncrossed rows get ElapsedTime -1 and no timeout text, which sets them apart
                    // from rows crossed in zero minutes.
                    if (!model.CrossStatus)
                    {
                        model.ElapsedTime = -1;
                        model.TimeoutType = String.Empty;
                    }
                    else
                    {
                        // Minutes from cross begin to cross end, cut toward zero by the int cast,
                        // so 12.9 minutes shows as 12.
                        model.ElapsedTime = (int)(TryConvertUtil.ToDateTime(row["CrossEndTime"]) - TryConvertUtil.ToDateTime(row["CrossBeginTime"])).TotalMinutes;
                        var timeoutType = (CrossTimeoutType)TryConvertUtil.ToInt(row["TimeoutType"], 0);
                        model.TimeoutType = EnumDescriptionAttribute.GetDescription(timeoutType);
                    }

                    // The mark text starts with any wait-call label, and each later mark is joined
                    // with "/", so WaitCall plus QuickDish plus ReturnDish reads as the wait-call
                    // label/催菜/退.
                    var waitCallStatus = TryConvertUtil.ToInt(row["WaitCallStatus"], 0);
                    var dishMarkBuilder = new StringBuilder();
                    //呼起
                    if (waitCallStatus == (int)OrderDishWaitCallStatus.WaitCall)
                    {
                        dishMarkBuilder.Append(ROMConfig.WaitCallUpDescption);
                    }
                    else if (waitCallStatus == (int)OrderDishWaitCallStatus.AllCalled)
                    {
                        dishMarkBuilder.Append(ROMConfig.TakeCalledDescption);
                    }

                    int dishMark = TryConvertUtil.ToInt(row["DishMark"]);
                    //催菜
                    if ((dishMark & (int)CrossDishMarkType.QuickDish) == (int)CrossDishMarkType.QuickDish)
                    {
                        if (dishMarkBuilder.Length > 0) { dishMarkBuilder.Append("/"); }
                        dishMarkBuilder.Append("催菜");
                    }
                    // Either of the two transfer bits gives a single 转台 entry.
                    if ((dishMark & (int)CrossDishMarkType.SwitchDishTable) == (int)CrossDishMarkType.SwitchDishTable || (dishMark & (int)CrossDishMarkType.WaitingTransfer) == (int)CrossDishMarkType.WaitingTransfer)
                    {
                        if (dishMarkBuilder.Length > 0) { dishMarkBuilder.Append("/"); }
                        dishMarkBuilder.Append("转台");
                    }
                    if ((dishMark & (int)CrossDishMarkType.ReturnDish) == (int)CrossDishMarkType.ReturnDish)
                    {
                        if (dishMarkBuilder.Length > 0) { dishMarkBuilder.Append("/"); }
                        dishMarkBuilder.Append("退");
                    }
                    if ((dishMark & (int)CrossDishMarkType.Settled) == (int)CrossDishMarkType.Settled)
                    {
                        if (dishMarkBuilder.Length > 0) { dishMarkBuilder.Append("/"); }
                        dishMarkBuilder.Append("结");
                    }

                    model.DishMark = dishMarkBuilder.ToString();

                    // The name is prefixed with the bracketed dish serial, so serial 12 and name
                    // Soup give "[12]-Soup".
                    model.DishName = "[" + row["DishSerial"].ToString() + "]-" + model.DishName;
                    list.Add(model);
                }
            }
            return list;
        }


        /// <summary>
        /// Loads only active, crossed records with the given ids, newest cross first; the ids are
        /// joined into the IN list as numbers. Inner joins drop records whose order, table, dish,
        /// portion or consumption row is missing; the staff joins are outer joins.
        /// </summary>
        public static List<CrossDishReportModel> QueryCrossDishReport(List<long> crossIds)
        {
            var sql = $@"SELECT 
cod.`cross_id` AS CrossId,
dt.`table_name` AS TableName,
IF(c.`consumption_status`=99,c.`serial_number`,'[未结账]') AS SerialNumber,
od.`dish_name` AS DishName, cod.`dish_num` AS DishNum,cod.return_dish_num AS ReturnDishNum, dp.`dish_portions_name` AS UnitName,dish.dish_serial AS DishSerial,
cod.`created_on` AS OrderTime, 
cod.`cross_begin_time` AS CrossBeginTime,cod.`cross_end_time` AS CrossEndTime,
cod.`dish_mark` AS DishMark,cod.`is_wait_call` AS WaitCallStatus,
cod.`timeout_type` AS TimeoutType, cod.`cross_status` AS CrossStatus,c.`consumption_status` AS ConsumptionStatus,
cod.current_scene as CurrentScene,
o.order_property AS OrderProperty,0 AS IsHistory,
CONCAT('[',staff.staff_serial,']',staff.staff_name) as CrossDishPerson,
CONCAT('[',staff_order.staff_serial,']',staff_order.staff_name) as OrderDishPerson,
od.dish_id as DishId,
o.snack_take_number AS SnackTakeNumber 
FROM cross_order_dish cod
INNER JOIN order_dish od ON cod.`order_dish_id` = od.`order_dish_id`
INNER JOIN dining_order o ON od.`dining_order_id` = o.`order_id`
INNER JOIN dining_table dt ON o.`dining_table_id` = dt.`dining_table_id`
INNER JOIN dish dish ON od.`dish_id` = dish.`dish_id`
INNER JOIN `dish_portions` dp ON od.`dish_portions_id` = dp.`dish_portions_id`
INNER JOIN consumption c ON o.`consumption_id` = c.`consumption_id` 
LEFT JOIN staff ON cod.cross_user=staff.staff_id
LEFT JOIN staff staff_order ON od.created_by=staff_order.staff_id
WHERE cod.`status_code` = 1 
AND cod.cross_status = 1 AND cod.`cross_id` in({String.Join(",", crossIds)})
ORDER BY cod.cross_end_time DESC, od.created_on ASC";

            // IsHistory is always 0 in this query, so these rows always read as current data.
            var dt = DbUtil.DataManager.IData.ExecuteDataTable(sql, false);

            return ConvertToCrossDishReports(dt);
        }

        #endregion

        /// <summary>
        /// 创建划单数据
        /// </summary>
        public static void CreateCrossDishData(ref List<CrossOrderDishInfo> listCrossOrderDishInfo, OrderDishInfo dish)
        {
            // Set-menu main dishes add nothing to the list.
            if (dish.DishProperty == (int)DishPropertyType.MealSetted)
            {
                return;
            }

            listCrossOrderDishInfo.Add(CreateCrossDishData(dish));
        }

        /// <summary>
        /// Builds an unsaved, uncrossed record for the order dish's valid quantity; with 5 ordered
        /// and 1 returned, DishNum is 4. The caller must Create it.
        /// </summary>
        private static CrossOrderDishInfo CreateCrossDishData(OrderDishInfo dish)
        {
            //判断是否称重菜，称重菜默认待划。
            var iswantcall = false;
            // Weigh dishes start as wait-call with a minimum begin time, so GetElapsedTime gives 0
            // for them until the begin time is set.
            if ((dish.KitchenRemark & (int)KitchenRemarkType.WeighDish) == (int)KitchenRemarkType.WeighDish)
            {
                iswantcall = true;
            }

            var flowStatusConfig = new SystemKeyValueCollect().CrossDishFlowType();
            var flowStatus = CrossDishFlowStatus.None;
            // The starting scene follows the flow config: MakedCompleted starts at Maked, every
            // prepare flow starts at Prepare, and any other value stays None, which crosses at
            // once.
            switch (flowStatusConfig)
            {
                case CrossDishFlowType.MakedCompleted:
                    flowStatus = CrossDishFlowStatus.Maked;
                    break;
                case CrossDishFlowType.PrepareMaked:
                case CrossDishFlowType.PrepareCompleted:
                case CrossDishFlowType.PrepareMakedCompleted:
                    flowStatus = CrossDishFlowStatus.Prepare;
                    break;
            }

            return new CrossOrderDishInfo
            {
                CreatedBy = dish.CreatedBy,
                CreatedOn = dish.CreatedOn,
                CrossBeginTime = (iswantcall ? Consts.RMS_MinDate : dish.CreatedOn),//当划单类型为待呼划时默认为最小时间
                CrossEndTime = Consts.RMS_MinDate,
                CrossId = SnowFlakeUtil.GetId(),
                CrossStatus = (int)CrossDishStatus.UnCross,
                CrossUser = 0,
                DishMark = (int)CrossDishMarkType.Normal,
                DishNum = dish.DishNum - dish.DishReturnCount,
                IsWaitCall = (iswantcall ? (int)OrderDishWaitCallStatus.WaitCall : (int)OrderDishWaitCallStatus.None),
                OrderDishId = dish.OrderDishId,
                StatusCode = (int)DALLALIN.RMS.Business.StatusCodeEnum.Normal,
                TimeoutType = (int)CrossTimeoutType.Normal,
                CurrentScene = (int)flowStatus
            };
        }

        /// <summary>
        /// Assumes ascending thresholds; with levels 10, 20 and 30, 5 minutes is Normal, 10 is
        /// Warn1, 25 is Warn2, and 30 or more is Warn3.
        /// </summary>
        private static CrossTimeoutType GetTimeoutType(int minutes, CrossDishWarnLevel config)
        {
            if (minutes < config.WarnLevel1Time)
            {
                return CrossTimeoutType.Normal;
            }
            else if (minutes >= config.WarnLevel1Time && minutes < config.WarnLevel2Time)
            {
                return CrossTimeoutType.Warn1;
            }
            else if (minutes >= config.WarnLevel2Time && minutes < config.WarnLevel3Time)
            {
                return CrossTimeoutType.Warn2;
            }

            return CrossTimeoutType.Warn3;
        }

        /// <summary>
        /// A begin time on the minimum date means the clock has not started, as for wait-call
        /// records; otherwise it returns whole minutes since the begin time, cut toward zero.
        /// </summary>
        private static int GetElapsedTime(CrossOrderDishInfo model)
        {
            if (model.CrossBeginTime.Date == Consts.RMS_MinDate.Date)
            {
                return 0;
            }
            return (int)(RMSDateTime.Now - model.CrossBeginTime).TotalMinutes;
        }

        /// <summary>
        /// 转台后修改划菜数量
        /// </summary>
        public static void ChangeCrossDishNum(Int64 orderDishId)
        {
            // Reloads the order dish by id and hands it to the overload below.
            ChangeCrossDishNum(OrderBiz.Instance.GetOrderDish(orderDishId));
        }

        /// <summary>
        /// 转台后修改划菜数量
        /// </summary>
        public static void ChangeCrossDishNum(OrderDishInfo orderDishInfo)
        {
            // Realigns the cross records with the order dish's valid quantity (ordered minus
            // returned) after a table transfer.
            if (orderDishInfo == null)
            {
                return;
            }

            var crossedDishes = CrossDishBiz.Instance.FindByOrderDishId(orderDishInfo.OrderDishId);

            if (crossedDishes.Count == 0)
            {
                return;
            }

            var dishValidNum = orderDishInfo.DishNum - orderDishInfo.DishReturnCount;

            // Single record for a tea-with-size dish or an unconfirmed weight: that record is
            // resized in place; at zero it is retired if uncrossed and left alone if crossed.
            if (crossedDishes.Count == 1 && (orderDishInfo.TeaType == (int)OrderDishTeaType.TeaWithSize || orderDishInfo.IsConfirmWeight != (int)YesOrNo.Yes))
            {
                var firstCrossDish = crossedDishes[0];
                if (dishValidNum == 0)
                {
                    if (firstCrossDish.CrossStatus != (int)CrossDishStatus.UnCross)
                    {
                        return;
                    }
                    else
                    {
                        firstCrossDish.StatusCode = 0;
                        CrossDishBiz.Instance.Update(firstCrossDish, "StatusCode");
                        return;
                    }
                }
                firstCrossDish.DishNum = dishValidNum;
                CrossDishBiz.Instance.Update(firstCrossDish, "DishNum");
                return;
            }

            // Such dishes with several records are not adjusted at all.
            if (orderDishInfo.TeaType == (int)OrderDishTeaType.TeaWithSize || orderDishInfo.IsConfirmWeight != (int)YesOrNo.Yes)
            {
                return;
            }

            // Every uncrossed record is retired, and one fresh record for the remainder replaces
            // them below.
            foreach (var item in crossedDishes)
            {
                if (item.CrossStatus == (int)CrossDishStatus.UnCross)
                {
                    item.StatusCode = 0;
                    CrossDishBiz.Instance.Update(item, "StatusCode");
                }
            }

            var crossedNum = crossedDishes.FindAll((x) => x.CrossStatus == (int)DALLALIN.RMS.DTO.CrossDishStatus.Crossed).Sum((x) => x.DishNum);

            // With valid 5 and 2 crossed, a new record of 3 is made; if crossed records already
            // cover the valid quantity, none is created.
            if (dishValidNum > 0 && dishValidNum > crossedNum)
            {
                // The new record takes its begin time from the order dish's creation, so its
                // elapsed time counts from when it was ordered.
                var model = CreateCrossDishData(orderDishInfo);
                model.DishNum = dishValidNum - crossedNum;
                CrossDishBiz.Instance.Create(model);
            }

        }

        /// <summary>
        /// 退菜
        /// </summary>
        /// <param name="orderDishInfo"></param>
        public static void ReturnDish(OrderDishInfo orderDishInfo)
        {
            // Spreads the order dish's total return count over its cross records; nothing happens
            // without records.
            if (orderDishInfo == null)
            {
                return;
            }

            var crossedDishes = CrossDishBiz.Instance.FindByOrderDishId(orderDishInfo.OrderDishId);

            if (crossedDishes.Count == 0)
            {
                return;
            }

            // Single record under the same tea/weight condition: it is marked on its first return
            // and its return count is set to the full total, not increased.
            if (crossedDishes.Count == 1 && (orderDishInfo.TeaType == (int)OrderDishTeaType.TeaWithSize || orderDishInfo.IsConfirmWeight != (int)YesOrNo.Yes))
            {
                var firstCrossDish = crossedDishes[0];
                if (firstCrossDish.ReturnDishNum == 0)
                {
                    CrossDishBiz.Instance.SetCrossDishMark(firstCrossDish.CrossId, CrossDishMarkType.ReturnDish);
                }
                CrossDishBiz.Instance.UpdateReturnNum(firstCrossDish.CrossId, orderDishInfo.DishReturnCount);
                return;
            }

            if (orderDishInfo.TeaType == (int)OrderDishTeaType.TeaWithSize || orderDishInfo.IsConfirmWeight != (int)YesOrNo.Yes)
            {
                return;
            }

            // Only the part not yet recorded is handed out: 3 returned in total with 1 already
            // recorded leaves 2.
            var returnedDishesNum = crossedDishes.Sum((o) => o.ReturnDishNum);
            var needReturnNum = orderDishInfo.DishReturnCount - returnedDishesNum;
            //优先把未划的退掉
            var needSortCrossedDishes = crossedDishes.OrderBy(o => o.CrossStatus == (int)CrossDishStatus.UnCross).ThenByDescending(o => o.CreatedOn).ToList();
            // First pass over uncrossed records, those already partly returned first; each is
            // filled until the need runs out. Need 3 with B (3, 1 returned) and A (2, 0): B is
            // filled to 3 and need drops to 1, then A gets 1.
            foreach (var item in needSortCrossedDishes.FindAll((o) => o.CrossStatus == (int)DALLALIN.RMS.DTO.CrossDishStatus.UnCross).ToList().OrderByDescending((o) => o.ReturnDishNum))
            {
                // Records already fully returned have no room left and are skipped.
                if (item.ReturnDishNum >= item.DishNum)
                {
                    continue;
                }

                if (needReturnNum > item.DishNum - item.ReturnDishNum)
                {
                    CrossDishBiz.Instance.SetCrossDishMark(item.CrossId, CrossDishMarkType.ReturnDish);
                    CrossDishBiz.Instance.UpdateReturnNum(item.CrossId, item.DishNum);
                    needReturnNum -= item.DishNum - item.ReturnDishNum;
                }
                else
                {
                    item.ReturnDishNum += needReturnNum;
                    CrossDishBiz.Instance.SetCrossDishMark(item.CrossId, CrossDishMarkType.ReturnDish);
                    CrossDishBiz.Instance.UpdateReturnNum(item.CrossId, item.ReturnDishNum);
                    needReturnNum = 0;
                    break;
                }

            }

            // Whatever the uncrossed records could not take goes to the ordered list, where
            // OrderBy on a bool puts false first: crossed records first, newest first, then
            // uncrossed ones.
            if (needReturnNum > 0)
            {
                var dynamicReturnNum = needReturnNum;
                foreach (var item in needSortCrossedDishes)
                {
                    if (dynamicReturnNum <= 0)
                    {
                        break;
                    }

                    if (item.DishNum <= item.ReturnDishNum)
                    {
                        continue;
                    }

                    // This pass marks a record only on its first return, while the first pass sets
                    // the mark every time.
                    if (item.ReturnDishNum == 0)
                    {
                        CrossDishBiz.Instance.SetCrossDishMark(item.CrossId, CrossDishMarkType.ReturnDish);
                    }

                    // A record takes as much as its remaining room allows, and the rest carries on
                    // to the next record, so the loop stops as soon as the need reaches 0.
                    if (dynamicReturnNum > item.DishNum - item.ReturnDishNum)
                    {
                        dynamicReturnNum -= item.DishNum - item.ReturnDishNum;
                        item.ReturnDishNum = item.DishNum;
                        CrossDishBiz.Instance.UpdateReturnNum(item.CrossId, item.ReturnDishNum);
                    }
                    else
                    {
                        item.ReturnDishNum += dynamicReturnNum;
                        CrossDishBiz.Instance.UpdateReturnNum(item.CrossId, item.ReturnDishNum);
                        dynamicReturnNum = 0;
                    }
                }
            }
        }
    }
}
