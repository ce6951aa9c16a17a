/*
 * Loads one business day's or a date range's settlement data (bills, their payments, dining orders
 * and ordered dishes), records a shift handover from it, and builds a handover report model. Each
 * constructor calls GetSettlementBusinessData and then SetBusinessData, which trims payments,
 * dining orders and dishes down to the loaded bills, so a constructor must finish before
 * ExecuteShiftExchange or GetReplaceShiftModel reads the lists. ExecuteShiftExchange narrows the
 * bills by the configured shift type and totals them with any recharge data. It then writes a
 * settlement log, its child rows and a bill update in one transaction and returns the new log id.
 * The lookup properties cache staff, dish and table lists for the life of the instance.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Business.Infrastructure;
using System;
using System.Collections.Generic;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.DTO.Business;
using DALLALIN.RMS.Infrastructure;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business
{
    public partial class ShiftExchange : BaseBiz
    {

        #region dataList

        /// <summary>
        /// Each lookup property in this region loads its list on first read and keeps it for the
        /// life of the instance, so later changes in the store are not seen by the same object.
        /// </summary>
        private List<DALLALIN.RMS.DTO.DataModel.DishInfo> _dishes;
        public List<DALLALIN.RMS.DTO.DataModel.DishInfo> Dishes
        {
            get { if (_dishes == null) _dishes = DishBiz.Instance.FindAllDishListWithAllWithOutCache(); return _dishes; }
        }

        private List<DALLALIN.RMS.DTO.DataModel.DishTypeInfo> _dishTypes;
        /// <summary>
        /// 所有菜式类别
        /// </summary>
        public List<DALLALIN.RMS.DTO.DataModel.DishTypeInfo> DishTypes
        {
            get { if (_dishTypes == null) _dishTypes = DishCategoryBiz.Instance.FindDishTypesList(); return _dishTypes; }
        }

        private List<DALLALIN.RMS.DTO.DataModel.BiDepartmentArchivesInfo> _departments;
        public List<DALLALIN.RMS.DTO.DataModel.BiDepartmentArchivesInfo> Departments
        {
            get { if (_departments == null) _departments = DishDepartmentBiz.Instance.FindProduceDepartmentList(); return _departments; }
        }

        /// <summary>
        /// Users is what AddCasher and GetReplaceShiftModel search to turn a staff id into a
        /// display name.
        /// </summary>
        private List<DALLALIN.RMS.DTO.DataModel.StaffInfo> _users;
        public List<DALLALIN.RMS.DTO.DataModel.StaffInfo> Users
        {
            get { if (_users == null) _users = StaffBiz.Instance.FindStaffList(); return _users; }
        }

        private List<DALLALIN.RMS.DTO.DataModel.DiningTableInfo> _diningTables;
        public List<DALLALIN.RMS.DTO.DataModel.DiningTableInfo> DiningTables
        {
            get { if (_diningTables == null) _diningTables = TableBiz.Instance.FindDiningTableList(); return _diningTables; }
        }

        private List<DALLALIN.RMS.DTO.DataModel.PaymentPatternInfo> _paymentTypes;
        public List<DALLALIN.RMS.DTO.DataModel.PaymentPatternInfo> PaymentTypes
        {
            get { if (_paymentTypes == null) _paymentTypes = PaymentPatternBiz.Instance.FindAllPaymentPatternList(); return _paymentTypes; }
        }

        private List<DALLALIN.RMS.DTO.DataModel.DishPortionsInfo> _dishUnits;
        public List<DALLALIN.RMS.DTO.DataModel.DishPortionsInfo> DishUnits
        {
            get { if (_dishUnits == null)_dishUnits = DishDealBiz.Instance.FindDishPortionsList(); return _dishUnits; }
        }

        //所有账单
        private List<ConsumptionShitfExchangeDTO> _listConsumption;
        //所有账单付款
        private List<ConsumptionPaymentShitfExchangeDTO> _listConsumptionPayment;
        //堂食账单订单
        private List<DiningOrderShitfExchangeDTO> _listDiningOrder;
        //订单菜品
        private List<OrderDishShitfExchangeDTO> _listOrderDish;

        /// <summary>
        /// Set only by the date-range constructor; objects built by the other two constructors
        /// leave it null.
        /// </summary>
        public List<DrpCardTypeChargeSale> _CardTypeCharge;
        /// <summary>
        /// Copied from the loaded settlement data in SetBusinessData.
        /// </summary>
        public long _lastSettlementLogId;
        /// <summary>
        /// Set only by the constructor that takes a settlement id.
        /// </summary>
        public long _settlementLogId;
        private DateTime _businessDate;
        private DateTime _endBusinessDate;
        /// <summary>
        /// The time-span and floor ids are set only by the date-range constructor and stay 0
        /// otherwise.
        /// </summary>
        private int _businessTimespanId;
        private int _floorId;

        /// <summary>
        /// Filters by DishProperty: DishAndPackageMain drops 5, Dish drops 2, any other query type
        /// drops both. Example: properties {1,2,5} give {1,2}, {1,5} and {1} respectively.
        /// </summary>
        private List<OrderDishShitfExchangeDTO> GetOrderDishDatas(List<OrderDishShitfExchangeDTO> dishes, SaleReportDishQueryType saleReportDishQueryType)
        {
            if (saleReportDishQueryType == SaleReportDishQueryType.DishAndPackageMain)
                return dishes.FindAll(o => o.DishProperty != 5);
            else if (saleReportDishQueryType == SaleReportDishQueryType.Dish)
                return dishes.FindAll(o => o.DishProperty != 2);
            else
                return dishes.FindAll(o => o.DishProperty != 2 && o.DishProperty != 5);
        }

        #endregion

        /// <param name="isShiftExchange">是否交班：包含交班没经过（交班结算）的账单</param>
        public ShiftExchange(DateTime businessDate, bool isShiftExchange)
        {
            // The single-day constructor uses the same date as both start and end of the range.
            _businessDate = businessDate;
            _endBusinessDate = businessDate;


            //如果传入的营业可以等于当前营业日，
            //那么就不取已经清理的数据（即不取settlement_log_id<>0的账单）
            DateTime currentBusinessDate = BusinessSettingBiz.Instance.CurrentBusinessDate;
            // Only the Date parts are compared, so the time of day in either value does not change
            // the result.
            bool beforeSync = currentBusinessDate.Date != businessDate.Date;
            SettlementDataDTO dto = GetSettlementBusinessData(businessDate, businessDate, beforeSync, false, null);
            SetBusinessData(dto);

            // Applied after SetBusinessData, so the payments, dining orders and dishes of dropped
            // bills stay in their lists; only bills with SettlementLogId <= 0 remain.
            if (isShiftExchange)
            {
                _listConsumption = _listConsumption.FindAll(o => o.SettlementLogId <= 0);
            }
        }

        public ShiftExchange(DateTime beginBusinessDate, DateTime endBusinessDate, int businessTimespanId, int floorId
            , bool isShiftExchange, bool isDataManage = false, List<long> dataManageConsumptionIds = null)
        {
            _businessDate = beginBusinessDate;
            _endBusinessDate = endBusinessDate;
            _businessTimespanId = businessTimespanId;
            _floorId = floorId;

            //如果传入的营业可以等于当前营业日，
            //那么就不取已经清理的数据（即不取settlement_log_id<>0的账单）
            DateTime currentBusinessDate = BusinessSettingBiz.Instance.CurrentBusinessDate;
            // Stays true unless start, end and the current business date fall on the same day. For
            // example, a range of yesterday to today keeps it true.
            bool beforeSync = true;
            if (_businessDate.Date == _endBusinessDate.Date && _businessDate.Date == currentBusinessDate.Date)
            {
                beforeSync = false;
            }
            SettlementDataDTO dto = GetSettlementBusinessData(beginBusinessDate, endBusinessDate, beforeSync, isDataManage, dataManageConsumptionIds);
            SetBusinessData(dto);

            if (isShiftExchange)
            {
                _listConsumption = _listConsumption.FindAll(o => o.SettlementLogId <= 0);
            }


            // Starts as an empty list and any failure from the proxy is swallowed, so construction
            // still succeeds with no card-charge rows.
            _CardTypeCharge = new List<DrpCardTypeChargeSale>();
            try
            {
                _CardTypeCharge = ROMSettlementShiftProxy.Instance.GetCardTypeChargeList(beginBusinessDate, endBusinessDate);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Loads by an existing settlement log id and applies no unsettled-bill filter.
        /// </summary>
        public ShiftExchange(long settlementId)
        {
            var dto = GetSettlementBusinessData(settlementId);
            SetBusinessData(dto);
            _settlementLogId = settlementId;
        }
        /// <summary>
        /// Treats null and zero-count lists alike.
        /// </summary>
        public bool IsEmptyList(System.Collections.IList list)
        {
            return list == null || list.Count < 1;
        }
        /// <summary>
        /// Returns the new settlement log id, or 0 when nothing was recorded. With enableTran false
        /// no transaction is opened, committed or rolled back here, so the caller must own it.
        /// </summary>
        public long ExecuteShiftExchange(ShiftExchangeDTO model, ROMShiftDTO romModel, bool enabledFilterNoData = false, bool enableTran = true)
        {
            // FindAll returns new lists, so narrowing this local never changes the instance's
            // _listConsumption.
            var listConsumption = _listConsumption;
            List<ShiftDirectDishSale> listDirect = new List<ShiftDirectDishSale>();
            // Operator mode keeps one cashier's bills unless MergeOtherOperator is set.
            // PointInTime keeps one computer's bills. Any other type keeps bills by date window.
            if (ShiftParm.ShiftType == ShiftExchangeType.Operator)
            {
                if (model.MergeOtherOperator)
                {
                    //直接菜只区分日期就可以
                    listDirect = GetDirectDish(0, FiterType.LoginName, model.PrintBillId);
                }
                else
                {
                    listConsumption = listConsumption.FindAll(o => o.OperatorId == model.CasherStaffId);
                    listDirect = GetDirectDish(model.CasherStaffId, FiterType.LoginName, model.PrintBillId);
                }
            }
            else if (ShiftParm.ShiftType == ShiftExchangeType.PointInTime)
            {
                listConsumption = listConsumption.FindAll(o => o.ComputerId == model.ComputerId);
                listDirect = GetDirectDish(model.ComputerId, FiterType.ComputerCode, model.PrintBillId);
            }
            else
            {
                // When Start is set, the window opens five days earlier. For example, Start 10th
                // 08:00 gives bills after 5th 08:00 up to End. The MinValue guard matters because
                // AddDays(-5) on DateTime.MinValue would throw.
                DateTime lastDayEndDate = model.Start;
                if (model.Start != DateTime.MinValue)
                {
                    lastDayEndDate = model.Start.AddDays(-5);
                }
                listConsumption = listConsumption.FindAll(o => o.BillDate > lastDayEndDate && o.BillDate <= model.End);
                listDirect = GetDirectDish(0, FiterType.None, model.PrintBillId);
            }

            //如果不记录空交班则若无数据直接返回0
            if (enabledFilterNoData && IsEmptyList(listConsumption))
            {
                // With no bills, the handover still proceeds when the recharge model reports shift
                // data.
                if (romModel == null || !romModel.HasShiftData())
                {
                    return 0;
                }
            }

            // Sums PaymentMoney of every expected per-payment-method amount, and stays 0 when the
            // list is null.
            decimal estimatedTotal = 0.00m;
            if (model.ShiftPatternAmountList != null)//交班预计金额之和
            {
                estimatedTotal = model.ShiftPatternAmountList.List.Sum(o => o.PaymentMoney);
            }

            DateTime start = model.Start;
            // A missing start falls back to the earliest bill date, or to now when there are no
            // bills. It is then clamped so BeginSettleTime is never after SettlementTime.
            if (start == DateTime.MinValue) //上班或清机(获取账单中营业日最小的账单号)
            {
                if (listConsumption.Count > 0)
                {
                    start = listConsumption.Min(t => t.BillDate);
                }
                else
                {
                    start = RMSDateTime.Now;
                }
            }
            if (start > model.End)
            {
                start = model.End;
            }
            //保存交班记录
            SettlementLogInfo settleLog = new SettlementLogInfo()
            {
                SettlementTime = model.End,
                UserName = model.OperatorLoginName,
                Ip = ServiceContext.Current.RequestTerminal.IP,
                TerminalId = ServiceContext.Current.RequestTerminal.TerminalId,
                BusinessDate = model.BusinessDate,
                SettlementType = (int)ShiftParm.ShiftType,
                BeginSettleTime = start,
                CreatedBy = model.OperatorLoginName,
                CreatedOn = RMSDateTime.Now,
                StatusCode = 1,
                EstimatedAmount = estimatedTotal,
                SyncStatus = 0,
                SettlementLogId = SnowFlakeUtil.GetId()
            };
            // Example: bills of 100 and 50 plus a recharge of 200 and deposits of 300 paid with
            // 100 returned give 100+50+200+200 = 550.
            decimal totalMoney = 0.0m;

            //总金额：账单金额 + 充值金额 + 发卡金额 + 调整金额
            List<string> cashers = new List<string>();
            //交班账单
            if (listConsumption.Count > 0)
            {
                foreach (ConsumptionShitfExchangeDTO o in listConsumption)
                {
                    totalMoney += o.ConsumptionAmount;
                    // AddCasher de-duplicates by display name.
                    AddCasher(cashers, o.OperatorId);
                }
            }
            // TotalSize counts bills plus recharge ids, credit ids and deposit-receipt ids.
            // Deposit-return ids are not counted.
            settleLog.TotalSize = listConsumption.Count;
            string sqlROM = string.Empty;
            if (romModel != null)
            {
                totalMoney += romModel.RechargeAmout +
                        romModel.SendCardAmout + romModel.AdjustAmout
                        + romModel.RechargeCostAmount;
                totalMoney += romModel.OnlineSltRechargeAmout;
                totalMoney += romModel.PayROMCreditAmount;//期初欠款还款金额
                // Deposits enter as a net amount: payments minus returns.
                totalMoney += romModel.DepositPaymentAmount - romModel.DepositReturnAmount;

                romModel.ListCreatedBy.ForEach(userId => AddCasher(cashers, userId));
                romModel.ListBookDepositCreatedBy.ForEach(userId => AddCasher(cashers, userId));

                settleLog.TotalSize += romModel.ListRechargeIds.Count;
                settleLog.TotalSize += romModel.ListCreditId.Count;
                settleLog.TotalSize += romModel.ListBookReceiveDepositIds.Count;//预付金额，归为预增记录
            }
            // In operator mode with no resolvable cashier, the operator login is added so the log
            // still lists one.
            if (cashers.Count == 0 && ShiftParm.ShiftType == ShiftExchangeType.Operator)
            {
                AddCasher(cashers, model.OperatorLoginName);
            }

            settleLog.TotalMoney = totalMoney;
            settleLog.Cashiers = string.Join(",", cashers);

            //不记录交班时对应的更新交班记录，防止连续多次交班
            if (!model.IsRecordEmpty && settleLog.TotalSize == 0)
            {
                return 0;
            }
            // With recharge data, the ROM SQL runs on the RZB connection, so a distributed XA
            // transaction spans both databases. Otherwise a local transaction on DataManager is
            // used.
            bool handleROM = romModel != null && romModel.HasShiftData();
            TransactionManager tm = null;
            try
            {
                if (enableTran)
                {
                    if (handleROM)
                    {
                        tm = DbUtil.GetTransactionManager();
                        tm.XAStart();
                    }
                    else
                    {
                        DbUtil.DataManager.BeginTransaction();//开启事务
                    }
                }
                // The log row is created first so every child row and the bill update can carry
                // its id.
                base.GetRepository<SettlementLogInfo>().Create(settleLog);

                // The id comes from SnowFlakeUtil when the object is built, not from the database,
                // so it is known before the insert.
                long settleLogId = settleLog.SettlementLogId;

                if (model.ShiftPatternAmountList != null)//交班预计金额之和
                {
                    //交班结算方式备份

                    model.ShiftPatternAmountList.List.ForEach(o =>
                    {
                        // Stamps the caller's own list items in place with the log id and status 1
                        // before the bulk create.
                        o.SettlementLogId = settleLogId;
                        o.StatusCode = 1;
                    });

                    base.GetRepository<SettlementEstimatedPayInfo>().Create(model.ShiftPatternAmountList.List);
                }
                if (romModel != null && romModel.HasShiftData())
                {
                    List<int> listBookDepositIds = new List<int>();
                    listBookDepositIds.AddRange(romModel.ListBookReceiveDepositIds);
                    listBookDepositIds.AddRange(romModel.ListBookReturnDepositIds);
                    // Deposit receipt and return ids are merged into one list. The SQL is only
                    // built here and runs later on the RZB connection.
                    sqlROM = ROMSettlementShiftProxy.Instance.GetShiftSQL(ShopConfig.Instance.ShopOrg
                        , romModel.ListRechargeIds, romModel.ListCreditId, listBookDepositIds, romModel.ListCreditDetailIds, settleLog.SettlementLogId);
                }
                //更新交班标识

                List<string> listUpdate = new List<string>();
                listConsumption.ForEach(t => listUpdate.Add(t.ConsumptionId.ToString()));

                string sql = string.Empty;
                if (listUpdate.Count > 0)
                {
                    // Stamps every narrowed bill with the new log id and resets sync_status to 0.
                    // Stamped bills then fail the SettlementLogId <= 0 filter on later handovers.
                    sql = string.Format("UPDATE consumption SET settlement_log_id='{0}',sync_status=0 WHERE consumption_id IN({1});", settleLog.SettlementLogId, string.Join(",", listUpdate));
                }
                listUpdate.Clear();
                
                // Records model.End as LastSettleDatetime for the staff member on the current
                // service context, not for the cashier whose bills were settled.
                UserInfo userInfo = new UserInfo()
                {
                    StaffId = (int)ServiceContext.Current.User.StaffId,
                    LastSettleDatetime = model.End
                };
                if (userInfo != null)
                {
                    UserBiz.Instance.UpdateUser(userInfo, "LastSettleDatetime");
                }

                if (!string.IsNullOrWhiteSpace(sql))
                {
                    // Runs inside the same transaction as the log insert, so a failure here also
                    // rolls back the log row.
                    DbUtil.DataManager.IData.ExecuteNonQuery(sql);
                }
                if (listDirect != null && listDirect.Count > 0)
                {
                    // Each direct-dish sale becomes a log row tied to this settlement, with LogId
                    // 0 and status 1.
                    var directLogs = listDirect
                        .Select(d => new SettlementDirectDishLog()
                        {
                            DishId = d.DishId,
                            DishSaleNum = d.DishSaleNum,
                            LastSaleNum = d.LastSaleNum,
                            LogId = 0,
                            SettlementLogId = settleLog.SettlementLogId,
                            StatusCode = 1,
                            UnitId = d.UnitId,
                        })
                        .ToList();
                    base.GetRepository<SettlementDirectDishLog>().Create(directLogs);
                }
                if (!string.IsNullOrWhiteSpace(sqlROM))
                {
                    DbUtil.DataManagers.RZB.IData.ExecuteNonQuery(sqlROM);
                }
                if (enableTran)
                {
                    if (handleROM)
                    {
                        tm.XACommit();
                    }
                    else
                    {
                        DbUtil.DataManager.CommitTransaction();//提交事务
                    }
                }
            }
            catch (Exception exc)
            {
                if (enableTran)
                {
                    // Pools are cleared before the rollback, and the exception is rethrown to the
                    // caller.
                    DbUtil.ClearPools(exc);

                    if (handleROM)
                    {
                        tm.XARollback();
                    }
                    else
                    {
                        DbUtil.DataManager.RollbackTransaction();//回滚事务
                    }
                }
                throw exc;
            }

            // Everything from here on runs after commit, so an exception from logging or the
            // summary reaches the caller even though the handover is already saved.
            LogUtil.WriteBizLog(string.Format("交班开始【收银员登录ID：{0}；开始时间：{1}；结束时间：{2}；当前营业日：{3}"
                , ShiftParm.ShiftType == ShiftExchangeType.Operator ? UserBiz.Instance.GetUserNameById(model.OperatorLoginName) : string.Empty
                , model.Start, model.End, model.BusinessDate));
            // PointInTime uses the computer id and Operator uses the cashier id. Any other type
            // summarises with 0 and no filter.
            int userId = 0;
            FiterType filterType = FiterType.None;
            if (ShiftParm.ShiftType == ShiftExchangeType.PointInTime)
            {
                userId = model.ComputerId;
                filterType = FiterType.ComputerCode;
            }
            else if (ShiftParm.ShiftType == ShiftExchangeType.Operator)
            {
                userId = model.CasherStaffId;
                filterType = FiterType.LoginName;
            }

            DailySummaryDataSource dailyReportModel = new DailySummaryDataSource();
            // Fills dailyReportModel, whose bill count and real and virtual amounts form the POS
            // log text.
            GetConsumptionSummary(userId, filterType, dailyReportModel);
            OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.ShiftExchange, new OperationLogViewModelNew()
            {
                OperationDetail = string.Format("交易笔数合计：{0} 营收金额合计：{1} 非营收金额合计：{2}",
dailyReportModel.DrpBillCount, CommonUtil.DecimalFormat(dailyReportModel.DrpFactAmount), CommonUtil.DecimalFormat(dailyReportModel.DrpVirtualAmount)),
                BillSerial = string.Empty,
            }, false);
            LogUtil.WriteBizLog("交班结束");
            return settleLog.SettlementLogId;
        }

        /// <summary>
        /// Staff ids with no match in Users are ignored. Two staff members sharing a display name
        /// appear once.
        /// </summary>
        private void AddCasher(List<string> cashers, int userId)
        {
            var userInfo = Users.Find(o => o.StaffId == userId);
            if (userInfo == null)
            {
                return;
            }
            string name = userInfo.StaffDisplayName;
            if (!cashers.Contains(name))
            {
                cashers.Add(name);
            }
        }

        /// <summary>
        /// Keeps a payment or dining order only if its ConsumptionId is among the loaded bills. It
        /// keeps a dish only if its DiningOrderId matches a kept dining order, so the dishes depend
        /// on the dining-order filter running first. Each filter scans the bill or order list per
        /// row.
        /// </summary>
        private void SetBusinessData(SettlementDataDTO model)
        {
            _listConsumption = model.ListConsumption;
            _listConsumptionPayment = model.ListConsumptionPayment.FindAll(m =>
                _listConsumption.Exists(n => n.ConsumptionId == m.ConsumptionId)
            );
            _listTakeouts = model.TakeoutStatistics;
            _listDiningOrder = model.ListDiningOrder.FindAll(m =>
                _listConsumption.Exists(n => n.ConsumptionId == m.ConsumptionId
                ));


            _listOrderDish = model.ListOrderDish.FindAll(m =>
            _listDiningOrder.Exists(n => n.OrderId == m.DiningOrderId));

            _listTakeouts = model.TakeoutStatistics;

            _lastSettlementLogId = model.LastSettlementLogId;
        }

        /// <summary>
        /// Builds report data from the loaded lists without writing anything. Operator uses userId
        /// with the LoginName filter. Any other type falls through to the computer id with the
        /// ComputerCode filter.
        /// </summary>
        public SettlementShiftDataSource GetReplaceShiftModel(ShiftExchangeType type, int userId, int coumpuerId, long printBillId)
        {
            SettlementShiftDataSource oResult = new SettlementShiftDataSource();

            int qType = 0;
            FiterType filterType = FiterType.None;
            if (type == ShiftExchangeType.Operator)
            {
                qType = userId;
                filterType = FiterType.LoginName;
            }
            else if (type == ShiftExchangeType.Operator)
            {
                qType = userId;
                filterType = FiterType.None;
            }
            else
            {
                qType = coumpuerId;
                filterType = FiterType.ComputerCode;
            }

            //收银统计
            oResult.SltCashier = GetCashier(qType, filterType);

            //分部门销售统计
            oResult.DepartmentList = GetDepartmentSalesSummary(qType, filterType, SaleReportDishQueryType.DishAndPackageMain);


            List<ShiftPattern> listCashFact;
            List<ShiftPattern> listCashVritual;


            // The two out lists split the per-method cash totals into real and virtual payments,
            // which are stored next to the combined list.
            oResult.CashConsumptionList = GetConsumptionCashList(qType, filterType, out listCashFact, out listCashVritual);
            oResult.CashFactConsumptionList = listCashFact;
            oResult.CashVritualConsumptionList = listCashVritual;

            //直接菜
            oResult.DirectDishList = GetDirectDish(qType, filterType, printBillId);
            //账单统计
            GetConsumptionSummaryInfo(qType, filterType, oResult);

            //退款统计
            GetReturnMoneySummary(qType, filterType, oResult);
            // The display name is looked up by userId whatever the type, and SltUser stays unset
            // when no staff matches.
            var userInfo = Users.Find(o => o.StaffId == userId);

            if (userInfo != null)
            {
                oResult.SltUser = userInfo.StaffDisplayName;
            }

            oResult.DiscountSchemeList = GetDiscountSchemeList(qType, filterType, SaleReportDishQueryType.DishAndPackageMain);
            // Both totals are summed from the discount-scheme rows just built, so they are 0 when
            // the list is empty.
            oResult.DrpDiscountSchemeTotalNum = oResult.DiscountSchemeList.Sum(m => m.DrpDiscountSchemeNum);
            oResult.DrpDiscountSchemeTotalAmount = oResult.DiscountSchemeList.Sum(m => m.DrpDiscountSchemeAmount);

            return oResult;
        }
        /// <summary>
        /// Starts empty but is replaced by SetBusinessData in every constructor.
        /// </summary>
        private List<TakeoutStatisticsModel> _listTakeouts = new List<TakeoutStatisticsModel>();
        public List<ShiftDirectDishSale> _listDirectCache;
    }
}
