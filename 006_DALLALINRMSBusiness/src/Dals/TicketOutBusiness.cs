/*
 * Saves ticket-out records with their dish detail rows and printer mapping rows through SqlSugar,
 * replacing old rows by delete-then-insert inside a unit of work. After each commit it clears the
 * matching DataCache entries so that later reads reload from the database. Deleting a ticket is a
 * soft delete that changes its status code instead of removing the row.
 */
using DALLALIN.RMS.Business.BaseDataCache;
using DALLALIN.RMS.Common;
using SqlSugar;
using DALLALIN.RMS.Business.Infrastructure;

namespace DALLALIN.RMS.Business.Dals
{
    /// <summary>
    /// 小票单
    /// </summary>
    public class TicketOutBusiness : BaseBusiness
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public TicketOutBusiness()
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="db">数据库实例</param>
        public TicketOutBusiness(SqlSugarClient db)
        {
            SetDbClient(db);
        }

        /// <summary>
        /// 保存小票单明细
        /// </summary>
        /// <param name="paramList"></param>
        /// <param name="dishIds"></param>
        /// <returns></returns>
        public async Task SaveTicketOutDetial(List<BiTicketOutDetailInfo> paramList, List<long> dishIds)
        {
            var orgId = ServiceContext.Current.Shop.OrgId;
            //保存打印小票数据
            var db = GetDb();
            // CreateContext starts its own transaction only when none is open on the client;
            // otherwise the work joins the caller's transaction.
            using (var unitOfWork = db.CreateContext(db.Ado.IsNoTran()))
            {
                // Removes this shop's existing detail rows for the given dishes before inserting
                // the new list; for example, dishIds [5, 7] removes rows with DataId 5 or 7, and
                // an empty list removes nothing.
                await db.Deleteable<BiTicketOutDetailInfo>(x => x.OrgId == orgId && dishIds.Contains(x.DataId)).ExecuteCommandAsync();
                await CreateAsync(paramList);
                // The caches are cleared after Commit so the next read rebuilds them from the
                // saved rows.
                unitOfWork.Commit();
                CacheManager.RemoveCache(DataCache.Instance.TicketOutDetails,false);
                CacheManager.RemoveCache(DataCache.Instance.TicketOutTakeoutDetails, false); 
            }
        }

        /// <summary>
        /// 保存小票数据到数据库
        /// </summary>
        public async Task SaveTicketOut(TicketOutResponseModel param)
        {
            var db = GetDb();
            // The ticket row is matched by its Id, but its detail and printer-map rows are matched
            // by OrgId plus TicketOutId; all three sets are then reinserted from param.
            using (var unitOfWork = db.CreateContext(db.Ado.IsNoTran()))
            {
                //1. 删除小票数据     
                await db.Deleteable<BiTicketOutInfo>(x => x.Id == param.TicketOutInfo.Id).ExecuteCommandAsync();
                //2. 删除小票明细数据
                await db.Deleteable<BiTicketOutDetailInfo>(x => x.OrgId == param.TicketOutInfo.OrgId && x.TicketOutId == param.TicketOutInfo.TicketOutId).ExecuteCommandAsync();
                //3. 删除小票打印机映射数据
                await db.Deleteable<BiPrinterTicketOutMapInfo>(x => x.OrgId == param.TicketOutInfo.OrgId && x.TicketOutId == param.TicketOutInfo.TicketOutId).ExecuteCommandAsync();
                //4. 插入小票数据
                await CreateAsync(param.TicketOutInfo);
                //5.插入小票明细数据
                await CreateAsync(param.TicketOutDetailInfos);
                //6.插入小票打印机映射数据
                await CreateAsync(param.PrinterTicketOutMapInfos);
                unitOfWork.Commit();
                // The dish-line caches are cleared as well, since the detail rows are rewritten.
                CacheManager.RemoveCache(DataCache.Instance.TicketOuts, false);
                CacheManager.RemoveCache(DataCache.Instance.TicketOutDetails, false);
                CacheManager.RemoveCache(DataCache.Instance.TicketOutTakeoutDetails, false);
                CacheManager.RemoveCache(DataCache.Instance.PrinterTicketOutMaps, false);
            }
        }

        /// <summary>
        /// 删除小票，软删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task DeleteTicketOutId(long id)
        {
            CommonBusiness commonBusiness = new CommonBusiness();
            // Only active tickets (StatusCode 1) are found, so a missing or already soft-deleted
            // id makes ThrowExMsgIf raise the not-found message.
            var info = await commonBusiness.QueryFirstOrDefaultAsync<BiTicketOutInfo>(x => x.Id == id && x.StatusCode == 1);
            ThrowExMsgIf(info == null, "需要删除的数据不存在");
            // Status 0 marks the ticket as deleted but keeps the row, and only the TicketOuts
            // cache is cleared.
            info.StatusCode = 0;
            await commonBusiness.UpdateAsync(info);
            CacheManager.RemoveCache(DataCache.Instance.TicketOuts, false);
        }
    }
}
