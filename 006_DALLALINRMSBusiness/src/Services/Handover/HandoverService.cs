/*
 * Manages POS shift handovers. It reads open handover records from POSHANDOVERINFO, decides
 * whether the handover screen should open, opens a new handover once shift and pending-print
 * checks pass, and builds the end-of-handover report. The static query methods run raw SQL through
 * SqlSugarHelper.Db and take the store and shift from AuthContext, so that context must be set
 * before they are called. GetResultViewByHandoverAsync drives the report: it loads the handover
 * data, passes it to GetBusinessDataAsync and its helpers for store, takeout, promotion and
 * exception figures, adds online payment data from the cloud or from local orders, and then merges
 * all payments in GetHandoverPayDataAsync. When the UI must act, the methods raise a
 * TriggerEventResult through PluginsService instead of throwing.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.Business.Dals;
using SqlSugar;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Intrinsics.X86;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Services.Handover
{
    public partial class HandoverService : BaseService
    {
        /// <summary>
        /// Used by OpenHandoverAsync, GetCrossDayRepaymentAsync and GetHandoverOverview. Each
        /// service instance creates its own copy, and the static methods in this class cannot reach
        /// it.
        /// </summary>
        HandoverBusiness handoverBusiness = new HandoverBusiness();
        private List<int> orderStatusList;
        #region 交班信息表操作
        /// <summary>
        ///  获取当前交班ID-多门店没有传门店ID，使用 ExecuteCommand 执行 sql 会没有设置门店
        /// </summary>
        /// <returns></returns>
        public static async Task<long> GetCurrentHandoverIdAsync()
        {
            // Picks the newest open handover (ISCLOSE=0 with a positive BUSINESSSTATUS), ordered
            // by OPENTIME. IsNeedOpenHandoverAsync treats a result of 0 as meaning no open
            // handover exists.
            var searchStringSql = @$"SELECT POSHANDOVERID FROM POSHANDOVERINFO WHERE ISCLOSE=0 AND BUSINESSSTATUS>0 ORDER BY OPENTIME DESC LIMIT 1";
            long posHandoverId = await SqlSugarHelper.Db.Ado.GetLongAsync(searchStringSql, AuthContext.CurrentStore?.StoreId??0);
            return posHandoverId;
        }

        /// <summary>
        /// 是否需要打开交班
        /// </summary>
        /// <returns></returns>
        public static async Task<bool> IsNeedOpenHandoverAsync()
        {
            // With the open-handover setting off, the method returns false without running any
            // query. With it on, each branch below decides the answer afresh.
            var isOpenHandover = AppSettingHelper.GetIsOpenHandover();
            if (isOpenHandover)
            {
                //获取当前是否有交班
                var posHandoverId = await GetCurrentHandoverIdAsync();
                // No open handover means there is nothing to hand over, so the handover screen is
                // not opened.
                if (posHandoverId == 0)
                {
                    isOpenHandover = false;
                }
                else
                {
                    // A master store checks the open handovers of every store. Any other store
                    // checks only the status of its own current handover.
                    if (AuthContext.CurrentStore.Markettype == (int)MarketType.MasterStore)
                    {
                        isOpenHandover = false;
                        List<int> businessStatusList = [(int)HandoverBusinessStatusEnum.BizNormal];
                        List<PosHandoverInfo> handoverList = [];
                        // Lists every non-deleted store that has an enabled, non-deleted shortcut
                        // row whose CODE is not '00000', ordered by SORT_ID. The LEFT JOIN keeps
                        // stores that have no open handover, so each one still yields a row.
                        string sql = @"SELECT BSS.SORT_ID,PHI.POSHANDOVERID,SHOPID,BUSINESSSTATUS FROM  BD_STORE_SINGLE BSS 
                                        LEFT JOIN POSHANDOVERINFO PHI ON BSS.SHOPID = PHI.STOREID AND PHI.ISCLOSE = 0 
                                            JOIN BD_SHOPINFO_SHORTCUT BSS1 ON BSS1.BSSID = BSS.ID AND BSS1.ISDELETE = 0 AND BSS1.ISENABLED = 1 AND BSS1.CODE !='00000'
                                        WHERE BSS.ISDELETE = 0
                                        ORDER BY BSS.SORT_ID ASC";
                        var storeHandoverList = await SqlSugarHelper.Db.Ado.SqlQueryAsync<StoreHandoverDto>(sql);
                        foreach (var item in storeHandoverList)
                        {
                            // A row whose PosHandoverId is 0 makes the answer true, and the loop
                            // stops there. handoverList may then hold only the stores seen before
                            // it, but the unfinished-handover event below is skipped in that case
                            // anyway.
                            if (item.PosHandoverId == 0)
                            {
                                isOpenHandover = true; //有门店未交班
                                break;
                            }
                            else
                            {
                                // Stores whose open handover is in any status other than BizNormal
                                // are gathered here. They block the change of shift without
                                // opening the handover screen.
                                if (!businessStatusList.Contains(item.BusinessStatus))
                                {
                                    handoverList.Add(new PosHandoverInfo
                                    {
                                        PosHandoverId = item.PosHandoverId,
                                        StoreId = item.StoreId,
                                        BusinessStatus = item.BusinessStatus,
                                    });
                                }
                            }
                        }

                        // The user is warned only when every listed store has an open handover and
                        // at least one is not BizNormal. Example: three stores all have open
                        // handovers and one is not BizNormal, so the event is raised and the
                        // method returns false. The option lets the UI call GetHandoverList on
                        // handoverBusiness.
                        if (!isOpenHandover && handoverList.Count > 0)
                        {
                            TriggerEventResult result = new();
                            result.code = 200;
                            result.message = "交班未完成，不允许换班";
                            result.options = new()
                            {
                                new() {
                                    eventInter = "handoverBusiness",
                                    eventMethod = "GetHandoverList",
                                    eventText = "确定",
                                },
                            };
                            PluginsService.InvokeTriggerEventComplete(result);
                        }
                    }
                    else
                    {
                        //获取是否已经完成交班
                        var searchHandoverSql = "SELECT POSHANDOVERID FROM POSHANDOVERINFO WHERE POSHANDOVERID=@PosHandoverId AND BUSINESSSTATUS IN (0,5,9)";
                        // For a non-master store, GetIntAsync returns the current handover's id
                        // only when its BUSINESSSTATUS is 0, 5 or 9. Any positive id then turns
                        // the answer to true.
                        var handoverId = await SqlSugarHelper.Db.Ado.GetIntAsync(searchHandoverSql, new { PosHandoverId = posHandoverId });
                        isOpenHandover = false;
                        if (handoverId > 0)
                        {
                            //已完成交班仍有交班数据，可打开交班
                            isOpenHandover = true;
                        }
                    }
                }
            }

            return isOpenHandover;
        }

        /// <summary>
        /// 获取当前交班信息
        /// </summary>
        /// <returns></returns>
        public static async Task<PosHandoverInfo> GetCurrentHandoverAsync()
        {
            // Uses the same filter and order as GetCurrentHandoverIdAsync but returns the whole
            // row. OpenHandoverAsync treats any non-null result as an already open handover.
            var searchStringSql = "SELECT * FROM POSHANDOVERINFO WHERE ISCLOSE=0 AND BUSINESSSTATUS>0 ORDER BY OPENTIME DESC LIMIT 1";
            PosHandoverInfo currentHandover = await SqlSugarHelper.Db.Ado.SqlQuerySingleAsync<PosHandoverInfo>(searchStringSql);
            return currentHandover;
        }

        /// <summary>
        /// 查找当前员工交班信息
        /// </summary>
        /// <returns></returns>
        public static async Task<PosHandoverInfo> FindCurrentStaffHandoverAsync(long staffId)
        {
            // Narrows the current-handover query to one operator. When a staff member has several
            // open handovers, the one with the newest OPENTIME is returned.
            var searchStringSql = "SELECT * FROM POSHANDOVERINFO WHERE ISCLOSE=0 AND OPERATORID=@OPERATORID AND BUSINESSSTATUS>0 ORDER BY OPENTIME DESC LIMIT 1";
            PosHandoverInfo currentHandover = await SqlSugarHelper.Db.Ado.SqlQuerySingleAsync<PosHandoverInfo>(searchStringSql, new { OPERATORID = staffId });
            return currentHandover;
        }
        /// <summary>
        /// 查找当前班次的交班
        /// </summary>
        /// <returns></returns>
        public static async Task<PosHandoverInfo> FindCurrentShiftHandoverAsync()
        {
            // These statuses count as the shift still running. A handover in any other status is
            // ignored here, even if its ISCLOSE is 0.
            var businessStatus = new List<int>()
            {
                (int)HandoverBusinessStatusEnum.BizNormal,
                (int)HandoverBusinessStatusEnum.BizTimeOut,
                (int)HandoverBusinessStatusEnum.BizShowOut,
                (int)HandoverBusinessStatusEnum.AuditTimeOut,
                (int)HandoverBusinessStatusEnum.Auditing,
            };

            var isMaster = AppSettingHelper.GetIsMaster();
            // Matches today's local date, the current shift and the current store. POSHANDOVERID
            // is a tie-breaker after OPENTIME, so the same row is chosen when two rows share an
            // opening time.
            string searchStringSql = $"SELECT * FROM POSHANDOVERINFO WHERE  BUSINESSDATE=@BUSINESSDATE AND SHIFTID=@SHIFTID AND STOREID=@StoreId" +" AND ISCLOSE=0 AND BUSINESSSTATUS IN (@BUSINESSSTATUS) ORDER BY OPENTIME DESC, POSHANDOVERID DESC LIMIT 1 ";

            // A missing shift or store falls back to id 0, so the query runs with 0 rather than
            // throwing. The date is bound as a 'yyyy-MM-dd' string taken from DateTime.Now.
            var currentHandover = await SqlSugarHelper.Db.Ado.SqlQuerySingleAsync<PosHandoverInfo>(searchStringSql, new
            {
                BUSINESSDATE = DateTime.Now.Date.ToString("yyyy-MM-dd"),
                SHIFTID = AuthContext.CurrentShift?.ShiftId ?? 0,
                HANDOVERSHIFTID = AuthContext.CurrentShift?.ShiftId ?? 0,
                BUSINESSSTATUS = businessStatus,
                StoreId = AuthContext.CurrentStore?.StoreId ?? 0
            });
            return currentHandover;
        }


        /// <summary>
        /// 根据日期查找交班
        /// </summary>
        /// <returns></returns>
        public static async Task<List<PosHandoverInfo>> FindHandoverByBusinessDateAsync(DateTime date)
        {
            var isMaster = AppSettingHelper.GetIsMaster();
            // The BizNormal value is written into the SQL as an integer, so only handovers in that
            // status on the given business date are returned, newest id first. The date is
            // compared as the short date string from ConvertToDateShortStr.
            string searchStringSql = "SELECT * FROM POSHANDOVERINFO WHERE  BUSINESSDATE= @BUSINESSDATE " + $" AND BUSINESSSTATUS in ({(int)HandoverBusinessStatusEnum.BizNormal}) " + $" ORDER BY POSHANDOVERID DESC ";

            var handoverList = await SqlSugarHelper.Db.Ado.SqlQueryAsync<PosHandoverInfo>(searchStringSql, new { BUSINESSDATE = date.ConvertToDateShortStr() });
            return handoverList;
        }
        /// <summary>
        /// 交班历史列表
        /// </summary>
        /// <param name="isCloseStatus">是否已关班状态0关班1待办-交接班尚未完成2:已完成</param>
        /// <param name="staffId">交班人员ID</param>
        /// <returns></returns>
        public static async Task<List<PosHandoverInfo>> FindHandoverLogAsync(bool isCloseStatus, long staffId, DateTime beginDate, DateTime endDate)
        {
            List<PosHandoverInfo> posHandoverInfos = new List<PosHandoverInfo>();
            var isMaster = AppSettingHelper.GetIsMaster();
            string searchStringSql = "SELECT * FROM POSHANDOVERINFO WHERE BUSINESSSTATUS in (1,9)";
            // isCloseStatus true selects statuses 0, 5 and 9, and false selects 1 and 9. Status 9
            // appears in both lists.
            if (isCloseStatus) //待办
            {
                searchStringSql = "SELECT * FROM POSHANDOVERINFO WHERE BUSINESSSTATUS in (0,5,9)";
            }
            else
            {
                searchStringSql = "SELECT * FROM POSHANDOVERINFO WHERE BUSINESSSTATUS in (1,9)";
            }
            // The date range is applied only when both dates are given. DateTime.MinValue for
            // either date drops the range, and BETWEEN includes both end dates.
            if (beginDate > DateTime.MinValue && endDate > DateTime.MinValue)
            {
                searchStringSql += " AND BUSINESSDATE BETWEEN @BeginDate AND @EndDate ";
            }
            // A staffId of 0 or below returns handovers for all operators.
            if (staffId > 0)
            {
                searchStringSql += " AND OPERATORID=@OPERATORID ";
            }

            // The query has no ORDER BY, so rows come back in whatever order the database returns
            // them.
            return posHandoverInfos = await SqlSugarHelper.Db.Ado.SqlQueryAsync<PosHandoverInfo>(searchStringSql, new { BeginDate = beginDate.ConvertToDateShortStr(), EndDate = endDate.ConvertToDateShortStr(), OPERATORID = staffId });
        }

        /// <summary>
        /// 交班历史列表
        /// </summary>
        /// <param name="handoverId">交班ID</param>
        /// <returns></returns>
        public async Task<PosHandoverInfo> FindHandoverByIdAsync(long handoverId)
        {
            // Returns the handover with this id whatever its ISCLOSE or status. The result is
            // null-checked by nothing here, so callers handle a missing row.
            var searchStringSql = "SELECT * FROM POSHANDOVERINFO WHERE POSHANDOVERID=@POSHANDOVERID";
            return await SqlSugarHelper.Db.Ado.SqlQuerySingleAsync<PosHandoverInfo>(searchStringSql, new { POSHANDOVERID = handoverId });
        }

        /// <summary>
        /// 班次打开
        /// </summary>
        /// <param name="handoverShiftId"> 交班班次ID </param>
        /// <returns></returns>
        public async Task OpenHandoverAsync(decimal reserveFee, long handoverShiftId = 0)
        {
            #region 检测是否存在打开的交班
            // The duplicate check runs only when the open-handover setting is on. With the setting
            // off, opening proceeds straight to the shift checks.
            var isOpenHandover = AppSettingHelper.GetIsOpenHandover();
            if (isOpenHandover)
            {
                //检测是否存在未完成交班
                var currentHandover = await GetCurrentHandoverAsync();
                if (currentHandover != null)
                {
                    throw new CustomException("不能重复打开交班");
                }
            }
            #endregion



            //检测是否存在班次
            //以AuthContext获取为准
            var currentShift = AuthContext.CurrentShift;
            // The shift comes from AuthContext, not from handoverShiftId. It must exist, must not
            // be deleted, and must have a Status other than 0; otherwise a CustomException is
            // thrown and nothing is opened.
            if (currentShift == null)
            {
                throw new CustomException("交班班次不存在");
            }
            else if (currentShift.IsDel)
            {
                throw new CustomException($"班次{currentShift.Sn}被删除");
            }
            else if (currentShift.Status == 0)
            {
                throw new CustomException($"班次{currentShift.Sn}被禁用");
            }

            //检查是否有积压补打票据
            List<ThirdPartCloudStockoutRecordInfo> thirdPartCloudStockoutRecords = ThirdPartCloudStockoutRecordService.GetSyncInfo(DataSyncGroupEnum.QueueCloudPrint, DataSyncTypeEnum.CloudPrint);
            // Pending cloud print records block the opening only when the handover setting is on.
            // Any record of any type counts toward the block.
            if (isOpenHandover && thirdPartCloudStockoutRecords.Count > 0)
            {
                decimal printRedRockets = 0;
                decimal printOnlineRedRockets = 0;
                string orderNumber = string.Empty;
                foreach (var item in thirdPartCloudStockoutRecords)
                {
                    // Records of Type 1 and Type 3 both add their order number to one comma-joined
                    // list, and other types are not listed. Example: A1 (Type 1), B2 (Type 3) and
                    // C3 (Type 2) give 'A1,B2'. The first number has no leading comma because the
                    // list starts empty.
                    if (item.Type == 1)
                    {
                        if (string.IsNullOrWhiteSpace(orderNumber))
                        {
                            orderNumber = item.OrderNumber;
                        }
                        else
                        {
                            orderNumber = orderNumber + "," + item.OrderNumber;
                        }
                    }
                    else if (item.Type == 3)
                    {
                        if (string.IsNullOrWhiteSpace(orderNumber))
                        {
                            orderNumber = item.OrderNumber;
                        }
                        else
                        {
                            orderNumber = orderNumber + "," + item.OrderNumber;
                        }
                    }
                }

                var message = $"在开交班之前,需先完成交接班;\n异常票据: {printRedRockets}小票\n在线订单: {printRedRockets}小票\n单号:{orderNumber}";

                // The UI is offered FindOrderPrinter on the Order interface. The method then
                // returns without opening the handover or sending the notice below.
                PluginsService.InvokeTriggerEventComplete(new TriggerEventResult()
                {
                    code = 200,
                    message = message,
                    options = new List<TriggerEventOptionResult>()
                    {
                        new TriggerEventOptionResult()
                        {
                                 eventInter="Order",
                                  eventMethod="FindOrderPrinter",
                                  eventText= "交接班",
                        }
                    }
                });
                return;
            }

            // The handover is opened only after every check above has passed, and it uses the
            // shift id from AuthContext.
            await handoverBusiness.OpenHandover(reserveFee, currentShift.ShiftId);

            #region 交班状态通知
            // The notice is sent after the handover is already open, and a failure is only logged.
            // It therefore never undoes or fails the opening. The notice is skipped when no recipe
            // notice URI is configured.
            try
            {
                if (AppSettingHelper.GetRecipeNoticeUri() != null)
                {
                    var req = new Simulation_ShiftHandover_Update_Request()
                    {
                        action = 1,
                        shiftId = currentShift.ShiftId,
                    };
                    await new AiCenterService().PostAsync<Object>(AppSettingHelper.GetRecipeNoticeUri() + "/innerapi/simulation/shift-handover-update", req);
                }
            }
            catch (Exception ex) { LogHelper.Error(ex.Message); }
            #endregion 交班状态通知

        }

        #endregion

        #region 交班数据处理
        /// <summary>
        /// 交班营业汇总
        /// </summary>
        /// <param name="handover"></param>
        /// <param name="isNetOk"></param>
        /// <returns></returns>
        public async Task<HandoverResultViewModel> GetResultViewByHandoverAsync(PosHandoverInfo handover, bool isNetOk, bool isGetOnlineData = true)
        {
            //获取交班数据
            var (handoverPromoViewModel, handoverConsumptionViewModel, handoverExceptionViewModel, handoverDishRecordViewModel, handoverThirdTakeoutOrderViewModel, groupCouponData, resultCrossDayRepayment) = await GetHandoverDataAsync(handover);

            //营业数据汇总
            var businessData = await GetBusinessDataAsync(handover.BusinessDayCount, handoverPromoViewModel, handoverConsumptionViewModel, handoverExceptionViewModel);

            // Looks up the handover's store in the cached store list. If the store is not cached,
            // BoardingDiscount stays null instead of failing.
            var storeInfo = DataCache.Instance.Stores.FirstOrDefault(s => s.StoreId == handover.StoreId);

            //报表打印汇总
            var handoverResultViewModel = new HandoverResultViewModel()
            {
                BoardingDiscount = storeInfo?.BoardingDiscount,
                BusinessPromo = businessData.BusinessPromo,
                BusinessData = businessData.BusinessDataMetricsDetail,
                BusinessDataMetrics = businessData.BusinessMetricsTypes,
                BusinessException = businessData.BusinessException,
                BusinessExceptionFoodStatistics = businessData.BusinessExceptionFoodStatisticsModels,
                HandoverThirdTakeoutOrderViewModel = handoverThirdTakeoutOrderViewModel,
                GroupCouponData = groupCouponData,
                HandoverCrossDayRepayments= resultCrossDayRepayment
            };

            //存放在线数据列表
            List<HandoverOnlineDataViewModel> handoverOnlineDataViewModel = new List<HandoverOnlineDataViewModel>();

            // When isGetOnlineData is false, all online gathering is skipped. OnlinePay stays
            // empty, and the pay summary is built from local and cross-day records only.
            if (isGetOnlineData)
            {
                // With the network up, cloud figures are tried first and local orders are the
                // fallback. With it down, only local orders are used and DbRestore marks the
                // result.
                if (isNetOk)
                {
                    #region 正常交班 优先获取在线数据
                    // OpenTime and CloseTime are cast straight to DateTime, so this path needs a
                    // handover with both set; a null throws here.
                    var DateStart = (DateTime)handover.OpenTime;
                    DateTime DateEnd = (DateTime)handover.CloseTime;

                    //获取在线数据
                    var onlineHandoverData = await DallalinCloudAPIService.ReqHandoverDataAsync(new HandoverDataRequest<IList<HandoverOpenShiftAppItem>>()
                    {
                        QueryType = 2,
                        OpenShiftApp = new List<HandoverOpenShiftAppItem>()
                            {
                                new()
                                {
                                  // The window is sent as 'yyyy-MM-dd HH:mm:ss' strings with
                                  // QueryType 2 and a single OpenShiftApp entry. The cloud data is
                                  // used only when Code is the string "200" and Data holds at
                                  // least one item; otherwise the else branch rebuilds the figures
                                  // from local orders.
                                  TimeBegin=DateStart.ToString("yyyy-MM-dd HH:mm:ss"),
                                  TimeEnd=DateEnd.ToString("yyyy-MM-dd HH:mm:ss"),
                                }
                            }
                    });
                    //按照程序执行思考，多线程下，这里如果有了数据就不能再进行其他线程了
                    if (onlineHandoverData.Code == "200" && onlineHandoverData.Data.Count > 0)
                    {
                        // Transfer rows from every returned item are pooled into one list. After
                        // the loop they are rounded to 2 places and stored as OnlineTransfer.
                        List<HandoverDayCashOutResponse.DayCashOutRecord> resultTransfer = new();
                        //添加在线支付统计{小计({流水支付方式编码}:支付流水支付方式名称(第三方订单))}
                        foreach (var item in onlineHandoverData.Data)
                        {
                            // Each returned item becomes one HandoverOnlineDataViewModel, so
                            // several items give several OnlinePay entries. Only the first entry
                            // feeds the pay summary built later.
                            decimal incomeNum = item.OrderCount;
                            decimal incomeMoney = item.Price;
                            var incomeList = item.Detail;

                            // The Select changes each detail in place and returns it, rounding
                            // ReceivederPrice, RefundPrice and TotalPrice to 2 places with
                            // ToFixed.
                            incomeList = incomeList.Select(r =>
                            {
                                r.ReceivederPrice = r.ReceivederPrice.ToFixed(2);
                                r.RefundPrice = r.RefundPrice.ToFixed(2);
                                r.TotalPrice = r.TotalPrice.ToFixed(2);
                                return r;
                            }).ToList();

                            handoverOnlineDataViewModel.Add(new HandoverOnlineDataViewModel()
                            {
                                IncomeNum = incomeNum,
                                IncomeMoney = incomeMoney,
                                IncomeList = incomeList,
                                OrganizationId = item.OrganizationId,
                                PackageName = item.PackageName,
                                PackageId = item.PackageId,
                                SetId = item.SetId,
                                BranchNo = item.BranchNo
                            });
                            resultTransfer.AddRange(item.Transfer);
                        }
                        handoverResultViewModel.OnlineTransfer = resultTransfer.Select(r => {
                            r.Num = r.Num.ToFixed(2);
                            r.Money = r.Money.ToFixed(2);
                            return r;
                        }).ToList();


                    }
                    else
                    {
                        #region 强制生成在线支付数据
                        // Cloud fallback: online orders for the handover's business day are read
                        // from the local database. They are summarised the same way as in the
                        // offline branch further down.
                        var onlineOrder = await OrderService.FindOnlineOrderByBusinessDayAsync(handover);
                        List<HandoverDayCashOutResponse.DayCashOutTransferSummary> onlineTransferSummaryList = new();

                        var handoverOnlineData = await Task.Run(() =>
                        {
                            // No orders give an empty view model, which is added below only if its
                            // IncomeNum is above 0.
                            if (onlineOrder.Count == 0)
                            {
                                return new HandoverOnlineDataViewModel();
                            }
                            var incomeNum = onlineOrder.Count;
                            decimal incomeMoney = decimal.Zero;
                            List<HandoverDayCashOutResponse.DayCashOutTransferDetail> incomeList = new();

                            if (onlineOrder.Count > 0)
                            {
                                // Each order counts RealPayAmount, or PayAmount when that is null.
                                // Orders are grouped by PaymentMethod, with null treated as 0.
                                // Example: 30 and 20 paid by method 1 and 50 by method 2 give
                                // IncomeMoney 100 and two rows: code '1' with 2 orders and 50, and
                                // code '2' with 1 order and 50.
                                incomeMoney = onlineOrder.Sum(s => s.RealPayAmount ?? s.PayAmount);
                                foreach (var item in onlineOrder.GroupBy(s => s.PaymentMethod ?? 0))
                                {
                                    decimal sumIncomeMoney = item.Sum(s => s.RealPayAmount ?? s.PayAmount);
                                    // Refunds are not read from the orders. Every row reports
                                    // refund 0 and refund count "0", so its total and
                                    // ReceivederPrice equal its income.
                                    decimal refundMoney = decimal.Zero;
                                    incomeList.Add(new HandoverDayCashOutResponse.DayCashOutTransferDetail()
                                    {
                                        IncomeNum = item.Count().ToString(),
                                        IncomeMoney = sumIncomeMoney.ToString(),
                                        PayTypeName = item.FirstOrDefault()?.PaymentName,
                                        PayTypeCode = item.Key.ToString(),
                                        RefundMoney = refundMoney.ToString(),
                                        RefundNum = "0",
                                        TotalMoney = (sumIncomeMoney - refundMoney).ToString(),
                                        ReceivederPrice = sumIncomeMoney - refundMoney,
                                        TotalNum = item.Count().ToString()
                                    });
                                }
                            }

                            // Locally built data has no cloud identity, so the organisation,
                            // package, set and branch fields are 0 or null.
                            return new HandoverOnlineDataViewModel()
                            {
                                IncomeNum = incomeNum,
                                IncomeMoney = incomeMoney,
                                IncomeList = incomeList,
                                OrganizationId = 0,
                                PackageName = null,
                                PackageId = 0,
                                SetId = 0,
                                BranchNo = null
                            };
                        });
                        //按照程序执行思考，多线程下，这里如果有了数据就不能再进行其他线程了
                        if (handoverOnlineData.IncomeNum > 0)
                        {
                            // Applies the same 2-place rounding as the cloud path, and only when
                            // there was at least one order.
                            handoverOnlineData.IncomeList = handoverOnlineData.IncomeList.Select(r =>
                            {
                                r.ReceivederPrice = r.ReceivederPrice.ToFixed(2);
                                r.RefundPrice = r.RefundPrice.ToFixed(2);
                                r.TotalPrice = r.TotalPrice.ToFixed(2);
                                return r;
                            }).ToList();

                            handoverOnlineDataViewModel.Add(handoverOnlineData);
                        }
                        #endregion
                    }

                    #endregion
                }
                else
                {
                    #region 获取本地交班数据
                    //添加在线支付统计
                    var onlineOrder = await OrderService.FindOnlineOrderByBusinessDayAsync(handover);
                    // DbRestore tells consumers that the online figures came from the local
                    // database rather than the cloud.
                    handoverResultViewModel.DbRestore = true;
                    List<HandoverDayCashOutResponse.DayCashOutTransferSummary> onlineTransferSummaryList = new();

                    // Same summary as the cloud-fallback branch: one row per PaymentMethod,
                    // amounts from RealPayAmount or PayAmount, and no refunds. Example: orders of
                    // 40 and 10 both by method 3 give one row with code '3', 2 orders and 50.
                    var handoverOnlineData = await Task.Run(() =>
                    {
                        if (onlineOrder.Count == 0)
                        {
                            return new HandoverOnlineDataViewModel();
                        }
                        var incomeNum = onlineOrder.Count;
                        decimal incomeMoney = decimal.Zero;
                        List<HandoverDayCashOutResponse.DayCashOutTransferDetail> incomeList = new();

                        if (onlineOrder.Count > 0)
                        {
                            incomeMoney = onlineOrder.Sum(s => s.RealPayAmount ?? s.PayAmount);
                            foreach (var item in onlineOrder.GroupBy(s => s.PaymentMethod ?? 0))
                            {
                                decimal sumIncomeMoney = item.Sum(s => s.RealPayAmount ?? s.PayAmount);
                                decimal refundMoney = decimal.Zero;
                                incomeList.Add(new HandoverDayCashOutResponse.DayCashOutTransferDetail()
                                {
                                    IncomeNum = item.Count().ToString(),
                                    IncomeMoney = sumIncomeMoney.ToString(),
                                    PayTypeName = item.FirstOrDefault()?.PaymentName,
                                    PayTypeCode = item.Key.ToString(),
                                    RefundMoney = refundMoney.ToString(),
                                    RefundNum = "0",
                                    TotalMoney = (sumIncomeMoney - refundMoney).ToString(),
                                    ReceivederPrice = sumIncomeMoney - refundMoney,
                                    TotalNum = item.Count().ToString()
                                });
                            }
                        }

                        return new HandoverOnlineDataViewModel()
                        {
                            IncomeNum = incomeNum,
                            IncomeMoney = incomeMoney,
                            IncomeList = incomeList,
                            OrganizationId = 0,
                            PackageName = null,
                            PackageId = 0,
                            SetId = 0,
                            BranchNo = null
                        };
                    });
                    // An empty result is left out, so OnlinePay is an empty list when there were
                    // no online orders.
                    if (handoverOnlineData.IncomeNum > 0)
                    {
                        handoverOnlineData.IncomeList = handoverOnlineData.IncomeList.Select(r =>
                        {
                            r.ReceivederPrice = r.ReceivederPrice.ToFixed(2);
                            r.RefundPrice = r.RefundPrice.ToFixed(2);
                            r.TotalPrice = r.TotalPrice.ToFixed(2);
                            return r;
                        }).ToList();

                        handoverOnlineDataViewModel.Add(handoverOnlineData);
                    }
                    #endregion
                }
            }

            //交班支付
            handoverResultViewModel.HandoverPayData = await GetHandoverPayDataAsync(handoverConsumptionViewModel?.FirstOrDefault()?.PayRecord, handoverOnlineDataViewModel?.FirstOrDefault(), resultCrossDayRepayment, new List<long>() { (long)BusinessFieldPayAccountType.ZZHsc });

            //沉淀金额
            handoverResultViewModel.DepositPayData = handoverConsumptionViewModel?.FirstOrDefault()?.DepositPayRecord ?? new();

            // OnlinePay keeps every online entry. The pay summary above used only the first
            // consumption record's PayRecord and the first online entry, with the ZZHsc account
            // type excluded.
            handoverResultViewModel.OnlinePay = handoverOnlineDataViewModel;

            handoverResultViewModel.ThirdDistributionOrder = handoverThirdTakeoutOrderViewModel;

            handoverResultViewModel.HandoverDishRecord = handoverDishRecordViewModel;

            // HandoverCrossDayRepayments was already set in the initializer and is assigned again
            // here with the same list.
            handoverResultViewModel.HandoverCrossDayRepayments = resultCrossDayRepayment;

            // Messages go out only when the app shortcut key equals '0128'. The SMS and message
            // calls are started through discards and not awaited, so the result is returned
            // without waiting for them.
            if (AppSettingHelper.GetAppShortCutKey() == "0128") //1.7.8需求
            {
                // 交班成功立即发送交班短信
                //会员营销短信
                _ = StaffService.SendSMTemplateMemberHandover(handoverResultViewModel.BusinessData, handover);
                if (isNetOk)
                {
                    // Store revenue for the OpenTime to CloseTime window is awaited first because
                    // the operation SMS needs it. Both times must be set or the casts throw.
                    decimal storeRevenue = await OrderStatisticsService.GetShopRevenueAsync((DateTime)handover.OpenTime, (DateTime)handover.CloseTime);

                    // 短信
                    _ = StaffService.SendSMTemplateOperationHandover(handoverResultViewModel, handover, storeRevenue);

                    // 发送业务数据消息
                    _ = StaffService.SendSMTemplateDaBusinessMetrics(handoverResultViewModel, handover);

                    //站内消息
                    _ = StaffService.SendStaffMessageTemplateOperationHandover(handoverResultViewModel, handover);
                }
                else
                {
                    // Offline, no messages are sent. The user is told the handover succeeded and
                    // is asked to send the SMS reminder.
                    PluginsService.InvokeTriggerEventComplete(new TriggerEventResult()
                    {
                        code = 200,
                        message = "交班成功，请发送短信提醒"
                    });
                }

            }

            return handoverResultViewModel;
        }

        /// <summary>
        /// 营业数据渲染
        /// </summary>
        /// <param name="businessDayCount"></param>
        /// <param name="promoSum"></param>
        /// <param name="orderSum"></param>
        /// <param name="exceptionSum"></param>
        /// <returns></returns>
        private async Task<HandoverBusinessDataViewModel> GetBusinessDataAsync(int businessDayCount, List<HandoverPromoViewModel> promoSum, List<HandoverConsumptionViewModel> orderSum, List<HandoverExceptionViewModel> exceptionSum)
        {
            // Promotions, store metrics, metric groups and exceptions are computed one after
            // another. Each Task.Run is awaited before the next one starts.
            HandoverBusinessPromo businessPromoResult = await GetBusinessPromoAsync(promoSum);

            List<HandoverBusinessMetricsDetial> businessDataResult = await Task.Run(() =>
            {
                //门店
                List<HandoverBusinessMetricsDetial> businessDataForStore = new List<HandoverBusinessMetricsDetial>();
                // Only store orders go into BusinessDataMetricsDetail.
                // GetBusinessMetricsTypesAsync computes the same store figures again for its first
                // group.
                businessDataForStore = GetStoreMetricsDetails(orderSum.Where(r => r.OrderType == HandoverOrderTypeEnum.StoreOrder).ToList(), string.Empty);
                return businessDataForStore;
            });

            List<HandoverBusinessMetricsType> businessMetricsResult = await GetBusinessMetricsTypesAsync(businessDayCount, orderSum);

            List<HandoverBusinessException> businessExceptionResult = await GetBusinessExceptionAsync(exceptionSum);

            return new HandoverBusinessDataViewModel()
            {
                BusinessMetricsTypes = businessMetricsResult,
                BusinessDataMetricsDetail = businessDataResult,
                BusinessPromo = businessPromoResult,
                BusinessException = businessExceptionResult,
            };
        }

        /// <summary>
        /// 班次汇总渲染
        /// </summary>
        /// <param name="businessDayCount"></param>
        /// <param name="orderSum"></param>
        /// <returns></returns>
        private async Task<List<HandoverBusinessMetricsType>> GetBusinessMetricsTypesAsync(int businessDayCount, List<HandoverConsumptionViewModel> orderSum)
        {
            #region 默认汇总
            // Builds exactly two groups in a fixed order: store first, then takeout.
            return await Task.Run(() =>
            {
                List<HandoverBusinessMetricsType> handoverBusinessMetricsTypes = new List<HandoverBusinessMetricsType>();

                #region 门店
                // string.Empty is passed as sellerName, so the store labels carry no seller
                // prefix.
                List<HandoverBusinessMetricsDetial> storeSum = GetStoreMetricsDetails(orderSum.Where(r => r.OrderType == HandoverOrderTypeEnum.StoreOrder).ToList(), string.Empty);
                handoverBusinessMetricsTypes.Add(new HandoverBusinessMetricsType()
                {
                    MetricsTypeName = "门店",
                    DetailStat = storeSum
                });
                #endregion

                #region 外卖
                List<HandoverBusinessMetricsDetial> takeoutSum = GetTakeoutMetricsDetails(orderSum.Where(r => r.OrderType == HandoverOrderTypeEnum.TakeOutOrder).ToList());
                handoverBusinessMetricsTypes.Add(new HandoverBusinessMetricsType()
                {
                    MetricsTypeName = "外卖",
                    DetailStat = takeoutSum
                });
                #endregion
                return handoverBusinessMetricsTypes;
            });
            #endregion
        }

        /// <summary>
        /// 营业数据：门店
        /// </summary>
        /// <param name="orderSum"></param>
        /// <param name="sellerName"></param>
        /// <returns></returns>
        private List<HandoverBusinessMetricsDetial> GetStoreMetricsDetails(List<HandoverConsumptionViewModel> orderSum, string sellerName)
        {
            #region 默认门店
            List<HandoverBusinessMetricsDetial> handoverBusinessMetricsDetials = new List<HandoverBusinessMetricsDetial>();

            // Example: three store orders with RealMoney 100, 50, 30, ReduceMoney 200, 60, 40 and
            // NumberEat 4, 2, 2 give totalMoney 180, totalReduceMoney 300, totalNumber 8 and
            // orderNumber 3.
            decimal totalMoney = orderSum.Sum(s => s.RealMoney);
            decimal totalReduceMoney = orderSum.Sum(s => s.ReduceMoney);
            decimal totalNumber = orderSum.Sum(s => s.NumberEat);
            decimal orderNumber = orderSum.Count();

            // Averages are rounded to 2 places and are 0 when their divisor is 0. In the example,
            // the per-order averages are 60.00 and 100.00, and the per-person averages are 22.50
            // and 37.50.
            decimal avgMoney = orderNumber == 0 ? 0 : (totalMoney / orderNumber).ToFixed(2);
            decimal avgReduceMoney = orderNumber == 0 ? 0 : (totalReduceMoney / orderNumber).ToFixed(2);
            decimal avgManNumber = totalNumber == 0 ? 0 : (totalMoney / totalNumber).ToFixed(2);
            decimal avgManReduceMber = totalNumber == 0 ? 0 : (totalReduceMoney / totalNumber).ToFixed(2);

            // sellerName prefixes every label. Only the four totals set Value; the four averages
            // set MetricsData alone. The ReduceMoney averages fill FrontDiscountPerCheck and
            // FrontDiscounPertPerson, while the RealMoney averages fill AfterDiscountPerCheck and
            // AfterDiscountPerPerson.
            handoverBusinessMetricsDetials.Add(new() { MetricsName = $"{sellerName}营业收入(元)", MetricsData = totalMoney.DecimalToStr(), Value = totalMoney, MetricsType = MetricsTypeEnum.TotalIncome });

            handoverBusinessMetricsDetials.Add(new() { MetricsName = $"{sellerName}结账订单数", MetricsData = orderNumber.ToString(), Value = orderNumber, MetricsType = MetricsTypeEnum.TotalCheckoutOrder });

            handoverBusinessMetricsDetials.Add(new() { MetricsName = $"{sellerName}就餐人数(人)", MetricsData = totalNumber.ToString(), Value = totalNumber, MetricsType = MetricsTypeEnum.TotalPersons });

            handoverBusinessMetricsDetials.Add(new() { MetricsName = $"{sellerName}营业额(元)", MetricsData = totalReduceMoney.ToString(), Value = totalReduceMoney, MetricsType = MetricsTypeEnum.Turnover });

            handoverBusinessMetricsDetials.Add(new() { MetricsName = $"{sellerName}折前单均(元)", MetricsData = avgReduceMoney.DecimalToStr(), MetricsType = MetricsTypeEnum.FrontDiscountPerCheck });

            handoverBusinessMetricsDetials.Add(new() { MetricsName = $"{sellerName}折后单均(元)", MetricsData = avgMoney.DecimalToStr(), MetricsType = MetricsTypeEnum.AfterDiscountPerCheck });

            handoverBusinessMetricsDetials.Add(new() { MetricsName = $"{sellerName}折前人均(元)", MetricsData = avgManReduceMber.DecimalToStr(), MetricsType = MetricsTypeEnum.FrontDiscounPertPerson });

            handoverBusinessMetricsDetials.Add(new() { MetricsName = $"{sellerName}折后人均(元)", MetricsData = avgManNumber.DecimalToStr(), MetricsType = MetricsTypeEnum.AfterDiscountPerPerson });
            return handoverBusinessMetricsDetials;
            #endregion
        }

        /// <summary>
        /// 营业数据：外卖
        /// </summary>
        /// <param name="orderSum"></param>
        /// <returns></returns>
        private List<HandoverBusinessMetricsDetial> GetTakeoutMetricsDetails(List<HandoverConsumptionViewModel> orderSum)
        {
            #region 默认外卖
            List<HandoverBusinessMetricsDetial> handoverBusinessMetricsDetials = new List<HandoverBusinessMetricsDetial>();

            // The caller already passes only takeout orders, and each Where filters on the same
            // type again, so it removes nothing.
            decimal totalMoney = orderSum.Where(r => r.OrderType == HandoverOrderTypeEnum.TakeOutOrder).Sum(s => s.RealMoney);
            decimal totalReduceMoney = orderSum.Where(r => r.OrderType == HandoverOrderTypeEnum.TakeOutOrder).Sum(s => s.ReduceMoney);
            _ = orderSum.Where(r => r.OrderType == HandoverOrderTypeEnum.TakeOutOrder).Sum(s => s.NumberEat);
            decimal orderNumber = orderSum.Where(r => r.OrderType == HandoverOrderTypeEnum.TakeOutOrder).Count();
            // Promotion money is the sum over orders of ReduceMoney minus RealMoney. Example:
            // takeout orders of 50/40 and 30/25 give totals 80 and 65, promo 15, and per-order
            // averages of 40.00 and 32.50.
            decimal promoMoney = orderSum.Where(r => r.OrderType == HandoverOrderTypeEnum.TakeOutOrder).Sum(s => s.ReduceMoney - s.RealMoney);

            // Takeout rows set only MetricsName and MetricsData, with no Value or MetricsType.
            // Their amounts are written with ToString rather than DecimalToStr.
            handoverBusinessMetricsDetials.Add(new() { MetricsName = "外卖营业收入(元)", MetricsData = totalMoney.ToString() });

            handoverBusinessMetricsDetials.Add(new() { MetricsName = "外卖结账订单数", MetricsData = orderNumber.ToString() });

            handoverBusinessMetricsDetials.Add(new() { MetricsName = "外卖营业额(元)", MetricsData = totalReduceMoney.ToString() });

            // The zero check comes before ToFixed, so with no takeout orders both averages show 0.
            handoverBusinessMetricsDetials.Add(new() { MetricsName = "外卖折前单均(元)", MetricsData = (orderNumber == 0 ? 0 : totalReduceMoney / orderNumber).ToFixed(2).ToString() });

            handoverBusinessMetricsDetials.Add(new() { MetricsName = "外卖折后单均(元)", MetricsData = (orderNumber == 0 ? 0 : totalMoney / orderNumber).ToFixed(2).ToString() });

            handoverBusinessMetricsDetials.Add(new() { MetricsName = "外卖优惠金额(元)", MetricsData = promoMoney.ToString() });
            return handoverBusinessMetricsDetials;
            #endregion
        }

        /// <summary>
        /// 异常数据渲染
        /// </summary>
        /// <param name="exceptionSum"></param>
        /// <returns></returns>
        private async Task<List<HandoverBusinessException>> GetBusinessExceptionAsync(List<HandoverExceptionViewModel> exceptionSum)
        {
            #region 默认汇总
            return await Task.Run(() =>
            {
                List<HandoverBusinessException> businessException = new List<HandoverBusinessException>();
                // All six exception types are always reported, in this order, even when
                // exceptionSum has no row for one of them. A missing type gets zero time, zero
                // money and zero count.
                string[] exceptionType = { "作废", "反结账取消", "餐前退菜", "部分退菜", "整桌退菜", "未执行退菜" };

                foreach (var item in exceptionType)
                {
                    try
                    {
                        //解决无交班异常类型的停留时间
                        decimal? totalTimeMs = exceptionSum.FirstOrDefault(r => r.ExceptionType == item)?.TotalTime;
                        var totalTime = TimeSpan.FromMilliseconds((double)(totalTimeMs == null ? 0 : totalTimeMs));
                        businessException.Add(new()
                        {
                            ExceptionType = item,
                            FormOrderTotalTime = totalTime,
                            SumMoney = exceptionSum.FirstOrDefault(r => r.ExceptionType == item)?.SumMoney ?? 0,
                            SumNumber = exceptionSum.FirstOrDefault(r => r.ExceptionType == item)?.SumNumber ?? 0,
                        });
                    }
                    catch (Exception ex)
                    {
                        // A failing type is logged and left out, and the remaining types are still
                        // processed.
                        LogHelper.Error(ex.Message);
                    }
                }
                return businessException;
            });
            #endregion
        }

        /// <summary>
        /// 交班打印优惠
        /// </summary>
        /// <param name="promoSum"></param>
        /// <returns></returns>
        private async Task<HandoverBusinessPromo> GetBusinessPromoAsync(List<HandoverPromoViewModel> promoSum)
        {
            return await Task.Run(() =>
            {
                #region 默认汇总
                // Promotions are split by Type into ten lists: 0 to 8 and 100. A row with any
                // other Type appears in no list but still adds to PromoTotal, which sums
                // CalulateMoney over all rows.
                return new HandoverBusinessPromo()
                {
                    FixPromo = promoSum.Where(r => r.Type == 0).ToList(),
                    CouponPromo = promoSum.Where(r => r.Type == 1).ToList(),
                    MemberPromo = promoSum.Where(r => r.Type == 2).ToList(),
                    OnlinePromo = promoSum.Where(r => r.Type == 3).ToList(),
                    ThirdPartyPromo = promoSum.Where(r => r.Type == 4).ToList(),
                    ChangePromo = promoSum.Where(r => r.Type == 5).ToList(),
                    BirthdayPromo = promoSum.Where(r => r.Type == 6).ToList(),
                    PresentPromo = promoSum.Where(r => r.Type == 7).ToList(),
                    ManualPromo = promoSum.Where(r => r.Type == 8).ToList(),
                    OraClearPromo = promoSum.Where(r => r.Type == 100).ToList(),
                    PromoTotal = promoSum.Sum(r => r.CalulateMoney)
                };
                #endregion
            });
        }

        /// <summary>
        /// 补全支付方式名称
        /// </summary>
        /// <param name="localBusinessPayList"></param>
        private void FillPaymentAccountTypeNames(List<HandoverPayRecordViewModel> localBusinessPayList)
        {
            var paymentTypes = DataCache.Instance.PaymentTypes;
            localBusinessPayList.ForEach(item =>
            {
                // Only records with a blank name are filled; existing names are kept.
                if (string.IsNullOrWhiteSpace(item.PaymentAccountTypeName))
                {
                    // PaymentAccountType values above int.MaxValue are looked up by
                    // PaymentPatternSn in the cached payment types, giving an empty name when none
                    // matches. Smaller values are cast to OnlinePaymentAccountType and use its
                    // description.
                    if (item.PaymentAccountType > int.MaxValue)
                    {
                        item.PaymentAccountTypeName = paymentTypes.FirstOrDefault(x => x.PaymentPatternSn == item.PaymentAccountType)?.PaymentPatternName ?? string.Empty;
                    }
                    else
                    {
                        item.PaymentAccountTypeName = ((OnlinePaymentAccountType)item.PaymentAccountType).GetDescription();
                    }
                }
            });
        }

        /// <summary>
        /// 交班支付渲染
        /// </summary>
        /// <param name="localBusinessPayList"></param>
        /// <returns></returns>
        private async Task<HandoverPayDataViewModel> GetHandoverPayDataAsync(List<HandoverPayRecordViewModel> localBusinessPayList, HandoverOnlineDataViewModel onlineData, List<HandoverCrossDayRepaymentViewModel> crossDayRepayment, List<long> excludePayAccountTypes)
        {
            return await Task.Run(() =>
            {
                #region 默认汇总
                // Names are filled in place on the caller's list before grouping, so both the
                // local groups and the merged total see them. Local rows are then grouped by
                // account type, name and origin type, so one type recorded under two names yields
                // two rows.
                FillPaymentAccountTypeNames(localBusinessPayList);

                //本地流水汇总
                List<HandoverPayLocalViewModel> handoverPayLocalViewModel = localBusinessPayList.Where(r => !excludePayAccountTypes.Contains(r.PaymentAccountType)).GroupBy(s => new { s.PaymentAccountType, s.PaymentAccountTypeName, s.PaymentAccountOriginType }).Select(s => new HandoverPayLocalViewModel()
                {
                    PayId = s.Key.PaymentAccountType,
                    PayName = s.Key.PaymentAccountTypeName,
                    SumPrice = s.Sum(r => r.PaymentRealMoney),
                    PaymentAccountOriginType = s.Key.PaymentAccountOriginType,
                }).ToList();

                //跨天还款汇总
                List<HandoverCrossDayRepaymentViewModel> handoverCrossDayRepaymentViewModel = crossDayRepayment.Where(r => !excludePayAccountTypes.Contains(r.P_STYLE)).GroupBy(g => new { g.P_STYLE, g.P_NAME, g.LREPID, g.MACHINE, g.P_INPUT_CODE }).Select(s => new HandoverCrossDayRepaymentViewModel()
                {
                    P_STYLE = s.Key.P_STYLE,
                    P_NAME = s.Key.P_NAME,
                    LREPID = s.Key.LREPID,
                    MACHINE = s.Key.MACHINE,
                    P_INPUT_CODE = s.Key.P_INPUT_CODE,
                    P_INCOME = s.Sum(r => r.P_INCOME),
                }).ToList();

                //在线流水汇总
                var handoverPayOnlineViewModel = new List<HandoverPayOnlineViewModel>();
                // Without online data the online list stays empty. With it, detail rows are
                // grouped by the PayTypeCode value parsed with ToLong, together with PayTypeName.
                if (onlineData != null)
                {
                    // Rows whose parsed code is excluded are dropped before grouping, and
                    // ReceivederPrice is summed per group. Example: two rows with code '3' and
                    // received 20 and 15 become one row with SumPrice 35.
                    handoverPayOnlineViewModel = onlineData.IncomeList.Where(r => !excludePayAccountTypes.Contains(r.PayTypeCode.ToLong())).GroupBy(s => new
                    {
                        PayTypeCode = s.PayTypeCode.ToLong(),
                        s.PayTypeName
                    }).Select(s => new HandoverPayOnlineViewModel()
                    {
                        PayId = s.Key.PayTypeCode,
                        PayName = s.Key.PayTypeName,
                        //平台分账
                        SumPrice = s.Sum(r => Convert.ToDecimal(r.ReceivederPrice))
                    }).ToList();

                }

                //支付合并
                var concatList = localBusinessPayList.Concat(handoverCrossDayRepaymentViewModel).Concat(handoverPayOnlineViewModel);

                //总流水集合
                var handoverPayRecordViewModel = concatList.GroupBy(s => new { s.PaymentAccountType }).Select(s => new HandoverPayRecord()
                {
                    PayId = s.Key.PaymentAccountType,
                    PayName = s.FirstOrDefault()?.PaymentAccountTypeName,
                    SumPrice = s.Sum(r => r.PaymentRealMoney),
                    GiftMoney = s.Sum(r => r.GiftMoney),
                    IsPrint = s.FirstOrDefault().IsPrint,
                    IsReservePrint = s.FirstOrDefault().IsReservePrint,
                    PaymentAccountOriginType = s.FirstOrDefault().PaymentAccountOriginType,

                }).ToList();

                // The merged total groups all three sources by PaymentAccountType alone, taking
                // the name, print flags and origin type from the first entry of each group. The
                // local records enter it as given, without the exclusion filter applied to the
                // local group list; the cross-day and online entries come from their filtered
                // lists.
                return new HandoverPayDataViewModel()
                {
                    HandoverPayLocalViewModel = handoverPayLocalViewModel,
                    HandoverPayOnlineViewModel = handoverPayOnlineViewModel,
                    HandoverPayRecordViewModel = handoverPayRecordViewModel,
                    HandoverCrossDayRepaymentViewModel = handoverCrossDayRepaymentViewModel
                };
                #endregion
            });
        }

        /// <summary>
        /// 交班跨天还款渲染
        /// </summary>
        /// <param name="handoverInfo"></param>
        /// <returns></returns>
        private async Task<List<HandoverCrossDayRepaymentViewModel>> GetCrossDayRepaymentAsync(PosHandoverInfo handoverInfo)
        {
            // Both windows start empty, so a handover missing the needed dates still returns an
            // empty list rather than null.
            var startCrossDayRepaMent = new List<HandoverCrossDayRepaymentViewModel>();
            var endCrossDayRepaMent = new List<HandoverCrossDayRepaymentViewModel>();
            //跨天还款
            if (handoverInfo.StartTime != null && handoverInfo.BusinessDate != null)
            {
                // The start window runs from StartTime to the last second of BusinessDate and
                // passes false and the ShiftId. It is queried only when both StartTime and
                // BusinessDate are set.
                startCrossDayRepaMent = await handoverBusiness.GetCrossDayPayments(((DateTime)handoverInfo.StartTime).ToString("yyyy-MM-dd HH:mm:ss"), ((DateTime)handoverInfo.BusinessDate).ToString("yyyy-MM-dd 23:59:59"), false, handoverInfo.ShiftId);
            }
            if (handoverInfo.EndTime != null && handoverInfo.FinalBillingTime != null)
            {
                // The end window runs from FinalBillingTime to EndTime, with the call's other
                // arguments left at their defaults. It needs both values set.
                endCrossDayRepaMent = await handoverBusiness.GetCrossDayPayments(((DateTime)handoverInfo.FinalBillingTime).ToString("yyyy-MM-dd HH:mm:ss"), ((DateTime)handoverInfo.EndTime).ToString("yyyy-MM-dd HH:mm:ss"));
            }

            //跨天还款
            var crossDayRepayment = startCrossDayRepaMent.Union(endCrossDayRepaMent).ToList();
            // Union keeps the start entries first, then the end entries, and drops any entry equal
            // to one already taken under the element type's equality.
            return crossDayRepayment;
        }

        /// <summary>
        /// Passes the list straight to handoverBusiness.GetHandoverOverview and returns its result
        /// unchanged.
        /// </summary>
        public async Task<List<PosHandoverInfo>> GetHandoverOverview(List<PosHandoverInfo> handoverInfo)
        {
            return await handoverBusiness.GetHandoverOverview(handoverInfo);
        }
        #endregion
    }
}
