/*
 * Wraps the near-expiry material and label-print-record calls. Each method passes an
 * "Expiry."-prefixed operation name and its payload to the inherited PostData and returns that
 * call's result as is. Saving print records yields ExpiryLabelPrintModel items from the imported
 * print-model namespace. Batch and use-up or void calls work on lists of records, and the two
 * record queries come back paged.
 */
using DALLALIN.RMS.BusinessLogicCommon.PrintModel;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Apis
{
    public class ExpiryApi:BaseApi
    {
        /// <summary>
        /// 获取临期物料
        /// </summary>
        /// <returns></returns>
        public async Task<List<ExpiryMaterialResponse>> GetExpiryMaterailList()
        {
            // The caller gives no filter: a new, unfilled ExpiryMaterialListParamModel is always
            // sent, so any criteria come from that model's defaults.
            var res = await PostData<List<ExpiryMaterialResponse>>("Expiry.GetExpiryMaterailList", new ExpiryMaterialListParamModel());
            return res;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <returns></returns>
        public async Task<List<ExpiryLabelPrintModel>> SaveExpiryMaterailPrintRecord(List<ExpiryMaterailPrintRecordSaveParamModel> paramList)
        {
            // Takes a whole list of save models in one call and returns label print models rather
            // than a flag or the saved records.
            var res = await PostData<List<ExpiryLabelPrintModel>>("Expiry.SaveExpiryMaterailPrintRecord", paramList);
            return res;
        }
        /// <summary>
        /// 按批次获取打印记录
        /// </summary>
        /// <returns></returns>
        public async Task<List<ExpiryMaterialBatchPrintRecordResponse>> GetExpiryMaterailBatchPrintRecord(ExpiryMaterialBatchPrintRecordListParamModel param)
        {
            // The batch query returns a plain list, while the record and summary queries below use
            // PageData.
            var res = await PostData<List<ExpiryMaterialBatchPrintRecordResponse>>("Expiry.GetExpiryMaterailBatchPrintRecord", param);
            return res;
        }
        /// <summary>
        /// 使用
        /// </summary>
        /// <returns></returns>
        public async Task<bool> UseupPrintRecord(List<ExpiryBatchOperationParamModel> paramList)
        {
            // Marking records as used and voiding them take the same
            // ExpiryBatchOperationParamModel list and differ only in the operation name; both
            // return a bool.
            var res = await PostData<bool>("Expiry.UseupPrintRecord", paramList);
            return res;
        }
        /// <summary>
        /// 作废
        /// </summary>
        /// <returns></returns>
        public async Task<bool> InvalidPrintRecord(List<ExpiryBatchOperationParamModel> paramList)
        {
            // Same payload as UseupPrintRecord, sent under the void operation instead.
            var res = await PostData<bool>("Expiry.InvalidPrintRecord", paramList);
            return res;
        }
        /// <summary>
        /// 获取打印记录
        /// </summary>
        /// <returns></returns>
        public async Task<PageData<ExpiryMaterialPrintRecordResponse>> GetExpiryMaterailPrintRecord(ExpiryMaterialPrintRecordListParamModel param)
        {
            // Paged result: the items come wrapped in PageData instead of a bare list.
            var res = await PostData<PageData<ExpiryMaterialPrintRecordResponse>>("Expiry.GetExpiryMaterailPrintRecord", param);
            return res;
        }
        /// <summary>
        /// 获取打印统计
        /// </summary>
        /// <returns></returns>
        public async Task<PageData<ExpiryMaterialPrintRecordSummaryResponse>> GetExpiryMaterailPrintRecordSummary(ExpiryMaterialPrintRecordSummaryParamModel param)
        {
            // The summary query is also paged, with its own parameter model and summary response
            // type.
            var res = await PostData<PageData<ExpiryMaterialPrintRecordSummaryResponse>>("Expiry.GetExpiryMaterailPrintRecordSummary", param);
            return res;
        }
    }
}
