/*
 * Writes system operation log rows to pos_system_operation_log and reads them back one page at a
 * time. AddSystemOperationLog checks the operation type against the helper's module, operation and
 * function lists. It then fills a row from the current service context, shop config and data
 * cache, and inserts it. FindUnionOperation builds a single filtered WHERE clause, and both a
 * paged select and a count use it.
 */
namespace DALLALIN.RMS.Business.Dals
{
    public class OperationLogBusiness : BaseBusiness
    {
        public OperationLogBusiness()
        { }


        public OperationLogBusiness(SqlSugarClient db)
        {
            this.SetDbClient(db);
        }

        /// <summary>
        /// 添加系统操作日志
        /// </summary>
        /// <param name="operationType">操作类型</param>
        /// <param name="content">日志内容</param>
        public async Task AddSystemOperationLog(LogOperationType operationType, string content = "")
        {
            // Module ID 0 must be among the helper's loaded modules; if it is not, an exception is
            // thrown before any row is built.
            var log = OperationLogHelper.LogModules.FirstOrDefault(x => x.ID == 0);
            if (log == null)
                throw new MessageException("日志初始化失败");

            // The enum's integer value must match an operation ID, and the enum name appears in
            // the error message when it does not.
            var operation = OperationLogHelper.ListPosOperations.FirstOrDefault(x => x.ID == (int)operationType);
            if (operation == null)
                throw new MessageException($"日志缺少[{operationType.ToString()}]模块");

            // The owning function is the first function whose Operations list holds that operation
            // ID; its ID, cast to LogFunctionType, becomes ModuleType.
            var function = OperationLogHelper.ListPosFunctions.FirstOrDefault(x => x.Operations.Exists(x => x.ID == operation.ID));
            if (function == null)
                throw new MessageException($"日志缺少[{operationType.ToString()}]模块");
            // Null or empty content is replaced with the enum member's description text.
            if (string.IsNullOrEmpty(content))
            {
                content = EnumDescription.GetDescription(typeof(LogOperationType), operationType);
            }
            // Context-derived fields allow for a missing context, user or terminal, falling back
            // to 0, an empty string or TerminalType.Unknown. In that case the authorizer name is
            // looked up for staff id 0.
            var data = new PosSystemOperationLogInfo()
            {
                Id = SnowFlakeUtil.GetId(),
                OrgId = ShopConfig.Instance.OrgId,
                ModuleType = ((LogFunctionType)function.ID).ToString(),
                OperationType = operationType.ToString(),
                OperationTime = RMSDateTime.Now,
                OperatorId = ServiceContext.Current?.User?.StaffId ?? 0,
                OperatorName = ServiceContext.Current?.User?.DisplayName ?? "",
                AuthorizerId = ServiceContext.Current?.LastOperateAuthId ?? 0,
                AuthorizerName = DataCache.Instance.GetStaffDisplayNameById(ServiceContext.Current?.LastOperateAuthId ?? 0),
                Content = content,
                BusinessDate = DataCache.Instance.CurrentBusinessDate,
                TerminalName = ServiceContext.Current?.RequestTerminal?.Name ?? "",
                TerminalId = ServiceContext.Current?.RequestTerminal?.DeviceId ?? 0,
                TerminalType = (int)(ServiceContext.Current?.RequestTerminal?.TerminalType ?? TerminalType.Unknown),
                TerminalTypeName = (ServiceContext.Current?.RequestTerminal?.TerminalType ?? TerminalType.Unknown).GetDescription(),
                TerminalMac = ServiceContext.Current?.RequestTerminal?.Code ?? "",
                TerminalIp = ServiceContext.Current?.RequestTerminal?.IP ?? "",
                ExtraJson = string.Empty,
                StatusCode = (int)CommonStatus.Using,
                CreatedOn = RMSDateTime.Now
            };
            await this.CreateAsync(data);
        }

        /// <summary>
        /// 查询二联操作日志
        /// </summary>
        /// <returns></returns>
        public async Task<(List<OrderOperationLogVModel> operationLogVModels, int totalCount)> FindUnionOperation(DateTime start, DateTime end,
                                                                                                                    string functionSerial,
                                                                                                                    string operationSerial,
                                                                                                                    long operatorId,
                                                                                                                    int terminalType,
                                                                                                                    string serialNumber,
                                                                                                                    string content,
                                                                                                                    int pageNum, int pageSize)
        {
            List<OrderOperationLogVModel> datas = new();
            RefAsync<int> totalCount = 0;
            // Start is cut to its date and end is stretched to 23:59:59 of its day, so both
            // boundary days are covered in full; only rows with status_code 1 match.
            StringBuilder whereCondition = new StringBuilder($"WHERE status_code=1 AND business_date BETWEEN '{start:yyyy-MM-dd}' and '{end:yyyy-MM-dd 23:59:59}'");
            // Each text filter is escaped before it is quoted into the SQL. An empty string, or a
            // zero or negative operator id or terminal type, adds no condition.
            if (!String.IsNullOrEmpty(functionSerial)) whereCondition.Append($" AND module_type='{MySqlHelper.EscapeString(functionSerial)}'");
            if (!String.IsNullOrEmpty(operationSerial)) whereCondition.Append($" AND operation_type='{MySqlHelper.EscapeString(operationSerial)}'");
            if (operatorId > 0) whereCondition.Append($" AND operator_id={operatorId}");
            if (terminalType > 0) whereCondition.Append($" AND terminal_type={terminalType}");
            if (!String.IsNullOrEmpty(serialNumber)) whereCondition.Append($" AND consumption_serial_number='{MySqlHelper.EscapeString(serialNumber)}'");
            // Content is matched as a substring, with LIKE wildcards on both sides.
            if (!String.IsNullOrEmpty(content)) whereCondition.Append($" AND content LIKE '%{MySqlHelper.EscapeString(content)}%'");

            // module_type is returned under the name function_type, and rows are ordered by id
            // from highest to lowest before the page limit applies.
            string sql = $@"SELECT 
                              module_type as function_type,
                              operation_type,
                              operation_time,
                              operator_name,
                              authorizer_name,
                              business_date,
                              content,
                              terminal_id,
                              terminal_name,
                              terminal_type,
                              terminal_type_name,
                              terminal_mac,
                              terminal_ip,
                              consumption_id,
                              consumption_serial_number
                              FROM `pos_system_operation_log` tl
                              {whereCondition}
                            ORDER BY tl.id DESC
                            {BuildLimitSql(0, pageNum, pageSize)}
";
            datas = GetDb().Ado.GetDataTable(sql).ToList<OrderOperationLogVModel>(true);

            // The count reuses the same WHERE clause but no limit, so it gives the total across
            // all pages rather than the size of this page.
            var countSql = $@"SELECT  COUNT(*)  FROM `pos_system_operation_log` {whereCondition}";
            totalCount = TryConvertUtil.ToInt(await GetDb().Ado.GetScalarAsync(countSql), 0);

            // The page rows and the overall total are returned together so the caller can work out
            // the page count.
            return new(datas, totalCount);
        }
    }
}
