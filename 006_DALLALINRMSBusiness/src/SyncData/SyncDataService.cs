/*
 * Moves data both ways between the local point-of-sale database and the cloud sync API. On the
 * upload side, consumption records are bundled from their child rows, serialized with MessagePack
 * and LZ4-compressed, and tracked through versioned sync rows. Sale-out rows and four other tables
 * are sent as LZ4-compressed JSON and then marked with sync status 127. On the download side,
 * incremental and full syncs request data per SyncDataType and decode a Zstd/MessagePack payload.
 * Each non-null part is passed to a handler that the static constructor found by reflection, and
 * the returned last-sync times are stored in sync log rows. The handler maps are built once, and
 * two static flags make a second sale-out or other-data upload return at once while the flag from
 * an earlier call is still set.
 */
using System.Collections.Concurrent;
using System.Linq.Expressions;
using System.Reflection;
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.SyncData.BaseDataSyncHandle;
using DALLALIN.RMS.Business.Apis;
using DALLALIN.RMS.BusinessLogicCommon.SyncData;
using DALLALIN.RMS.Common;
using SqlSugar;
using DALLALIN.RMS.Business.Services.SyncData.BaseDataSyncHandle;
using LogUtil = DALLALIN.RMS.Common.Log.LogUtil;

namespace DALLALIN.RMS.Business.SyncData;

/// <summary>
/// Apart from the static maps and flags it holds no state; each method that touches the database or
/// the API creates its own CommonBusiness and SyncDataApi instances.
/// </summary>
public class SyncDataService
{
    /// <summary>
    /// <code>
    /// 服务端同步处理的标记和处理方法映射
    /// key为同步标记的字段名，
    /// value为对应的标记的批量处理方法
    /// </code>
    /// </summary>
    static ConcurrentDictionary<string, ISyncDataHandle> syncDataHandleMap = new();

    /// <summary>
    ///     <code>
    /// 服务端同步处理的同步类型对处理器的映射
    /// key为同步类型，
    /// value为对应的批量处理类
    /// </code>
    /// </summary>
    static ConcurrentDictionary<SyncDataType, ISyncDataHandle> syncDataHandleMapForDataType = new();

    /// <summary>
    /// 消费上传状态
    /// </summary>
    private static bool isSaleoutUploading = false;

    /// <summary>
    /// 其他数据上传状态
    /// </summary>
    private static bool isOtherUploading = false;
    
    /// <summary>
    /// Runs once, when the type is first used, and scans this assembly for types whose interfaces
    /// include ISyncDataHandle, including interfaces inherited from base classes. A type that
    /// carries both attributes gets two separate instances, one in each map.
    /// Activator.CreateInstance needs a public parameterless constructor on every attributed type;
    /// if it throws, the exception escapes the static constructor and the whole class fails with
    /// TypeInitializationException.
    /// </summary>
    static SyncDataService()
    {
        Assembly.GetAssembly(typeof(SyncDataService))!.GetTypes().Where(t => t.GetInterfaces().Contains(typeof(ISyncDataHandle)))
            .ToList().ForEach(t =>
            {
                var attr = t.GetCustomAttribute<SyncDataHandleAttribute>();
                if (attr != null)
                {
                    var instance = Activator.CreateInstance(t) as ISyncDataHandle;
                    // The key is matched against property names of SyncDataVModel in
                    // HandleSyncData. TryAdd keeps the first type found for a key and silently
                    // ignores later ones with the same name.
                    syncDataHandleMap.TryAdd(attr.PropertyName, instance!);
                }

                var attr2 = t.GetCustomAttribute<SyncDataTypeAttribute>();
                if (attr2 != null)
                {
                    var instance = Activator.CreateInstance(t) as ISyncDataHandle;
                    // SyncAllData uses this map to find the handler whose DeleteAll wipes a type
                    // before a full reload; as above, the first type registered for a value wins.
                    syncDataHandleMapForDataType.TryAdd(attr2.DataType, instance!);
                }
            });
    }

    /// <summary>
    /// 消费数据上传到云平台，返回是否全部上传完成
    /// </summary>
    /// <param name="stoppingToken"></param>
    /// <returns></returns>
    public async Task<bool> UploadConsumptionData(CancellationToken? stoppingToken)
    {
        var syncDataApi = new SyncDataApi();
        var commonBusiness = new CommonBusiness();
        // Page size for one run; the count returned by the query is compared against it at the end
        // to tell the caller whether another run is needed.
        var ps = 100;

        // Status 99 means uploaded and 98 means superseded by a newer version, so this picks up
        // pending rows and rows that failed before (status 1), newest id first, first page only.
        var t = await commonBusiness.QueryPageListAsync<PosConsumptionSyncInfo>(t => t.UploadStatus < 98, t => t.Id,
            OrderByType.Desc, 0, ps);
        List<PosConsumptionSyncInfo>? findSyncDatas = t.Item1;
        int cuont = t.Item2;
        if (!findSyncDatas.IsNullOrEmpty() && findSyncDatas.Count > 0)
        {
            // Several versions of one consumption can be pending; only the highest DataVersion is
            // uploaded. For example, rows with versions 3 and 5 for consumption 7 upload version
            // 5, and afterwards version 3 is either deleted or set to 98.
            var groupbyConsumptions = findSyncDatas.GroupBy(t => t.ConsumptionId).ToDictionary(t => t.Key, t =>
                t.OrderByDescending(t => t.DataVersion).FirstOrDefault());
            foreach (var (consumptionId, syncData) in groupbyConsumptions)
            {
                var uploadConsumptionVModel =
                    await GetUploadConsumptionVModelByIdAsync(consumptionId);
                // Null means the consumption row is gone or loading it threw; the sync row is left
                // untouched, so it is selected again on the next run.
                if (uploadConsumptionVModel == null)
                {
                    continue;
                }

                var dataVersion = syncData.DataVersion;
                // The model carries the version of the newest sync row so the uploaded snapshot
                // and the sync row agree on which version was sent.
                uploadConsumptionVModel.DataVersion = dataVersion;
                // MessagePack, then LZ4, then Base64, so the binary payload travels as a string
                // field.
                var uploadData = Convert.ToBase64String(
                    CompressUtil.CompressByLZ4(
                        SerializerUtil.MessagePackSerialize(uploadConsumptionVModel)));
                try
                {
                    UploadConsumptionDataResultVModel? apiResult = null;
                    var param = new UploadConsumptionDataParamVModel()
                    {
                        CloudConsumptionId = uploadConsumptionVModel.Consumption.CloudConsumptionId,
                        ConsumptionId = consumptionId,
                        Version = dataVersion,
                        Data = uploadData
                    };
                    // MessageException goes on to the outer catch, which records the failure and
                    // rethrows it. Any other API error is swallowed and leaves apiResult null.
                    try
                    {
                        apiResult = await syncDataApi.UploadConsumption(param);
                    }
                    catch (MessageException)
                    {
                        throw;
                    }
                    catch (Exception)
                    {
                    }

                    if (apiResult == null)
                    {
                        // With no result the sync row is neither marked failed nor updated, so it
                        // is retried on the next run; this continue also skips the cancellation
                        // check at the bottom of the loop.
                        continue;
                    }

                    syncData.CloudConsumptionId = apiResult.CloudConsumptionId;
                    syncData.UploadStatus = 99;
                    syncData.UploadTime = RMSDateTime.Now;
                    syncData.UploadResult = string.Empty;
                    // The cloud id is written back to the consumption only when the server
                    // returned a different one, and only that column is updated.
                    if (uploadConsumptionVModel.Consumption.CloudConsumptionId !=
                        apiResult.CloudConsumptionId)
                    {
                        await commonBusiness.UpdateAsync(
                            new PosConsumptionInfo()
                                { Id = consumptionId, CloudConsumptionId = apiResult.CloudConsumptionId },
                            ["CloudConsumptionId"]).ConfigureAwait(false);
                    }

                    // A consumption with status 99 or more has all its sync rows up to the
                    // uploaded version deleted. Rows with a higher version, added while this
                    // upload ran, stay pending.
                    if (uploadConsumptionVModel.Consumption.ConsumptionStatus >= 99)
                    {
                        await commonBusiness.DeleteAsync<PosConsumptionSyncInfo>(t =>
                            t.ConsumptionId == consumptionId &&
                            t.DataVersion <= syncData.DataVersion).ConfigureAwait(false);
                    }
                    else
                    {
                        // The row is saved with status 99. Older versions that are still pending
                        // are then set to 98 so the status < 98 query no longer selects them. The
                        // SQL is built by interpolating the two numeric values.
                        await commonBusiness.UpdateAsync(syncData).ConfigureAwait(false);
                        await commonBusiness.AdoExecuteNoneAsync(
                            $"UPDATE pos_consumption_sync SET upload_status=98 WHERE consumption_id={consumptionId} AND data_version<{syncData.DataVersion} AND upload_status<98 ").ConfigureAwait(false);
                    }
                }
                catch (Exception e)
                {
                    LogUtil.Error($"上传消费单[{consumptionId}]失败", e);
                    syncData.UploadStatus = 1;
                    syncData.UploadResult = e.Message;
                    await commonBusiness.UpdateAsync(syncData).ConfigureAwait(false);
                    if (e is MessageException)
                    {
                        throw;
                    }
                }

                if (stoppingToken != null && stoppingToken.Value.IsCancellationRequested)
                {
                    // Returns true on cancellation even if rows remain, so the caller does not
                    // loop again.
                    return true;
                }
            }
        }

        // False tells the caller there is more to upload. For example, a count of 250 with a page
        // size of 100 returns false, while a count of exactly 100 returns true.
        if (cuont > ps)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 获取上传对象
    /// </summary>
    /// <param name="consumptionId"></param>
    /// <returns></returns>
    private async Task<UploadConsumptionVModel?> GetUploadConsumptionVModelByIdAsync(long consumptionId)
    {
        // Loads the consumption and each of its child tables, keeping only rows with StatusCode 1.
        // A missing consumption or any query exception (logged) yields null, and no partial model
        // is returned.
        UploadConsumptionVModel? vModel = new UploadConsumptionVModel();
        try
        {
            var commonBusiness = new CommonBusiness();
            vModel.Consumption =
                await commonBusiness.GetByIdAsync<PosConsumptionInfo>(consumptionId);
            if (vModel.Consumption != null)
            {
                vModel.Orders = await commonBusiness.QueryAsync<PosOrderInfo>(t =>
                    t.ConsumptionId == consumptionId && t.StatusCode == 1);
                vModel.OrderDishes = await commonBusiness.QueryAsync<PosOrderDishInfo>(t =>
                    t.ConsumptionId == consumptionId && t.StatusCode == 1);
                vModel.ConsumptionPays = await commonBusiness.QueryAsync<PosConsumptionPayInfo>(t =>
                    t.ConsumptionId == consumptionId && t.StatusCode == 1);
                vModel.ConsumptionDeposits = await commonBusiness.QueryAsync<PosConsumptionDepositInfo>(t =>
                    t.ConsumptionId == consumptionId && t.StatusCode == 1);
                vModel.ConsumptionExceptions = await commonBusiness.QueryAsync<PosConsumptionExceptionInfo>(t =>
                    t.ConsumptionId == consumptionId && t.StatusCode == 1);
                vModel.ConsumptionPayRefunds = await commonBusiness.QueryAsync<PosConsumptionPayRefundInfo>(t =>
                    t.ConsumptionId == consumptionId && t.StatusCode == 1);
                vModel.ConsumptionPromos = await commonBusiness.QueryAsync<PosConsumptionPromoInfo>(t =>
                    t.ConsumptionId == consumptionId && t.StatusCode == 1);
                vModel.OrderFees = await commonBusiness.QueryAsync<PosOrderFeeInfo>(t =>
                    t.ConsumptionId == consumptionId && t.StatusCode == 1);
                vModel.ConsumptionLogs = await commonBusiness.QueryAsync<PosOrderOperationLogInfo>(t =>
                    t.ConsumptionId == consumptionId && t.StatusCode == 1);
                return vModel;
            }
        }
        catch (Exception e)
        {
            LogUtil.Error($"获取消费单异常", e);
        }

        return null;
    }

    /// <summary>
    /// 上传沽清消费
    /// </summary>
    public static async Task UploadDishSaleoutData()
    {
        // The flag is a plain static bool set after the check, so it only stops a call that starts
        // after an earlier one has already set it.
        if (isSaleoutUploading)
        {
            return;
        }
        
        isSaleoutUploading = true;
        try
        {
            var commonBusiness = new CommonBusiness();
            string uploadSaleoutLogData = string.Empty;
            string uploadSaleoutData = string.Empty;

            // Only sale-out log rows of the current business date with SyncStatus 0 are taken,
            // with 50 passed as the query's second argument.
            List<PosDishSaleOutLogInfo>? saleOutLogInfos =
                await commonBusiness.QueryAsync<PosDishSaleOutLogInfo>(t =>
                    t.BusinessDate == DataCache.Instance.CurrentBusinessDate && t.SyncStatus == 0
                    , 50);
            if (saleOutLogInfos != null && saleOutLogInfos.Count > 0)
            {
                uploadSaleoutLogData = Convert.ToBase64String(
                    CompressUtil.CompressStrByLZ4(
                        JsonConvert.SerializeObject(saleOutLogInfos)));
            }

            // Sale-out rows are selected by SyncStatus 0 alone, with no business-date filter and
            // no extra argument.
            List<PosDishSaleOutInfo>? saleOutInfos = await commonBusiness.QueryAsync<PosDishSaleOutInfo>(t =>
                t.SyncStatus == 0);
            if (saleOutInfos != null && saleOutInfos.Count > 0)
            {
                uploadSaleoutData = Convert.ToBase64String(
                    CompressUtil.CompressStrByLZ4(
                        JsonConvert.SerializeObject(saleOutInfos)));
            }

            // Each payload stays an empty string when its query found no rows, so the API is
            // called only when at least one of the two has data.
            if (!(uploadSaleoutLogData.IsNullOrWhiteSpace() && uploadSaleoutData.IsNullOrWhiteSpace()))
            {
                try
                {
                    SyncDataApi api = new SyncDataApi();
                    await api.UploadSaleout(new UploadSaleoutDataParamVModel()
                    {
                        SaleoutData = uploadSaleoutData, SaleoutLogData = uploadSaleoutLogData
                    });
                    // These updates run only after UploadSaleout returned without throwing. If the
                    // request fails, it is logged and the rows keep SyncStatus 0, so the next call
                    // sends them again.
                    if (!saleOutLogInfos.IsNullOrEmpty())
                    {
                        foreach (var item in saleOutLogInfos)
                        {
                            item.SyncStatus = 127;
                        }

                        await commonBusiness.UpdateAsync(saleOutLogInfos, ["SyncStatus"]);
                    }

                    if (!saleOutInfos.IsNullOrEmpty())
                    {
                        List<long> deleteIds = new();
                        foreach (var item in saleOutInfos)
                        {
                            item.SyncStatus = 127;
                            // Rows with StatusCode 0 are first marked 127 and then deleted by id;
                            // the remaining rows stay marked 127 and drop out of the SyncStatus 0
                            // query.
                            if (item.StatusCode == 0)
                            {
                                deleteIds.Add(item.Id);
                            }
                        }

                        await commonBusiness.UpdateAsync(saleOutInfos, ["SyncStatus"]);
                        if (deleteIds.Count > 0)
                        {
                            await commonBusiness.DeleteByIdsAsync<PosDishSaleOutInfo, long>(deleteIds);
                        }
                    }
                }
                catch (Exception e1)
                {
                    LogUtil.Error($"同步沽清请求失败", e1);
                }
            }
        }
        catch (Exception e)
        {
            LogUtil.Error($"同步沽清失败", e);
        }
        finally
        {
            // Cleared in finally, so an exception cannot leave later calls blocked.
            isSaleoutUploading = false;
        }
    }

    /// <summary>
    /// 上传其他数据
    /// </summary>
    public async Task UploadOtherData()
    {
        // Same guard as the sale-out upload, with its own flag, so the two uploads do not block
        // each other.
        if (isOtherUploading)
        {
            return;
        }
        isOtherUploading = true;
        try
        {
            // Each of the four tables contributes at most this many unsynced rows per call.
            int maxRecordCount = 50;
            var commonBusiness = new CommonBusiness();
            var syncDataApi = new SyncDataApi();

            var uploadData = new UploadOtherDataParamVModel();
            List<PosHandoverInfo>? findHandoverDatas = null;
            (uploadData.HandoverData, findHandoverDatas) =
                await GetUnsyncDatasAsyncByTableName<PosHandoverInfo>(maxRecordCount);

            List<PosDaySettlementInfo>? findDaySettlementDatas = null;
            (uploadData.DaySettlementData, findDaySettlementDatas) =
                await GetUnsyncDatasAsyncByTableName<PosDaySettlementInfo>(maxRecordCount);
            
            List<PosTakeNumberInfo>? findTakeNumberDatas = null;
            (uploadData.TakeNumberData, findTakeNumberDatas) =
                await GetUnsyncDatasAsyncByTableName<PosTakeNumberInfo>(maxRecordCount);
            
            List<PosLocalConfigInfo>? findConfigDatas = null;
            (uploadData.ConfigsData, findConfigDatas) =
                await GetUnsyncDatasAsyncByTableName<PosLocalConfigInfo>(maxRecordCount);

            // The upload happens if any table has rows. Each list comes from the helper, which
            // starts with an empty list, so a table with nothing pending or a failed read gives an
            // empty list and an empty payload string.
            if (!findHandoverDatas.IsNullOrEmpty() || !findDaySettlementDatas.IsNullOrEmpty() ||
                !findTakeNumberDatas.IsNullOrEmpty() || !findConfigDatas.IsNullOrEmpty())
            {
                // If this call throws, the outer catch logs the error and no rows are marked, so
                // they are resent next time. The status updates below run only after it succeeds.
                await syncDataApi.UploadOtherData(uploadData);
                foreach (var item in findHandoverDatas)
                {
                    item.SyncStatus = 127;
                }
                await commonBusiness.UpdateAsync(findHandoverDatas, ["SyncStatus"]);

                foreach (var item in findDaySettlementDatas)
                {
                    item.SyncStatus = 127;
                }

                await commonBusiness.UpdateAsync(findDaySettlementDatas, ["SyncStatus"]);

                foreach (var item in findTakeNumberDatas)
                {
                    item.SyncStatus = 127;
                }

                await commonBusiness.UpdateAsync(findTakeNumberDatas, ["SyncStatus"]);

                foreach (var item in findConfigDatas)
                {
                    item.SyncStatus = 127;
                }

                await commonBusiness.UpdateAsync(findConfigDatas, ["SyncStatus"]);
            }
            
        }
        catch (Exception e)
        {
            // Errors in reading, uploading or marking are logged and not rethrown, so callers
            // cannot tell whether the upload happened.
            LogUtil.Error("同步其他数据失败", e);
        }
        finally
        {
            isOtherUploading = false;
        }

       
    }

    /// <summary>
    /// Reads the table name from the SqlSugar entity mapping of T and selects the first pageSize
    /// rows with sync_status &lt; 127 using LIMIT offset,count. The rows are returned both raw and
    /// as Base64 of LZ4-compressed JSON. With no rows the string is empty; on an exception the
    /// error is logged and the pair returned holds whatever was set before the failure.
    /// </summary>
    private async Task<(string, List<T>?)> GetUnsyncDatasAsyncByTableName<T>(int pageSize)
    {
        string data = string.Empty;
        List<T>? findDatas = new List<T>();
        string tableName = string.Empty;
        try
        {
            var commonBusiness = new CommonBusiness();
            var db = commonBusiness.GetDb();
            DbHelper.InitMappingInfo<T>(db);
            var entityInfo = db.EntityMaintenance.GetEntityInfo<T>();
            tableName = entityInfo.DbTableName;
            var sql = $"SELECT * FROM {tableName} WHERE sync_status<127 LIMIT 0,{pageSize}";
            findDatas = await commonBusiness.AdoSqlQueryAsync<T>(sql);
            if (findDatas != null && findDatas.Count > 0)
            {
                data = Convert.ToBase64String(
                    CompressUtil.CompressStrByLZ4(
                        JsonConvert.SerializeObject(findDatas)));
            }
        }
        catch (Exception e)
        {
            // tableName is still empty here if the failure happened before the mapping was read.
            LogUtil.Error($"获取表[{tableName}]数据失败", e);
        }

        return (data, findDatas);
    }

    /// <summary>
    /// 增量同步数据
    /// </summary>
    public async Task SyncIncrementalData()
    {
        // Keeps one active log per SyncDataType and sends each log's LastSyncTime so the server
        // can return changes since then. For example, with enum values {1, 2} and active logs for
        // 1 and 9, a log for 2 is created with DateTime.MinValue, the log for 9 is deleted, and
        // the request holds 1 with its stored time and 2 with MinValue.
        var commonBusiness = new CommonBusiness();

        var syncDataApi = new SyncDataApi();
        List<SyncDataLogInfo>? unCompleteLogs = null;
        // 增量更新：  1.取出没同步完成的同步日志
        unCompleteLogs = await commonBusiness.QueryAsync<SyncDataLogInfo>(t => t.StatusCode == 1);

        var allTypes = Enum.GetValues<SyncDataType>();

        foreach (var item in allTypes)
        {
            var currentType = item;
            if (!unCompleteLogs.Exists(t => (int)currentType == t.DataType))
            {
                // The list has no log for this type, so SaveSyncDataLog finds none in the database
                // either and inserts one with DateTime.MinValue.
                var newLogInfo = await SaveSyncDataLog(currentType, DateTime.MinValue);
                unCompleteLogs.Add(newLogInfo);
            }
        }

        var removeDataLogs = new List<SyncDataLogInfo>();
        foreach (var item in unCompleteLogs)
        {
            // isExist stays true only when the log's DataType matches no enum value; those logs
            // are dropped from the request and deleted from the database.
            bool isExist = true;
            foreach (var type in allTypes)
            {
                if (item.DataType == (int)type)
                {
                    isExist = false;
                }
            }

            if (isExist)
            {
                removeDataLogs.Add(item);
            }
        }

        if (!removeDataLogs.IsNullOrEmpty())
        {
            unCompleteLogs.RemoveAll(t => removeDataLogs.Contains(t));
            await commonBusiness.DeleteAsync(removeDataLogs).ConfigureAwait(false);
        }

        var requestLogs = unCompleteLogs.Select(t => new SyncDataRequestVModel()
                { DataType = (SyncDataType)t.DataType, LastSyncTime = t.LastSyncTime })
            .ToList();
        var apiResult = await syncDataApi.SyncIncrementalData(requestLogs);
        // A null result, an empty timestamp map or blank data changes nothing, so the logs keep
        // their old times and the next run asks again from the same point.
        if (apiResult != null)
        {
            if (apiResult.DataTypeLastSyncTimeMap?.Count > 0 && !string.IsNullOrWhiteSpace(apiResult.Data))
            {
                await SyncDataAndLastSyncTime(unCompleteLogs!, apiResult);
            }
        }
    }

    /// <summary>
    /// 按顺序同步数据
    /// </summary>
    /// <param name="syncDataTypes"></param>
    public async Task SyncAllData(List<SyncDataType> syncDataTypes)
    {
        // Creates missing logs only for the requested types; existing logs keep their
        // LastSyncTime. All active logs are passed on, but only those whose type is in the
        // server's map get a new time.
        var commonBusiness = new CommonBusiness();

        var syncDataApi = new SyncDataApi();
        List<SyncDataLogInfo>? unCompleteLogs = null;
        // 取出没同步完成的同步日志
        unCompleteLogs = await commonBusiness.QueryAsync<SyncDataLogInfo>(t => t.StatusCode == 1);

        foreach (var currentType in syncDataTypes)
        {
            if (!unCompleteLogs.Exists(t => (int)currentType == t.DataType))
            {
                var newLogInfo = await SaveSyncDataLog(currentType, DateTime.MinValue);
                unCompleteLogs.Add(newLogInfo);
            }
        }

        // The server is asked for the complete data of the given types, not for changes since a
        // time.
        var apiResult = await syncDataApi.SyncAllData(syncDataTypes);
        if (apiResult != null)
        {
            if (apiResult.DataTypeLastSyncTimeMap?.Count > 0 && !string.IsNullOrWhiteSpace(apiResult.Data))
            {
                // The server has answered, so the requested types are wiped before reloading. The
                // wipe is skipped when the timestamp map is empty, when Data is blank, or when
                // Data cannot be decoded.
                SyncDataVModel realData;
                try
                {
                    // Decoding happens before the wipe, so a payload that cannot be decoded leaves
                    // the current local data in place.
                    realData = SerializerUtil.MessagePackDeserialize<SyncDataVModel>(
                        CompressUtil.UnCompressByZstd(
                            Convert.FromBase64String(apiResult.Data)));
                }
                catch (Exception e)
                {
                    LogUtil.Error($"数据同步异常！", e);
                    throw new MessageException(e.Message);
                }

                foreach (var syncDataType in syncDataTypes)
                {
                    // Only types with a handler registered by SyncDataTypeAttribute are wiped;
                    // other requested types keep their old rows when the new data is saved.
                    if (syncDataHandleMapForDataType.TryGetValue(syncDataType, out var handle))
                    {
                        await handle.DeleteAll();
                    }
                }

                // 按完整同步
                await SyncDataAndLastSyncTime(unCompleteLogs!, apiResult, realData);
            }
        }
    }

    /// <summary>
    /// 保存数据并更新完成时间
    /// </summary>
    /// <param name="synLogs"></param>
    /// <param name="syncResult"></param>
    /// <param name="realData">already decoded syncResult.Data; decoded here when null</param>
    /// <exception cref="MessageException"></exception>
    private async Task SyncDataAndLastSyncTime(List<SyncDataLogInfo> synLogs,
        SyncDataResult syncResult, SyncDataVModel? realData = null)
    {
        try
        {
            // Decoding happens here only when the caller did not pass already decoded data; the
            // incremental path relies on this.
            realData ??= SerializerUtil.MessagePackDeserialize<SyncDataVModel>(
                CompressUtil.UnCompressByZstd(
                    Convert.FromBase64String(syncResult.Data)));

            // Data is saved before the times are updated. If saving throws, the logs keep their
            // old LastSyncTime and the next incremental run asks for the same window again.
            await HandleSyncData(realData);

            // 更新同步时间
            var logs = synLogs.FindAll(t =>
                syncResult.DataTypeLastSyncTimeMap.ContainsKey(t.DataType));
            foreach (var log in logs)
            {
                log.LastSyncTime = syncResult.DataTypeLastSyncTimeMap[log.DataType];
            }

            // Every failure, including decode errors, is logged and rethrown as MessageException
            // carrying the original message, so callers see a single exception type.
            await (new CommonBusiness()).UpdateAsync<SyncDataLogInfo>(logs);
        }
        catch (Exception e)
        {
            LogUtil.Error($"数据同步异常！", e);
            throw new MessageException(e.Message);
        }
    }

    /// <summary>
    /// 保存数据到业务表
    /// </summary>
    /// <param name="data"></param>
    private async Task HandleSyncData(SyncDataVModel data)
    {
        // Walks the public properties of the payload's runtime type and hands each non-null value
        // to the handler registered under the same property name. Properties without a handler are
        // ignored. The save order follows GetProperties, whose order .NET does not guarantee.
        foreach (var prop in data.GetType().GetProperties())
        {
            var value = prop.GetValue(data);
            if (value != null)
            {
                if (syncDataHandleMap.TryGetValue(prop.Name, out var handle))
                {
                    await handle.SaveSyncData(value);
                }
            }
        }
    }


    /// <summary>
    /// 判断同步日志是否存在，不存在则进行创建
    /// </summary>
    /// <param name="dataType"></param>
    /// <param name="lastSyncTime"></param>
    /// <returns></returns>
    public async Task<SyncDataLogInfo> SaveSyncDataLog(SyncDataType dataType, DateTime lastSyncTime)
    {
        var commonBusiness = new CommonBusiness();
        // Only active logs (StatusCode 1) of this type count.
        var existLogs = await commonBusiness.QueryAsync<SyncDataLogInfo>(t =>
            t.StatusCode == 1 && t.DataType == (int)dataType);
        // Exactly one existing log is updated in place. With none, or with several, a new log with
        // a snowflake id is inserted and any existing logs are left untouched.
        if (existLogs.Count != 1)
        {
            var log = new SyncDataLogInfo()
            {
                CreatedOn = RMSDateTime.Now,
                DataType = (int)dataType,
                Id = SnowFlake.SnowFlakeUtil.GetId(),
                LastSyncTime = lastSyncTime,
                ModifiedOn = RMSDateTime.Now,
                StatusCode = 1
            };
            await commonBusiness.CreateAsync(log);
            return log;
        }
        else
        {
            var log = existLogs.FirstOrDefault();
            log!.LastSyncTime = lastSyncTime;
            // Only the LastSyncTime column is written, so the other fields of the stored log stay
            // as they are.
            await commonBusiness.UpdateAsync<SyncDataLogInfo>(log, ["LastSyncTime"]);
            return log;
        }
    }

    public List<List<SyncDataType>> GetAllSyncDataTypePackages()
    {
        // Fixed ordered groups of SyncDataType values, built by casting integers. Each inner list
        // is one package of types.
        var res = new List<List<SyncDataType>>()
        {
            new List<SyncDataType>() { (SyncDataType)1, (SyncDataType)43 },
            new List<SyncDataType>() { (SyncDataType)44 },
            new List<SyncDataType>()
            {
                (SyncDataType)2, (SyncDataType)3, (SyncDataType)71,
                (SyncDataType)13,
                (SyncDataType)14,
                (SyncDataType)19,
                (SyncDataType)39,
                (SyncDataType)41, (SyncDataType)77
            },
            new List<SyncDataType>()
            {
                (SyncDataType)40,
                (SyncDataType)42
            },
            new List<SyncDataType>() { (SyncDataType)58, (SyncDataType)4, (SyncDataType)5 },
            new List<SyncDataType>() { (SyncDataType)64, (SyncDataType)63 },
            new List<SyncDataType>()
            {
                (SyncDataType)15, (SyncDataType)18, (SyncDataType)76, (SyncDataType)38
            },
            new List<SyncDataType>()
            {
                (SyncDataType)20, (SyncDataType)21, (SyncDataType)22, (SyncDataType)23,
                (SyncDataType)36, (SyncDataType)45, (SyncDataType)67, (SyncDataType)72
            },
            new List<SyncDataType>() { (SyncDataType)24, (SyncDataType)25, (SyncDataType)46, (SyncDataType)28 },
            new List<SyncDataType>() { (SyncDataType)32, (SyncDataType)61 },
            new List<SyncDataType>() { (SyncDataType)73, (SyncDataType)74 },
            new List<SyncDataType>() { (SyncDataType)57 },
            new List<SyncDataType>() { (SyncDataType)66, (SyncDataType)65 },
            new List<SyncDataType>() { (SyncDataType)59, (SyncDataType)60 },
            new List<SyncDataType>()
                { (SyncDataType)68, (SyncDataType)69, (SyncDataType)75 },
        };

        var allAddinTypes = new List<SyncDataType>();
        foreach (var item in res)
        {
            allAddinTypes.AddRange(item);
        }

        // A value listed in more than one group throws MessageException, so a type cannot be wiped
        // and reloaded twice in one pass.
        if (allAddinTypes.GroupBy(t => t).ToDictionary(t => t.Key, t => t.Count()).Values.ToList().Exists(t => t > 1))
        {
            throw new MessageException($"存在重复的同步标记分配");
        }

        var unAddInList = new List<SyncDataType>();
        // Every enum value not placed in a group is collected so that each value still belongs to
        // exactly one package. For example, an enum value 80 that appears in none of the lists
        // ends up in the appended final group.
        foreach (var item in Enum.GetValues(typeof(SyncDataType)))
        {
            if (!allAddinTypes.Contains((SyncDataType)item))
            {
                unAddInList.Add((SyncDataType)item);
            }
        }

        if (!unAddInList.IsNullOrEmpty())
        {
            // The leftover group is added last and only when it is non-empty, so when every value
            // is listed the result holds just the fixed groups.
            res.Add(unAddInList);
        }

        return res;
    }
}
