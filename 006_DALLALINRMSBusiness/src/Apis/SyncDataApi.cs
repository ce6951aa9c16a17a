/*
 * Forwards cloud sync and upload calls to the inherited PostData with explicit request and result
 * types, passing the same extra argument 40 on every call. None of the methods awaits, so each
 * returns PostData's task for the caller to await. Incremental sync posts per-type request models,
 * while full sync posts only the list of data types.
 */
using DALLALIN.RMS.BusinessLogicCommon.SyncData;

namespace DALLALIN.RMS.Business.Apis
{
    public class SyncDataApi : BaseApi
    {
        /// <summary>
        /// 云端同步增量数据
        /// </summary>
        public Task<SyncDataResult> SyncIncrementalData(List<SyncDataRequestVModel> requestData)
        {
             return PostData<List<SyncDataRequestVModel>, SyncDataResult>("SyncData.SyncIncrementalData", requestData, 40);
        }

        /// <summary>
        /// 云端同步所有数据（非增量）
        /// </summary>
        public Task<SyncDataResult> SyncAllData(List<SyncDataType> requestData)
        {
            return PostData<List<SyncDataType>, SyncDataResult>("SyncData.SyncAllData", requestData,40);
        }






        /// <summary>
        /// 上传消费数据
        /// </summary>
        public Task<UploadConsumptionDataResultVModel> UploadConsumption(UploadConsumptionDataParamVModel param)
        {
            // The task is stored but not awaited, so this behaves the same as returning the call
            // directly.
            var tmpResult= PostData<UploadConsumptionDataParamVModel, UploadConsumptionDataResultVModel>("SyncData.UploadConsumption", param,40);
            return tmpResult;
        }

        /// <summary>
        /// 上传出库单数据
        /// </summary>
        public Task<string> UploadSaleout(UploadSaleoutDataParamVModel param)
        {
            return PostData< UploadSaleoutDataParamVModel, string>("SyncData.UploadSaleout", param,40);
        }

        /// <summary>
        /// 上传其它数据
        /// </summary>
        public Task<string> UploadOtherData(UploadOtherDataParamVModel param)
        {
            return PostData<UploadOtherDataParamVModel, string>("SyncData.UploadOtherData", param,40);
        }
    }
}
