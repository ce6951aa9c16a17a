/*
 * Reads shift handover records and closes them. The query methods filter on StatusCode 1 and
 * IsClose 0, either by operator with HandoverType 1, by HandoverType 2 alone, or by business date.
 * CloseHandover stamps the record with the current user and time and stores the handover result.
 * It then saves the record and a system operation log in one unit of work, and prints only after
 * that commit succeeds.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Common;
using DALLALIN.RMS.Print;
using Newtonsoft.Json;
using System.Text;

namespace DALLALIN.RMS.Business.Services.Handover;

public partial class HandoverService : BaseService
{
    /// <summary>
    /// 获取指定操作员最近1次开班记录（交班状态为交班中）
    /// </summary>
    public async Task<PosHandoverInfo> QueryCurrentOperatorOpenHandoverRecord(long staffId)
    {
        var business = new HandoverBusiness();
        // First match or default, so callers must handle the case where this operator has no open
        // handover.
        var result = await business.QueryFirstOrDefaultAsync<PosHandoverInfo>(x =>
            x.StatusCode == 1 && x.IsClose == 0 && x.HandoverType == 1 &&
            x.OpenHandoverOperatorId == staffId);

        return result;
    }

    /// <summary>
    /// 获取交班类型为2且未关闭的记录
    /// </summary>
    public async Task<PosHandoverInfo> QueryOpenDailyHandoverRecord()
    {
        var business = new HandoverBusiness();
        var result = await business.QueryFirstOrDefaultAsync<PosHandoverInfo>(x =>
            x.StatusCode == 1 && x.IsClose == 0 && x.HandoverType == 2);

        return result;
    }

    /// <summary>
    /// 获取指定营业日或未关闭的交班记录
    /// </summary>
    public async Task<List<PosHandoverInfo>> QueryCurrentOperatorHandoverRecord(DateTime date)
    {
        var business = new HandoverBusiness();
        // Returns records from the given business date plus any still-open records from earlier
        // dates; the newest-first ordering is applied in memory after the query.
        var result = (await business.QueryAsync<PosHandoverInfo>(x =>
                x.StatusCode == 1 && (x.BusinessDate == date || x.IsClose == 0), disableTop: 0))
            .OrderByDescending(o => o.BusinessDate).ToList();
        return result;
    }

    /// <summary>
    /// 根据Id获取交班记录
    /// </summary>
    public async Task<PosHandoverInfo> QueryHandoverById(long handoverId)
    {
        var business = new HandoverBusiness();
        var result = await business.GetByIdAsync<PosHandoverInfo>(handoverId, "");
        return result;
    }

    public async Task CloseHandover(PosHandoverInfo handoverInfo, HandoverResultViewModel result)
    {
        handoverInfo.IsClose = 1;
        handoverInfo.HandoverMode = DataCache.Instance.OnlineConfig.HandoverMode;
        handoverInfo.CloseHandoverOperatorId = ServiceContext.Current.User.StaffId;
        handoverInfo.CloseHandoverOperatorName = ServiceContext.Current.User.UserName;
        handoverInfo.CloseHandoverOperatorSerial = ServiceContext.Current.User.LoginName;
        handoverInfo.CloseHandoverTime = RMSDateTime.Now;
        handoverInfo.SyncStatus = 0;
        handoverInfo.ModifiedBy = ServiceContext.Current.User.StaffId;
        handoverInfo.ModifiedOn = RMSDateTime.Now;
        // The result is serialized to JSON, UTF-8 encoded, Zstd-compressed and then Base64-encoded
        // so it can be stored as a string; reading it back needs the reverse steps.
        handoverInfo.HandoverResult =
            Convert.ToBase64String(CompressUtil.CompressByZstd(
                Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(result))));
        var business = new HandoverBusiness();
        var db = business.GetDb();
        using var uow = db.CreateContext(db.Ado.IsNoTran());
        try
        {
            // Only the listed columns are written, so any new close-time field must be added to
            // this list or it will not be saved.
            await business.UpdateAsync(handoverInfo,
                "IsClose,HandoverMode,CloseHandoverOperatorId,CloseHandoverOperatorName,CloseHandoverOperatorSerial,CloseHandoverTime,ModifiedBy,ModifiedOn,HandoverResult,SyncStatus");

            await AddSystemOperationLog(db, LogOperationType.CloseHandover);

            // The log and the record update are committed together; an exception before this line
            // skips the commit.
            uow.Commit();
        }
        catch (Exception e)
        {
            LogUtil.Error("交班错误！", e);
            // Only the message is carried to the caller, and printing is not reached.
            throw new MessageException(e.Message);
        }

        // Printing runs after the commit and outside the try, so a print failure does not reopen
        // the handover.
        await Print(handoverInfo, result);
    }
}
