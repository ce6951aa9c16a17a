/*
 * Places one set of submitted dishes onto one or more open dining orders and returns the
 * order-to-dish-id map plus any kitchen print tickets. The work runs in three phases. First,
 * validation reads a single dataset of dish, order, sale-out and existing-dish tables and throws
 * BusinessException before any write. Second, inside an optional transaction, each order is locked
 * and gets a log record, fresh dish rows and child rows, and the batched SQL and sale-out counts
 * are written. Third, after commit, the operation log is saved. The same submitted dish objects
 * are mutated and reinserted once per target order.
 */
using Evt.Framework.Common;
using Newtonsoft.Json;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Print;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;
using ConfigKey = DALLALIN.RMS.DTO.DictionaryDataKeys.OrderDishConfigKeys;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 业务操作服务类
    /// </summary>
    public partial class BusinessService : BaseService
    {
        #region 点单、下单相关重载接口

        /// <summary>
        /// 分客点单（允许点单时结账）
        /// </summary>
        /// <param name="model">下单菜菜品信息</param>
        /// <returns>打印数据</returns>
        public PrintGridDTO<PrtOrderCollection> CreateDiningOrderDish(SaveOrderDishViewModel model)
        {
            // An empty or null dish list is not an error; the caller gets null and nothing is
            // logged or written.
            if (model.OrderDishes == null || model.OrderDishes.Count == 0)
            {
                return null;
            }

            //记录业务日志
            var logDish = new List<string>();
            // Builds one log entry per submitted line and rejects non-positive quantities in the
            // same pass. A quantity of zero or less is accepted only for a temporary line that is
            // not a main package; any other such line aborts the whole call.
            model.OrderDishes.ForEach(o => { logDish.Add(string.Format("<名称：{0}；单位：{1}；价格：{2}；数量：{3}>",
                o.DishName, o.DishPortions, o.DishPrice, o.DishNum)); 
            if(o.DishNum<=0)
                {
                    //如果是套餐数量为0
                    if(o.IsMainPackage||!o.IsTemporary)
                    {
                        throw new BusinessException("点单数量不能小于等于0");
                    }
                }
            });
            // isOnlyDisplay is handed to SaveOrderDishLog at the end, and is true only when the
            // call neither prints to the kitchen nor is a snack order.
            bool isOnlyDisplay = false;
            var logStr = "点单操作下单开始【订单ID：" + string.Join( ",", model.OrderIds )+ ",商品：" + string.Join(",", logDish)+"】";
            if (!model.IsPrintKit && !model.IsSnack)
            {
                logStr += ", 本次下单不打印";
                isOnlyDisplay = true;
            }
            LogUtil.WriteBizLog(logStr);


            // Times the validation phase; the same variable is reused for later phases.
            StopwatchLog sl = new StopwatchLog("下单检查");
            sl.Start();

            if (model.OrderIds == null || model.OrderIds.Count == 0)
            {
                // Uses a numeric message code rather than display text.
                throw new BusinessException("1090013");
            }

            // Caps every line quantity, weighted or not, at 9999.999.
            if (model.OrderDishes.Exists(o => o.DishNum > 9999.999M))
            {
                throw new BusinessException(string.Format("点单数量不能大于{0}！", 9999.999M));
            }

            // Collects distinct dish ids so the combined check query fetches each dish once.
            var listDishId = new List<int>();
            foreach (var item in model.OrderDishes)
            {
                if (!listDishId.Contains(item.DishId))
                {
                    listDishId.Add(item.DishId);
                }
            }
            // One round trip returns every table the checks below index by position: 0 dishes, 1
            // orders, 2 sale-outs, 3 weighed-dish print counters, 4 sale-out portions and 5
            // already ordered dishes.
            var dataset = GetOrderDishCheckDataSet(string.Join(",", listDishId), string.Join(",", model.OrderIds));
            var orderDt = dataset.Tables[1];
            var eatingOrders = OrderBiz.Instance.GetOrdersByDataTable(orderDt);
            var msg = "所选餐台状态不能点单！";
            // Fewer loaded orders than requested ids means at least one order did not load, so the
            // whole submission is refused.
            if (eatingOrders.Count != model.OrderIds.Count)
            {
                throw new BusinessException(msg);
            }
            foreach (var item in eatingOrders)
            {
                // When billing is allowed while ordering, an order in Over status may also take
                // dishes; otherwise only Take is accepted.
                if (model.IsAllowBill)
                {
                    if (item.OrderStatus != (int)DiningOrderStatus.Take && item.OrderStatus != (int)DiningOrderStatus.Over)
                    {
                        throw new BusinessException(msg);
                    }
                }
                else
                {
                    if (item.OrderStatus != (int)DiningOrderStatus.Take)
                    {
                        throw new BusinessException(msg);
                    }
                }
            }

            // Existing dishes on the target orders, used by both the price check and the
            // special-price quota below.
            var onlineOrderDishDt = dataset.Tables[5];
            var onlineOrderDishList = OrderBiz.Instance.GetOrderDishesByDataTable(onlineOrderDishDt);

            // 价格变动检查

            if (model.NeedCheckPrice)
            {
                CheckOrderDishPrice(model.OrderDishes, eatingOrders, onlineOrderDishList);
            }

            // The per-table special-price limit applies only when its config flag equals 1; a
            // missing or unparsable value counts as 0, which turns the limit off.
            var paramDal = new OrderDishConfigKeyValueCollect();
            var Is_Max_Special_Num_PerTable = TryConvertUtil.ToInt(paramDal[ConfigKey.IS_MAX_SPECIAL_NUM_PER_TABLE], 0) == 1;
            // Counts special-price units in this submission, skipping multi-dish children, package
            // children and TeaType 1. A PriceType 2 line adds its DishNum when IsConfirmWeight is
            // 1 and 1 otherwise. For example, a weighted line of 1.5 plus an unweighted line of 3
            // gives 2.5.
            var currentSpecialDishNum = model.OrderDishes.FindAll(p => !p.IsMultiDishChild && !p.IsPackageDishChild && p.TeaType != 1).Sum(o =>
            o.PriceType == 2 ? o.IsConfirmWeight == 1 ? o.DishNum : 1 : 0);
            if (Is_Max_Special_Num_PerTable && currentSpecialDishNum > 0)
            {
                var specialDishMaxNum = TryConvertUtil.ToDecimal(paramDal[ConfigKey.MAX_SPECIAL_NUM_PER_TABLE], decimal.Zero);
                //已点特价商品总数量
                var hasOrderDish = onlineOrderDishList;
                // For each order with existing dishes, sums units already used: un-returned,
                // Bargained, not fully returned, TeaType not 1 or 3, weighted lines counting
                // DishNum minus DishReturnCount. If the limit minus that sum is below this
                // submission, it rejects. Example: limit 3, used 2, new 2 gives 1 < 2, so it
                // throws.
                if (hasOrderDish.GroupBy(o => o.DiningOrderId).ToList().Exists(o => specialDishMaxNum - o.Sum(l => l.ReturnOrderDishId <= 0 &&
                l.PriceType == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.OrderDishPriceType.Bargained && l.DishNum != l.DishReturnCount && l.TeaType != 1 && l.TeaType != 3 ?
                (l.IsConfirmWeight == 1 ? l.DishNum - l.DishReturnCount : 1) : 0) < currentSpecialDishNum))
                {
                    // With several target orders the message asks the user to order table by table
                    // instead.
                    if (model.OrderIds.Count == 1)
                    {
                        throw new BusinessException("特价菜数量不能大于每桌允许的特价菜数量！");
                    }
                    else
                    {
                        throw new BusinessException("已有餐台点取特价菜数量超出，如要点取，请单台点单！");
                    }
                }
                else if (hasOrderDish.Count == 0 && currentSpecialDishNum > specialDishMaxNum)
                {
                    throw new BusinessException("特价菜数量不能大于每桌允许的特价菜数量！");
                }
            }


            var dtModel = dataset.Tables[0];
            var listDish = new List<DishInfo>();
            // Dish master rows for the submitted ids; every submitted line must match one.
            listDish = DishBiz.Instance.GetDishesByDataTable(dtModel);
            Dictionary<string, List<int>> priceDishesDict = null;
            model.OrderDishes.ForEach(o =>
            {


                var dish = listDish.Find(t => t.DishId == o.DishId);
                if (dish == null)
                {
                    // A line fails when its dish is missing or disabled. A temporary dish
                    // additionally gets a name-clash check.
                    throw new BusinessException("下单失败，商品“" + o.DishName + "”不存在");
                }
                else if (dish.IsEnable == 0)
                {
                    throw new BusinessException("下单失败，商品“" + o.DishName + "”已经停用！");
                }
                else if (dish.IsTemporary == 1)
                {
                    // A temporary package from a third-party takeout platform returns early from
                    // the lambda, skipping only the name check for that line.
                    if (model.IsThirdTakeout && dish.PackageCategory == (int)PackageCategoryType.Temporary) //第三方平台的套餐无法在本系统查询
                    {
                        return;
                    }
                    #region 临时商品重名检查

                    // The price-view lookup is built lazily, at most once per call, and only if
                    // some temporary dish reaches this point. It groups dish ids by dish name.
                    if (priceDishesDict == null)
                    {
                        priceDishesDict = OrderBiz.Instance.FindDishPriceViewList(RMSDateTime.Now).GroupBy(g => g.Dish.DishName)
                    .ToDictionary(k => k.Key, v => v.Select(t => (int)t.Dish.DishId).ToList());

                    }
                    // A temporary dish name may be reused only when every priced dish sharing that
                    // name has this same DishId.
                    if (priceDishesDict.ContainsKey(o.DishName) && !priceDishesDict[o.DishName].All(t => t == o.DishId))
                    {
                        throw new BusinessException("下单失败，临时商品名称“" + o.DishName + "”已存在，请修改");
                    }



                    #endregion
                }
            });


            #region 用于沽清检查
            // Cooking-method sale-out check runs only when requested, and the sold-out id list is
            // fetched only if at least one line carries cooking requests.
            if (model.CheckCookingSaleOut)
            {
                if (model.OrderDishes.Exists(t => t.DishRequestList?.Count > 0))
                {
                    //获取所有沽清的做法
                    var ids = CookingSaleOutBiz.Instance.FindAllSaleoutCookingIds();
                    foreach (var item in model.OrderDishes)
                    {
                        if (item.DishRequestList != null && item.DishRequestList.Count > 0)
                        {
                            foreach (var cook in item.DishRequestList)
                            {
                                // RequestId 0 is never treated as sold out.
                                if (cook.RequestId != 0 && ids.Contains(cook.RequestId))
                                {
                                    throw new BusinessException($"商品名称【{item.DishName}】的做法【{cook.RequestName}】已沽清！");
                                }
                            }
                        }
                    }

                }
            }

            //获取特价菜沽清数量
            var salesOutDt = dataset.Tables[2];
            // Sale-out rows and portion rows are later handed to CheckDishSaleOut inside the
            // transaction.
            List<DishSaleOutInfo> listDishSaleOut = DishSaleOutBiz.Instance.GetDishSaleOutsByDataTable(salesOutDt);
            var listDishSaleOutPortions = DishSaleOutBiz.Instance.GetDishSaleOutPortionsByDataTable(dataset.Tables[4]);
            #endregion

            var prtOrders = new PrtOrderCollection();
            // 没有可下单数据时返回
            if (model.OrderDishes.Count == 0)
            {
                return null;
            }

            var lsPrtTicket = new List<LocalPrintReturnResult>();
            // Read once; its value "2" makes each new line take the order's waiter.
            var inputWaiterType = paramDal[ConfigKey.INPUT_WAITER_TYPE];
            var listSqlCmd = new List<string>();
            var recordList = dataset.Tables[3];
            // Running per-dish print counters for weighed dishes, updated in memory and written
            // back through GetUpdatePrintDishCountTemporarySql.
            var listTempDishCount = PrintDishCountTemporaryBiz.Instance.GetPrintDishCountTemporarysByDataTable(recordList);
            var newDate = RMSDateTime.Now;
            // Dish ids collected here are removed from the kitchen print lists before printing.
            var lstCombinedSetMealOrderDishIds = new List<long>(); //不需要厨打的商品明细ID
            var eatingOrderLogs = new List<DiningOrderLogInfo>();

            var lstCopyOrderDish = new List<OrderDishInfo>();
            List<OrderDishOperationAuthorizerInfo> listOperationAuthorizer = new List<OrderDishOperationAuthorizerInfo>();
            List<OrderDishRequestMappingInfo> listMapping = new List<OrderDishRequestMappingInfo>();
            List<CrossOrderDishInfo> listCrossOrderDishInfo = new List<CrossOrderDishInfo>();
            List<KdsCrossOrderDishInfo> listKdsCrossOrderDishInfo = new List<KdsCrossOrderDishInfo>();

            // Cross-hall and KDS flags are read once; records are built only when a flag is on and
            // the model also asks for cross dishes.
            bool enabledCrossDish = CrossDishBiz.EnabledCrossDish;
            bool enabledKds = KdsCrossDishBiz.EnabledKds;
            sl.Stop();
            // Everything from here to commit is rolled back on any exception when IsUseTran is
            // set; the checks above ran before any write.
            try
            {
                //开启事务
                if (model.IsUseTran)
                {
                    DbUtil.DataManager.BeginTransaction();
                }

                sl = new StopwatchLog("处理下单商品");
                sl.Start();

                var cookingNotUseCanRateDiscount = BusinessSettingBiz.Instance.GetDiningConfig().CookingNotUseCanRateDiscount;
                // Snapshot of submitted quantities taken before the loop, because TeaType 1 lines
                // have DishNum overwritten per order and later orders need the original value.
                var submittedDishNums = model.OrderDishes.Select(o => o.DishNum).ToList();

                //先锁住，不变更状态
                foreach (var order in eatingOrders)
                {
                    // Locks every target order while it stays in Over or Take before the sale-out
                    // numbers are checked and written.
                    ConsumptionOrder.LockOrder(order.OrderId, new List<DiningOrderStatus>() { DiningOrderStatus.Over, DiningOrderStatus.Take });
                }
                var mineSaleoutNum = new Dictionary<long, decimal>();
                // Checks stock against sale-out limits now; the returned counts are only persisted
                // at UpdateMineSaleOutNum after the dish SQL runs.
                var saleOutNum = DishSaleOutBiz.Instance.CheckDishSaleOut(model, listDish, listDishSaleOut, listDishSaleOutPortions, out mineSaleoutNum);
                foreach (var order in eatingOrders)
                {
                    // A repayment count above zero marks the order as reopened after settlement,
                    // which tags free and returned dishes below.
                    var isAfterResettle = order.RepaymentCount > 0;
                    // New rows continue numbering after the order's current highest sort index.
                    var sortIndex = GetMaxOrderDishSortIndex(order.OrderId);

                    #region 订单日志

                    // One log record per order; its id and CreateOn are stamped on every dish row
                    // created for that order.
                    var log = new DiningOrderLogInfo();
                    log.DiningOrderLogId = SnowFlakeUtil.GetId();
                    log.CreateOn = RMSDateTime.Now;
                    log.CreateBy = (int)ServiceContext.Current.User.StaffId;
                    log.OrderId = order.OrderId;
                    log.Authorizer = ServiceContext.Current.LastOperateAuthorizer;
                    log.Remark = model.Remark;
                    OrderBiz.Instance.CreateDiningOrderLogInfo(log);

                    #endregion

                    #region 更新已点数目

                    // Incremented once per submission, not per dish, so a value of 1 afterwards
                    // means this is the order's first submission.
                    order.OrderDishCount += 1; //下单明细数大于0时餐台不为空餐台

                    // lstDetail is the shared model list, so the same objects are edited for each
                    // order in turn.
                    var lstDetail = model.OrderDishes;
                    //1.主商品部分，包括单品、套餐菜的主商品、独立打包费、服务费记录
                    var lstMainDetail = lstDetail.FindAll(o => o.BelongOrderDishId == 0 || o.BelongOrderDishId > 0 && o.TeaType == 3);
                    var orderDishIds = new List<long>();
                    foreach (var info in lstDetail)
                    {
                        var tmpPrintDishCountExit = 1;
                        //计算重量菜序号
                        if (info.IsConfirmWeight > 1) //称重菜，需要按照商品计算打印序号
                        {
                            var tmpPrintDishCount =
                                listTempDishCount.Find(a => a.DishId == info.DishId);

                            if (tmpPrintDishCount != null)
                            {
                                tmpPrintDishCount.Count += 1;
                                tmpPrintDishCountExit = tmpPrintDishCount.Count;
                            }
                            else
                            {
                                listTempDishCount.Add(new PrintDishCountTemporaryInfo
                                {
                                    Count = 1,
                                    DishId = info.DishId,
                                    DishName = info.DishName
                                });
                            }
                        }

                        info.OrderDate = newDate;
                        info.WeightCopies = info.IsConfirmWeight > 1 ? tmpPrintDishCountExit : 0;

                        switch (inputWaiterType)
                        {
                            case "2": //录入商品时的营业员（按商品）
                                info.Waiter = order.Waiter;
                                break;
                            default: //不处理
                                break;
                        }

                        //更新人数
                        if (info.TeaType == 1)
                        {
                            // TeaType 1 quantity becomes the order's PeopleNum on the first
                            // submission (OrderDishCount 1), otherwise the quantity originally
                            // submitted. Example: a new order for 4 guests gets DishNum 4.
                            info.DishNum = order.OrderDishCount == 1 ? order.PeopleNum : submittedDishNums[lstDetail.IndexOf(info)];
                        }

                    }

                    foreach (var info in lstMainDetail)
                    {
                        // TeaType 3 lines are skipped in this loop.
                        if (info.TeaType == 3)
                        {
                            continue;
                        }
                        var packageChildAndMultiDishes =
                            OrderDishExtend.GetPackageChildAndMultiDishes(lstDetail, info.OrderDishId);
                        var packageBoxs = OrderDishExtend.GetPackageBoxDishes(lstDetail, info.OrderDishId); //获取独立包装餐盒信息
                        // Original status is kept because status is reset to Undone before the DCB
                        // print check uses it.
                        var tm = info.OrderDishStatus;
                        sortIndex += 1;
                        info.DiningOrderId = order.OrderId;

                        // A package's cooking prices are rebuilt as the sum of its children's.
                        // Each child's boxes join the package's box list.
                        if (info.DishProperty == (int)DishProperty.Package) //套餐中间数据组成，取子菜或临时加菜。
                        {
                            info.ActualCookingPrice = 0;
                            info.CookingPrice = 0;
                            packageChildAndMultiDishes.ForEach(t =>
                            {
                                info.ActualCookingPrice += t.ActualCookingPrice;
                                info.CookingPrice += t.CookingPrice;
                                var boxs = OrderDishExtend.GetPackageBoxDishes(lstDetail, t.OrderDishId);
                                packageBoxs.AddRange(boxs);
                            });
                        }

                        info.SortIndex = sortIndex;
                        info.DiningOrderLogId = log.DiningOrderLogId;
                        //折扣计算处理
                        CalculateDishInfoAmount(info);
                        info.OrderDate = log.CreateOn;
                        info.CreatedOn = RMSDateTime.Now;
                        info.StatusCode = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes;
                        info.OrderDishStatus = (int)DALLALIN.RMS.DTO.OrderDishStatusType.Undone;
                        if (info.IsFreeDish == 1 || info.ReturnOrderDishId > 0)  //过台后餐台账单已结算后再点的赠送菜和退菜，增加过台后点菜标识
                        {
                            info.IsAfterResettle = isAfterResettle ? 1 : 0;
                        }

                        // A fresh snowflake id per order, so the same submitted line produces
                        // distinct rows on every target order.
                        info.OrderDishId = SnowFlakeUtil.GetId();
                        OrderBiz.Instance.AddOrderDish(info);

                        info.OperationAuthorizers.ForEach(o =>
                        {
                            CreateOrderDishOperation(listOperationAuthorizer, info, o);
                        });

                        orderDishIds.Add(info.OrderDishId);
                        //线上数据下沉打印记录
                        if (model.IsFromDCB && tm == (int)DALLALIN.RMS.DTO.OrderDishStatusType.Done)
                        {
                            lstCombinedSetMealOrderDishIds.Add(info.OrderDishId);
                        }

                        if (info.DishNum < 0)
                        {
                            lstCombinedSetMealOrderDishIds.Add(info.OrderDishId);
                        }
                        // Children are numbered right after their parent, then boxes follow. Each
                        // gets the next sort index and is linked to the parent through
                        // CreateBelongDishes.
                        packageChildAndMultiDishes.ForEach(o =>
                        {
                            sortIndex += 1;
                            CreateBelongDishes(o, listOperationAuthorizer, listMapping, cookingNotUseCanRateDiscount, order, isAfterResettle, sortIndex, log,
                                orderDishIds, info);
                            //创建跨厅菜菜品记录类
                            if (enabledCrossDish && model.IsCrossDish)
                            {
                                CrossOrderDish.CreateCrossDishData(ref listCrossOrderDishInfo, o);
                            }


                            if (enabledKds && model.IsCrossDish)
                            {
                                KdsCrossOrderDish.CreateCrossDishData(ref listKdsCrossOrderDishInfo, o, order, info);
                            }
                        });
                        packageBoxs.ForEach(o =>
                        {
                            sortIndex += 1;
                            CreateBelongDishes(o, listOperationAuthorizer, listMapping,cookingNotUseCanRateDiscount, order, isAfterResettle, sortIndex, log, orderDishIds, info);
                        });
                        // Cooking-request mappings are collected in memory and saved in the batch
                        // SQL after the loop.
                        CreateOrderDishRequestMappingInfo(ref listMapping, info, info.OrderDishId, cookingNotUseCanRateDiscount, false);

                        //创建跨厅菜菜品记录类(量贩菜)
                        if (enabledCrossDish && model.IsCrossDish)
                        {
                            CrossOrderDish.CreateCrossDishData(ref listCrossOrderDishInfo, info);
                        }

                        if (enabledKds && model.IsCrossDish)
                        {
                            KdsCrossOrderDish.CreateCrossDishData(ref listKdsCrossOrderDishInfo, info, order);
                        }
                    }
                    // Records which new dish ids belong to this order; this map drives printing
                    // and is returned.
                    prtOrders.Add(order.OrderId, orderDishIds);
                    eatingOrderLogs.Add(log);

                    // The dish count update is queued as text and runs with the batch after all
                    // orders are processed.
                    listSqlCmd.Add(string.Format(@"UPDATE dining_order SET order_dish_count='{0}' WHERE order_id='{1}'", order.OrderDishCount, order.OrderId));
                    // Only normal orders have their amounts recalculated here. Those linked to an
                    // online fan also queue a message with total quantity and sale amount of lines
                    // not from an online order and not package children.
                    if (order.OrderProperty == (int)DALLALIN.RMS.DTO.OrderPropertyType.Normal) //普通单
                    {
                        ConsumptionOrder.UpdateOrderAmount(order.OrderId);
                        //推送订单餐品变更消息至线上订单中心-当前营业时间内
                        if (order.OnlineFansId > 0)
                        {
                            #region 推送订单餐品变更消息至线上订单中心

                            //仅推送非线上订单的商品数据,抵用券商品没必要推送线上中心（避免抵用券vd数量不为0，导致退券失败）
                            var addOrderDishes = model.OrderDishes.FindAll(o => o.OnlineOrderId == 0 &&
                            !o.IsPackageDishChild);
                            if (addOrderDishes != null && addOrderDishes.Count > 0)
                            {
                                UploadMessageQueueBiz.Instance.CreateMessage(order.OrderId, string.Empty,
                                    addOrderDishes.Sum(t => t.DishNum),
                                    addOrderDishes.Sum(t => t.DishSaleAmount));
                            }

                            #endregion
                        }
                    }

                    // KDS cross data is initialised with the first online order id found among the
                    // main lines, or 0 when there is none.
                    if (listKdsCrossOrderDishInfo.Count > 0)
                    {
                        KdsCrossOrderDish.InitCrossDishData(listKdsCrossOrderDishInfo, order, log,
                            lstMainDetail.Where(t => t.OnlineOrderId > 0)?.FirstOrDefault()?.OnlineOrderId ?? 0);
                    }

                    #endregion
                }

                sl.Stop();

                sl = new StopwatchLog("下单提交执行SQL");
                sl.Start();
                #region 保存做法

                // Mapping ids are assigned only now, and any negative RequestId is stored as 0.
                if (listMapping.Count > 0)
                {
                    listMapping.ForEach(t =>
                    {
                        t.MappingId = SnowFlakeUtil.GetId();
                        if (t.RequestId < 0)
                        {
                            t.RequestId = 0;
                        }
                    });

                }
                #endregion  
                #region 保存操作授权人

                if (listOperationAuthorizer.Count > 0)
                {
                    listOperationAuthorizer.ForEach(t =>
                    {
                        t.OperationAuthorizerId = SnowFlakeUtil.GetId();
                    });
                }
                #endregion

                // Each SQL fragment is appended only when non-blank, then the queued order updates
                // are joined with semicolons. The whole text runs in one ExecuteNonQuery call.
                var sqlDish = OrderBiz.Instance.GetCreateOrderDishRequestMappingSql(listMapping);
                var operationSql = OrderBiz.Instance.GetCreateOrderDishOperationAuthorizerSql(
                    listOperationAuthorizer);
                var sqlDishCount = GetUpdatePrintDishCountTemporarySql(listTempDishCount, lstCopyOrderDish);
                var sqlCrossOrderDish = CrossDishBiz.Instance.CreateAddSql(listCrossOrderDishInfo);
                var sqlKdsCrossOrderDish = KdsCrossDishBiz.Instance.CreateAddSql(listKdsCrossOrderDishInfo);

                StringBuilder sb = new StringBuilder();
                if (!string.IsNullOrWhiteSpace(sqlDish))
                {
                    sb.Append(sqlDish);
                }
                if (!string.IsNullOrWhiteSpace(operationSql))
                {
                    sb.Append(operationSql);
                }
                if (!string.IsNullOrWhiteSpace(sqlDishCount))
                {
                    sb.Append(sqlDishCount);
                }
                if (!string.IsNullOrWhiteSpace(sqlCrossOrderDish))
                {
                    sb.Append(sqlCrossOrderDish);
                }
                if (!string.IsNullOrWhiteSpace(sqlKdsCrossOrderDish))
                {
                    sb.Append(sqlKdsCrossOrderDish);
                }
                sb.Append(string.Join(";", listSqlCmd));

                if (sb.Length > 0)
                {
                    DbUtil.DataManager.IData.ExecuteNonQuery(sb.ToString());
                }
                // Sale-out usage is written after the dish rows, within the same try block and
                // transaction.
                DishSaleOutBiz.Instance.UpdateMineSaleOutNum(saleOutNum, mineSaleoutNum);

                #region 打印处理

                var sw = new Stopwatch();
                sw.Start();
                // Snack orders skip kitchen printing entirely. Otherwise excluded dish ids are
                // removed from each order's print list before PrintKitBill builds the tickets.
                if (!model.IsSnack)
                {
                    if (lstCombinedSetMealOrderDishIds.Count() > 0)
                    {
                        long[] combinedSetMealIds = lstCombinedSetMealOrderDishIds.ToArray();
                        //剔除压单菜
                        foreach (var prtOrder in prtOrders.ListPrtOrder)
                        {
                            prtOrder.ListOrderDishId.RemoveAll(a => combinedSetMealIds.Contains(a));
                        }
                    }
                    lsPrtTicket = PrintKitBill(prtOrders, model.IsPrintKit, model.IsPrintTableBill);
                }
                sw.Stop();
                #endregion
                LogUtil.Debug("生成厨打耗时：" + sw.ElapsedMilliseconds.ToString() + "ms");
                if (model.IsUseTran)
                {
                    // Commit happens only after printing succeeds, so a print failure also rolls
                    // back the dish rows.
                    DbUtil.DataManager.CommitTransaction();
                }
            }
            catch (Exception ex)
            {
                if (model.IsUseTran)
                {
                    DbUtil.DataManager.RollbackTransaction();
                }
                LogUtil.Error("下单错误：" + ex.ToString(), ex);
                // Any failure inside the block is rewrapped as a BusinessException carrying only
                // the inner message; the full exception is logged first.
                throw new BusinessException("下单错误:" + ex.Message);
            }

            sl.Stop();

            sl = new StopwatchLog("下单厨打及预订处理");
            sl.Start();
            // Runs after commit and outside the try block, so an error here is not rolled back or
            // rewrapped.
            SaveOrderDishLog(model.OrderIds, model.OrderDishes, eatingOrders, inputWaiterType, isOnlyDisplay);
            sl.Stop();
            LogUtil.WriteBizLog("点单操作下单结束");
            // Returns the order-to-dish map together with the tickets, which stay an empty list
            // for snack orders.
            return new PrintGridDTO<PrtOrderCollection>(prtOrders, lsPrtTicket);
        }
        #endregion
    }
}
