/*
 * Closes a store's business day. It checks the current and target business dates, force-closes
 * every open shift, and moves remaining orders to the new business date. It then writes
 * day_settlement rows and advances the current business date, all inside one local or XA
 * (distributed) transaction. The single and batch public entry points follow the same sequence: an
 * optional blocking database backup, then a snapshot of consumption data for external systems,
 * then the transactional step, then the snack order number fix, and finally posting the snapshot
 * outward. The automatic path reads the enable switch, the mode and the cutoff time from system
 * settings. It collects business dates that have no settlement record and picks single or batch
 * settlement. Every caller goes through the lazily created Instance, including the auto methods.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.Business.ExternalSystems;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.Business;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Services.ExternalSystems;
using static DALLALIN.RMS.Infrastructure.POSSystem;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// A stateless service apart from the singleton fields. Settlement state lives in the database,
    /// in BusinessSettingBiz.CurrentBusinessDate and in HttpClientUtil.ConcurrencyCount, which the
    /// internal methods change temporarily and restore in finally.
    /// </summary>
    public class DaySettlementService : BaseService
    {
        #region single object

        /// <summary>
        /// Created on first access to Instance and never replaced afterwards.
        /// </summary>
        private static DaySettlementService _instance;

        /// <summary>
        /// Uses double-checked locking. The outer null test skips the lock once the instance
        /// exists, and the inner test stops two threads that both passed the outer test from each
        /// creating an instance.
        /// </summary>
        public static DaySettlementService Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncObject)
                    {
                        if (_instance == null)
                        {
                            _instance = new DaySettlementService();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// A static initializer, so it is assigned before any code can reach the lock in Instance.
        /// </summary>
        private static object _syncObject = new object();

        #endregion

        #region 批量日结

        /// <summary>
        /// 进行批量日结
        /// </summary>
        /// <param name="businessDate">营业日期</param>
        /// <param name="serverDate">服务器时间</param>
        /// <param name="nextBusinessDate">转入营业日期</param>
        /// <param name="batchDate">继续日结日期</param>
        /// <param name="isContainOnlineData">是否包含在线订单</param>
        /// <returns></returns>
        public List<DateTime> BatchDaySettlement(DateTime businessDate, DateTime serverDate, DateTime nextBusinessDate, Dictionary<DateTime, string> batchDate, bool isContainOnlineData, bool isAutoDaySettle = false)
        {
            // Both variables are filled by PostConsumption2 before settlement and read by
            // PostConsumption2ExternalSys afterwards.
            DataTable consumptionDT; //营业数据
            ConsumptionExternalDTO currentConsumptionDTO; //业务日期的消费
            DataBaseBackupKeyValueCollect backupConfig = new DataBaseBackupKeyValueCollect();
            // The backup runs only when the backup_daysettlement_isauto setting equals "1"; any
            // other value skips it.
            if (((IDataDictionCollect)backupConfig)["backup_daysettlement_isauto"].Equals("1"))
            {
                Action doing = delegate
                {
                    SystemBiz.Instance.BackUpDataBase(false);
                };
                // EndInvoke right after BeginInvoke blocks until the backup finishes, so
                // settlement never starts while it is still running, and an exception from the
                // backup surfaces here.
                var doingResult = doing.BeginInvoke(null, null);
                doing.EndInvoke(doingResult);
            }

            consumptionDT = null;
            currentConsumptionDTO = null;
            // Runs before the internal settlement, while CurrentBusinessDate still holds the date
            // being closed. Its own catch swallows errors, so a failed snapshot leaves both
            // outputs null and the settlement continues.
            PostConsumption2(out consumptionDT, out currentConsumptionDTO);

            // Returns the business dates closed one by one, in the order of the batch cutoff
            // points.
            List<DateTime> retlist = BatchDaySettlementInteral(businessDate, serverDate, nextBusinessDate, batchDate, isContainOnlineData, isAutoDaySettle);

            // Runs only after the settlement transaction has finished, because an exception from
            // the internal call skips it.
            BusinessService.Instance.FixSnackOrderNumberForDaySettlement();

            // Errors while posting are logged inside the method and never stop the return of
            // retlist.
            PostConsumption2ExternalSys(consumptionDT, currentConsumptionDTO);

            return retlist;
        }

        /// <summary>
        /// Performs one settlement, forward or reverse. It validates first, outside any
        /// transaction. The transaction then force-closes shifts, moves data, inserts the record
        /// and notifies the offline side; after commit it updates the online business date and
        /// writes the POS log. Any failure inside the transaction rolls back, deletes the pending
        /// record and throws a BusinessException.
        /// </summary>
        private void DaySettlementInteral(DateTime businessDate, DateTime serverDate, DateTime nextBusinessDate, bool isContainOnlineData, DateTime startDateTime, DateTime endDateTime, ReasonInfo reason = null, bool isAutoDaySettle = false)
        {
            #region 设置环境变量

            LogUtil.WriteBizLog(string.Format("日结开始{0}",
               "【当前营业日期：" + businessDate +
               "；服务器时间：" + serverDate +
               "；转入营业日期：" + nextBusinessDate));

            bool isResettlement = false;
            // A target date earlier than the current business date means reverse settlement. Equal
            // dates fall into the forward branch and are rejected there.
            if (businessDate > nextBusinessDate)//反日结
            {
                isResettlement = true;
            }

            // serverDate must fall on the same calendar day as RMSDateTime.Now; only its time part
            // may differ.
            var currentDate = serverDate.Date;
            if (currentDate != RMSDateTime.Now.Date)
            {
                throw new BusinessException(@"服务器日期不匹配");
            }
            // The caller's businessDate must equal the stored current business date, so a stale
            // client screen cannot close a day that has already moved on.
            if (businessDate.Date != BusinessSettingBiz.Instance.CurrentBusinessDate)
            {
                throw new BusinessException(@"当前营业日期不匹配");
            }

            //是否大于当前时间
            if (nextBusinessDate.Date > RMSDateTime.Now.Date && POSLocalDataCache.Instance.SystemConfig["limit_settlement_now_allow_over_nowdate"] == "1")
            {
                throw new BusinessException(@"日结不允许大于当前日期");
            }


            // Example: serverDate at 14:30 on day D gives a limit of 14:30 on D+1, so a target of
            // D+1 at midnight passes and D+2 is rejected.
            if (nextBusinessDate > serverDate.AddDays(1))
            {
                throw new BusinessException(@"日结转入营业日期不能大于服务器日期往后一天");
            }
            // Forward settlement needs a strictly later target and reverse settlement a strictly
            // earlier one, so the same date is never accepted.
            if (!isResettlement)
            {
                if (nextBusinessDate <= businessDate)
                {
                    throw new BusinessException(@"转入营业日期不能小于等于当前营业日期");
                }
            }
            else
            {
                if (nextBusinessDate >= businessDate)
                {
                    throw new BusinessException(@"转入营业日期不能大于等于当前营业日期");
                }
            }
            #endregion

            #region 业务相关检查
            //是否反日结
            if (isResettlement)
            {
                // Reverse settlement cannot go before DaySettlementBiz.OriginDate.
                if (nextBusinessDate < DaySettlementBiz.OriginDate)
                {
                    throw new BusinessException(@"反日结日期最早为2013年1月1日");
                }
                ROMImsProxy.Instance.GetIsEnableDailySettlement(nextBusinessDate);
            }


            // Reads system settings by key. The only key read here is no_order_allow_dayset.
            IDataDictionCollect iCacheCollect = new SystemKeyValueCollect();

            // These two guards apply only to manual settlement; the auto path skips them and
            // closes shifts and tables regardless.
            if (!isAutoDaySettle)
            {
                //存在尚未交班的营业数据不允许日结
                if (ShiftExchangeBiz.Instance.NotShiftExchangeNotCanDaySettlement && ShiftExchangeBiz.Instance.HasShiftTransactionForDaySettlement(isContainOnlineData))
                {
                    throw new MessageException("当前营业日期存在营业数据未交班，不允许日结");
                }

                //存在尚未结账的餐台数据非电子点餐添加不允许日结
                if (!TableBiz.Instance.IsEmpayAllDiningTable() && iCacheCollect["no_order_allow_dayset"] == "0")
                {
                    throw new BusinessException(@"系统存在未结账餐台，不允许日结");
                }
            }
            #endregion

            // The record found here supplies the BeginTime of the new settlement: its EndTime
            // becomes the start.
            DaySettlementInfo prevDaySettlementInfo = DaySettlementRepository.Instance.FindNextBusinessDate(businessDate);

            DaySettlementInfo daySettlementInfo = new DaySettlementInfo();
            // The id is assigned up front so the catch block can delete this exact row if the
            // transaction fails after it was inserted.
            daySettlementInfo.DaySettlementId = SnowFlakeUtil.GetId();
            daySettlementInfo.BusinessDate = businessDate;
            daySettlementInfo.CreatedBy = (int)ServiceContext.Current.User.StaffId;
            daySettlementInfo.CreatedOn = RMSDateTime.Now;
            daySettlementInfo.NextBusinessDate = nextBusinessDate;
            // Progressing is only the in-memory status; it is switched to Over before Create, so
            // the stored row carries Over.
            daySettlementInfo.SettlementStatus = (Int16)SettlementStatusType.Progressing;
            daySettlementInfo.SettlementType = isResettlement ? (Int16)DaySettlementType.ReverseDaySettlement : (Int16)DaySettlementType.DaySettlement;
            daySettlementInfo.StatusCode = (Int16)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes;
            // Stored as 0 when no reason is given, which covers every forward settlement.
            daySettlementInfo.ResettlementReasonId = reason == null ? 0 : reason.ReasonId;


            // With no earlier record the period starts at midnight of businessDate; otherwise it
            // continues from where the last settlement ended, and it runs up to now.
            daySettlementInfo.BeginTime = prevDaySettlementInfo == null ? businessDate : prevDaySettlementInfo.EndTime;
            daySettlementInfo.EndTime = RMSDateTime.Now;
            daySettlementInfo.SyncStatus = 0;


            // Online data lives in a separate database, so that case uses an XA transaction
            // through TransactionManager; the local case uses the data manager's own transaction.
            bool useIsolateTransaction = isContainOnlineData;
            TransactionManager transactionManager = null;
            // Saved so the finally block can restore the shared HTTP concurrency limit even when
            // settlement fails.
            int tempConcurrencyCount = HttpClientUtil.ConcurrencyCount;
            try
            {
                // Raised for the duration of settlement, which also makes HTTP calls (for example
                // the consumption id upload below), and reset in finally.
                HttpClientUtil.ConcurrencyCount = 500;
                if (useIsolateTransaction)
                {

                    // The long timeout covers the bulk settlement statements. Commit, rollback and
                    // finally all set it back to 30.
                    DbUtil.DataManager.IData.CommandTimeout = 1200;
                    //分布式事务
                    transactionManager = DbUtil.GetTransactionManager();
                    transactionManager.XAStart();
                }
                else
                {
                    DbUtil.DataManager.IData.CommandTimeout = 1200;
                    DbUtil.DataManager.BeginTransaction();
                }

                //反日结
                if (isResettlement)
                {
                    //关闭自动日结
                    DictionaryDataBiz.Instance.SetDictionaryItemByKey("EnabledAutoDaySettlement", "0", DictionaryDataTypeEnums.System);
                }

                //必须写在最前面，不知道是哪里死锁了
                string sql = @"
UPDATE translock SET `status`=1-`status` WHERE id=2;
UPDATE translock SET `status`=1-`status` WHERE id=1;";
                // Flips status on translock rows 2 and then 1 inside the transaction, so each row
                // stays write-locked until commit or rollback and concurrent settlements take
                // these locks in the same order.
                DbUtil.DataManager.IData.ExecuteNonQuery(sql);


                // Auto settlement re-checks its switch inside the transaction, so turning the
                // feature off after the scheduler decided to run still stops it and rolls back.
                if (isAutoDaySettle)
                {
                    //检查主开关
                    if (!new SystemKeyValueCollect().EnabledAutoDaySettlement())
                    {
                        throw new MessageException("没有开启自动日结，退出日结");
                    }
                    //检查最近是否有近期日结的操作
                    sql = @"SELECT created_on FROM day_settlement ORDER BY created_on DESC LIMIT 1";
                    // The newest created_on in day_settlement. The comparison below treats
                    // DateTime.MinValue as "no record yet".
                    var lastDate = DbUtil.DataManager.IData.ExecuteScalar(sql).ToDateTime();
                    if (lastDate != DateTime.MinValue)
                    {
                        // The absolute value makes the 30-second window work whichever side of now
                        // the stored time lies on. Example: a record created 12 seconds ago gives
                        // 12 < 30 and aborts with a MessageException.
                        var timerSpan = lastDate - RMSDateTime.Now;
                        if (Math.Abs(timerSpan.TotalSeconds) < 30)
                        {
                            throw new MessageException("近期已日结过，退出日结");
                        }
                    }
                }

                //删除厨打数量的缓存
                OrderBiz.Instance.DeletePrintDishCountTemporaryData();

                #region 交班
                //这里就强制交班，不能把营业数据带到下一营业日期分开显示

                //使用当前日期作为交班日期
                var shiftExchangeData = new ShiftExchangeDTO
                {
                    Start = DateTime.MinValue,
                    End = DateTime.MaxValue,
                    BusinessDate = businessDate
                    ,
                    IsRecordEmpty = true,
                    ContainOnLineData = isContainOnlineData
                };
                // The window from MinValue to MaxValue makes every outstanding shift transaction
                // close into businessDate, whatever its time.
                ShiftExchangeBiz.Instance.ShiftExchangeAll(shiftExchangeData, isAutoDaySettle);//此方式调用日结，不需要判空
                #endregion

                #region 数据清理、业务日期更改

                //如果遇到 餐厅死单导致 开台分配跨着的问题，无法日结。 在日结的时候将这些挂单转入时间调整为nextBusinessDate的 当前时间
                DaySettlementRepository.Instance.BeginDaySettlement(businessDate, startDateTime, endDateTime);
                // Runs after BeginDaySettlement and shift exchange, so remaining orders move only
                // once the closed day's data is fixed. The current business date changes last.
                DaySettlementRepository.Instance.RemoveOrderToBusinessDate(nextBusinessDate);
                DaySettlementRepository.Instance.ReverseDaySettlement(nextBusinessDate);
                BusinessSettingBiz.Instance.CurrentBusinessDate = nextBusinessDate;
                #endregion

                #region 插入日结记录及相关信息

                // The record is inserted only after all data steps succeeded. Because it sits in
                // the same transaction, a later failure rolls it back as well.
                daySettlementInfo.SettlementStatus = (Int16)SettlementStatusType.Over;
                DaySettlementRepository.Instance.Create(daySettlementInfo);

                //插入之后
                //清理当天的沽清信息 
                var tem_config = new OrderDishConfigKeyValueCollect();
                // Sale-out entries are cleared only when the DAY_SETTLE_CLEAR_SALEOUT setting is
                // "1".
                if (((IDataDictionCollect)tem_config)["DAY_SETTLE_CLEAR_SALEOUT"].Equals("1"))
                {
                    DishSaleOutBiz.Instance.DelAllSaleOut();
                }

                //清理打印流水号
                PrintBiz.Instance.ResetBillNo();

                //厨打打印队列清理
                PrintBiz.Instance.DeleteKitLocalPrtQueue();

                #endregion


                #region 数据库分布式事物


                // The upload runs before commit, so an exception from the remote call lands in the
                // catch block and rolls the whole settlement back.
                List<long> ids = ConsumptionBiz.Instance.GetConsumptionIdRangeByBusiness(businessDate);
                ROMSettlementShiftProxy.Instance.DaySettlementUploadConsumptionIds(businessDate, ids);//通知离线化端已经完成


                // Commits the same kind of transaction that was opened: XA when online data is
                // included, local otherwise.
                if (useIsolateTransaction)
                {
                    transactionManager.XACommit();
                }
                else
                {
                    DbUtil.DataManager.CommitTransaction();
                    DbUtil.DataManager.IData.CommandTimeout = 30;
                }
                #endregion

            }
            catch (Exception ex)
            {
                // Any failure from opening the transaction to commit ends here, and every path out
                // of this block throws.
                LogUtil.Error(ex.ToString());
                var success = false;
                try
                {
                    if (useIsolateTransaction)
                    {
                        // Connection pools are cleared before the XA rollback; the local branch
                        // does not clear them.
                        DbUtil.ClearPools(ex);
                        transactionManager.XARollback();
                    }
                    else
                    {
                        DbUtil.DataManager.RollbackTransaction();
                        DbUtil.DataManager.IData.CommandTimeout = 30;
                    }
                    // Reached only if rollback did not throw, and it selects which message the
                    // caller sees.
                    success = true;
                }
                catch (Exception exception)
                {
                    LogUtil.Error("日结失败", exception);
                    // A failed rollback produces this retry-later message instead of the original
                    // error. The finally below still tries to delete the record first.
                    throw new BusinessException("日结失败，可能是由于网络异常或数据库执行超时造成的，此异常会暂时引起一些业务操作失败，请5分钟后重试！");
                }
                finally
                {
                    try
                    {

                        // Removes the settlement row by its preassigned id in case it was already
                        // written. Errors are swallowed so they cannot replace the exception being
                        // thrown.
                        DaySettlementRepository.Instance.Delete(daySettlementInfo.DaySettlementId);
                    }
                    catch
                    {


                    }
                }
                // After a clean rollback, the original exception message is passed on to the
                // caller.
                if (success)
                {
                    LogUtil.Error("日结失败", ex);
                    throw new BusinessException("日结失败！错误：" + ex.Message);
                }
            }
            finally
            {
                // Runs on success and failure alike, restoring the shared concurrency limit and
                // timeout and dropping the cached dictionary data.
                HttpClientUtil.ConcurrencyCount = tempConcurrencyCount;
                DbUtil.DataManager.IData.CommandTimeout = 30;
                DicDataCanUpBiz.Instance.RemoveCache();
            }
            // Reached only after a successful commit, because the catch block above always throws.
            if (useIsolateTransaction)
            {
                try
                {
                    //增加修改线上营业日  应确定Union的主库已经进行同步后再进行修改
                    string sqlString = string.Format(@"UPDATE  `{0}_pos`.`pos_bi_dic_data_can_up` SET data_value='{1}' WHERE data_key='current_business_date' AND created_org='{2}'",
                                        $"{ShopConfig.Instance.MerchantCode}".Replace("`", "``"),
                                        nextBusinessDate.ToString("yyyy-MM-dd"),
                                        $"{ShopConfig.Instance.ShopOrg}".Replace("\\", "\\\\").Replace("'", "''"));
                    // Writes the new current_business_date into the online pos_bi_dic_data_can_up
                    // table through the RZB data manager. The schema name comes from the merchant
                    // code with backticks doubled, and the org value has backslashes and single
                    // quotes doubled before they go into the SQL text.
                    DbUtil.DataManagers.RZB.IData.ExecuteNonQuery(sqlString);
                }
                catch (Exception ex)
                {
                    // The local settlement is already committed here, so this error is only
                    // logged.
                    LogUtil.Error("修改线上营业日错误！", ex);
                    //修改线上营业日出错不中断后续操作
                }
            }


            #region 日志 

            // The log type and text differ for reverse and forward settlement; auto runs get an
            // extra marker in the text.
            if (isResettlement)
            {
                OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.ReDaySettlement, new OperationLogViewModelNew() { OperationDetail = "反日结操作：当前营业日期" + businessDate.ToString("yyyy-MM-dd") + "-->转入营业日期" + nextBusinessDate.ToString("yyyy-MM-dd") + " " });
            }
            else
            {
                OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.DaySettlement, new OperationLogViewModelNew() { OperationDetail = "日结操作" + (isAutoDaySettle ? "(自动日结)" : "") + "：当前营业日期 " + businessDate.ToString("yyyy-MM-dd") + "-->转入营业日期" + nextBusinessDate.ToString("yyyy-MM-dd") + " " });
            }
            LogUtil.WriteBizLog("日结结束");
            #endregion
        }

        /// <summary>
        /// Closes several business dates in one transaction. The batchDate values are cutoff times
        /// that split the timeline into consecutive intervals, and each interval is shift-exchanged
        /// and closed as one business date. One parent record of type BatchDaySettlement is
        /// inserted together with one child record per date, and each child points to the parent
        /// through RelatedSettlementId. Returns the dates closed, in order.
        /// </summary>
        private List<DateTime> BatchDaySettlementInteral(DateTime businessDate, DateTime serverDate, DateTime nextBusinessDate, Dictionary<DateTime, string> batchDate, bool isContainOnlineData, bool isAutoDaySettle = false)
        {
            List<DateTime> retlist = new List<DateTime>();

            #region 设置环境变量

            LogUtil.WriteBizLog($@"批量日结开始【当前营业日期：{businessDate}；服务器时间：{serverDate}；转入营业日期：{nextBusinessDate}");

            // Same date checks as single settlement, except that reverse settlement is impossible
            // here: the target must be later than the current date.
            var currentDate = serverDate.Date;
            if (currentDate != RMSDateTime.Now.Date)
            {
                throw new BusinessException(@"服务器日期不匹配");
            }
            var diningnconfig = BusinessSettingBiz.Instance.GetDiningConfig().DeepClone();
            if (businessDate.Date != BusinessSettingBiz.Instance.CurrentBusinessDate)
            {
                throw new BusinessException(@"当前营业日期不匹配");
            }


            if (nextBusinessDate > serverDate.AddDays(1))
            {
                throw new BusinessException(@"日结转入营业日期不能大于服务器日期往后一天");
            }

            if (nextBusinessDate <= businessDate)
            {
                throw new BusinessException(@"转入营业日期不能小于等于当前营业日期");
            }

            //手动批量日结限制时间范围
            if (!isAutoDaySettle && businessDate.AddMonths(1) < nextBusinessDate)
            {
                throw new BusinessException(@"转入营业日期最多只能选择一个月");
            }

            //存在需要处理的扫码支付数据，无法日结
            if (ConsumptionOnlinePayBiz.Instance.CheckExsistsImportScanbarPay())
            {
                throw new BusinessException("存在需要处理的扫条码支付数据，无法日结！");
            }

            //日结点切分 
            List<DateTime> settlementPoints = new List<DateTime>();
            settlementPoints.Add(DateTime.MinValue);
            // The values are parsed in the dictionary's enumeration order, so callers must add the
            // entries in ascending time order for the check below to pass.
            foreach (DateTime it in batchDate.Keys)
            {
                settlementPoints.Add(batchDate[it].ToDateTime());
            }
            settlementPoints.Add(DateTime.MaxValue);

            // Each cutoff must be strictly greater than the one before it and strictly less than
            // the one after it. Example: cutoffs at 04:00 on days D and D+1 pass, while two equal
            // cutoffs throw.
            for (int i = 1; i < settlementPoints.Count - 1; i++)
            {
                if (settlementPoints[i - 1] >= settlementPoints[i] ||
                   settlementPoints[i + 1] <= settlementPoints[i])
                {
                    throw new BusinessException(@"各待日结日期中的截止营业时间不能存在交叉");
                }
            }


            #endregion

            #region 业务相关检查

            // The login needs the 批量日结 operation right; the check's own message is shown when it
            // is missing.
            CheckUserRightResultDTO checkResult = UserBiz.Instance.CheckUserRight(ServiceContext.Current.User.LoginName, Operation.批量日结);
            if (!checkResult.flag)
            {
                throw new BusinessException(checkResult.Message);
            }

            IDataDictionCollect iCacheCollect = new SystemKeyValueCollect();
            if (!isAutoDaySettle)
            {
                //存在尚未交班的营业数据不允许日结
                if (ShiftExchangeBiz.Instance.NotShiftExchangeNotCanDaySettlement && ShiftExchangeBiz.Instance.HasShiftTransactionForDaySettlement(isContainOnlineData))
                {
                    throw new MessageException("当前营业日期存在营业数据未交班，不允许日结");
                }

                //存在尚未结账的餐台数据非电子点餐添加不允许日结
                if (!TableBiz.Instance.IsEmpayAllDiningTable() && iCacheCollect["no_order_allow_dayset"] == "0")
                {
                    throw new BusinessException(@"系统存在未结账餐台，不允许日结");

                }

            }
            #endregion


            #region 判断选择日期是否已经日结

            //查找源日结
            List<DaySettlementInfo> findList = DaySettlementBiz.Instance.FindDaySettlementList(businessDate, serverDate);
            // Rejects a batch date that already has a settlement record between businessDate and
            // serverDate. The current businessDate is exempt because it is the day being closed.
            foreach (DateTime dateKey in batchDate.Keys)
            {
                if (findList.Exists(o => o.BusinessDate == dateKey) && dateKey != businessDate)
                {
                    throw new BusinessException("待日结日期中已存在日结记录，请重新选择营业日期");
                }
            }
            #endregion

            #region daySettlementInfo
            // This parent record is cloned for every child and inserted last with status Over; its
            // id becomes RelatedSettlementId on each child.
            DaySettlementInfo daySettlementInfo = new DaySettlementInfo();
            daySettlementInfo.BusinessDate = businessDate;
            daySettlementInfo.CreatedBy = (int)ServiceContext.Current.User.StaffId;
            daySettlementInfo.CreatedOn = RMSDateTime.Now;
            daySettlementInfo.NextBusinessDate = nextBusinessDate;
            daySettlementInfo.SettlementStatus = (Int16)SettlementStatusType.Progressing;
            daySettlementInfo.SettlementType = (Int16)DaySettlementType.BatchDaySettlement;
            daySettlementInfo.StatusCode = (Int16)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes;
            daySettlementInfo.RelatedSettlementId = 0;
            daySettlementInfo.SyncStatus = 0;
            daySettlementInfo.DaySettlementId = SnowFlakeUtil.GetId();
            #endregion
            #region daySettlementInfoList
            System.Collections.Generic.List<DaySettlementInfo> daySettlementInfoList = new List<DaySettlementInfo>();
            // The batch keys followed by the final target. Index k is the date closed by interval
            // k and index k+1 is the date it moves into. Example: keys D1 and D2 with target D3
            // give D1→D2 and D2→D3.
            List<DateTime> businessDateList = batchDate.Keys.ToList();
            businessDateList.Add(nextBusinessDate);
            #endregion
            bool useIsolateTransaction = isContainOnlineData;
            //临时措施对独立数据库进行分布是事务处理，避免造成独立数据库数据不一致
            int dbTranscationIndex = 0;
            TransactionManager transactionManager = null;
            int tempConcurrencyCount = HttpClientUtil.ConcurrencyCount;
            try
            {
                if (useIsolateTransaction)
                {
                    DbUtil.DataManager.IData.CommandTimeout = 1200;
                    //分布式事务
                    transactionManager = DbUtil.GetTransactionManager();
                    transactionManager.XAStart();
                }
                else
                {
                    DbUtil.DataManager.IData.CommandTimeout = 1200;
                    DbUtil.DataManager.BeginTransaction();
                }

                //必须写在最前面，不知道是哪里死锁了
                string sql = @"
UPDATE translock SET `status`=1-`status` WHERE id=2;
UPDATE translock SET `status`=1-`status` WHERE id=1;";
                DbUtil.DataManager.IData.ExecuteNonQuery(sql);


                if (isAutoDaySettle)
                {
                    //检查主开关
                    if (!new SystemKeyValueCollect().EnabledAutoDaySettlement())
                    {
                        throw new MessageException("没有开启自动日结，退出日结");
                    }
                    //检查最近是否有近期日结的操作
                    sql = @"SELECT created_on FROM day_settlement ORDER BY created_on DESC LIMIT 1";
                    var lastDate = DbUtil.DataManager.IData.ExecuteScalar(sql).ToDateTime();
                    if (lastDate != DateTime.MinValue)
                    {
                        var timerSpan = lastDate - RMSDateTime.Now;
                        if (Math.Abs(timerSpan.TotalSeconds) < 30)
                        {
                            throw new MessageException("近期已日结过，退出日结");
                        }
                    }
                }

                // Raised here, after the lock and auto checks; the finally block restores it.
                HttpClientUtil.ConcurrencyCount = 500;

                dbTranscationIndex = 0;

                //删除厨打数量的缓存
                OrderBiz.Instance.DeletePrintDishCountTemporaryData();


                // One pass per interval between neighbouring cutoffs, from settlementPoints[i-1]
                // to settlementPoints[i].
                for (int i = 1; i < settlementPoints.Count - 1; i++)
                {
                    #region 交班
                    //这里就强制交班，不能把营业数据带到下一营业日期分开显示

                    ShiftExchangeDTO shiftExchangeData = new ShiftExchangeDTO
                    {
                        Start = settlementPoints[i - 1],
                        End = settlementPoints[i],
                        BusinessDate = businessDateList[dbTranscationIndex]
                        ,
                        IsRecordEmpty = true,
                        ContainOnLineData = isContainOnlineData
                    };
                    // Shift transactions inside this interval's time window are closed into the
                    // interval's business date.
                    ShiftExchangeBiz.Instance.ShiftExchangeAll(shiftExchangeData, isAutoDaySettle);
                    #endregion

                    retlist.Add(businessDateList[dbTranscationIndex]);
                    // Closes this business date for data in this interval's start and end times.
                    DaySettlementRepository.Instance.BeginDaySettlement(businessDateList[dbTranscationIndex], settlementPoints[i - 1], settlementPoints[i]);


                    #region 插入日结记录及相关信息
                    // DeepClone keeps the parent unchanged; only the date, status, type, parent
                    // link and id are overridden on the copy.
                    DaySettlementInfo tempDaySettlementInfo = daySettlementInfo.DeepClone();
                    tempDaySettlementInfo.BusinessDate = businessDateList[dbTranscationIndex];
                    tempDaySettlementInfo.NextBusinessDate = businessDateList[dbTranscationIndex + 1];

                    tempDaySettlementInfo.SettlementStatus = (Int16)SettlementStatusType.Over;
                    // Children are stored as ordinary day settlements; only the parent carries the
                    // batch type.
                    tempDaySettlementInfo.SettlementType = (Int16)DaySettlementType.DaySettlement;

                    //记录主信息ID
                    tempDaySettlementInfo.RelatedSettlementId = daySettlementInfo.DaySettlementId;
                    tempDaySettlementInfo.DaySettlementId = SnowFlakeUtil.GetId();

                    // Kept in memory and inserted in one call after the loop, so nothing for the
                    // children is written before every interval has finished.
                    daySettlementInfoList.Add(tempDaySettlementInfo);

                    #endregion
                    dbTranscationIndex++;
                }
                #region 数据清理、业务日期更改
                // As in single settlement, leftover orders move and the current date changes only
                // after every interval has been closed.
                DaySettlementRepository.Instance.RemoveOrderToBusinessDate(nextBusinessDate);
                //对已有数据的反日结
                DaySettlementRepository.Instance.ReverseDaySettlement(nextBusinessDate);
                BusinessSettingBiz.Instance.CurrentBusinessDate = nextBusinessDate;
                #endregion

                #region 插入日结记录及相关信息
                // Children go in first, then the parent switched to Over, all inside the same
                // transaction.
                DaySettlementRepository.Instance.Create(daySettlementInfoList);
                daySettlementInfo.SettlementStatus = (Int16)SettlementStatusType.Over;
                DaySettlementRepository.Instance.Create(daySettlementInfo);

                //插入之后
                //清理当天的沽清信息 
                OrderDishConfigKeyValueCollect tem_config = new OrderDishConfigKeyValueCollect();
                if (((IDataDictionCollect)tem_config)["DAY_SETTLE_CLEAR_SALEOUT"].Equals("1"))
                {
                    DishSaleOutBiz.Instance.DelAllSaleOut();
                }

                //清理打印流水号
                PrintBiz.Instance.ResetBillNo();


                //厨打打印队列清理
                PrintBiz.Instance.DeleteKitLocalPrtQueue();
                #endregion

                #region 数据库分布式事物


                // The matching commit for whichever transaction type was opened at the start.
                if (useIsolateTransaction)
                {
                    transactionManager.XACommit();
                }
                else
                {
                    DbUtil.DataManager.CommitTransaction();
                }
                #endregion
                DicDataCanUpBiz.Instance.RemoveCache();
            }
            catch (Exception ex)
            {
                // Same failure handling as single settlement, except that pools are cleared before
                // either kind of rollback.
                var success = false;
                try
                {
                    DbUtil.ClearPools(ex);
                    if (useIsolateTransaction)
                    {
                        transactionManager.XARollback();
                    }
                    else
                    {
                        DbUtil.DataManager.RollbackTransaction();
                        DbUtil.DataManager.IData.CommandTimeout = 30;
                    }
                    success = true;
                }
                catch (Exception exception)
                {
                    LogUtil.Error("日结失败", exception);
                    throw new BusinessException(@"批量日结失败，可能是由于网络异常或数据库执行超时造成的，此异常会暂时引起一些业务操作失败，请5分钟后重试！");
                }
                finally
                {
                    try
                    {
                        // Deletes the parent record by its preassigned id, swallowing errors.
                        DaySettlementRepository.Instance.Delete(daySettlementInfo.DaySettlementId);
                    }
                    catch
                    {
                    }
                }
                // After a clean rollback, the original error message reaches the caller.
                if (success)
                {
                    LogUtil.Error("日结失败", ex);
                    throw new BusinessException("日结失败！错误：" + ex.Message);
                }
            }
            finally
            {
                // Runs whatever the outcome, restoring the concurrency limit and timeout and
                // dropping the cache.
                HttpClientUtil.ConcurrencyCount = tempConcurrencyCount;
                DbUtil.DataManager.IData.CommandTimeout = 30;
                DicDataCanUpBiz.Instance.RemoveCache();
            }

            #region 记录日结操作信息
            // The log lists the batch keys, which are the dates requested, next to the current and
            // target dates.
            List<string> dates = new List<string>();
            foreach (DateTime dr in batchDate.Keys)
            {
                dates.Add(dr.ToString("yyyy-MM-dd"));
            }
            string message = "当前营业日期：" + businessDate.ToString("yyyy-MM-dd") + " | 转入营业日期：" + nextBusinessDate.ToString("yyyy-MM-dd") + " | 日结日期：" + string.Join(",", dates.ToArray());
            OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.BatchDaySettlement, new OperationLogViewModelNew() { OperationDetail = message });

            #endregion
            LogUtil.WriteBizLog("批量日结结束");

            return retlist;
        }


        /// <summary>
        /// Builds the snapshot handed to the external systems after settlement. Each enabled
        /// integration assigns currentDateConsumptionDT in turn, so a later match replaces an
        /// earlier one. Example: with the first config enabled and NewExternalDataFactory present,
        /// the factory's richer DTO is the one kept. The DataTable output is filled only through
        /// PostConsumption2ExternalSysManager, and only when none of the three config checks
        /// matched.
        /// </summary>
        private void PostConsumption2(out DataTable currentConsumptionDT, out ConsumptionExternalDTO currentDateConsumptionDT)
        {
            currentConsumptionDT = null;
            currentDateConsumptionDT = null;
            try
            {
                bool doflag = false;
                // A config counts only when its file exists and its isenable flag is set; doflag
                // records that one of the three matched.
                if (TianHuiConfig.ExistsConfigFile && TianHuiConfig.Intance.isenable)
                {
                    doflag = true;
                    currentDateConsumptionDT = new ConsumptionExternalDTO()
                    {
                        Consumptions = ConsumptionBiz.Instance.GetCurrentConsumptions(),
                        Payments = ConsumptionPaymentBiz.Instance.GetCurrentPayments(),
                        Orders = null,
                        OrderDishes = OrderBiz.Instance.FindOrderDish("dining_order_id,dish_num")
                    };

                }
                // The two configs share one DTO shape, with BusinessDate set and without orders.
                if (AICConfig.ExistsConfigFile && AICConfig.Intance.isenable || HJDCConfig.ExistsConfigFile && HJDCConfig.Intance.isenable)
                {
                    doflag = true;

                    currentDateConsumptionDT = new ConsumptionExternalDTO()
                    {
                        Consumptions = ConsumptionBiz.Instance.GetCurrentConsumptions(),
                        Payments = ConsumptionPaymentBiz.Instance.GetCurrentPayments(),
                        BusinessDate = BusinessSettingBiz.Instance.CurrentBusinessDate
                    };
                }




                // Reads the current day's rows for the single unified-push system and then resets
                // that manager. PostConsumption2ExternalSys later posts the DataTable through the
                // same manager.
                if (!doflag && SingleObject<PostConsumption2ExternalSysManager>.Instance.Enabled)
                {
                    //统一推送的单个系统配置（非默认系统）
                    currentConsumptionDT = new ExternalSystemBiz().GetCurrentBusinessDateConsumption4ExternalSys();

                    //关闭这个外部接口
                    SingleObject<PostConsumption2ExternalSysManager>.Instance.ResetExternalSystem();
                }

                //乐外卖等外接系统外接设置(可能多个同时数据推送
                if (NewExternalDataFactory.Exists())
                {
                    //会存在多个外接系统同时读一个请求
                    currentDateConsumptionDT = new ConsumptionExternalDTO()
                    {
                        Consumptions = ConsumptionBiz.Instance.GetCurrentConsumptions(),
                        Payments = ConsumptionPaymentBiz.Instance.GetCurrentPayments(),
                        Orders = OrderBiz.Instance.FindDiningOrder(DiningOrderStatus.Over),
                        OrderDishes = OrderBiz.Instance.FindOrderDish("dining_order_id,order_dish_id,dish_id,belong_order_dish_id,dish_portions_id,dish_num,dish_return_count,dish_name,is_free_dish,dish_property,dish_price,dish_price_org,discount_amount,dish_sale_amount,actual_income,false_income"),
                        BusinessDate = BusinessSettingBiz.Instance.CurrentBusinessDate,
                        OrderDishesData = new ExternalSystemBiz().GetCurrentBusinessDateConsumption4Sys()

                    };

                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Posts the snapshot to each enabled system in turn: the three config-based systems,
        /// PostDataForSettledSJH, NewExternalDataFactory and finally the batch manager for the
        /// DataTable rows. One try covers them all, so an exception stops the remaining posts and
        /// is only logged.
        /// </summary>
        private void PostConsumption2ExternalSys(DataTable consumptionDT, ConsumptionExternalDTO currentDateConsumptionDT = null)
        {
            try
            {
                // Each system checks its own config again here, so a system enabled after the
                // snapshot was taken receives a null DTO.
                if (TianHuiConfig.ExistsConfigFile && TianHuiConfig.Intance.isenable)
                {
                    //数据上传
                    PostConsumption4TianHui.PostConsumption(currentDateConsumptionDT);
                }
                if (AICConfig.ExistsConfigFile && AICConfig.Intance.isenable)
                {
                    //数据上传
                    PostConsumption4AIC.PostConsumption(currentDateConsumptionDT);

                }
                if (HJDCConfig.ExistsConfigFile && HJDCConfig.Intance.isenable)
                {
                    //数据上传
                    PostConsumption4HJDC.PostConsumption(currentDateConsumptionDT);
                }

                // Runs unconditionally on every settlement, with no config check in this method.
                new PostDataForSettledSJH().PostDataForDaySettlement();

                //乐外卖等外接系统外接设置
                NewExternalDataFactory.PostDataForDaySettlement(currentDateConsumptionDT);

                // A null or empty table skips the batch post entirely.
                if (consumptionDT != null && consumptionDT.Rows.Count > 0)
                {
                    //批量提交
                    List<ConsumptionSettlement> curBatchConsumption = new List<ConsumptionSettlement>();
                    foreach (DataRow it in consumptionDT.Rows)
                    {
                        ConsumptionSettlement curmodel = new ConsumptionSettlement()
                        {
                            BusinessDate = it["BusinessDate"].ToDateTime(),
                            ConsumptionId = Convert.ToString(it["ConsumptionId"]),
                            SerialNumber = Convert.ToString(it["SerialNumber"]),
                            SaleDate = it["SaleDate"].ToDateTime(),
                            TotalAmount = it["TotalAmount"].ToDecimal(),
                            CashAmount = it["CashAmount"].ToDecimal(),
                            BankAmount = it["BankAmount"].ToDecimal(),
                            TicketAmount = it["TicketAmount"].ToDecimal(),
                            ActuallyAmount = it["ActuallyAmount"].ToDecimal(),
                            MapId = string.Empty
                        };
                        // OtherAmount is whatever the total has left after cash, bank and ticket.
                        // Example: total 100, cash 30, bank 50 and ticket 10 give 10.
                        curmodel.OtherAmount = curmodel.TotalAmount - curmodel.CashAmount - curmodel.BankAmount - curmodel.TicketAmount;

                        curBatchConsumption.Add(curmodel);
                    }

                    // All rows are sent in one batch call.
                    SingleObject<PostConsumption2ExternalSysManager>.Instance.PostBatchConsumption(curBatchConsumption);
                }
            }
            catch (Exception ex)
            {
                // Logged only, because the settlement is already committed by the time this runs.
                LogUtil.Error("在发起向外部接口提交数据的时候发生异常", ex);
            }
        }


        #endregion 



        /// <summary>
        /// 进行日结
        /// </summary>
        /// <param name="businessDate">营业日期</param>
        /// <param name="serverDate">服务器时间</param>
        /// <param name="nextBusinessDate">转入营业日期</param>
        /// <param name="isContainOnlineData">是否包含在线订单</param>
        /// <param name="reason">反结算原因</param>
        /// <returns></returns>
        public string DaySettlement(DateTime businessDate, DateTime serverDate, DateTime nextBusinessDate, bool isContainOnlineData, ReasonInfo reason = null, bool isAutoDaySettle = false)
        {
            // Uses the whole timeline from MinValue to MaxValue as the data window.
            return DaySettlement(businessDate, serverDate, nextBusinessDate, isContainOnlineData, DateTime.MinValue, DateTime.MaxValue, reason, isAutoDaySettle);
        }

        /// <summary>
        /// 进行日结
        /// </summary>
        /// <param name="businessDate">营业日期</param>
        /// <param name="serverDate">服务器时间</param>
        /// <param name="nextBusinessDate">转入营业日期</param>
        /// <param name="isContainOnlineData">是否包含在线订单</param>
        /// <param name="reason">反结算原因</param>
        /// <returns></returns>   
        public string DaySettlement(DateTime businessDate, DateTime serverDate, DateTime nextBusinessDate, bool isContainOnlineData, DateTime startDateTime, DateTime endDateTime, ReasonInfo reason = null, bool isAutoDaySettle = false)
        {
            // Same blocking backup as in batch settlement, controlled by
            // backup_daysettlement_isauto.
            DataBaseBackupKeyValueCollect backupConfig = new DataBaseBackupKeyValueCollect();
            if (((IDataDictionCollect)backupConfig)["backup_daysettlement_isauto"].Equals("1"))
            {
                Action doing = delegate
                 {
                     SystemBiz.Instance.BackUpDataBase(false);
                 };
                var doingResult = doing.BeginInvoke(null, null);
                doing.EndInvoke(doingResult);
            }
            DataTable consumptionDT = null; //营业数据
            ConsumptionExternalDTO currentConsumptionDTO = null; //业务日期的消费
            // The snapshot is taken only for forward settlement. Reverse settlement leaves both
            // values null, so only the posts that need no snapshot still send anything.
            if (nextBusinessDate > businessDate) {
                //反日结不进行数据提取操作
                PostConsumption2(out consumptionDT, out currentConsumptionDTO);
            }
            // Any validation or transaction failure throws from here and skips the snack fix and
            // the external posting.
            DaySettlementInteral(businessDate, serverDate, nextBusinessDate, isContainOnlineData, startDateTime, endDateTime, reason, isAutoDaySettle);

            BusinessService.Instance.FixSnackOrderNumberForDaySettlement();

            // The snapshot's BusinessDate is set to the day just closed instead of whatever
            // CurrentBusinessDate held when the snapshot was built.
            if (currentConsumptionDTO != null)
            {
                currentConsumptionDTO.BusinessDate = businessDate;
            }

            PostConsumption2ExternalSys(consumptionDT, currentConsumptionDTO);
            // Always returns an empty string; failures are reported only by exceptions.
            return string.Empty;
        }


        /// <summary>
        /// 确认日期是否进行过日结
        /// </summary>
        /// <param name="date">营业日期</param>
        public bool IsDaySettlement(DateTime date)
        {
            return DaySettlementBiz.Instance.IsDaySettlement(date);
        }

        public bool IsDataDeleted(DateTime date)
        {
            return DaySettlementBiz.Instance.IsDataDeleted(date);
        }

        /// <summary>
        /// 获取日结列表
        /// </summary>
        /// <param name="stratDate">日结开始日期</param>
        /// <param name="endDate">日结结束日期</param>
        /// <returns></returns>
        public List<DaySettlementInfo> FindDaySettlementList(DateTime stratDate, DateTime endDate)
        {
            return DaySettlementBiz.Instance.FindDaySettlementList(stratDate, endDate);
        }

        /// <summary>
        /// 获取日结列表（按操作时间）
        /// </summary>
        /// <param name="begin">开始时间</param>
        /// <param name="end">结束时间</param>
        /// <returns></returns>
        public List<DaySettlementInfo> FindDaySettlementListByOperationTime(DateTime begin, DateTime end)
        {
            return DaySettlementBiz.Instance.FindDaySettlementListByOperationTime(begin, end);
        }

        /// <summary>
        /// 获取日结时间
        /// </summary>
        /// <returns></returns>
        public DateTime GetLastDaySettlementTime()
        {
            // Delegates directly to the repository.
            return DaySettlementRepository.Instance.GetLastDaySettlementTime();
        }
        /// <summary>
        /// 判断是否需要进行日结处理
        /// </summary>
        /// <returns></returns>
        public bool IsNeedAutoSettle()
        {
            // Makes the same decision as AutoDaySettle without settling anything. It returns true
            // when there are past business dates with no settlement record, or when the current
            // business date is not today.
            SystemKeyValueCollect cache = new SystemKeyValueCollect();
            if (!cache.EnabledAutoDaySettlement())
            {
                //检查主开关
                return false;
            }
            // The earliest bill_date among consumption rows matching this status filter, or
            // DateTime.MinValue when none match.
            DateTime lastOrderDate = DbUtil.DataManager.IData.ExecuteScalar("SELECT MIN(bill_date) FROM consumption WHERE consumption_status=99 AND status_code=1").ToDateTime(DateTime.MinValue);
            //以最小的为准，防止把挂单的没结账的牵入日结中
            lastOrderDate = BusinessSettingBiz.Instance.CurrentBusinessDate > lastOrderDate ? lastOrderDate : BusinessSettingBiz.Instance.CurrentBusinessDate;
            // A MinValue result means the query matched nothing, so scanning starts at the current
            // business date.
            if (lastOrderDate == DateTime.MinValue)
            {
                //兼容编程判断，避免出现非法日期的情况
                lastOrderDate = BusinessSettingBiz.Instance.CurrentBusinessDate;
            }


            //过夜营业需求方式为日切是指设定的时间之前为前一天营业,
            //所以：
            //如果设置是日切的情况，未营业前1天。
            //如果设置是非日期，那么就是当天。
            int autoMode = cache.AutoDaySettlementDayType();
            var time = cache.AutoDaySettlementTime() ?? "";
            TimeSpan timeSpan;
            // Mode 1 defaults the cutoff to 04:00 and any other mode to 23:59:59 when the stored
            // time cannot be parsed.
            if (autoMode == 1)
            {
                if (!TimeSpan.TryParse(time, out timeSpan))
                {
                    timeSpan = TimeSpan.Parse("04:00");
                }
            }
            else
            {
                if (!TimeSpan.TryParse(time, out timeSpan))
                {
                    timeSpan = TimeSpan.Parse("23:59:59");
                }
            }
            //01 小于当前日期 无条件自动日结 
            //02 同天同月同年 时间小于某个时间
            var currentTime = RMSDateTime.Now;
            // Only a start date before today can need settlement. A start of today always returns
            // false here.
            if (lastOrderDate.Date < currentTime.Date)
            {
                var currentBusinessDate = BusinessSettingBiz.Instance.CurrentBusinessDate;
                var currentDate = currentTime.Date;
                // In mode 2 a day's cutoff is its own date plus the time, and no time-of-day check
                // applies before collecting.
                if (autoMode == 2)
                {

                    //包含今天，从最近的那一天开始收集日期
                    currentDate = currentTime.Date;
                    var daySettlementDic = new Dictionary<DateTime, string>();
                    //批量查找日结情况          
                    var dayList = Instance.FindDaySettlementList(lastOrderDate.Date, RMSDateTime.Now.Date);
                    // Collects every day from the start date up to yesterday that has no
                    // settlement record. Example: start D-2 with only D-2 settled leaves D-1.
                    for (var beginDate = lastOrderDate.Date; beginDate < currentTime.Date; beginDate = beginDate.AddDays(1))
                    {
                        if (!dayList.Exists(t => t.BusinessDate.Date == beginDate.Date))
                        {
                            // Stored as "yyyy-MM-dd HH:mm", so the seconds are lost. Example:
                            // 23:59:59 becomes 23:59 on the same day.
                            daySettlementDic.Add(beginDate, beginDate.AddSeconds(timeSpan.TotalSeconds).ToString("yyyy-MM-dd HH:mm"));
                        }
                    }
                    // True when unsettled days exist, or when the business date has not yet
                    // reached today.
                    return daySettlementDic.Count > 0 || currentBusinessDate != currentDate;
                }
                else
                {
                    //包含今天  +什么都不需要修改
                    if (currentTime - currentTime.Date > timeSpan)
                    {
                        //说明已经到了需要日结的时间
                        var daySettlementDic = new Dictionary<DateTime, string>();

                        var dayList = Instance.FindDaySettlementList(lastOrderDate.Date, RMSDateTime.Now.Date);
                        for (var beginDate = lastOrderDate.Date; beginDate < currentTime.Date; beginDate = beginDate.AddDays(1))
                        {
                            if (!dayList.Exists(t => t.BusinessDate.Date == beginDate.Date))
                            {
                                // Here the cutoff falls on the following day. Example: day D with
                                // 04:00 gives 04:00 on D+1, so sales after midnight stay with D.
                                daySettlementDic.Add(beginDate, beginDate.AddDays(1).AddSeconds(timeSpan.TotalSeconds).ToString("yyyy-MM-dd HH:mm"));
                            }
                        }
                        //如果转移的营业日期不在后续的日期里面
                        return daySettlementDic.Count > 0 || currentBusinessDate != currentDate;
                    }
                }
            }
            // Also reached when the cutoff time has not been passed in the non-2 modes.
            return false;
        }

        /// <summary>
        /// 自动日结
        /// </summary>
        public void AutoDaySettle()
        {
            // Settles automatically, using the same date range and cutoff rules as
            // IsNeedAutoSettle. It calls single settlement for zero or one unsettled day and batch
            // settlement for more than one, always with isContainOnlineData and isAutoDaySettle
            // set to true.
            SystemKeyValueCollect cache = new SystemKeyValueCollect();

            if (!cache.EnabledAutoDaySettlement())
            {
                //检查主开关
                return;
            }

            // Any failure is logged and rethrown at the end, so the scheduler sees it.
            try
            {
                //兼容线上订单下单时间和消费日期不一致的情况
                DateTime lastOrderDate = DbUtil.DataManager.IData.ExecuteScalar("SELECT MIN(bill_date) FROM consumption WHERE consumption_status=99 AND status_code=1").ToDateTime(DateTime.MinValue);
                //以最小的为准，防止把挂单的没结账的牵入日结中
                lastOrderDate = BusinessSettingBiz.Instance.CurrentBusinessDate > lastOrderDate ? lastOrderDate : BusinessSettingBiz.Instance.CurrentBusinessDate;
                if (lastOrderDate == DateTime.MinValue)
                {
                    //兼容编程判断，避免出现非法日期的情况
                    lastOrderDate = BusinessSettingBiz.Instance.CurrentBusinessDate;
                }

                //过夜营业需求方式为日切是指设定的时间之前为前一天营业,
                //所以：
                //如果设置是日切的情况，未营业前1天。
                //如果设置是非日期，那么就是当天。

                //默认每天4点自动日结
                int autoMode = cache.AutoDaySettlementDayType();
                var time = cache.AutoDaySettlementTime() ?? "";
                TimeSpan timeSpan;
                if (autoMode == 1)
                {
                    if (!TimeSpan.TryParse(time, out timeSpan))
                    {
                        timeSpan = TimeSpan.Parse("04:00");
                    }
                }
                else
                {
                    if (!TimeSpan.TryParse(time, out timeSpan))
                    {
                        timeSpan = TimeSpan.Parse("23:59:59");
                    }
                }
                //01 小于当前日期 无条件自动日结 
                //02 同天同月同年 时间小于某个时间
                var currentTime = RMSDateTime.Now;
                // A start date before today means past days may need closing; otherwise only the
                // same-day advance in the else branch can run.
                if (lastOrderDate.Date < currentTime.Date)
                {
                    //跟踪之前的日期，操作后续日期

                    var currentBusinessDate = BusinessSettingBiz.Instance.CurrentBusinessDate;

                    var currentDate = currentTime.Date;
                    if (autoMode == 2)
                    {

                        //包含今天，从最近的那一天开始收集日期
                        currentDate = currentTime.Date;


                        var daySettlementDic = new Dictionary<DateTime, string>();
                        //批量查找日结情况          
                        var dayList = Instance.FindDaySettlementList(lastOrderDate.Date, RMSDateTime.Now.Date);
                        // Same collection as IsNeedAutoSettle: each unsettled day before today,
                        // with its own-day cutoff.
                        for (var beginDate = lastOrderDate.Date; beginDate < currentTime.Date; beginDate = beginDate.AddDays(1))
                        {
                            if (!dayList.Exists(t => t.BusinessDate.Date == beginDate.Date))
                            {
                                daySettlementDic.Add(beginDate, beginDate.AddSeconds(timeSpan.TotalSeconds).ToString("yyyy-MM-dd HH:mm"));
                            }
                        }
                        if (daySettlementDic.Count == 0)
                        {
                            if (currentBusinessDate != currentDate)
                            {
                                // No day lacks a record, but the business date is behind. It moves
                                // to today with data up to yesterday's date plus the cutoff time.
                                DaySettlement(currentBusinessDate, currentDate, currentDate, true, DateTime.MinValue, currentTime.Date.AddDays(-1).AddSeconds(timeSpan.TotalSeconds), null, true);
                            }
                        }
                        else if (daySettlementDic.Count > 1)
                        {
                            // Several days are closed in one batch whose cutoffs come straight
                            // from the dictionary in ascending day order.
                            BatchDaySettlement(currentBusinessDate, currentDate, currentDate, daySettlementDic, true, true);
                        }
                        else if (daySettlementDic.Count == 1)
                        {
                            // Exactly one day: its "yyyy-MM-dd HH:mm" cutoff is parsed back to
                            // become the end of the data window.
                            DaySettlement(currentBusinessDate, currentDate, currentDate, true, DateTime.MinValue, daySettlementDic.Values.FirstOrDefault().ToDateTime(), null, true);
                        }
                    }
                    else
                    {
                        //包含今天  +什么都不需要修改
                        if (currentTime - currentTime.Date > timeSpan)
                        {
                            //说明已经到了需要日结的时间
                            var daySettlementDic = new Dictionary<DateTime, string>();
                            // Collects unsettled days with next-day cutoffs, and only after
                            // today's cutoff time has passed.
                            var dayList = Instance.FindDaySettlementList(lastOrderDate.Date, RMSDateTime.Now.Date);
                            for (var beginDate = lastOrderDate.Date; beginDate < currentTime.Date; beginDate = beginDate.AddDays(1))
                            {
                                if (!dayList.Exists(t => t.BusinessDate.Date == beginDate.Date))
                                {
                                    daySettlementDic.Add(beginDate, beginDate.AddDays(1).AddSeconds(timeSpan.TotalSeconds).ToString("yyyy-MM-dd HH:mm"));
                                }
                            }
                            if (daySettlementDic.Count == 0)
                            {
                                if (currentBusinessDate != currentDate)
                                {
                                    // The window ends at today's date plus the cutoff time, which
                                    // is already in the past because of the check above.
                                    DaySettlement(currentBusinessDate, currentTime.Date, currentDate, true, DateTime.MinValue, currentTime.Date.AddSeconds(timeSpan.TotalSeconds), null, true);
                                }
                            }
                            else if (daySettlementDic.Count > 1)
                            {
                                // The batch target is today, and each interval ends at the
                                // following day's cutoff.
                                BatchDaySettlement(currentBusinessDate, currentTime.Date, currentDate, daySettlementDic, true, true);
                            }
                            else if (daySettlementDic.Count == 1)
                            {
                                // The single missing day is closed with data up to its next-day
                                // cutoff.
                                DaySettlement(currentBusinessDate, currentTime.Date, currentDate, true, DateTime.MinValue, daySettlementDic.Values.FirstOrDefault().ToDateTime(), null, true);
                            }
                        }
                    }
                }
                else
                {
                    // Runs only in mode 2 when the start date is today and the cutoff has passed.
                    // The target of tomorrow at midnight equals serverDate plus one day, so the
                    // one-day limit accepts it, but limit_settlement_now_allow_over_nowdate set to
                    // "1" rejects it.
                    if (lastOrderDate.Date == currentTime.Date && currentTime - currentTime.Date > timeSpan && autoMode == 2)
                    {
                        //营业日期仍在今天且已过日结时间，转入下一营业日期
                        DaySettlement(BusinessSettingBiz.Instance.CurrentBusinessDate, RMSDateTime.Now.Date, lastOrderDate.Date.AddDays(1), true, null, true);
                    }
                }
            }
            catch (Exception ex)
            {
                // Rethrown after logging, so the scheduler still sees the failure.
                LogUtil.Error("自动日结错误！", ex);
                throw;
            }
        }
    }
}
