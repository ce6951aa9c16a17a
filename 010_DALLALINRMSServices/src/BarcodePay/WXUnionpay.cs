/*
 * Takes barcode payments through a UnionPayService built from the app id, key, merchant code and
 * terminal code, and maps its errCode and queryResCode fields to OnlinePayResult statuses. Payment
 * and refund send amounts as whole-cent strings. Payment and refund queries share one private
 * LoopQuery, which looks up the original merchant order and differs only in which queryResCode
 * counts as success. A WebException from a service call becomes Exception, and any other exception
 * becomes Failed.
 */
using System;
using System.Net;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;

namespace DALLALIN.RMS.Services.BarcodePay
{
    ///<summary>
    /// 银联统一支付
    ///</summary>
    public class WXUnionpay : AbstractWxBarcodePay
    {
        //支付平台
        private UnionPayService Api { get; set; }
        /// <summary>
        /// All four values go straight to UnionPayService; this class does not store them.
        /// </summary>
        public WXUnionpay(string appId, string appKey, string merchantCode, string terminalCode)
        {
            Api = new UnionPayService(appId,appKey,merchantCode,terminalCode);
        }

        public override OnlinePayResult BarCodePay(BarCodePayModel model)
        {
            UnionPayResult payResult = null;
            try
            {
                UnionPayModel union = new UnionPayModel();
                union.merchantOrderId = model.SerialNum;
                // Math.Round on a decimal rounds halves to even by default, so 12.345 gives 1234.5
                // and then 1234, while 12.355 gives 1236.
                union.transactionAmount =(Math.Round(model.PayAmount*100, 0)).ToString();
                // The pay mode, currency code and empty remark are sent as fixed values.
                union.payMode = "CODE_SCAN";
                union.transactionCurrencyCode = "156";
                union.payCode = model.BarCode;
                union.merchantRemark = "";
                payResult = Api.UnionPay(union);
            }
            catch (Exception e)
            {
                if(e is WebException)
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.Exception,"",e.Message, "", 0);
                }
                return OnlinePayResult.Get(OnlinePayResultStatus.Failed,string.Empty,e.Message,"",0);  
            }

            // Any errCode other than "00" gives Failed, still carrying the service's orderId and
            // errInfo.
            if(payResult.errCode !="00")
                return OnlinePayResult.Get(OnlinePayResultStatus.Failed,payResult.orderId,payResult.errInfo,"",0);
            
            return OnlinePayResult.Get(OnlinePayResultStatus.Success, payResult.orderId, string.Empty, "", 0);
        }

        public override OnlinePayResult Cancel(string outTradeNo)
        {
            // Returns a new OnlinePayResult without calling the service, so its status is the
            // type's default value.
            return new OnlinePayResult();
        }

        public override OnlinePayResult LoopQuery(string outTradeNo)
        {
            // Payment queries count queryResCode "0" as success.
            return LoopQuery(outTradeNo, "0");
        }

        private OnlinePayResult LoopQuery(string outTradeNo, string successState)
        {
            UnionQueryResult query = null;
            try
            {
                UnionQueryModel queryModel = new UnionQueryModel();
                queryModel.merchantOrderId = outTradeNo;
                query = Api.UnionQuery(queryModel);
            }
            catch (Exception e)
            {
                // As in BarCodePay: a WebException gives Exception, any other exception gives Failed.
                if (e is WebException)
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.Exception, string.Empty, e.Message, "", 0);
                }
                return OnlinePayResult.Get(OnlinePayResultStatus.Failed, string.Empty, e.Message, "", 0);
            }

            // Success needs both a good call (errCode "00") and the transaction state asked for
            // (queryResCode "0" paid, "3" refunded); timeout, revoked, unknown and the other
            // states all return Failed.
            if (query.errCode == "00" && query.queryResCode == successState)
            {
                // On success the message is the state text from GetQueryResult, not an error.
                return OnlinePayResult.Get(OnlinePayResultStatus.Success, query.orderId, GetQueryResult(query), "", 0);
            }
            return OnlinePayResult.Get(OnlinePayResultStatus.Failed, query.orderId, query.errInfo, "", 0);
        }

        public override OnlinePayResult BarCodePayRefund(string outTradeNo,string outRefundNo,decimal refundAmount,decimal totalAmount)
        {
            UnionRefundResult refundResult = null;
            try
            {
                UnionRefundModel refundModel = new UnionRefundModel();//商户订单号
                refundModel.merchantOrderId = outTradeNo;
                refundModel.refundRequestId = outRefundNo;
                // Rounded to whole cents the same way as in BarCodePay; totalAmount is not sent.
                refundModel.transactionAmount =Math.Round(refundAmount*100, 0).ToString();
                refundResult = Api.UnionRefund(refundModel);
            }
            catch (Exception ex)
            {
                if (ex is WebException)
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.Exception, string.Empty, ex.Message, "", 0);
                }
                return OnlinePayResult.Get(OnlinePayResultStatus.Failed, string.Empty, ex.Message, "", 0);
            }

            if (refundResult.errCode == "00")
            {
                // Both success and failure return the caller's outTradeNo as the id.
                return OnlinePayResult.Get(OnlinePayResultStatus.Success, outTradeNo, string.Empty, "", 0);
            }
            return OnlinePayResult.Get(OnlinePayResultStatus.Failed, outTradeNo, refundResult.errInfo, "", 0);
        }

        public override OnlinePayResult RefundPayQuery(string outTradeNo, string outRefundNo)
        {
            // Refund status is read from the original order's query, so outRefundNo is ignored and
            // success means the order query returned state "3".
            return LoopQuery(outTradeNo, "3");
        }

        /// <summary>
        /// Maps queryResCode to display text, and any code not listed gives an empty string. It is
        /// only called on the success path, so in practice with "0" or "3".
        /// </summary>
        private string GetQueryResult(UnionQueryResult query)
        {
            var result = string.Empty;
            switch (query.queryResCode)
            {
                case "0":
                    result = "成功";
                    break;
                case "1":
                    result = "超时";
                    break;
                case "2":
                    result = "已撤销";
                    break;
                case "3":
                    // The refunded label puts ROMConfig.ReturnDishDescption after the prefix.
                    result = "已" + ROMConfig.ReturnDishDescption;
                    break;
                case "4":
                    result = "已冲正";
                    break;
                case "FF":
                    result = "交易状态未知";
                    break;
                case "5":
                    result = "失败:" + query.queryResDesc;
                    break;
            }
            return result;
        }


    }
}
