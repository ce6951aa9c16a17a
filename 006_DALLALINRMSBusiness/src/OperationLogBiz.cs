/*
 * Records operation log entries and returns them page by page. Each write call builds an
 * OperationLogInfo and fills in the terminal, business date and audit fields. For bills it also
 * appends a consumption amount, then adds the entry to a shared queue under a lock. A single
 * background thread, started by the static constructor, wakes every 500 ms and saves at most one
 * queued entry per wake-up through the repository, so writes return before anything reaches the
 * database and entries are saved in the order they were queued. FindLogList builds a filtered SQL
 * query over the log table joined to the terminal table, maps each row to a view model with
 * resolved names, and runs a matching count query.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using Garlavex.Framework.Common;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.Infrastructure;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;
using Evt.Framework.Common;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// Used as a singleton through Instance. The queue, lock and writer thread are static, so every
    /// caller feeds the same writer.
    /// </summary>
    public class OperationLogBiz : BaseBiz
    {
        #region 静态

        /// <summary>
        /// 写log线程
        /// </summary>
        private static Thread _writeOperationThread;

        /// <summary>
        /// 锁
        /// </summary>
        private static object _locker;

        /// <summary>
        /// log队列
        /// </summary>
        private static Queue<OperationLogInfo> _queueLog;

        /// <summary>
        /// 经营统计日志保存线程执行频率，默认500毫秒
        /// </summary>
        private const int SavingThreadFrequency = 500;

        /// <summary>
        /// Enqueue and Dequeue on _queueLog both run inside lock(_locker), which is how request
        /// threads and the writer thread share the queue.
        /// </summary>
        private static OperationLogBiz _instance;

        /// <summary>
        /// The lock and the queue are assigned before StartWriteOperationThread, because the writer
        /// loop reads both of them as soon as it starts.
        /// </summary>
        static OperationLogBiz()
        {
            _locker = new object();
            _instance = new OperationLogBiz();
            _queueLog = new Queue<OperationLogInfo>();
            StartWriteOperationThread();
        }

        /// <summary>
        /// 开启批量保存日志的线程
        /// </summary>
        private static void StartWriteOperationThread()
        {
            // The writer loop dequeues the entry at the head of the queue, then saves it. If Create
            // throws, the failure is logged and the entry is dropped, so later entries are not
            // blocked.
            _writeOperationThread = new Thread(() =>
            {
                // The loop has no exit condition. It ends only when the process ends, which is
                // possible because the thread is a background thread.
                while (true)
                {
                    // The sleep comes first and each pass takes at most one entry, so draining is
                    // capped at about two entries per second. For example, 10 queued entries need
                    // at least 5 seconds to be saved.
                    Thread.Sleep(SavingThreadFrequency);
                    try
                    {
                        // Count is read outside the lock. A stale value only delays or repeats the
                        // check; Dequeue runs under the lock.
                        if (_queueLog.Count > 0)
                        {
                            lock (_locker)
                            {
                                var operationLog = _queueLog.Dequeue();
                                if (operationLog != null)
                                {
                                    // The id set when the entry was built is replaced here, just
                                    // before saving.
                                    operationLog.LogId = SnowFlakeUtil.GetId();
                                    // Create runs while _locker is held, so any WriteLog call that
                                    // reaches Enqueue during a save waits until that save
                                    // finishes.
                                    StaticBiz.GetRepository<OperationLogInfo>().Create(operationLog);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Warn("写日志失败！" + ex);
                    }
                }
            });

            // A background thread does not keep the process alive, so entries still in the queue
            // when the process exits are not saved.
            _writeOperationThread.IsBackground = true;
            _writeOperationThread.Start();
        }

        /// <summary>
        /// 获取
        /// </summary>
        public static OperationLogBiz Instance
        {
            get { return _instance; }
        }

        #endregion

        /// <summary>
        /// 记录pos操作日志
        /// </summary>
        /// <param name="type"></param>
        /// <param name="model"></param>
        public void WritePOSLog(POSLogOperationType type, OperationLogViewModelNew model)
        {
            // Passes isNeedAuthorize as true, so a missing authorizer is filled from the service
            // context.
            WritePOSLog(type, model, true);
        }

        /// <summary>
        /// 记录pos操作日志
        /// </summary>
        /// <param name="type"></param>
        /// <param name="model"></param>
        public void WritePOSLog(POSLogOperationType type, OperationLogViewModelNew model, bool isNeedAuthorize)
        {
            // An entry is written only when the POS module is in OperationLogHelper.LogModules;
            // otherwise the call returns without recording anything.
            var module = OperationLogHelper.LogModules.FirstOrDefault(t => t.ID == (int)LogModuleType.POS);
            if (module == null)
            {
                //日志模块不存在，不记录
                return;
            }
            // The operation is looked up by the numeric value of the enum type. Its parent ids
            // then supply ModuleType and FunctionType, so callers pass only the operation.
            var operation = OperationLogHelper.ListPosOperations.FirstOrDefault(t => t.ID == (int)type);
            if (operation == null)
            {
                //类型map失败，不记录
                return;
            }
            var logInfo = new OperationLogInfo()
            {
                LogId = SnowFlakeUtil.GetId(),
                ModuleType = operation.ParentModuleId,
                FunctionType = operation.ParentFunctionId,
                OperationType = operation.ID,
                OperationTime = RMSDateTime.Now,
                Operator = model.Operator,
                Authorizer = model.Authorizer,
                OperationDetail = model.OperationDetail,
                BillId = model.BillId,
                BillSerial = model.BillSerial

            };

            // An Operator of 0 counts as unset and falls back to the current user's staff id.
            // ServiceContext.Current.User is read here without a null check.
            if (logInfo.Operator == 0)
            {
                //对model有可能未赋值操作人
                logInfo.Operator = (int)ServiceContext.Current.User.StaffId;
            }
            // With isNeedAuthorize true and no authorizer on the model, the context's last
            // authorizer is used. With false, an authorizer of 0 is kept as 0.
            if (isNeedAuthorize && logInfo.Authorizer == 0)
            {
                logInfo.Authorizer = ServiceContext.Current.LastOperateAuthorizer;
            }
            WriteLog(logInfo);
        }

        /// <summary>
        /// 记录pos登入登出日志
        /// </summary>
        /// <param name="type"></param>
        /// <param name="model"></param>
        public void WriteLoginOrLogoutLog(POSLogOperationType type, OperationLogViewModelNew model)
        {
            // Login and logout skip the lookup tables. The module is fixed to POS and the function
            // to UserLoginout, the authorizer is set to 0, and the bill fields are left empty.
            var logInfo = new OperationLogInfo()
            {
                LogId = SnowFlakeUtil.GetId(),
                Authorizer = 0,
                BillId = 0,
                BillSerial = string.Empty,
                ModuleType = (int)LogModuleType.POS,
                FunctionType = (int)POSLogFunctionType.UserLoginout,
                OperationTime = RMSDateTime.Now,
                Operator = model.Operator,                
                OperationType = (int)type,
                OperationDetail = model.OperationDetail
            };

            // The null check on User lets this run when the context has no user; in that case
            // Operator stays 0.
            if (logInfo.Operator == 0 && ServiceContext.Current.User != null)
            {
                //对model有可能未赋值操作人
                logInfo.Operator = (int)ServiceContext.Current.User.StaffId;
            }

            WriteLog(logInfo);
        }

        /// <summary>
        /// 记录经营统计日志
        /// </summary>
        /// <param name="operation">具体操作</param>
        /// <param name="model">经营统计业务模型</param>
        public void WriteLog(LogOperation operation, OperationLogViewModelNew model)
        {
            // A null operation or model is ignored silently, so nothing is logged.
            if (operation == null || model == null) { return; }
            // Unlike WritePOSLog, Operator comes from the current user here and not from the
            // model.
            var logInfo = new OperationLogInfo()
            {
                LogId = SnowFlakeUtil.GetId(),
                ModuleType = operation.ParentModuleId,
                FunctionType = operation.ParentFunctionId,
                OperationType = operation.ID,
                OperationTime = RMSDateTime.Now,
                Operator = (int)ServiceContext.Current.User.StaffId,
                Authorizer = model.Authorizer,
                OperationDetail = model.OperationDetail,
                BillId = model.BillId,
                BillSerial = model.BillSerial

            };

            if (logInfo.Operator == 0)
            {
                logInfo.Operator = (int)ServiceContext.Current.User.StaffId;
            }

            WriteLog(logInfo);
        }

        /// <summary>
        /// 记录经营统计日志实体
        /// </summary>
        /// <param name="logInfo"></param>
        public void WriteLog(OperationLogInfo logInfo)
        {
            // A null entry is ignored. Every other write path ends here, so the fields below are
            // filled for all entries.
            if (logInfo == null) return;
            //设置必要数据
            logInfo.DeviceName = ServiceContext.Current.RequestTerminal.Name;
            // Device name and terminal id always come from the requesting terminal, replacing
            // whatever the caller set.
            logInfo.TerminalId = ServiceContext.Current.RequestTerminal.TerminalId;
            // A year before 2000, such as that of a default DateTime, counts as unset and is
            // replaced with the current business date.
            if (logInfo.BusinessDate.Year < 2000)
            {
                logInfo.BusinessDate = BusinessSettingBiz.Instance.CurrentBusinessDate;
            }

            logInfo.StatusCode = (int)StatusCodeEnum.Normal;
            logInfo.CreatedOn = RMSDateTime.Now;
            // CreatedBy is 0 when the context has no user, so login and logout entries without a
            // user still get saved.
            logInfo.CreatedBy = ServiceContext.Current.User == null ? 0 : (int)ServiceContext.Current.User.StaffId;
            // When a bill is attached, the text returned here is added after the existing detail,
            // separated by " | ". An empty result leaves the detail unchanged.
            string extendMessage = this.GetOperationDetailExtendByBillId(logInfo.BillId, logInfo.BillSerial);//记录消费单的额外数据
            if (!string.IsNullOrEmpty(extendMessage))
            {
                logInfo.OperationDetail = logInfo.OperationDetail + " | " + extendMessage;
            }
            #region 插入处理

            // 插入处理
            lock (_locker)
            {
                // The entry is only queued here; the writer thread assigns a new LogId and saves
                // it later.
                _queueLog.Enqueue(logInfo);
            }
            #endregion
        }
        /// <summary>
        /// 根据五联单ID 获取消费金额
        /// </summary>
        /// <returns></returns>
        private string GetOperationDetailExtendByBillId(long billId, string billSerial)
        {
            // All lookups run inside this try block, so a failure is logged and "" is returned,
            // and the log entry is still written without the extra text.
            try
            {
                // The extra text is built only when billId is positive and billSerial is
                // non-empty; otherwise the method returns "".
                if (billId > 0 && !string.IsNullOrEmpty(billSerial))
                {
                    decimal amount = 0;
                    var consumption = ConsumptionBiz.Instance.Get(billId);
                    if (consumption == null) { return ""; }
                    // billId is first treated as a consumption id. A matching serial number means
                    // the amount is read directly from that consumption.
                    if (consumption.SerialNumber == billSerial)
                    {
                        amount = consumption.NeedPayAmount;
                    }
                    else
                    {
                        // This branch is reached only when a consumption with billId exists but
                        // its serial differs. billId is then treated as an order id and the
                        // order's consumption supplies the amount. If the order's serial also
                        // differs, amount stays 0 and the id of the first consumption is reported.
                        var order = OrderBiz.Instance.GetOrder(billId);
                        if (order == null) { return ""; }
                        if (order.SerialNumber == billSerial)
                        {
                            consumption = ConsumptionBiz.Instance.Get(order.ConsumptionId);
                            if (consumption == null) { return ""; }
                            amount = consumption.NeedPayAmount;
                        }
                    }
                    return string.Format("消费单(id:{0})总金额:{1}", consumption.ConsumptionId, amount);
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(string.Format("记录消费单的额外数据记录error,billId:{0},", billId), ex);
            }
            return "";
        }

        /// <summary>
        /// Returns one page of log entries, newest first. recordCount is filled by a separate count
        /// query that uses the same filters but no paging, so it reports the total number of
        /// matches.
        /// </summary>
        public List<OperationLogDetailViewModelNew> FindLogList(OperationLogQueryModel queryModel, out int recordCount)
        {
            List<OperationLogDetailViewModelNew> logList = new List<OperationLogDetailViewModelNew>();
            //基础sql
            string baseSql = @"SELECT l.*,p.`device_type` FROM `operation_log` l 
LEFT JOIN  `pos_computer` p ON l.`terminal_id` = p.`pos_computer_id`
WHERE l.status_code = 1 ";
            //查询分页记录总数
            string recordCountSql = @"SELECT COUNT(*) FROM `operation_log` l 
LEFT JOIN  `pos_computer` p ON l.`terminal_id` = p.`pos_computer_id`
WHERE l.status_code = 1 ";
            // One parameter collection and one filter string are applied to both the page query
            // and the count query, which keeps the total consistent with the page.
            var logParam = new ParameterCollection();
            if (queryModel != null)
            {
                StringBuilder builder = new StringBuilder();
                // A date bound is added only when its year is after 2000, so a default DateTime
                // leaves that end of the range open.
                if (queryModel.BeginOperationTime.Year > 2000)
                {
                    builder.Append(" AND l.operation_time>=@StartDate");
                    logParam.Add("@StartDate", queryModel.BeginOperationTime);
                }
                if (queryModel.EndOperationTime.Year > 2000)
                {
                    builder.Append(" AND l.operation_time<=@EndDate");
                    logParam.Add("@EndDate", queryModel.EndOperationTime);
                }
                // For the numeric filters below, 0 or a negative value means no filter.
                if (queryModel.Authorizer > 0)
                {
                    builder.Append(" AND l.authorizer=@Authorizer");
                    logParam.Add("Authorizer", queryModel.Authorizer);
                }
                if (queryModel.BillId > 0)
                {
                    builder.Append(" AND l.bill_id=@BillId");
                    logParam.Add("BillId", queryModel.BillId);
                }
                if (!string.IsNullOrWhiteSpace(queryModel.BillSerial))
                {
                    builder.Append(" AND l.bill_serial=@BillSerial");
                    logParam.Add("BillSerial", queryModel.BillSerial);
                }
                // This filters on the joined pos_computer column, so logs whose terminal has no
                // pos_computer row have a NULL device_type and are excluded whenever this filter
                // is set.
                if (queryModel.DeviceType.HasValue)//设备类型
                {
                    builder.Append(" AND p.device_type=@DeviceType");
                    logParam.Add("DeviceType", queryModel.DeviceType.Value);
                }
                if (queryModel.LogModuleType > 0)//模块类型
                {
                    builder.Append(" AND l.module_type=@ModuleType");
                    logParam.Add("ModuleType", queryModel.LogModuleType);
                }
                if (queryModel.LogFunctionType > 0)//功能类型
                {
                    builder.Append(" AND l.function_type=@FunctionType");
                    logParam.Add("FunctionType", queryModel.LogFunctionType);
                }
                if (queryModel.LogOperationType > 0)//操作类型
                {
                    builder.Append(" AND l.operation_type=@OperationType");
                    logParam.Add("OperationType", queryModel.LogOperationType);
                }
                // This is a substring match. Any % or _ in the input still acts as a wildcard
                // inside LIKE.
                if (!string.IsNullOrWhiteSpace(queryModel.OperationDetail))
                {
                    builder.Append(" AND l.operation_detail LIKE @OperationDetail");
                    logParam.Add("OperationDetail", "%" + queryModel.OperationDetail + "%");
                }
                if (queryModel.Operator > 0)//操作员
                {
                    builder.Append(" AND l.operator=@Operator");
                    logParam.Add("Operator", queryModel.Operator);

                }

                baseSql += builder.ToString();
                recordCountSql += builder.ToString();
            }
            //加入排序条件、分页
            baseSql += " ORDER BY l.operation_time DESC";
            // This uses the MySQL form LIMIT offset,count with a 1-based PageIndex. For example,
            // PageIndex 3 and PageSize 20 give LIMIT 40,20, which returns rows 41 to 60.
            baseSql += string.Format(" LIMIT {0},{1} ", ((queryModel.PageIndex - 1) * queryModel.PageSize), queryModel.PageSize);
            DataTable dt = DataManager.IData.ExecuteDataTable(baseSql, logParam, false);
            #region 取分页数据
            if (dt != null)
            {
                //取分页数据
                foreach (DataRow row in dt.Rows)
                {

                    OperationLogInfo model = new OperationLogInfo();
                    model.TerminalId = TryConvertUtil.ToInt(row["terminal_id"], 0);
                    model.Authorizer = TryConvertUtil.ToInt(row["authorizer"], 0);
                    // The status is set rather than read from the row, because the query already
                    // restricts rows to status_code = 1.
                    model.StatusCode = (int)StatusCodeEnum.Normal;
                    model.Operator = TryConvertUtil.ToInt(row["operator"], 0);

                    model.BillId = TryConvertUtil.ToLong(row["bill_id"], 0);
                    // A NULL column arrives as DBNull, whose ToString gives an empty string, so
                    // text fields never end up null.
                    model.BillSerial = row["bill_serial"].ToString();
                    model.BusinessDate = TryConvertUtil.ToDateTime(row["business_date"]);
                    model.CreatedBy = TryConvertUtil.ToInt(row["created_by"], 0);
                    model.CreatedOn = TryConvertUtil.ToDateTime(row["created_on"]);
                    model.DeviceName = row["device_name"].ToString();
                    model.FunctionType = TryConvertUtil.ToInt(row["function_type"], 0);
                    model.LogId = TryConvertUtil.ToLong(row["log_id"], 0);
                    model.ModuleType = TryConvertUtil.ToInt(row["module_type"], 0);
                    model.OperationDetail = row["operation_detail"].ToString();
                    model.OperationTime = TryConvertUtil.ToDateTime(row["operation_time"]);
                    model.OperationType = TryConvertUtil.ToInt(row["operation_type"], 0);
                    // device_type is NULL when the LEFT JOIN finds no terminal. It then converts
                    // to -1, and DeviceTypeName is left empty.
                    int deviceType = TryConvertUtil.ToInt(row["device_type"], -1);
                    OperationLogDetailViewModelNew viewInfo = new OperationLogDetailViewModelNew
                    {
                        Info = model,
                        DeviceTypeName = deviceType > -1 ? EnumDescriptionAttribute.GetDescription((TerminalsType)deviceType) : string.Empty
                    };
                    //处理名称多语i8n
                    LogModule module = OperationLogHelper.LogModules.FirstOrDefault(m => m.ID.Equals(model.ModuleType));
                    // Names are resolved in order: module, then function, then operation. Each
                    // level is looked up only inside the one found before it, so an unknown id
                    // leaves that name and all deeper names unset.
                    if (module != null)
                    {
                        viewInfo.LogModuleTypeName = module.Name;
                        if (module.Functions != null && module.Functions.Count > 0)
                        {
                            LogFunction function = module.Functions.FirstOrDefault(f => f.ID.Equals(model.FunctionType));
                            if (function != null)
                            {
                                viewInfo.LogFunctionTypeName = function.Name;
                                if (function.Operations != null && function.Operations.Count > 0)
                                {
                                    LogOperation operation = function.Operations.FirstOrDefault(o => o.ID.Equals(model.OperationType));
                                    if (operation != null)
                                    {
                                        viewInfo.LogOperationTypeName = operation.Name;
                                    }
                                }
                            }
                        }
                    }
                    // Rows are added in the order returned by ORDER BY operation_time DESC, so the
                    // list is newest first.
                    logList.Add(viewInfo);
                }
            }
            #endregion
            //查询分页记录总数
            recordCount = TryConvertUtil.ToInt(DataManager.IData.ExecuteScalar(recordCountSql, logParam), 0);
            return logList;
        }
    }
}
