/*
 * Stores and maintains print records in three tables: order-level records
 * (pos_print_order_record), per-printer print jobs (pos_print_record) and per-dish rows
 * (pos_print_order_dish_record). SavePrintOrderRecord maps view models to entities and inserts all
 * three in one SQL batch. Before inserting, it copies each order record's id, status and printer
 * down to its children. Callers then read waiting jobs with GetWaitPrintData and report results
 * through UpdatePrintRecordStatus, while batch updates mark stale jobs as 异常, re-queue failed ones
 * and purge rows older than three days. The manual re-queue methods set is_manual_repair, which
 * keeps those rows out of the batch timeout and error-reset updates.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Common;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Print;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.Common;
using DALLALIN.RMS.Print;
using SqlSugar;
using System.Collections.Concurrent;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using static DALLALIN.RMS.Business.Services.Print.PrintRecordService;

namespace DALLALIN.RMS.Business.Services.Print
{
    /// <summary>
    /// Holds no fields and every method builds its own CommonBusiness; only SavePrintOrderRecord
    /// and its two private mappers are instance members, the rest are static.
    /// </summary>
    public class PrintRecordService : BaseService
    {
        public PrintRecordService() { }   

        /// <summary>
        ///  保存打印订单记录
        /// </summary>
        /// <param name="printRecordVMs"></param>
        /// <returns></returns>
        public async Task SavePrintOrderRecord(List<PrintOrderRecordViewModel> printRecordVMs, SqlSugarClient db = null)
        {
            // All entities for the input view models are built first, and the writes happen in a
            // single batch at the end, so no insert runs while mapping.
            var dal = new CommonBusiness(db);
            var orderRecords = new List<PosPrintOrderRecordInfo>() { };
            var printRecords = new List<PosPrintRecordInfo>() { };
            var printOrderDishRecords = new List<PosPrintOrderDishRecordInfo>() { };

            foreach (var item in printRecordVMs)
            {
                // DefaultEntity supplies the base entity; its PrintOrderRecordId is kept unless
                // the view model brings a positive id, which then replaces it.
                var record = await BaseService.DefaultEntity<PosPrintOrderRecordInfo>();

                if (item.PrintOrderRecordId > 0)
                {
                    record.PrintOrderRecordId = item.PrintOrderRecordId;
                }


                record.IsOrderRepair = item.IsOrderRepair;
                record.IsErrorRepair = item.IsErrorRepair;
                record.IsManualRepair = item.IsManualRepair;
                record.OrderId = item.OrderId;

                record.SerialNumber = item.SerialNumber;
                record.Title = item.Title;
                // A null error message is stored as an empty string.
                record.PrintErrorMsg = item.PrintErrorMsg ?? "";
                record.PrintStatus = (int)item.PrintStatus;
                record.PrinterId = item.PrinterId;
                record.PrinterName = item.PrinterName;
                record.PrintModelData = item.PrintModelData;
                record.DishJson = item.DishJson;
                record.PrintTicketStyle = item.PrintTicketStyle;
                // OrderType is written as 0 for every saved record, whatever the input holds.
                record.OrderType = 0;
                record.TicketOutId = item.TicketOutId;
                record.TicketOutName = item.TicketOutName;
                record.PrintContent = item.PrintContent;
                record.PrintTicketType = (int)item.PrintTicketType;

                record.ModifiedOn = DateTime.Now;
                // ModifiedBy falls back to 0 when there is no current service context or user.
                record.ModifiedBy = ServiceContext.Current?.User?.StaffId ?? 0;
                record.OperationBy = item.OperationBy;
                record.OperationOn = item.OperationOn;
                record.OperationSource = item.OperationSource;


                orderRecords.Add(record);
                // Null child lists are replaced with empty ones so the loops and mappers below
                // need no null checks.
                item.PrintOrderDishRecordViewModels ??= new List<PrintOrderDishRecordViewModel>();
                item.PrintRecordViewModels ??= new List<PrintRecordViewModel>();

                // Children are stamped with the parent's final id and order id before mapping, so
                // the dish rows and print rows point at the order record inserted in the same
                // batch; this changes the caller's view models in place.
                foreach (var item2 in item.PrintOrderDishRecordViewModels)
                {
                    item2.OrderId = record.OrderId;
                    item2.PrintOrderRecordId = record.PrintOrderRecordId;
                }
                // Each print job inherits the order record's status and printer as its current
                // printer, e.g. an order record for printer 5 with status 等待 gives jobs with
                // UsePrinterId 5 and PrintStatus 等待.
                foreach (var item3 in item.PrintRecordViewModels)
                {
                    item3.PrintOrderRecordId = record.PrintOrderRecordId;
                    item3.PrintStatus = item.PrintStatus;
                    item3.UsePrinterId = item.PrinterId;
                    item3.UsePrinterName = item.PrinterName;
                }
                printOrderDishRecords.AddRange(await GetPrintOrderDishRecord(item.PrintOrderDishRecordViewModels));
                printRecords.AddRange(await GetPrintRecord(item.PrintRecordViewModels));
            }

            if (db == null)
            {
                db = dal.GetDb();
            }
            // Statements are queued in this order: order records, then print jobs, then dish rows.
            var sqlList = new List<string>() {
                dal.GetInsertSql(orderRecords),
                dal.GetInsertSql(printRecords),
                dal.GetInsertSql(printOrderDishRecords),
            };
            // Blank statements are dropped; if all three are blank, nothing is executed and no
            // context is opened.
            sqlList.RemoveAll(n => n.IsNullOrWhiteSpace());

            if (!sqlList.IsNullOrEmpty())
            {
                var sql = new StringBuilder();
                foreach (var item in sqlList)
                {
                    if (!item.IsNullOrWhiteSpace())
                    {
                        // Each statement is terminated with a semicolon unless it already ends
                        // with one, so all of them can be sent as one multi-statement command.
                        if (!item.Trim().EndsWith(';'))
                        {
                            sql.AppendLine($"{item};");
                        }
                        else
                        {
                            sql.AppendLine(item);
                        }
                    }
                }
                // The batch runs inside the context from CreateContext and is committed only after
                // AdoExecuteNoneAsync completes; if it throws, Commit is skipped and the using
                // block disposes the context.
                using (var trans = db.CreateContext(db.Ado.IsNoTran()))
                {
                    await dal.AdoExecuteNoneAsync(sql.ToString());
                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// 获取订单打印记录
        /// </summary>
        /// <param name="orderIds"></param>
        /// <returns></returns>
        public static async Task<List<PrintOrderRecordViewModel>> GetPrintOrderRecordListByOrderId(List<long> orderIds)
        {
            // Null or empty input returns an empty list without touching the database.
            if (orderIds == null || orderIds.Count == 0) return new List<PrintOrderRecordViewModel>() { };

            var dal = new CommonBusiness();
            var db = dal.GetDb();
            // Only rows with StatusCode 1 are read, for order records and for dish rows alike; a
            // null query result is treated as an empty list.
            var records = await dal.QueryAsync<PosPrintOrderRecordInfo>(x => orderIds.Contains(x.OrderId) && x.StatusCode == 1) ?? new List<PosPrintOrderRecordInfo>() { };
            var printOrderDishRecords = await dal.QueryAsync<PosPrintOrderDishRecordInfo>(x => x.StatusCode == 1 && orderIds.Contains(x.OrderId)) ?? new List<PosPrintOrderDishRecordInfo>() { };
            // CopyFrom maps each entity to its view model; dish names and operator names are then
            // filled in memory.
            var vms = records.Select(x => x.CopyFrom<PrintOrderRecordViewModel>()).ToList();
            var staffInfos = DataCache.Instance.Staffs;

            foreach (var item in vms)
            {
                // Dish names are matched to their order record by PrintOrderRecordId and joined
                // with 、, e.g. dishes A and B give "A、B"; a record with no dishes gets an empty
                // string.
                var dishNames = printOrderDishRecords.Where(x => x.PrintOrderRecordId == item.PrintOrderRecordId).Select(n => n.DishName);
                item.PrintDishNameStr = string.Join("、", dishNames);

                // The operator name comes from the cached staff list and stays null when
                // OperationBy matches no staff member.
                item.OpertionName = staffInfos.FirstOrDefault(x => x.StaffId == item.OperationBy)?.StaffName;
            }

            return vms;
        }

        /// <summary>
        /// 获取订单打印菜品记录
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public static async Task<List<PrintOrderDishRecordViewModel>> GetPrintOrderDishRecordListByOrderId(long orderId)
        {
            // An id of 0 returns an empty list; any other id goes through the list overload.
            if (orderId == 0) return new List<PrintOrderDishRecordViewModel>() { };

            return await GetPrintOrderDishRecordListByOrderId(new List<long>() { orderId });
        }

        /// <summary>
        /// 获取订单打印菜品记录
        /// </summary>
        /// <param name="orderIds"></param>
        /// <returns></returns>
        public static async Task<List<PrintOrderDishRecordViewModel>> GetPrintOrderDishRecordListByOrderId(List<long> orderIds)
        {
            // Returns an empty list when IsNullOrEmpty holds for the input, before any query is
            // built.
            if (orderIds.IsNullOrEmpty()) return new List<PrintOrderDishRecordViewModel>();


            // Only dish rows whose order record has one of these four ticket types are returned;
            // dish rows under any other ticket type are left out.
            var tiketTypes = new List<int>() {
                (int)PrintTicketType.后厨_退菜,(int)PrintTicketType.后厨_在店菜品打印,(int)PrintTicketType.后厨_催菜,(int)PrintTicketType.分单打印
            };

            // The inner join drops dish rows whose order record is missing, and both sides must
            // have StatusCode 1. Status, error message, printer and ticket type come from the
            // order record, not from the dish row.
            var items = await new CommonBusiness().GetDb().Queryable<PosPrintOrderDishRecordInfo>()
                 .InnerJoin<PosPrintOrderRecordInfo>((x1, x2) => x1.PrintOrderRecordId == x2.PrintOrderRecordId)
                 .Where((x1, x2) => orderIds.Contains(x1.OrderId) && tiketTypes.Contains(x2.PrintTicketType) && x1.StatusCode == 1 && x2.StatusCode == 1).Select((x1, x2) => new PrintOrderDishRecordViewModel()
                 {
                     OrderId = x1.OrderId,
                     DishName = x1.DishName,
                     DishId = x1.DishId,
                     OrderDishIds = x1.OrderDishIds,
                     PrintDishRecordId = x1.PrintDishRecordId,
                     PrintErrorMsg = x2.PrintErrorMsg,
                     PrintStatus = (PrintStatusEnum)x2.PrintStatus,
                     PrintOrderRecordId = x2.PrintOrderRecordId,
                     PrinterId = x2.PrinterId,
                     CreatedOn = x1.CreatedOn,
                     PrintTicketType = x2.PrintTicketType,
                 }).ToListAsync();


            var printerInfos = DataCache.Instance.PrinterInfos;
            foreach (var item in items)
            {
                // Error messages are prefixed for display. For 异常, the prefix carries the
                // printer's cached name, e.g. printer "Bar" with message "x" gives "打印机【Bar】: x".
                // When the printer is not cached or its name is blank, the generic 【打印机】 tag is
                // used instead.
                if (item.PrintStatus == PrintStatusEnum.异常)
                {
                    var printerName = printerInfos.FirstOrDefault(x => x.PrinterId == item.PrinterId)?.PrinterName;
                    if (!string.IsNullOrWhiteSpace(printerName))
                    {
                        item.PrintErrorMsg = $"打印机【{printerName}】: " + item.PrintErrorMsg;
                    }
                    else
                    {
                        item.PrintErrorMsg = "【打印机】: " + item.PrintErrorMsg;
                    }
                }
                else if (item.PrintStatus == PrintStatusEnum.无效配置)
                {
                    // For 无效配置 the prefix is the ticket type's description instead; every other
                    // status keeps its message unchanged.
                    PrintTicketType printTicketType = (PrintTicketType)item.PrintTicketType;
                    item.PrintErrorMsg = $"【{printTicketType.GetDescription()}】: " + item.PrintErrorMsg;
                }
            }
            return items;
        }

        /// <summary>
        /// 获取订单打印菜品记录
        /// </summary>
        /// <param name="recordVMs"></param>
        /// <returns></returns>
        private async Task<List<PosPrintOrderDishRecordInfo>> GetPrintOrderDishRecord(List<PrintOrderDishRecordViewModel> recordVMs)
        {
            var items = new List<PosPrintOrderDishRecordInfo>() { };
            foreach (var item in recordVMs)
            {
                var record = await BaseService.DefaultEntity<PosPrintOrderDishRecordInfo>();
                record.DishId = item.DishId;
                record.DishName = item.DishName ?? "";
                record.OrderId = item.OrderId;
                record.OrderDishIds = item.OrderDishIds ?? "";
                record.PrintOrderRecordId = item.PrintOrderRecordId;
                record.ModifiedOn = DateTime.Now;
                record.ModifiedBy = ServiceContext.Current?.User?.StaffId ?? 0;
                items.Add(record);
            }
            return items;
        }

        /// <summary>
        ///  将异常的打印记录重置为等待打印
        /// </summary>
        /// <param name="printerIds"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        public static async Task UpdateErrorPrintRecordStatus(List<long> printerIds, DateTime time)
        {
            // Only jobs on the given printers that were not manually re-queued (is_manual_repair =
            // 0) are affected; the ids are joined into the IN list, e.g. [3, 7] gives "in (3,7)".
            var whereSql = " p.use_printer_id in (" + string.Join(",", printerIds) + ") and p.is_manual_repair = 0 ";
            // Jobs in 异常 whose modified_on is later than time go back to 等待 together with their
            // order record, and both get is_error_repair = 1. This statement does not change
            // modified_on.
            var sql = $@"UPDATE  pos_print_record p JOIN  
                pos_print_order_record o ON p.print_order_record_id=o.print_order_record_id 
                SET p.print_status={(int)PrintStatusEnum.等待} 
                ,p.is_error_repair = 1 
                ,o.print_status={(int)PrintStatusEnum.等待} 
                ,o.is_error_repair = 1
                WHERE p.print_status={(int)PrintStatusEnum.异常} and p.modified_on>'{time}' and {whereSql}";

            // A single UPDATE with a join changes the job and its order record in the same
            // statement.
            await new CommonBusiness().AdoExecuteNoneAsync(sql).ConfigureAwait(false);
        }

        /// <summary>
        ///  将超时未完成的打印记录标记为异常
        /// </summary>
        /// <param name="printerIds"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        public static async Task UpdateTimeOutPrintRecordStatus(List<long> printerIds, DateTime time)
        {
            // This fixed message is written to both the job and its order record.
            var errorMsg = "打印超时";
            // Jobs in 等待 or in status 20 or 30 are treated as unfinished; jobs in any other status
            // are left alone.
            var statusList = new List<int>() { (int)PrintStatusEnum.等待, 20, 30 };
            var statusStr = string.Join(",", statusList);
            var whereSql = " p.use_printer_id in (" + string.Join(",", printerIds) + ") and p.is_manual_repair = 0 ";
            // The time filter is the opposite of the one in UpdateErrorPrintRecordStatus:
            // modified_on earlier than time. Matching jobs and their order records become 异常 with
            // the timeout message and is_error_repair = 1. Manually re-queued rows are skipped, as
            // in the reset method.
            var sql = $@"UPDATE  pos_print_record p JOIN  
                pos_print_order_record o ON p.print_order_record_id=o.print_order_record_id 
                SET p.print_status = {(int)PrintStatusEnum.异常} 
                ,p.print_error_msg ='{errorMsg}'
                ,p.is_error_repair = 1 
                ,o.print_status= {(int)PrintStatusEnum.异常} 
                ,o.print_error_msg ='{errorMsg}'
                ,o.is_error_repair = 1
                WHERE p.print_status in ({statusStr}) and p.modified_on<'{time}' and {whereSql}";

            await new CommonBusiness().AdoExecuteNoneAsync(sql).ConfigureAwait(false);
        }


        /// <summary>
        ///  获取等待打印数据
        /// </summary>
        /// <param name="time"></param>
        /// <param name="printerIds"></param>
        /// <returns></returns>
        public static async Task<List<WaitPrintData>> GetWaitPrintData(DateTime time, List<long> printerIds)
        {

            // The printer row is found through the order record's PrinterId and must have
            // StatusCode 1. The job itself is filtered by its current UsePrinterId, status 等待 and
            // a modified_on later than time.
            var sql = new CommonBusiness().GetDb()
                .Queryable<PosPrintRecordInfo>()
                .InnerJoin<PosPrintOrderRecordInfo>((x1, x2) => x1.PrintOrderRecordId == x2.PrintOrderRecordId)
                .InnerJoin<BiPrinterInfo>((x1, x2, x3) => x2.PrinterId == x3.PrinterId)
                .Where((x1, x2, x3) => x1.ModifiedOn > time)
                .Where((x1, x2, x3) => printerIds.Contains(x1.UsePrinterId))
                .Where((x1, x2, x3) => x1.PrintStatus == (int)PrintStatusEnum.等待 && x3.StatusCode == 1)
                .OrderBy((x1, x2, x3) => x1.ModifiedOn)
                .Select((x1, x2, x3) => new WaitPrintData()
                {
                    PosPrintRecordInfo = x1,
                    PrintRecordId = x1.PrintRecordId,
                    PrintOrderRecordId = x2.PrintOrderRecordId,
                    Title = x2.Title,
                    PrintContent = x2.PrintContent,
                    OrderNo = x2.SerialNumber,
                    DishJson = x2.DishJson,
                    PrintTicketStyle = x2.PrintTicketStyle,
                    PrintModelData = x2.PrintModelData,
                    PrintTicketType = (PrintTicketType)x2.PrintTicketType,
                    IsErrorRepair = x1.IsErrorRepair == 1,
                    IsOrderRepair = x2.IsOrderRepair == 1,
                    IsManualRepair = x1.IsManualRepair == 1,
                    StandbyPrinterId = x3.StandbyPrinterId,
                    UsePrinterId = x1.UsePrinterId,
                    UsePrinterSource = x1.UsePrinterSource,
                });

            // Oldest jobs come first, and at most 50 are returned per call (page 1, size 50); a
            // null result becomes an empty list. This query does not set PrinterInfo,
            // StandbyPrinterInfo, MainPrinterId or RowNumber.
            var data = await sql.ToPageListAsync(1, 50) ?? new List<WaitPrintData>() { };
            foreach (var item in data)
            {
                try
                {
                    // PrintTicketStyle is replaced in place by its LZ4-decompressed text; if
                    // decompression throws, the value read from the database is kept as is.
                    item.PrintTicketStyle = DALLALIN.RMS.Common.CompressUtil.UnCompressStrByLZ4ToStr(item.PrintTicketStyle);
                }
                catch (System.Exception)
                {
                }
            }
            return data;
        }

        /// <summary>
        /// 更新打印状态
        /// </summary>
        /// <param name="printData"></param>
        /// <param name="printStatus"></param>
        /// <param name="errorMsg"></param>
        public static async Task UpdatePrintRecordStatus(WaitPrintData printData, PrintStatusEnum printStatus, string errorMsg, DateTime? beginTime = null, DateTime? endTime = null)
        {
            // Ids are read from the embedded PosPrintRecordInfo entity. PrinterInfo must already
            // be set by the caller, because its id and name are written as the current printer,
            // and GetWaitPrintData does not fill it.
            var printRecord = printData.PosPrintRecordInfo;
            var dal = new CommonBusiness();
            var db = dal.GetDb();


            // The SET clause is assembled from parts; the error message and printer name are bound
            // as parameters, while the other values are written into the SQL text.
            var printRecordUpdataList = new List<string>() {
                $"print_status = {(int)printStatus}",
                "print_error_msg = @errorMsg",
            };
            // Begin and end times are written only when given, so a call with neither leaves the
            // stored times unchanged.
            if (beginTime != null)
            {
                printRecordUpdataList.Add($"print_begin_time = '{beginTime.Value}'");
            }
            if (endTime != null)
            {
                printRecordUpdataList.Add($"print_end_time = '{endTime.Value}'");
            }
            // modified_on is set to the current time on every status update.
            printRecordUpdataList.Add($"modified_on = '{DateTime.Now.ToDateTimeString()}'");
            // A source of 0 or less leaves use_printer_source unchanged; a source of 2, for
            // example, is written as use_printer_source = 2.
            if (printData.UsePrinterSource > 0)
            {
                printRecordUpdataList.Add($"use_printer_source = {printData.UsePrinterSource}");
            }
            printRecordUpdataList.Add($"use_printer_id = {printData.PrinterInfo.PrinterId}");
            printRecordUpdataList.Add("use_printer_name = @usePrinterName");

            // The job statement ends with a semicolon so the order-record statement can follow it
            // in one command; the order record gets the same status and error message as the job.
            var printRecordSql = $"update pos_print_record set  {string.Join(",", printRecordUpdataList)} where print_record_id = {printRecord.PrintRecordId};";
            var printOrderRecordSql = $"update pos_print_order_record set print_status = {(int)printStatus},print_error_msg = @errorMsg where print_order_record_id = {printRecord.PrintOrderRecordId}";
            var parameters = new SugarParameter[]
            {
                new SugarParameter("@errorMsg", errorMsg ?? ""),
                new SugarParameter("@usePrinterName", printData.PrinterInfo.PrinterName ?? ""),
            };

            if (db == null)
            {
                db = dal.GetDb();
            }
            using (var trans = db.CreateContext(db.Ado.IsNoTran()))
            {
                // Both updates share one ExecuteCommandAsync call and one parameter set, inside
                // the context that is committed afterwards.
                await db.Ado.ExecuteCommandAsync(printRecordSql + printOrderRecordSql, parameters).ConfigureAwait(false);
                trans.Commit();
            }
        }

        /// <summary>
        /// 更新打印状态
        /// </summary>
        /// <param name="printData"></param>
        /// <param name="printStatus"></param>
        public static async Task UpdatePrintRecordListStatus(List<WaitPrintData> printData, PrintStatusEnum printStatus)
        {
            // Ids are joined into one IN list, e.g. jobs 11 and 12 give "in (11,12)". Only
            // print_status on pos_print_record changes; order records and error messages are
            // untouched.
            var ids = string.Join(",", printData.Select(x => x.PrintRecordId));
            var dal = new CommonBusiness();
            var db = dal.GetDb();
            var printRecordUpdataList = new List<string>() {
                $"print_status = {(int)printStatus}",
            };
            var printSql = $"update pos_print_record set  {string.Join(",", printRecordUpdataList)} where print_record_id in ({ids});";
            if (db == null)
            {
                db = dal.GetDb();
            }
            // The single UPDATE runs inside a context and is committed after it completes.
            using (var trans = db.CreateContext(db.Ado.IsNoTran()))
            {
                await dal.AdoExecuteNoneAsync(printSql);
                trans.Commit();
            }
        }

        /// <summary>
        /// Manually re-queues one print job. It clears the job's times and error, sets status 等待
        /// and marks it as a manual repair, so the batch timeout and error-reset updates skip it.
        /// ModifiedOn is set to now, which places the job inside GetWaitPrintData's modified_on
        /// window for any earlier cut-off time.
        /// </summary>
        public static async Task SetPrintRecordToWait(long printRecordId)
        {
            var dal = new CommonBusiness();
            var printRecord = await dal.GetByIdAsync<PosPrintRecordInfo>(printRecordId);
            // A missing record is passed to ThrowExMsgIf with the message 打印记录不存在 before any field
            // is changed.
            ThrowExMsgIf(printRecord == null, "打印记录不存在");

            printRecord.PrintBeginTime = DateTime.MinValue;
            printRecord.PrintEndTime = DateTime.MinValue;
            printRecord.PrintStatus = (int)PrintStatusEnum.等待;
            printRecord.PrintErrorMsg = "";
            printRecord.IsManualRepair = 1;
            printRecord.ModifiedOn = DateTime.Now;

            await dal.UpdateAsync(printRecord);
        }

        /// <summary>
        /// Re-queues an order record and every print job under it, and returns the ids of the reset
        /// jobs; the list is empty when the record has no jobs.
        /// </summary>
        public static async Task<List<long>> SetPrintOrderRecordToWait(long printerOrderRecordId)
        {
            var dal = new CommonBusiness();
            var printerOrderRecord =await dal.GetByIdAsync<PosPrintOrderRecordInfo>(printerOrderRecordId);
            ThrowExMsgIf(printerOrderRecord == null, "订单打印记录不存在");

            // The order record gets status 等待, an empty error message and the manual-repair flag;
            // its print times are not touched here.
            printerOrderRecord.IsManualRepair = 1;
            printerOrderRecord.PrintStatus = (int)PrintStatusEnum.等待;
            printerOrderRecord.PrintErrorMsg = "";
            printerOrderRecord.ModifiedOn = DateTime.Now;

            // All jobs with this PrintOrderRecordId are loaded, whatever their StatusCode or
            // current status; a null result is treated as empty.
            var printRecords = await dal.QueryAsync<PosPrintRecordInfo>(x => x.PrintOrderRecordId == printerOrderRecordId) ?? new List<PosPrintRecordInfo>() { };
            foreach (var item in printRecords)
            {

                item.PrintBeginTime = DateTime.MinValue;
                item.PrintEndTime = DateTime.MinValue;
                item.PrintStatus = (int)PrintStatusEnum.等待;
                item.PrintErrorMsg = "";
                item.IsManualRepair = 1;
                item.ModifiedOn = DateTime.Now;
            }

            var db = dal.GetDb();
            // The order record and its jobs are updated inside one context and committed together
            // at the end.
            using (var trans = db.CreateContext(db.Ado.IsNoTran()))
            {

                await dal.UpdateAsync(printerOrderRecord);
                await dal.UpdateAsync(printRecords);
                trans.Commit();
            }
            return printRecords.Select(x => x.PrintRecordId).ToList();
        }


        /// <summary>
        ///  获取最近一天有打印记录的打印机
        /// </summary>
        /// <returns></returns>
        public static async Task<List<long>> GetLastDayPrinterCount()
        {
            // Returns the distinct PrinterId values of order records modified in the 24 hours
            // before now, not a count; GroupBy yields one row per printer, and the page caps the
            // result at 1000 ids.
            var printerIds = await new CommonBusiness().GetDb()
                .Queryable<PosPrintOrderRecordInfo>()
                 .Where(x => x.ModifiedOn > DateTime.Now.AddDays(-1)).GroupBy(x => x.PrinterId)
                 .Select(x => x.PrinterId).ToPageListAsync(1, 1000) ?? new List<long>() { };

            return printerIds;
        }

        /// <summary>
        ///  删除三天之前的打印记录
        /// </summary>
        /// <returns></returns>
        public static async Task DeletePrintRecord()
        {
            // The cut-off is three days before now, compared against created_on in all three
            // tables.
            var whereSql = $" WHERE created_on<'{DateTime.Now.AddDays(-3)}' ";
            // Dish rows are deleted first, then order records, then print jobs, all in one
            // multi-statement command.
            var sql = $"DELETE FROM pos_print_order_dish_record {whereSql};" +
                $"DELETE FROM pos_print_order_record {whereSql};" +
                $"DELETE FROM pos_print_record {whereSql};";

            await new CommonBusiness().AdoExecuteNoneAsync(sql).ConfigureAwait(false);
        }

        /// <summary>
        ///  生成打印记录
        /// </summary>
        /// <param name="printRecordVMs"></param>
        /// <returns></returns>
        private async Task<List<PosPrintRecordInfo>> GetPrintRecord(List<PrintRecordViewModel> printRecordVMs)
        {
            // Maps job view models to entities; begin and end times start at DateTime.MinValue,
            // the same value SetPrintRecordToWait writes when it resets a job.
            var items = new List<PosPrintRecordInfo>() { };
            foreach (var item in printRecordVMs)
            {
                var record = await BaseService.DefaultEntity<PosPrintRecordInfo>();
                record.PrintStatus = (int)item.PrintStatus;
                // A null error message is stored as an empty string.
                record.PrintErrorMsg = item.PrintErrorMsg ?? "";
                record.UsePrinterId = item.UsePrinterId;
                record.UsePrinterName = item.UsePrinterName;
                record.PrintOrderRecordId = item.PrintOrderRecordId;
                record.PrintBeginTime = DateTime.MinValue;
                record.PrintEndTime = DateTime.MinValue;
                record.ModifiedOn = DateTime.Now;
                record.ModifiedBy = ServiceContext.Current?.User?.StaffId ?? 0;
                items.Add(record);
            }
            return items;
        }

        /// <summary>
        /// 获取打印记录
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static async Task<PageData<PrintRecordViewModel>> GetPrintRecordList(PrintRecordViewModelListParam param)
        {
            // total is filled by ToPageListAsync with the row count before paging and copied into
            // TotalCount. The order table is left-joined, so OrderNo and TableNo are null for jobs
            // with no matching order.
            RefAsync<int> total = new RefAsync<int>();
            // Each WhereIF applies only when its parameter is set. PrinterId and PrintTicketType
            // must be above 0, and PrintStatus and OperatorId above -1, so 0 is a real filter
            // value for those two. A non-blank DishName is matched as a substring of DishJson. The
            // time range applies only when BeginTime is set and EndTime is not before it, and both
            // bounds are exclusive.
            var pageData = new PageData<PrintRecordViewModel>()
            {
                Items = await new CommonBusiness().GetDb()
                .Queryable<PosPrintRecordInfo>()
                .InnerJoin<PosPrintOrderRecordInfo>((x1, x2) => x1.PrintOrderRecordId == x2.PrintOrderRecordId)
                .LeftJoin<PosOrderInfo>((x1,x2,x3)=>x2.OrderId==x3.Id)
                .WhereIF(param.PrinterId > 0, (x1, x2, x3) => x2.PrinterId == param.PrinterId)
                .WhereIF(param.PrintTicketType > 0, (x1, x2, x3) => x2.PrintTicketType == param.PrintTicketType)
                .WhereIF(param.PrintStatus > -1, (x1, x2, x3) => x1.PrintStatus == param.PrintStatus)
                .WhereIF(param.OperatorId > -1, (x1, x2, x3) => x1.CreatedBy == param.OperatorId)
                .WhereIF(!param.DishName.IsNullOrWhiteSpace(), (x1, x2, x3) => x2.DishJson.Contains(param.DishName))
                .WhereIF(param.BeginTime != DateTime.MinValue && param.EndTime >= param.BeginTime, (x1, x2, x3) => x1.CreatedOn > param.BeginTime && x1.CreatedOn < param.EndTime)
                .OrderByDescending((x1,x2,x3)=>x1.CreatedOn)
                .Select((x1, x2,x3) => new PrintRecordViewModel()
                {
                    ModifiedOn = x1.ModifiedOn,
                    CreatedOn = x1.CreatedOn,
                    PrintBeginTime = x1.PrintBeginTime,
                    PrintEndTime = x1.PrintEndTime,
                    PrintErrorMsg = x1.PrintErrorMsg,
                    PrintOrderRecordId = x1.PrintOrderRecordId,
                    PrintRecordId = x1.PrintRecordId,
                    PrintStatus = (PrintStatusEnum)x1.PrintStatus,
                    OrderNo = x3.ConsumptionSerialNumber,
                    TableNo=x3.TableName,
                    TicketOutName = x2.TicketOutName,
                    PrintTicketType = (PrintTicketType)x2.PrintTicketType,
                    PrinterName = x2.PrinterName,
                    PrinterId = x2.PrinterId,
                    PrintContent = x2.PrintContent,
                    UsePrinterId = x1.UsePrinterId,
                    UsePrinterName = x1.UsePrinterName,
                    DishJson = x2.DishJson,
                    CreatedBy = x2.CreatedBy,
                }).ToPageListAsync(param.PageNum, param.PageSize, total) ?? new List<PrintRecordViewModel>() { },
                PageIndex = param.PageNum,
                PageSize = param.PageSize,
                TotalCount = total.Value,
            };

            // Staff names are resolved from the cache in memory, after paging.
            var staffInfos = DataCache.Instance.Staffs;
            foreach (var item in pageData.Items)
            {
                // DishJson is parsed as a list of PrintService.PrintOrderDishData, and the dish
                // names are joined with 、 for display. CreatedName stays null when CreatedBy
                // matches no cached staff member.
                var dishs = JsonConvert.DeserializeObject<List<PrintService.PrintOrderDishData>>(item.DishJson);
                item.DishNameStr = string.Join("、", dishs.Select(x => x.DishName));
                item.CreatedName = staffInfos.FirstOrDefault(x => x.StaffId == item.CreatedBy)?.StaffName;
            }

            return pageData;
        }


        /// <summary>
        ///  打印等待数据
        /// </summary>
        public class WaitPrintData
        {

            /// <summary>
            ///  序号
            /// </summary>
            public int RowNumber { get; set; }

            /// <summary>
            ///  打印记录ID
            /// </summary>
            public long PrintRecordId { get; set; }

            /// <summary>
            ///  票据ID
            /// </summary>
            public long PrintOrderRecordId { get; set; }

            /// <summary>
            ///  打印机
            /// </summary>
            public BiPrinterInfo PrinterInfo { get; set; }

            /// <summary>
            ///  订单标题
            /// </summary>
            public string Title { get; set; }

            /// <summary>
            ///  备用打印配置
            /// </summary>
            public BiPrinterInfo StandbyPrinterInfo { get; set; }

            /// <summary>
            ///  订单打印记录
            /// </summary>
            public PosPrintRecordInfo PosPrintRecordInfo { get; set; }

            /// <summary>
            ///  订单号
            /// </summary>
            public string OrderNo { get; set; }

            /// <summary>
            ///  订单菜品数据
            /// </summary>
            public string DishJson { get; set; }

            /// <summary>
            ///  打印内容
            /// </summary>
            public string PrintContent { get; set; }

            /// <summary>
            ///  小票格式
            /// </summary>
            public string PrintTicketStyle { get; set; }

            /// <summary>
            ///  小票模板数据
            /// </summary>
            public string PrintModelData { get; set; }

            /// <summary>
            ///  小票类型
            /// </summary>
            public PrintTicketType PrintTicketType { get; set; }

            /// <summary>
            ///  是否异常订单
            /// </summary>
            public bool IsErrorRepair { get; set; }

            /// <summary>
            ///  是否手动补单订单
            /// </summary>
            public bool IsManualRepair { get; set; }

            /// <summary>
            ///  是否手动补单打印
            /// </summary>
            public bool IsOrderRepair { get; set; }

            /// <summary>
            ///  主打印机id
            /// </summary>
            public long MainPrinterId { get; set; }

            /// <summary>
            ///  备用打印机id
            /// </summary>
            public long StandbyPrinterId { get; set; }

            /// <summary>
            /// 当前使用打印机
            /// </summary>
            public long UsePrinterId { get; set; }

            /// <summary>
            ///  当前使用打印机数据来源 1：主打印机 2:备用打印机
            /// </summary>
            public int UsePrinterSource { get; set; }

        }
    }
}
