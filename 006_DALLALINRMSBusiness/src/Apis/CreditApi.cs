/*
 * Wraps the credit (征信) operations as async calls: customer list, detail and save; granting credit
 * and its query, confirm and reverse steps; transaction and unpaid lists; and repayment with its
 * search, reverse and refund search. Every method passes its argument unchanged to the inherited
 * PostData, together with a fixed operation name such as "Credit.CustomerList". It then awaits the
 * result, typed by the generic argument. The class adds no checks, retries or mapping of its own,
 * so what each call does depends on the operation name.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;

namespace DALLALIN.RMS.Business.Apis
{
    /// <summary>
    /// Declares no fields of its own, so this class keeps no state from one call to the next.
    /// </summary>
    public class CreditApi : BaseApi
    {
        /// <summary>
        /// 征信客户列表（汇总 + 分页）
        /// </summary>
        public async Task<CreditCustomerListSummaryResponse> GetCreditCustomerListAsync(CreditCustomerListParamModel param)
        {
            return await PostData<CreditCustomerListSummaryResponse>("Credit.CustomerList", param);
        }

        public async Task<CreditCustomerListViewModel> GetCreditCustomerDetailAsync(Int64 customerId)
        {
            // Sends the bare Int64 id as the payload rather than a parameter model, as the other
            // id-based calls here also do.
            return await PostData<CreditCustomerListViewModel>("Credit.CustomerDetail", customerId);
        }

        public async Task<CreditCustomerSaveModel> GetCreditCustomerSaveInfoAsync(Int64 customerId)
        {
            return await PostData<CreditCustomerSaveModel>("Credit.CustomerInfo", customerId);
        }

        public async Task<long> CreditCustomerSaveAsync(CreditCustomerSaveModel param)
        {
            // Returns the raw long from the save operation; this class does not interpret it.
            return await PostData<long>("Credit.CustomerSave", param);
        }

        /// <summary>
        /// 客户授信
        /// </summary>
        public async Task<CustomerCreditResponseModel> CustomerCreditAsync(CustomerCreditParaModel param)
        {
            return await PostData<CustomerCreditResponseModel>("Credit.CustomerCredit", param);
        }

        /// <summary>
        /// 授信交易查询（轮询）
        /// </summary>
        public async Task<CustomerCreditResponseModel> CustomerCreditQueryAsync(CreditQueryParaModel param)
        {
            // The grant, query, confirm and reverse calls all return CustomerCreditResponseModel,
            // so one result handler can serve every step of a credit transaction.
            return await PostData<CustomerCreditResponseModel>("Credit.CustomerCreditQuery", param);
        }

        /// <summary>
        /// 授信交易确认
        /// </summary>
        public async Task<CustomerCreditResponseModel> CreditConfirmAsync(CreditConfirmParaModel param)
        {
            return await PostData<CustomerCreditResponseModel>("Credit.CreditConfirm", param);
        }

        /// <summary>
        /// 授信交易冲正
        /// </summary>
        public async Task<CustomerCreditResponseModel> CustomerCreditReverseAsync(CreditReverseParaModel param)
        {
            return await PostData<CustomerCreditResponseModel>("Credit.CreditReverse", param);
        }

        public async Task<CreditTransactionListSummaryResponseModel> GetCreditTransactionListAsync(CreditTransactionListParamModel param)
        {
            return await PostData<CreditTransactionListSummaryResponseModel>("Credit.TransactionList", param);
        }

        public async Task<PagedList<CustomerUnpaidCreditListViewModel>> GetCreditUnpaidListAsync(CustomerUnpaidCreditListParamModel param)
        {
            // Unlike the customer and transaction lists, this returns a PagedList directly, with
            // no summary wrapper.
            return await PostData<PagedList<CustomerUnpaidCreditListViewModel>>("Credit.UnpaidList", param);
        }

        public async Task<CreditRepaymentDetailViewModel> GetRepaymentDetailAsync(Int64 id)
        {
            return await PostData<CreditRepaymentDetailViewModel>("Credit.RepaymentDetail", id);
        }

        /// <summary>
        /// 征信还款
        /// </summary>
        public async Task<CreditRepaymentResponseModel> CreditRepaymentAsync(CreditRepaymentPayParamModel param)
        {
            return await PostData<CreditRepaymentResponseModel>("Credit.Repayment", param);
        }

        /// <summary>
        /// 征信还款查询
        /// </summary>
        public async Task<CreditRepaymentResponseModel> CreditRepaymentSearchAsync(string tradeNo)
        {
            // Looks up a repayment by its trade number string; all four repayment calls share
            // CreditRepaymentResponseModel.
            return await PostData<CreditRepaymentResponseModel>("Credit.RepaymentSearch", tradeNo);
        }

        /// <summary>
        /// 征信还款冲正
        /// </summary>
        public async Task<CreditRepaymentResponseModel> CreditRepaymentReverseAsync(RepaymentReverseParamModel param)
        {
            return await PostData<CreditRepaymentResponseModel>("Credit.RepaymentReverse", param);
        }

        /// <summary>
        /// 征信还款退款查询
        /// </summary>
        public async Task<CreditRepaymentResponseModel> CreditRepaymentReverseSearchAsync(string refundTradeNo)
        {
            // Takes the refund trade number, which is a different key from the tradeNo used by the
            // repayment search.
            return await PostData<CreditRepaymentResponseModel>("Credit.RepaymentReverseSearch", refundTradeNo);
        }
    }
}
