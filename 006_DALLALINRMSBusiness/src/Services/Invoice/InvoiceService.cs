/*
 * Passes electronic invoice requests straight to InvoiceApi, creating a new InvoiceApi instance on
 * each call and returning its awaited result unchanged.
 */
using System.Threading.Tasks;
using DALLALIN.RMS.Business.Apis;

namespace DALLALIN.RMS.Business.Services.Invoice
{
    /// <summary>
    /// 发票服务
    /// </summary>
    public class InvoiceService : BaseService
    {
        /// <summary>
        /// 电子发票蓝票申请
        /// </summary>
        public async Task<ApplyInvoiceResultVModel> ApplyInvoice(ApplyInvoiceRequestVModel param)
        {
            // No API instance is kept between calls, so this service holds no state.
            return await new InvoiceApi().ApplyInvoice(param);
        }

        /// <summary>
        /// 电子发票红票申请
        /// </summary>
        public async Task<string> InvoiceFlushRed(InvoiceFlushRedRequestVModel param)
        {
            // The string result is returned without any checking.
            return await new InvoiceApi().InvoiceFlushRed(param);
        }
    }
}
