/*
 * Saves batched print order records and signals the print queue, marks stale queued prints as
 * failed, and updates or lists printers. BatchSaveRecordAndNoticeQueueAsync flushes the
 * class-level _batchSaveRecordVMs buffer and then notifies at once, or stores the NoticePrintMsg
 * callback in the transaction context's TempItems when a db is passed. FreshedOrderPrinter runs
 * its two status updates in one scoped context that is committed at the end. The printer status
 * and enable updates drop the cached printer list so the next read reloads it.
 */
using Microsoft.IdentityModel.Tokens;
using DALLALIN.RMS.Business.BaseDataCache;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Utils;
using DALLALIN.RMS.Common;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Services.Print
{
    public partial class PrintService : BaseService
    {
        /// <summary>
        /// 批量保存打印记录（事务版）
        /// 将订单记录排队操作架构封装到此方法中，避免每个调用方都需要重复添加此架构的代码。
        /// </summary>
        /// <param name="db">交易事务数据库</param>
        /// <returns>无返回值</returns>
        public async Task BatchSaveRecordAndNoticeQueueAsync(SqlSugarClient db = null)
        {
            // A null or empty buffer skips the save, but the method still goes on to the
            // notification below.
            if (_batchSaveRecordVMs?.Count > 0)
            {
                PrintRecordService printRecordService = new PrintRecordService();// 用于保存打印记录
                await printRecordService.SavePrintOrderRecord(_batchSaveRecordVMs, db);
            }

            // The buffer is replaced rather than cleared, so the list handed to
            // SavePrintOrderRecord is not mutated and later calls start from an empty batch.
            _batchSaveRecordVMs = new List<PrintOrderRecordViewModel>();

            // Without a transaction there is nothing to wait for, so the notice is sent
            // immediately.
            if (db == null)
            {
                NoticePrintMsg();
                return;
            }

            //使用事务时，不直接调用（需等待事务提交后调用）
            //解决方案：使用db持久化的缓存区缓存方法
            string key = nameof(NoticePrintMsg); //使用方法名作为key值
            // The method name is the key, so repeated flushes in the same transaction register
            // only one NoticePrintMsg callback.
            bool hasKey = db.Context.TempItems.ContainsKey(key);//缓存key值
            if (!hasKey)
            {
                db.Context.TempItems.Add(key, new Action(() => NoticePrintMsg())); //缓存要调用的方法
            }
        }

        /// <summary>
        /// 轮询刷新队列打印的订单中的超时失败项（30分钟）
        /// </summary>
        public async Task FreshedOrderPrinter(PrintTicketType printTicketType)
        {
            var db = new CommonBusiness().GetDb();
            // Both status updates below run in this context and take effect together only at the
            // Commit at the end.
            using var tran = db.CreateContext(db.Ado.IsNoTran());
            //查找出刚刚提交的打印队列的订单列表
            List<long> orderRecordIds = await db.Queryable<PosPrintOrderRecordInfo>()
                .Where(x => x.PrintTicketType == (int)printTicketType && x.CreatedOn > DateTime.Now.AddMinutes(-30))
                .Select(x => x.PrintOrderRecordId).ToListAsync();

            // Only rows that are still ToPrint in these recent records become Failure. For
            // example, a record created 10 minutes ago that is still ToPrint is marked failed,
            // while an already printed one keeps its status.
            if (orderRecordIds == null)
            {
                orderRecordIds = new List<long>();
            }

            //刷新订单打印状态
            if (orderRecordIds.Count > 0)
            {
                //刷新主订单状态
                await db.Updateable<PosPrintOrderRecordInfo>()
                    .SetColumns(x => new PosPrintOrderRecordInfo() { PrintStatus = (int)PrintStatus.Failure, ModifiedOn = DateTime.Now, ModifiedBy = ServiceContext.Current.User.StaffId })
                    .Where(x => orderRecordIds.Contains(x.PrintOrderRecordId) && x.PrintStatus == (int)PrintStatus.ToPrint)
                    .ExecuteCommandAsync();

                //刷新订单明细的打印状态
                await db.Updateable<PosPrintRecordInfo>()
                    .SetColumns(x => new PosPrintRecordInfo() { PrintStatus = (int)PrintStatus.Failure, ModifiedOn = DateTime.Now, ModifiedBy = ServiceContext.Current.User.StaffId })
                    .Where(x => orderRecordIds.Contains(x.PrintOrderRecordId) && x.PrintStatus == (int)PrintStatus.ToPrint)
                    .ExecuteCommandAsync();
            }

            // Without this Commit, the updates made through this context are not committed.
            tran.Commit();
        }

        /// <summary>
        /// 打印机状态查询接口
        /// </summary>
        /// <param name="id">打印机ID</param>
        /// <returns></returns>
        public async Task UpdatePrinterStatuCode(long id)
        {
            // Sets StatusCode to 0 for the given printer. If the id matches no row, nothing
            // changes, but the cache is still dropped.
            await new CommonBusiness().GetDb().Updateable<BiPrinterInfo>().SetColumns(x => new BiPrinterInfo() { StatusCode = 0 }).Where(x => x.PrinterId ==id).ExecuteCommandAsync();
            // Removing the cached printer list makes later reads pick up the new value instead of
            // stale data.
            CacheManager.RemoveCache(DataCache.Instance.PrinterInfos);
        }

        /// <summary>
        /// 设定启用/禁用
        /// </summary>
        /// <param name="enable"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task IsEnable(int enable,long id)
        {
            // Writes the enable flag exactly as passed; the value is not checked here.
            await new CommonBusiness().GetDb().Updateable<BiPrinterInfo>().SetColumns(x => new BiPrinterInfo() { IsEnable = enable }).Where(x => x.PrinterId == id).ExecuteCommandAsync();
            CacheManager.RemoveCache(DataCache.Instance.PrinterInfos);
        }

        /// <summary>
        /// 打印机信息
        /// </summary>
        /// <returns></returns>
        public async Task<List<PrinterViewModel>> GetPrinterInfoAsync()
        {
            var commonBusiness = new CommonBusiness();
            // Both queries are started before either is awaited, so neither waits for the other to
            // be issued.
            var printers = commonBusiness.GetDb().Queryable<BiPrinterInfo>().ToListAsync();
            var outmaps = commonBusiness.GetDb().Queryable<BiPrinterTicketOutMapInfo>().ToListAsync();
            var _printers = await printers;
            var _outmaps = await outmaps;
            List<PrinterViewModel> result= new List<PrinterViewModel>();
            foreach (var item in _printers)
            {
                PrinterViewModel model = new PrinterViewModel() { data = item };
                // Lists the distinct ticket types mapped to this printer, so mappings of types 1,
                // 1 and 2 give [1, 2]. A printer with no mappings gets an empty list.
                model.printTicketList = _outmaps.Where(x => x.PrinterId == item.PrinterId).Select(x => x.PrintTicketType).Distinct().ToList();

                result.Add(model);
            }
            return result;
        }
    }
}
