/*
 * Supports shift handover and day settlement: it builds shift summaries and sale reports, runs
 * handovers, checks whether there are unsettled transactions, and works out when a shift starts.
 * Reads and reports go through a `ShiftExchange` object built fresh for each call. Handovers can
 * run for the current user, or for every operator or every active terminal at once. When online
 * data is included, `ROMSettlementShiftProxy` first fills a `ROMShiftDTO`, which is then handed to
 * `ExecuteShiftExchange`. `ShiftParm.ShiftType` picks the operator, point-in-time or computer
 * branch throughout, and `ServiceContext.Current` supplies the acting staff id and terminal id.
 * Local "unsettled" checks look for rows with `settlement_log_id = 0` on the current business
 * date.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.Business;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using DALLALIN.RMS.Infrastructure.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 交班和切班
    /// </summary>
    public class ShiftExchangeBiz : BaseBiz
    {
        /// <summary>
        /// The constructor is private, so the `Instance` property below is the only way to get an
        /// object.
        /// </summary>
        private ShiftExchangeBiz()
        {

        }

        private static ShiftExchangeBiz _instance;
        private static readonly object obj = new object();
        public static ShiftExchangeBiz Instance
        {
            get
            {
                // This is double-checked locking. The outer null test skips the lock once the
                // instance exists. The inner test stops two threads that both saw null from each
                // creating an instance.
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new ShiftExchangeBiz();
                        }
                    }
                }
                return ShiftExchangeBiz._instance;
            }
        }
        /// <summary>
        /// 是否设置了日结前必须交班后才可以进行日结
        /// </summary>
        public bool NotShiftExchangeNotCanDaySettlement
        {
            // A new `SystemKeyValueCollect` is built on every access, so the setting is read fresh
            // each time. The property is true only when the stored value is exactly the text "2".
            get
            {
                SystemKeyValueCollect collect = new SystemKeyValueCollect();
                return collect["settlement_shift_exchange_setting"] == "2";
            }
        }
        #region 私有属性变量

        /// <summary>
        /// 将交班模式设置成合班模式后，从数据库读取出来的设置
        /// </summary>
        private bool _shiftMergerAllOperater;
        #endregion

        /// <summary>
        /// 根据营业日期获取交班模型
        /// </summary>
        /// <returns></returns>
        public SettlementShiftDataSource GetReplaceShiftModel(DateTime businessDate, ShiftExchangeType type, int userId, int coumpuerId, long printBillId)
        {
            // The true flag passed here matches `ShiftExchangeOne` and `ShiftExchangeAll`, while
            // the report builders pass false. The whole summary comes from the `ShiftExchange` for
            // that business date.
            var bizShift = new ShiftExchange(businessDate, true);
            return bizShift.GetReplaceShiftModel(type, userId, coumpuerId, printBillId);
        }
        /// <summary>
        /// 获取交班信息通过交班ID
        /// </summary>
        /// <param name="settlementId"></param>
        /// <returns></returns>
        public SettlementShiftDataSource GetReplaceShiftModel(long settlementId, ShiftExchangeType type, int userId, int coumpuerId, long printBillId)
        {
            // This builds the summary for a handover that has already been saved, identified by
            // its settlement log id.
            ShiftExchange bizShift = new ShiftExchange(settlementId);
            // With a saved settlement id, the terminal filter is cleared to 0, so the summary is
            // not narrowed to one computer.
            if (settlementId > 0)
            {
                coumpuerId = 0;
            }
            // A positive user id is reset to zero, so for any non-negative input the user id
            // passed on is 0.
            if (userId > 0)
            {
                userId = 0;
            }
            var model = bizShift.GetReplaceShiftModel(type, userId, coumpuerId, printBillId);

            // 此处需要计算并赋值缴款交款总额
            model.SumCashList(false);

            // The stored estimated payments for this settlement are merged in after the totals
            // step above. The merge only sets input amounts and may append payment patterns whose
            // amounts are zero.
            var estimatedPayList = GetSettlementEstimatedPayInfoList(settlementId);
            GetShiftPatternList(estimatedPayList, model);

            return model;
        }

        /// <summary>
        /// 根据营业日获取班次详情
        /// </summary>
        /// <param name="businessDate"></param>
        /// <returns></returns>
        public DailySummaryDataSource GetDailyReportModel(DateTime beginBusinessDate, DateTime endBusinessDate, int businessTimespanId, int floorId, SaleReportDishQueryType saleReportDishQueryType, bool isDataManage = false, List<long> dataManageConsumptionIds = null)
        {
            // The report is built over the whole date range. It can be narrowed to a time span and
            // a floor, and, when `isDataManage` is set, to the given consumption ids.
            ShiftExchange bizShift = new ShiftExchange(beginBusinessDate, endBusinessDate, businessTimespanId, floorId, false, isDataManage, dataManageConsumptionIds);
            return bizShift.GetDailyReportModel(saleReportDishQueryType);
        }

        /// <summary>
        /// 获得营业日报表
        /// </summary>
        /// <param name="queryModel"></param>
        /// <returns></returns>
        public SaleReportModel GetSaleReportModel(SaleReportQueryDTO queryModel)
        {
            // Every filter is taken from the query DTO; the DTO is passed on again so the builder
            // can read the dish and statistics options.
            ShiftExchange bizShift = new ShiftExchange(queryModel.BeginBusinessDate, queryModel.EndBusinessDate, queryModel.BusinessTimespanId, queryModel.FloorId, false, queryModel.IsDataManage, queryModel.DataManageConsumptionIds);
            return bizShift.GetSaleReportModel(queryModel);
        }

        /// <summary>
        /// 获得营业日报表
        /// </summary>
        /// <param name="businessDate"></param>
        /// <returns></returns>
        public SaleReportModel GetSaleReportModel(DateTime businessDate)
        {
            // The query parameters come from local configuration, with the range collapsed to the
            // single given day.
            SaleReportQueryDTO queryModel = GetSaleReportQueryDTOFromConfig(businessDate);
            return GetSaleReportModel(queryModel);
        }

        /// <summary>
        /// 获得营业日报表的查询参数
        /// </summary>
        /// <param name="businessDate"></param>
        /// <returns></returns>
        public SaleReportQueryDTO GetSaleReportQueryDTOFromConfig(DateTime businessDate)
        {
            // 非设置情况下，等同当前营业日
            return new SaleReportQueryDTO
            {
                BeginBusinessDate = businessDate,
                EndBusinessDate = businessDate,
                DishQueryType = (SaleReportDishQueryType)LocalConfig.Default.SaleReportDishQueryTypeValue,
                StatisType = (SaleReportStatisType)LocalConfig.Default.SaleReportStatisTypeValue,
                StaticId = LocalConfig.Default.SaleReportStaticId
            };
        }

        #region 交班写操作
        /// <summary>
        /// 统一交班单笔
        /// </summary>
        /// <returns></returns>
        public long ShiftExchangeOne(ShiftExchangeDTO model)
        {
            // The operator, cashier and terminal fields are always overwritten from the current
            // request context, whatever values the caller sent.
            model.OperatorLoginName = (int)ServiceContext.Current.User.StaffId;
            model.CasherStaffId = (int)ServiceContext.Current.User.StaffId;
            model.ComputerId = ServiceContext.Current.RequestTerminal.TerminalId;
            ShiftExchange bizShift = new ShiftExchange(model.BusinessDate, true);
            ROMShiftDTO dto = null;
            ShiftQueryPModel queryModel = new ShiftQueryPModel();
            queryModel.BusinessDate = DateTime.MinValue;
            // Operator and point-in-time modes share one path. Only computer mode queries online
            // data by terminal instead.
            if (ShiftParm.ShiftType != ShiftExchangeType.Computer)
            {
                // `dto` stays null when online data is not wanted, and `ExecuteShiftExchange` then
                // receives null.
                if (model.ContainOnLineData)
                {
                    dto = new ROMShiftDTO();
                    GetOnLineQuery(model.CasherStaffId, queryModel);
                    // The merge-other-operators choice is copied into the online query only in
                    // operator mode.
                    if (ShiftParm.ShiftType == ShiftExchangeType.Operator)
                    {
                        queryModel.MergeOtherOperator = model.MergeOtherOperator;
                    }
                    // The adapter wraps `dto`, so the proxy writes the online shift figures
                    // straight into that object.
                    ROMSettlementShiftProxy.Instance.FillShiftDataFromROM(queryModel, new ReplaceShiftDataAdapter(dto));
                }
                return bizShift.ExecuteShiftExchange(model, dto, false, true);
            }
            else
            {
                if (model.ContainOnLineData)
                {
                    // In computer mode `GetOnLineQuery` is not called. The query is keyed by this
                    // terminal, with start time and business date left at `DateTime.MinValue`.
                    queryModel.TerminalId = ServiceContext.Current.RequestTerminal.TerminalId;
                    queryModel.StartTime = DateTime.MinValue;

                    dto = new ROMShiftDTO();
                    ROMSettlementShiftProxy.Instance.FillShiftDataFromROM(queryModel, new ReplaceShiftDataAdapter(dto));
                }
                return bizShift.ExecuteShiftExchange(model, dto, false, true);
            }
        }

        /// <summary>
        /// 获取联机查询条件
        /// </summary>
        /// <param name="StaffId">用户ID</param>
        /// <param name="queryModel">查询参数</param>
        public void GetOnLineQuery(int StaffId, ShiftQueryPModel queryModel)
        {
            // The business date is always reset to `DateTime.MinValue`. Only operator mode adds a
            // filter, the staff id; the other modes leave the query as it is.
            queryModel.BusinessDate = DateTime.MinValue;
            switch (ShiftParm.ShiftType)
            {
                case ShiftExchangeType.Operator:
                    queryModel.UserId = StaffId;
                    break;
                case ShiftExchangeType.PointInTime:
                    break;
                case ShiftExchangeType.Computer:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 测试交接班是否联网
        /// </summary>
        /// <returns></returns>
        public bool TestShiftNet()
        {

            // This passes through the proxy's connectivity test.
            return ROMSettlementShiftProxy.Instance.Test();
        }

        /// <summary>
        /// 统一交班数据(合并交班)
        /// </summary>
        /// <param name="model"></param>
        /// <param name="forceSkipAllSwitch">是否强制忽略营业日设置是否为全部业务日结</param>
        public void ShiftExchangeAll(ShiftExchangeDTO model, bool forceSkipAllSwitch = false)
        {
            // 默认全部交班的情况才执行此操作
            if (!forceSkipAllSwitch && NotShiftExchangeNotCanDaySettlement)
            {
                return;  // 如果是全部强制切班的，只有发生了切班交易才可进行日结，否则直接返回
            }

            // The flag is captured once and used by both the transaction check and every online
            // fetch below.
            bool isContainOnlineData = model.ContainOnLineData;
            if (!Instance.HasShiftTransactionForDaySettlement(isContainOnlineData))
            {
                return; // 如果要求强制切班后才可进行日结，只有发生了交易（本地交易+确定的联机交易）后，才可继续操作
            }

            // 获取营业日
            model.OperatorLoginName = (int)ServiceContext.Current.User.StaffId;
            // These are the defaults for a single handover. The operator and computer branches
            // overwrite them per user or per terminal on this same `model` object, so after the
            // loop it holds the last one processed.
            model.CasherStaffId = (int)ServiceContext.Current.User.StaffId;
            model.ComputerId = ServiceContext.Current.RequestTerminal.TerminalId;

            // One `ShiftExchange` for the business date is reused for every handover executed
            // below.
            ShiftExchange bizShift = new ShiftExchange(model.BusinessDate, true);
            ROMShiftDTO dto = null;
            ShiftQueryPModel queryModel = new ShiftQueryPModel();
            queryModel.BusinessDate = DateTime.MinValue;
            // This shared base query has `BusinessDate` set to `MinValue`. In operator mode it
            // also gets the current staff id, which the per-user clones below replace.
            GetOnLineQuery(model.CasherStaffId, queryModel);

            switch (ShiftParm.ShiftType)
            {
                // Point-in-time mode makes one handover covering everyone, with at most one online
                // fetch.
                case ShiftExchangeType.PointInTime:
                    if (isContainOnlineData)
                    {
                        dto = new ROMShiftDTO();
                        ROMSettlementShiftProxy.Instance.FillShiftDataFromROM(queryModel, new ReplaceShiftDataAdapter(dto));
                    }
                    bizShift.ExecuteShiftExchange(model, dto, false, false);
                    break;
                case ShiftExchangeType.Operator:
                    // The user list is deep-cloned, so later loops and list removals do not touch
                    // the list held by `UserBiz`.
                    var users = ObjectCopyUtil.DeepCloneByEmit(UserBiz.Instance.FindUserList());
                    var dtos = new Dictionary<int, ROMShiftDTO>();
                    // Online data is fetched for each user before any handover runs. Results land
                    // in `dtos`, keyed by staff id.
                    if (isContainOnlineData)
                    {
                        var usersForUesry = ObjectCopyUtil.DeepCloneByEmit(users);
                        if (usersForUesry != null)
                        {
                            // A second clone is consumed in batches of at most three users, one
                            // proxy call per batch. For example, 7 users become batches of 3, 3
                            // and 1, which is three calls to `FillShiftDataFromROM2`.
                            while (usersForUesry.Count > 0)
                            {
                                List<UserInfo> currentStaff = new List<UserInfo>();
                                if (usersForUesry.Count > 3)
                                {
                                    currentStaff = ObjectCopyUtil.DeepCloneByEmit(usersForUesry.Take(3).ToList());
                                    usersForUesry.RemoveRange(0, 3);
                                }
                                else
                                {
                                    currentStaff = ObjectCopyUtil.DeepCloneByEmit(usersForUesry);
                                    usersForUesry.RemoveRange(0, usersForUesry.Count);
                                }
                                var queryS = new List<ShiftQueryPModel>();
                                // Each user gets its own deep copy of the base query with its
                                // staff id, plus an empty `ROMShiftDTO` in `dtos` for the proxy to
                                // fill. A repeated staff id would replace the earlier entry.
                                currentStaff.ForEach(user =>
                                {
                                    var query = queryModel.DeepClone();
                                    query.UserId = user.StaffId;
                                    queryS.Add(query);
                                    dtos[user.StaffId] = new ROMShiftDTO();
                                });

                                ROMSettlementShiftProxy.Instance.FillShiftDataFromROM2(queryS, dtos);
                            }
                        }
                    }
                    // Handovers run one user at a time, using the dto that user received above or
                    // null when online data is off.
                    users.ForEach(user =>
                    {
                        model.OperatorLoginName = user.StaffId;
                        model.CasherStaffId = user.StaffId;
                        bizShift.ExecuteShiftExchange(model, isContainOnlineData ? dtos[user.StaffId] : null, true, false);
                    });
                    break;
                case ShiftExchangeType.Computer:
                    // Only computers with `StatusCode` equal to 1 are included.
                    ConditionCollection conditions = new ConditionCollection(new Condition("StatusCode", 1));
                    var computers = GetRepository<PosComputerInfo>().ListModel(conditions);
                    // `queryModel` and `dto` are shared across iterations. `TerminalId` is
                    // overwritten for each computer, and when online data is on, a fresh dto is
                    // created for each computer before the fetch.
                    computers.ForEach(computer =>
                    {
                        model.ComputerId = computer.PosComputerId;
                        queryModel.TerminalId = model.ComputerId;
                        if (isContainOnlineData)
                        {
                            dto = new ROMShiftDTO();
                            ROMSettlementShiftProxy.Instance.FillShiftDataFromROM(queryModel, new ReplaceShiftDataAdapter(dto));
                        }
                        // The same flag pair is used as in the operator branch, which differs from
                        // the point-in-time call and from `ShiftExchangeOne`.
                        bizShift.ExecuteShiftExchange(model, dto, true, false);
                    });
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 缴款信息
        /// </summary>
        /// <param name="shiftPatternList"></param>
        /// <param name="model"></param>
        private void GetShiftPatternList(List<SettlementEstimatedPayInfo> shiftPatternList, SettlementShiftDataSource model)
        {
            // With no estimated payments the model is left unchanged and the payment pattern list
            // is not loaded.
            if (shiftPatternList.Count > 0)
            {
                //运营使用的结算方式
                var patternList = PaymentPatternBiz.Instance.FindPaymentPatternList();
                shiftPatternList.ForEach(o =>
                {
                    // Payments are matched to summary rows by payment type id.
                    ShiftPattern shiftPattern = model.CashSummaryList.Find(p => p.SltPatternId.Equals(o.PaymentTypeId));
                    // A payment type missing from the summary gets a new row with zero amount and
                    // count. Its name comes from the configured payment patterns, or is an empty
                    // string when the id is unknown there.
                    if (shiftPattern == null)
                    {
                        var paymentPattern = patternList.Find(p => p.PaymentPatternId.Equals(o.PaymentTypeId));
                        shiftPattern = new ShiftPattern
                        {
                            SltPatternId = o.PaymentTypeId,
                            SltPatternName = paymentPattern == null ? "" : paymentPattern.PaymentPatternName,
                            SltPatternAmount = 0m,
                            SltPatternCount = 0M
                        };
                        model.CashSummaryList.Add(shiftPattern);
                    }
                    // This overwrites rather than adds, so if two payments share a type id the
                    // later one's money is kept.
                    shiftPattern.SltPatternInputAmount = o.PaymentMoney;
                });
            }
        }

        /// <summary>
        /// 获取缴款信息
        /// </summary>
        /// <param name="settlementLogId"></param>
        /// <returns></returns>
        private List<SettlementEstimatedPayInfo> GetSettlementEstimatedPayInfoList(long settlementLogId)
        {
            // This loads every estimated-payment row saved for one settlement log.
            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("SettlementLogId", settlementLogId));

            return GetRepository<SettlementEstimatedPayInfo>().ListModel(conditions);
        }
        #endregion

        #region 验证是否以后有交易
        /// <summary>
        /// 验证以后是否有交易
        /// </summary>
        /// <returns></returns>
        public List<int> GetNoShiftTransactionUserId()
        {
            // Only the date part of the current business date is used, sent as a yyyy-MM-dd
            // parameter.
            var businessDate = BusinessSettingBiz.Instance.CurrentBusinessDate.Date;
            ParameterCollection parameters = new ParameterCollection();
            var selectedConditionTemplate = "business_date = @BusinessDate";
            parameters.Add("@BusinessDate", businessDate.ToString("yyyy-MM-dd"));

            // One row per creator comes from unsettled consumption rows of the day with
            // `status_code` 1 and `consumption_status` 99.
            var strSQL = $@"
SELECT created_by FROM consumption
WHERE  {selectedConditionTemplate} AND status_code = 1 AND settlement_log_id = 0 AND consumption_status=99
GROUP BY created_by";
            // The first column of each row is converted to int, giving a list of distinct creator
            // staff ids that may be empty.
            return IData.ExecuteDataTable(strSQL, parameters).AsEnumerable().Select(dr => dr[0].ToInt()).ToList();
        }

        /// <summary>
        /// 获取班次是否存在交易（本地和联机）
        /// </summary>
        /// <param name="isCheckOnline">是否检查联机的交易</param>
        /// <returns></returns>
        public bool HasShiftTransactionForDaySettlement(bool isCheckOnline)
        {
            //交班时只有两个地方会有数据库操作，一个是成功的情况下写settlement_log、modify_log表,另一个是交班、交接班模式切换营业日自动加一
            //增加客人未买单（已下单但未结账）的删除；因此判断是否存在交易

            //上次交班之后，存在交易的情况包含： 
            //1.1 有点餐、存取款、买钢镚、开台等业务产生的数据（正常已确认的）；注意，买单产生的钢镚及预收账需要消息营业数据才可能有数据，因此不存在于本地判断范围内，此处不做判断；
            //1.2 该营业日的本地下单操作记录，排除样板房的操作

            //2.1 运营对应交易：UserTypeId:typeUnnamed=0363   Name:员工买单传预付订金有伙食费的时候,增加台位流水记录(伙食费流水)
            //2.2 对应交易：UserTypeId:typeUnnamed=0365   Name:开台,增加台位流水(伙食费流水)
            //2.3 对应交易：UserTypeId:typeUnnamed=0586 Name:收银员换班调整
            //2.4 对应交易：UserTypeId:typeUnnamed=0623   Name:存取款记录

            var businessDate = BusinessSettingBiz.Instance.CurrentBusinessDate.Date;
            ParameterCollection parameters = new ParameterCollection();
            var selectedConditionTemplate = "business_date = @BusinessDate";
            parameters.Add("@BusinessDate", businessDate.ToString("yyyy-MM-dd"));

            // This has no user filter, so any unsettled consumption of the day by any operator
            // counts. Only whether a row comes back matters; the newest `created_on` is not used.
            var strSQL = $@"SELECT t.created_on FROM
(
SELECT created_on FROM consumption
WHERE  {selectedConditionTemplate} AND status_code = 1 AND settlement_log_id = 0 AND consumption_status=99
) t
ORDER BY t.created_on DESC LIMIT 0,1";
            var dt = IData.ExecuteDataTable(strSQL, parameters);
            // If a local transaction is found, the online service is never queried.
            if (dt != null && dt.Rows.Count > 0)
            {
                return true;
            }

            // 营业日内数据没有数据的 情况下检查是否有联机数据存在
            if (isCheckOnline)
            {
                // The online query starts unrestricted: no date, start time, settlement or user.
                ShiftQueryPModel queryModel = new ShiftQueryPModel(); ;
                queryModel.BusinessDate = DateTime.MinValue;
                queryModel.StartTime = DateTime.MinValue;
                queryModel.SettlementId = 0;
                queryModel.UserId = 0;

                // Mode decides the online scope. A mode not listed here falls through to the final
                // false.
                switch (ShiftParm.ShiftType)
                {
                    case ShiftExchangeType.Operator:
                        var users = UserBiz.Instance.FindUserList();
                        var queryUsers = new List<ShiftQueryPModel>();
                        users.ForEach(u =>
                        {
                            // Only positive staff ids get a query, and each query is a separate
                            // deep copy so the ids do not overwrite one another.
                            if (u.StaffId > 0)
                            {
                                var BeDeepCloned = queryModel.DeepClone();
                                BeDeepCloned.UserId = u.StaffId;
                                queryUsers.Add(BeDeepCloned);
                            }
                        });
                        // All user queries go in a single call.
                        return ROMSettlementShiftProxy.Instance.IsExistsMulitShiftExchangeData(queryUsers);

                    case ShiftExchangeType.PointInTime:
                        // With staff id 0 in point-in-time mode, `GetOnLineQuery` only resets the
                        // business date.
                        GetOnLineQuery(0, queryModel);
                        return ROMSettlementShiftProxy.Instance.IsExistsShiftExchangeData(queryModel);
                    case ShiftExchangeType.Computer:
                        // Computer mode limits the online check to the terminal making the
                        // request.
                        queryModel.TerminalId = ServiceContext.Current.RequestTerminal.TerminalId;

                        return ROMSettlementShiftProxy.Instance.IsExistsShiftExchangeData(queryModel);
                }
            }

            // This is reached when no local row exists and the online check is off or the mode was
            // not matched.
            return false;
        }

        /// <summary>
        /// 获取班次是否存在交易（本地和联机）
        /// </summary>
        /// <param name="isShiftMergeOtherOperator">是否多人合并进行的交班</param>
        /// <param name="isCheckOnline">是否检查联机的交易</param>
        /// <param name="isExcludeCurrentUser">是否排除当前操作员的交易判定</param>
        /// <returns></returns>
        public bool HasShiftTransaction(bool isCheckOnline, bool isShiftMergeOtherOperator = false, bool isExcludeCurrentUser = false)
        {
            //交班时只有两个地方会有数据库操作，一个是成功的情况下写settlement_log、modify_log表,另一个是交班、交接班模式切换营业日自动加一
            //增加客人未买单（已下单但未结账）的删除；因此判断是否存在交易

            //上次交班之后，存在交易的情况包含： 
            //1.1 有点餐、存取款、买钢镚、开台等业务产生的数据（正常已确认的）+ 押金异动（第五类交易）；注意，买单产生的钢镚及预收账需要消息营业数据才可能有数据，因此不存在于本地判断范围内，此处不做判断；
            //1.2 该营业日的本地下单操作记录，排除样板房的操作

            //2.1 运营对应交易：UserTypeId:typeUnnamed=0363   Name:员工买单传预付订金有伙食费的时候,增加台位流水记录(伙食费流水)
            //2.2 对应交易：UserTypeId:typeUnnamed=0365   Name:开台,增加台位流水(伙食费流水)
            //2.3 对应交易：UserTypeId:typeUnnamed=0586 Name:收银员换班调整
            //2.4 对应交易：UserTypeId:typeUnnamed=0623   Name:存取款记录

            var businessDate = BusinessSettingBiz.Instance.CurrentBusinessDate.Date;
            ParameterCollection parameters = new ParameterCollection();
            // The current staff id feeds both the local SQL filters and the online query.
            var userId = (int)ServiceContext.Current.User.StaffId;
            var selectedConditionTemplate = "business_date = @BusinessDate";
            parameters.Add("@BusinessDate", businessDate.ToString("yyyy-MM-dd"));
            //多人的判定不需要判断当前业务员的创建的数据
            if (userId > 0 && !isShiftMergeOtherOperator)
            {
                // For a single-operator check, only rows created by the current user count.
                selectedConditionTemplate += " AND created_by=@LoginName";
                parameters.Add("@LoginName", userId);
            }
            // Excluding the current user adds a `created_by <>` filter. With
            // `isShiftMergeOtherOperator` true, this finds only other operators' unsettled rows.
            if (userId > 0 && isExcludeCurrentUser)
            {
                selectedConditionTemplate += " AND created_by <> @excludeUserId";
                parameters.Add("@excludeUserId", userId);
            }

            // The same condition fragment and parameters are applied to both halves of the union,
            // so deposit rows in `ol_book_deposit` count as transactions alongside consumption.
            var strSQL = $@"SELECT t.created_on FROM
(
SELECT created_on FROM consumption
WHERE  {selectedConditionTemplate} AND status_code = 1 AND settlement_log_id = 0 AND consumption_status=99
UNION ALL
SELECT created_on FROM ol_book_deposit
WHERE {selectedConditionTemplate} AND status_code = 1 AND settlement_log_id = 0
) t
ORDER BY t.created_on DESC LIMIT 0,1";
            var dt = IData.ExecuteDataTable(strSQL, parameters);
            if (dt != null && dt.Rows.Count > 0)
            {
                return true;
            }

            // 营业日内数据没有数据的 情况下检查是否有联机数据存在
            if (isCheckOnline)
            {
                // Unlike the day-settlement check, this online query is scoped to the current
                // business date.
                ShiftQueryPModel queryModel = new ShiftQueryPModel();
                queryModel.BusinessDate = businessDate;
                queryModel.StartTime = DateTime.MinValue;
                queryModel.SettlementId = 0;
                queryModel.UserId = 0;
                // In operator mode this sets the current staff id; in the other modes it changes
                // nothing beyond the date.
                GetOnLineQuery(userId, queryModel);

                // These adjustments mirror the local filters. A merged check clears the user id,
                // and an exclusion passes the current user as `ExcludeUserId`.
                if (ShiftParm.ShiftType == ShiftExchangeType.Operator)
                {
                    if (isShiftMergeOtherOperator)
                    {
                        queryModel.UserId = 0;
                    }
                    if (isExcludeCurrentUser)
                    {
                        queryModel.ExcludeUserId = userId;
                    }
                }
                return ROMSettlementShiftProxy.Instance.IsExistsShiftExchangeData(queryModel);
            }

            return false;
        }

        /// <summary>
        /// 获取历史班次是否存在联机交易
        /// </summary>
        /// <param name="isDaysettle">是否日结时的判定</param>
        public bool HasHistoryShiftTransaction(bool isDaysettle)
        {
            // Computer mode returns false at once, before any start time is looked up.
            var shiftType = ShiftParm.ShiftType;
            if (shiftType == ShiftExchangeType.Computer)
            {
                return false;
            }

            var userId = (int)ServiceContext.Current.User.StaffId;

            ShiftQueryPModel queryModel = new ShiftQueryPModel();
            queryModel.SettlementId = 0;
            queryModel.UserId = 0;

            // With settlement id 0, `GetStartShiftTime` takes its configured or bill-based path
            // and never reads a stored begin time.
            DateTime operatDate = GetStartShiftTime(shiftType, userId, 0);

            switch (shiftType)
            {
                // During day settlement the operator query covers all users; otherwise only the
                // current user. Both use the shift start as `LastShiftDateTime`.
                case ShiftExchangeType.Operator:
                    if (!isDaysettle)
                    {
                        queryModel.UserId = userId;
                    }
                    queryModel.LastShiftDateTime = operatDate;
                    break;
                case ShiftExchangeType.PointInTime:
                    queryModel.LastShiftDateTime = operatDate;
                    break;
                case ShiftExchangeType.Computer:
                    queryModel.LastShiftDateTime = operatDate;
                    break;
            }
            // The online service decides whether data exists after `LastShiftDateTime`.
            return ROMSettlementShiftProxy.Instance.IsExistsShiftExchangeData(queryModel);
        }

        #endregion

        #region 查找交接班记录
        /// <summary>
        /// 查找交接班
        /// </summary>
        /// <returns></returns>
        public List<ShiftCasherViewModel> FindShiftCasherList(DateTime businessDate)
        {
            // This lists saved handovers for one business date in order of creation. The inner
            // join to `staff` drops any log whose creator has no staff row. The date is written
            // into the SQL as yyyy-MM-dd text.
            var sql = $@"
-- 收银员交班信息
-- 查找已经交班的收银员
SELECT 
    sl.settlement_log_id AS SettlementLogId,
    sl.created_by AS UserId,
    u.staff_name AS UserName,
    u.staff_serial AS LoginName,
    sl.Cashiers,
    sl.created_on AS SettlementTime,
    sl.settlement_type AS ShiftType,
    sl.ip as IP,
    sl.estimated_amount as EstimatedAmount,
    sl.terminal_id as TerminalId
-- , sl.estimated_amount_detail as EstimatedAmountDetail
FROM settlement_log sl
    INNER JOIN staff u ON sl.created_by = u.staff_id
WHERE sl.status_code=1 AND business_date='{businessDate.ToString("yyyy-MM-dd")}'
ORDER BY sl.created_on";

            // A null table gives an empty list, so callers can always iterate the result.
            var dataTable = IData.ExecuteDataTable(sql);
            if (dataTable == null) return new List<ShiftCasherViewModel>();

            return dataTable.ToList<ShiftCasherViewModel>();
        }

        /// <summary>
        /// 查找交接班
        /// </summary>
        /// <returns></returns>
        public ShiftCasherViewModel FindShift(long settlementLogId)
        {
            // This is the same projection as the list query, restricted to one settlement log id
            // and one row.
            var sql = $@"
-- 收银员交班信息
-- 查找已经交班的收银员
SELECT 
    sl.settlement_log_id AS SettlementLogId,
    sl.created_by AS UserId,
    u.staff_name AS UserName,
    u.staff_serial AS LoginName,
    sl.Cashiers,
    sl.created_on AS SettlementTime,
    sl.settlement_type AS ShiftType,
    sl.ip as IP,
    sl.estimated_amount as EstimatedAmount,
    sl.terminal_id as TerminalId
-- , sl.estimated_amount_detail as EstimatedAmountDetail
FROM settlement_log sl
    INNER JOIN staff u ON sl.created_by = u.staff_id
WHERE sl.status_code=1 AND sl.settlement_log_id='{settlementLogId}' LIMIT 1";

            var dataTable = IData.ExecuteDataTable(sql);
            // A null table or no matching row both give null.
            if (dataTable == null) return null;

            var list = dataTable.ToList<ShiftCasherViewModel>();

            return list.FirstOrDefault();
        }
        #endregion

        /// <summary>
        /// 获取班次开始时间
        /// </summary>
        /// <param name="shiftExchangeType"></param>
        /// <param name="userId"></param>
        /// <param name="settlementLogId"></param>
        /// <returns></returns>
        public DateTime GetStartShiftTime(ShiftExchangeType shiftExchangeType, int userId, long settlementLogId)
        {
            // `DateTime.MinValue` stands for no start time and is what the method returns when
            // nothing is found.
            DateTime dateTime = DateTime.MinValue;
            // For a saved handover, the stored `begin_settle_time` wins. If it is missing,
            // `MinValue` or `Consts.NullDateTime`, the previous handover's time is used instead.
            if (settlementLogId > 0)
            {
                string strBaseSQL = $@"SELECT begin_settle_time FROM settlement_log WHERE settlement_log_id={settlementLogId}";
                dateTime = IData.ExecuteScalar(strBaseSQL).ToDateTime(DateTime.MinValue);
                if (dateTime == DateTime.MinValue || dateTime == Consts.NullDateTime)
                {
                    return GetDefaultStartShiftTime(shiftExchangeType, userId, settlementLogId);
                }
                return dateTime;
            }

            // 判断开始时间是否非系统设置为自动从上一班次时间开始进行统计（1：上一班次、2：上交班时间）
            if (ShiftParm.ShiftBeginTimeType == ShiftExchangeTimeType.LastShift)
            {
                // When configuration says the shift starts at the last handover, the latest
                // `settlement_log` time for this mode is used.
                return GetDefaultStartShiftTime(shiftExchangeType, userId, settlementLogId);
            }

            // 默认按上交班时间进行统计
            string billDateSql = @"SELECT MIN(bill_date) FROM consumption WHERE settlement_log_id=0 AND consumption_status=99 AND status_code=1 ";
            // Otherwise the start is the earlier of the oldest unsettled local bill and the online
            // start time, ignoring either when it is `MinValue`. For example, a local bill at
            // 10:00 and an online start at 09:30 give 09:30. If neither exists, the result stays
            // `MinValue`.
            if (shiftExchangeType == ShiftExchangeType.Operator)
            {
                billDateSql += $" AND created_by ={userId} ";
                var onlineStartTime = ROMSettlementShiftProxy.Instance.GetStartShiftExchangeDateTime(userId, 0);
                dateTime = IData.ExecuteScalar(billDateSql).ToDateTime(DateTime.MinValue);
                List<DateTime> dtList = new List<DateTime>();
                if (onlineStartTime != DateTime.MinValue) dtList.Add(onlineStartTime);
                if (dateTime != DateTime.MinValue) dtList.Add(dateTime);
                if (dtList.Count > 0)
                {
                    dateTime = dtList.Min();
                }
            }
            else if (shiftExchangeType == ShiftExchangeType.Computer)
            {
                // Computer mode filters bills by the requesting terminal, and asks the online
                // service by terminal instead of by user.
                billDateSql += $" AND terminal_id={ServiceContext.Current.RequestTerminal.TerminalId} ";
                var onlineStartTime = ROMSettlementShiftProxy.Instance.GetStartShiftExchangeDateTime(0, ServiceContext.Current.RequestTerminal.TerminalId);
                dateTime = IData.ExecuteScalar(billDateSql).ToDateTime(DateTime.MinValue);
                List<DateTime> dtList = new List<DateTime>();
                if (onlineStartTime != DateTime.MinValue) dtList.Add(onlineStartTime);
                if (dateTime != DateTime.MinValue) dtList.Add(dateTime);
                if (dtList.Count > 0)
                {
                    dateTime = dtList.Min();
                }
            }
            else if (shiftExchangeType == ShiftExchangeType.PointInTime)
            {
                // Point-in-time mode does not look at bills and always uses the last handover
                // time.
                dateTime = GetDefaultStartShiftTime(shiftExchangeType, userId, settlementLogId);
            }

            // `Consts.NullDateTime` is normalized, so callers only ever see `DateTime.MinValue`
            // for an absent time.
            if (dateTime == Consts.NullDateTime)
            {
                dateTime = DateTime.MinValue;
            }
            return dateTime;
        }

        /// <summary>
        /// 获取配置的开始交班时间
        /// </summary>
        /// <param name="shiftExchangeType"></param>
        /// <param name="userId"></param>
        /// <param name="settlementLogId"></param>
        /// <returns></returns>
        private DateTime GetDefaultStartShiftTime(ShiftExchangeType shiftExchangeType, int userId, long settlementLogId)
        {
            // This takes the newest handover of the same type. `{0}` is replaced with the optional
            // filters built below, while the values still go in as parameters.
            string strSQL = @"
SELECT created_on FROM settlement_log WHERE settlement_type = @shiftExchangeType {0}   
ORDER BY created_on DESC 
LIMIT 0,1";
            ParameterCollection parameters = new ParameterCollection();
            parameters.Add("@shiftExchangeType", (int)shiftExchangeType);
            string strWhere = "";

            // Only operator mode limits the lookup to handovers made by the given user.
            if (shiftExchangeType == ShiftExchangeType.Operator)
            {
                strWhere += " AND created_by = @userId ";
                parameters.Add("@userId", userId);
            }

            // With a settlement id, only handovers created before that one count, which yields the
            // handover that preceded it.
            if (settlementLogId > 0)
            {
                strWhere += "  AND created_on < (SELECT created_on FROM settlement_log where settlement_log_id = @settlementLogId)";
                parameters.Add("@settlementLogId", settlementLogId);
            }

            strSQL = string.Format(strSQL, strWhere);

            // If no row matches, the `MinValue` fallback passed to `ToDateTime` is returned.
            return IData.ExecuteScalar(strSQL, parameters).ToDateTime(DateTime.MinValue);
        }

        /// <summary>
        /// 获取每一个员工的最后交班的时长
        /// </summary>
        /// <param name="shiftExchangeType"></param>
        /// <returns></returns>
        public Dictionary<int, DateTime> GetLastShiftTimeForAllUsers(ShiftExchangeType shiftExchangeType)
        {
            Dictionary<int, DateTime> result = new Dictionary<int, DateTime>();
            // Grouping gives one row per creator with that creator's latest handover of the given
            // type, so each staff id is added to the dictionary once.
            string strSQL = @"
SELECT created_by,MAX(created_on) FROM settlement_log   WHERE settlement_type = @shiftExchangeType  
GROUP BY created_by ";
            ParameterCollection parameters = new ParameterCollection();
            parameters.Add("@shiftExchangeType", (int)shiftExchangeType);
            var dt = IData.ExecuteDataTable(strSQL, parameters);
            foreach (DataRow dr in dt.Rows)
            {
                result.Add(dr[0].ToInt(), dr[1].ToDateTime(DateTime.MinValue));
            }
            return result;
        }

        /// <summary>
        /// 获取登入的收银员员工单
        /// </summary>
        /// <returns></returns>
        public string GetNoShiftCasher()
        {
            string serializes = String.Empty;
            string strCasher = string.Empty;
            ParameterCollection param = new ParameterCollection();
            // This lists distinct staff serial and name pairs for consumption rows with
            // `status_code` 1. The `IFNULL` tests keep rows that lack a settlement log id and do
            // have a creator.
            serializes = @"SELECT DISTINCT u.staff_serial, u.staff_name
                    FROM 
                    (
                        SELECT settlement_log_id, created_by  FROM consumption WHERE status_code = 1   
#UNION ALL
#                        SELECT settlement_log_id, created_by FROM member_recharge WHERE status_code = 1
                    ) t
                    INNER JOIN `staff` u ON t.created_by = u.staff_id
                    WHERE IFNULL(t.settlement_log_id,'')='' AND IFNULL(t.created_by,'')!=''
                    ";
            var dt = IData.ExecuteDataTable(serializes, param);
            // With no rows the method returns an empty string.
            if (dt != null && dt.Rows.Count > 0)
            {
                var name = new List<string>();
                foreach (DataRow row in dt.Rows)
                {
                    // Each entry is formatted as serial[name], and entries are joined with commas,
                    // for example "A01[X],A02[Y]".
                    name.Add($"{row["staff_serial"]}[{row["staff_name"]}]");
                }
                strCasher = string.Join(",", name);
            }
            return strCasher;
        }
    }
}
