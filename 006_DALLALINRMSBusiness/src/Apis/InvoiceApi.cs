/*
 * Exposes three invoice operations: applying for an invoice, querying invoice records and
 * reversing an invoice with a red entry. Each forwards its request model through the inherited
 * PostData under an "Invoice." operation name and returns the typed reply.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Apis
{
    public class InvoiceApi : BaseApi
    {
        /// <summary>
        /// 申请开票
        /// </summary>
        /// <returns></returns>
        public async Task<ApplyInvoiceResultVModel> ApplyInvoice(ApplyInvoiceRequestVModel param)
        {
            return await PostData<ApplyInvoiceResultVModel>("Invoice.ApplyInvoice", param);
        }
        /// <summary>
        /// 查询发票记录
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<List<GetOpenInvoiceRecordResultVModel>> GetOpenInvoiceRecord(GetOpenInvoiceRecordRequestVModel param)
        {
            // One request model yields a list of record results.
            return await PostData<List<GetOpenInvoiceRecordResultVModel>>("Invoice.GetOpenInvoiceRecord", param);
        }
        /// <summary>
        /// 冲红发票
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<string> InvoiceFlushRed(InvoiceFlushRedRequestVModel param)
        {
            // The reversal reply is requested as a plain string rather than a typed result model.
            return await PostData<string>("Invoice.InvoiceFlushRed", param);
        }

    }
}
