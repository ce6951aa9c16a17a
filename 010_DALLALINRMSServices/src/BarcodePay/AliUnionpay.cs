/*
 * Takes Alipay barcode payments through UnionPay. The constructor builds one UnionPayService from
 * the merchant credentials, and each operation fills a UnionPay request model, sends it through
 * that service and maps the reply codes onto OnlinePayResult. Payment polling and refund querying
 * share one private query that differs only in the transaction state counted as success. A
 * WebException from the service becomes Error and any other exception becomes Fail, so callers can
 * tell transport trouble from other failures. Amounts are sent as whole hundredths in string form.
 */
using System;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Services.BarcodePay
{
    /// <summary>
    /// 支付宝聚合银联支付
    /// </summary>
    public class AliUnionpay : IAliBarcodePay
    {
        /// <summary>
        /// Built once in the constructor and reused by every request in this class.
        /// </summary>
        private UnionPayService Api
        {
            get;
            set;
        }

        public AliUnionpay(string appId, string appKey, string merchantCode, string terminalCode)
        {
            this.Api = new UnionPayService(appId, appKey, merchantCode, terminalCode);
        }

        /// <summary>
        /// 支付宝聚合银联扫码下单
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public OnlinePayResult BarCodePay(BarCodePayModel model)
        {
            UnionPayResult result = null;
            try
            {
                UnionPayModel reqModel = new UnionPayModel();
                reqModel.merchantOrderId = model.SerialNum;
                // The amount is scaled by 100 and rounded with the default to-even midpoint rule
                // of decimal Math.Round: 12.345 becomes 1234.5 and then "1234", while 12.355
                // becomes "1236".
                reqModel.transactionAmount = Math.Round(model.PayAmount * 100, 0).ToString();
                //聚合扫码支付默认提交反扫
                reqModel.payMode = "CODE_SCAN";
                reqModel.transactionCurrencyCode = "156";
                reqModel.payCode = model.BarCode;
                reqModel.merchantRemark = string.Empty;
                result = this.Api.UnionPay(reqModel);
            }
            catch (Exception ex)
            {
                // UnionPayService rethrows any failure of its HTTP post as WebException, so Error
                // here means the request did not complete; an exception raised while building the
                // model or decoding the reply becomes Fail.
                if (ex is System.Net.WebException)
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.Error, string.Empty, ex.Message);
                }
                else
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.Fail, string.Empty, ex.Message);
                }

            }

            // Only errCode "00" counts as success; the gateway's orderId is carried in both
            // outcomes, with errInfo as the message on failure.
            if (result.errCode == "00")
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.Success, result.orderId, string.Empty);
            }
            else
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.Fail, result.orderId, result.errInfo);
            }
        }

        /// <summary>
        /// 撤单
        /// </summary>
        /// <param name="outTradeNo"></param>
        /// <returns></returns>
        public OnlinePayResult Cancel(string outTradeNo)
        {
            return new OnlinePayResult();
        }

        /// <summary>
        /// 轮询
        /// </summary>
        /// <param name="outTradeNo"></param>
        public OnlinePayResult LoopQuery(string outTradeNo)
        {
            // The public poll checks a payment; RefundPayQuery reuses the same private path with a
            // different target state.
            return LoopQuery(outTradeNo, "0");
        }

        /// <summary>
        /// Sends only merchantOrderId, and the service fills in the merchant and terminal codes;
        /// both outcomes carry the orderId from the reply.
        /// </summary>
        private OnlinePayResult LoopQuery(string outTradeNo, string successState)
        {
            UnionQueryResult result = null;
            try
            {
                UnionQueryModel reqModel = new UnionQueryModel();
                reqModel.merchantOrderId = outTradeNo;
                result = this.Api.UnionQuery(reqModel);
            }
            catch (Exception ex)
            {
                if (ex is System.Net.WebException)
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.Error, string.Empty, ex.Message);
                }
                else
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.Fail, string.Empty, ex.Message);
                }

            }
            // Success needs both the call ("00") and the transaction state asked for (paid "0",
            // refunded "3"). Timeout, revoked, unknown and similar states all fall to Fail.
            if (result.errCode == "00" && result.queryResCode == successState)
            {
                // On success the message slot carries a readable state text from GetQueryResult
                // instead of an error.
                return OnlinePayResult.Get(OnlinePayResultStatus.Success, result.orderId, this.GetQueryResult(result));
            }
            else
            {
                // When errCode is "00" but the state differs from the one asked for, the message
                // is still errInfo from the reply, not the state text.
                return OnlinePayResult.Get(OnlinePayResultStatus.Fail, result.orderId, result.errInfo);
            }
        }

        /// <summary>
        /// 退款
        /// </summary>
        /// <param name="outTradeNo">支付时秀堂号，就是订单号</param>
        /// <param name="outRefundNo">退单的时候，退款单所用的退款序号,第一次退款和整单退款序号一致，第二次退款序号是冲账回来的支付流水号+整单退款序号</param>
        /// <param name="refundAmount"></param>
        /// <param name="totalAmount"></param>
        public OnlinePayResult RefundPay(string outTradeNo, string outRefundNo, decimal refundAmount, decimal totalAmount)
        {
            UnionRefundResult result = null;
            try
            {
                UnionRefundModel reqModel = new UnionRefundModel();
                reqModel.merchantOrderId = outTradeNo;
                reqModel.refundRequestId = outRefundNo;
                // Same ×100 to-even rounding as in BarCodePay, so a refund of 0.005 becomes 0.5
                // and rounds to "0".
                reqModel.transactionAmount = Math.Round(refundAmount * 100, 0).ToString();
                result = this.Api.UnionRefund(reqModel);
            }
            catch (Exception ex)
            {
                if (ex is System.Net.WebException)
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.Error, string.Empty, ex.Message);
                }
                else
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.Fail, string.Empty, ex.Message);
                }

            }

            if (result.errCode == "00")
            {
                // Both outcomes echo the caller's outTradeNo rather than an id from the reply.
                return OnlinePayResult.Get(OnlinePayResultStatus.Success, outTradeNo, string.Empty);
            }
            else
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.Fail, outTradeNo, result.errInfo);
            }
        }

        /// <summary>
        /// 退款单查询
        /// </summary>
        /// <param name="tradeNo"></param>
        /// <param name="outTradeNo"></param>
        /// <param name="outRequestNo"></param>
        /// <returns></returns>
        public OnlinePayResult RefundPayQuery(string tradeNo, string outTradeNo, string outRequestNo)
        {
            // A completed refund shows as the refunded state ("3").
            return LoopQuery(outTradeNo, "3");
        }

        /// <summary>
        /// 更新结果成功标题
        /// </summary>
        /// <returns></returns>
        private string GetQueryResult(UnionQueryResult query)
        {
            // Turns queryResCode into display text: "3" is built from
            // ROMConfig.ReturnDishDescption, "5" appends queryResDesc, and any unlisted code gives
            // an empty string. It is only called after the state matched the requested one, so
            // through LoopQuery only the "0" and "3" texts are returned.
            string resStr = string.Empty;
            switch (query.queryResCode)
            {
                case "0":
                    resStr = "成功";
                    break;
                case "1":
                    resStr = "超时";
                    break;
                case "2":
                    resStr = "已撤销";
                    break;
                case "3":
                    resStr = "已"+ ROMConfig.ReturnDishDescption;
                    break;
                case "4":
                    resStr = "已冲正";
                    break;
                case "FF":
                    resStr = "交易状态未知";
                    break;
                case "5":
                    resStr = "失败:" + query.queryResDesc;
                    break;
            }
            return resStr;
        }
    }
}
