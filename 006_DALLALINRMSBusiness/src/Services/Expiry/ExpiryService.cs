/*
 * Forwards expiry-dated material operations to ExpiryApi: listing materials, saving print records
 * (which come back as label print models), voiding batches or marking them used up, and reading
 * paged print records and summaries. Each method builds its own ExpiryApi, awaits one call and
 * returns that result, so the methods share no state and can be called in any order. The read
 * methods turn a null reply into an empty list or an empty page, so callers can iterate without
 * null checks. Save, void and use-up results pass through unchanged.
 */
using DALLALIN.RMS.BusinessLogicCommon.PrintModel;
using DALLALIN.RMS.Business.Apis;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Services.Expiry
{
    public class ExpiryService : BaseService
    {
        public ExpiryService()
        {
        }

        /// <summary>
        /// 获取效期原料列表
        /// </summary>
        public async Task<List<ExpiryMaterialResponse>> GetExpiryMaterailList()
        {
            // A fresh ExpiryApi is created on every call, and nothing is cached on the service.
            var expiryApi = new ExpiryApi();
            var result = await expiryApi.GetExpiryMaterailList();
            // A null reply becomes an empty list, so the caller gets zero materials rather than
            // null.
            return result ?? new List<ExpiryMaterialResponse>();
        }

        /// <summary>
        /// 保存效期原料打印记录
        /// </summary>
        public async Task<List<ExpiryLabelPrintModel>> SaveExpiryMaterailPrintRecord(List<ExpiryMaterailPrintRecordSaveParamModel> paramList)
        {
            var expiryApi = new ExpiryApi();
            var result = await expiryApi.SaveExpiryMaterailPrintRecord(paramList);
            // Unlike the read methods, this result gets no null substitution, so whatever the API
            // returns reaches the caller.
            return result;
        }

        /// <summary>
        /// 获取效期原料批次打印记录列表
        /// </summary>
        public async Task<List<ExpiryMaterialBatchPrintRecordResponse>> GetExpiryMaterailBatchPrintRecord(ExpiryMaterialBatchPrintRecordListParamModel param)
        {
            var expiryApi = new ExpiryApi();
            var result = await expiryApi.GetExpiryMaterailBatchPrintRecord(param);
            return result ?? new List<ExpiryMaterialBatchPrintRecordResponse>();
        }

        /// <summary>
        /// 作废打印记录（批次维度）
        /// </summary>
        public async Task<bool> InvalidPrintRecord(List<ExpiryBatchOperationParamModel> paramList)
        {
            var expiryApi = new ExpiryApi();
            var result = await expiryApi.InvalidPrintRecord(paramList);
            return result;
        }

        /// <summary>
        /// 用完打印记录（批次维度）
        /// </summary>
        public async Task<bool> UseupPrintRecord(List<ExpiryBatchOperationParamModel> paramList)
        {
            var expiryApi = new ExpiryApi();
            var result = await expiryApi.UseupPrintRecord(paramList);
            return result;
        }

        /// <summary>
        /// 获取效期原料打印记录列表（分页）
        /// </summary>
        public async Task<PageData<ExpiryMaterialPrintRecordResponse>> GetExpiryMaterailPrintRecord(ExpiryMaterialPrintRecordListParamModel param)
        {
            var expiryApi = new ExpiryApi();
            var result = await expiryApi.GetExpiryMaterailPrintRecord(param);

            // There are two separate guards: a null page becomes an empty page, and a page whose
            // Items is null gets an empty list, so Items is never null on return.
            if (result == null)
                result = new PageData<ExpiryMaterialPrintRecordResponse>();

            if (result.Items == null)
                result.Items = new List<ExpiryMaterialPrintRecordResponse>();

            return result;
        }

        /// <summary>
        /// 获取效期原料打印记录列表（分页）
        /// </summary>
        public async Task<PageData<ExpiryMaterialPrintRecordSummaryResponse>> GetExpiryMaterailPrintRecordSummary(ExpiryMaterialPrintRecordSummaryParamModel param)
        {
            var expiryApi = new ExpiryApi();
            var result = await expiryApi.GetExpiryMaterailPrintRecordSummary(param);

            // The same two guards as in GetExpiryMaterailPrintRecord apply here to the summary
            // page.
            if (result == null)
                result = new PageData<ExpiryMaterialPrintRecordSummaryResponse>();

            if (result.Items == null)
                result.Items = new List<ExpiryMaterialPrintRecordSummaryResponse>();

            return result;
        }

    }
}
