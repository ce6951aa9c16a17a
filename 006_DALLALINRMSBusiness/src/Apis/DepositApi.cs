/*
 * Exposes stored-value (deposit) operations as thin async wrappers over the inherited PostData
 * call. Each method makes exactly one awaited PostData call, passing a dotted action name, the
 * caller's argument as the payload, and the expected response type as the generic parameter. The
 * class keeps no fields and adds no validation, so null or invalid input goes straight to
 * PostData. Payment, RefundAndTransfer, Refund and PaySearch pass an extra third argument of 30;
 * every other method uses the two-argument form.
 */
using System;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Apis
{
    /// <summary>
    /// 储值API
    /// </summary>
    public class DepositApi : BaseApi
    {
        /// <summary>
        /// 查询储值单
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<DepositOrderListSummaryResponseModel> GetDepositOrderListAsync(DepositOrderListParamModel param)
        {
            // The whole param object is the payload, and the result comes back typed as the
            // summary model under the "Deposit.OrderList" action.
            return await PostData<DepositOrderListSummaryResponseModel>("Deposit.OrderList", param);
        }

        /// <summary>
        /// 取得储值单详情
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<DepositOrderDetailViewModel> GetDepositOrderDetailAsync(long id)
        {
            // The bare id is sent as the payload itself, not wrapped in an object.
            return await PostData<DepositOrderDetailViewModel>("Deposit.Detail", id);
        }

        /// <summary>
        /// 储值储值支付(第2版)
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<DepositOrderResponseModel> DepositOrderPaymentAsync(DepositOrderCreateModel param)
        {
            // One of the four calls that pass 30 as a third PostData argument; Transfer and the
            // consumption calls do not.
            return await PostData<DepositOrderResponseModel>("Deposit.Payment", param, 30);
        }

        /// <summary>
        /// 储值退款及转入(第2版)
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<DepositRefundResponseModel> DepositOrderRefundAndTransferAsync(DepositOrderRefundParamModel param)
        {
            // Takes the same parameter type as DepositOrderRefundAsync, and also passes 30, but
            // posts a different action name.
            return await PostData<DepositRefundResponseModel>("Deposit.RefundAndTransfer", param, 30);
        }

        /// <summary>
        /// 储值退款(第2版)
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<DepositRefundResponseModel> DepositOrderRefundAsync(DepositOrderRefundParamModel param)
        {
            // Differs from DepositOrderRefundAndTransferAsync only in the action string it posts.
            return await PostData<DepositRefundResponseModel>("Deposit.Refund", param, 30);
        }

        /// <summary>
        /// 储值转入(第2版)
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<DepositOrderResponseModel> DepositOrderTransferAsync(DepositOrderTransferParamModel param)
        {
            // Returns the order response type rather than the refund response type, and uses the
            // two-argument form.
            return await PostData<DepositOrderResponseModel>("Deposit.Transfer", param);
        }
        /// <summary>
        /// 储值消费
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<DepositOrderResponseModel> UseDeposit(UseDepositParamModel param)
        {
            // This method has no Async suffix but still returns a Task that callers must await.
            return await PostData<DepositOrderResponseModel>("Deposit.Consumption", param);
        }
        /// <summary>
        /// 储值消费查询
        /// </summary>
        /// <param name="TradeNo"></param>
        /// <returns></returns>
        public async Task<DepositOrderResponseModel> QueryUseDeposit(string TradeNo)
        {
            // The trade number string is the entire payload, passed through without a null or
            // empty check.
            return await PostData<DepositOrderResponseModel>("Deposit.QueryUseDeposit", TradeNo);
        }
        /// <summary>
        /// 储值消费撤销
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<DepositOrderResponseModel> RevokeDepositPay(RevokeDepositPayParamModel param)
        {
            // The action name "Deposit.ConsumptionCancel" does not match the method name, so
            // searching for one will not find the other.
            return await PostData<DepositOrderResponseModel>("Deposit.ConsumptionCancel", param);
        }
        /// <summary>
        /// 储值消费撤销查询
        /// </summary>
        /// <param name="TradeNo"></param>
        /// <returns></returns>
        public async Task<DepositOrderResponseModel> QueryRevokeDepositPay(string TradeNo)
        {
            // Like QueryUseDeposit, this sends a bare string payload, here under its own action
            // name.
            return await PostData<DepositOrderResponseModel>("Deposit.QueryRevokeDepositPay", TradeNo);
        }
        /// <summary>
        /// 储值更改金额
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<DepositOrderResponseModel> DepositChangeConsumption(DepositChangeConsumptionParamModel param)
        {
            // Posts the change parameters unchanged under "Deposit.ChangeConsumption".
            return await PostData<DepositOrderResponseModel>("Deposit.ChangeConsumption", param);
        }
        /// <summary>
        /// 储值更改订单单号
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<DepositOrderResponseModel> DepositBindConsumption(DepositBindConsumptionParamModel param)
        {
            // Posts the bind parameters unchanged under "Deposit.BindConsumption".
            return await PostData<DepositOrderResponseModel>("Deposit.BindConsumption", param);
        }

        /// <summary>
        /// 用储值单储值ID查询储值信息
        /// </summary>
        /// <param name="depositOrderId"></param>
        /// <returns></returns>
        public async Task<DepositOrderResponseModel> QueryDeposit(long depositOrderId)
        {
            // Like GetDepositOrderDetailAsync, this sends a bare long id, but it expects the order
            // response model instead.
            return await PostData<DepositOrderResponseModel>("Deposit.QueryDeposit", depositOrderId);
        }

        /// <summary>
        /// 查询支付金额
        /// </summary>
        /// <param name="tradeNo"></param>
        /// <returns></returns>
        public async Task<DepositOrderResponseModel> DepositPaySearchAsync(string tradeNo)
        {
            // Passes 30, while the matching refund lookup in DepositRefundSearchAsync does not.
            return await PostData<DepositOrderResponseModel>("Deposit.PaySearch", tradeNo, 30);
        }

        /// <summary>
        /// 查询退款金额
        /// </summary>
        /// <param name="tradeNo"></param>
        /// <returns></returns>
        public async Task<DepositRefundResponseModel> DepositRefundSearchAsync(string tradeNo)
        {
            // Expects the refund response model and uses the two-argument PostData form.
            return await PostData<DepositRefundResponseModel>("Deposit.RefundSearch", tradeNo);
        }
    }
}
