/*
 * Implements IAliBarcodePay against the Alipay open API through the Aop.Api SDK client, built from
 * the setting's AppId and AppSecret. BarCodePay sends a trade pay request and maps the result code
 * to OnlinePayResult; an in-process answer is followed by one trade query through LoopQuery.
 * Cancel issues a trade cancel and retries once when Alipay sets the retry flag. RefundPay and
 * RefundPayQuery build their JSON with JsonObject and classify refund results. GetGoodDetails is a
 * static helper that turns order dishes into goods lines. In the pay and query paths, an
 * AopException counts as FAIL and any other exception counts as TimeOut, which leaves the trade
 * open for a later query.
 */
using System;
using Aop.Api;
using Aop.Api.Request;
using Aop.Api.Response;
using DALLALIN.RMS.DTO;
using Jayrock.Json;
using DALLALIN.RMS.Business.Infrastructure;
using Evt.Framework.Common;
using DALLALIN.RMS.Infrastructure;
using System.Text;
using Newtonsoft.Json;
using System.Collections.Generic;
using DALLALIN.RMS.DTO.DataModel;
using System.Linq;

namespace DALLALIN.RMS.Services.BarcodePay
{
    public class AlipayBarcodePay : IAliBarcodePay
    {
        /// <summary>
        /// The config must be non-null. With a null config, Client stays null and the timeout call
        /// below fails.
        /// </summary>
        public AlipayBarcodePay(AlipaySetting config)
        {
            this._config = config;
            // Reading Client here builds the SDK client immediately, and the value is handed
            // straight to its SetTimeout.
            SetTimeOut(15000);
        }

        /// <summary>
        /// Static gateway settings whose only use is as constructor arguments to DefaultAopClient
        /// in Client.
        /// </summary>
        public class AliOpenApiGatewayConfig
        {
            /// <summary>
            /// 支付宝磐石公钥（注意这不是你自己加密的公钥，是支付宝的公钥）
            /// </summary>
            public static string alipay_public_key_pem = @"MIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQDDI6d306Q8fIfCOaTXyiUeJHkrIvYISRcc73s3vF1ZT7XN8RNPwJxo8pWaJMmvyTn9N4HQ632qJBVHf8sxHi/fEsraprwCtzvzQETrNRwVxLO5jVmRGi60j8Ue1efIlzPXV9je9mkjzOmdssymZkh2QhUrCmZYI/FCEa3/cNMW0QIDAQAB";
            /// <summary>
            /// 网关地址
            /// </summary>
            public static string serverUrl = "https://openapi.alipay.com/gateway.do";
            /// <summary>
            /// 字符集
            /// </summary>
            public static string charset = "utf-8";
            /// <summary>
            /// 签名算法类型
            /// </summary>
            public static string sign_type = "RSA";
            /// <summary>
            /// 版本1.0
            /// </summary>
            public static string version = "1.0";

        }

        /// <summary>
        /// 支付宝接口返回消息
        /// </summary>
        public class AliResultCode
        {
            /// <summary>
            /// 成功
            /// </summary>
            public const string SUCCESS = "10000";

            /// <summary>
            /// 支付处理中
            /// </summary>
            public const string INRROCESS = "10003";

            /// <summary>
            /// 支付失败 5秒后调用付款撤销接口
            /// </summary>
            public const string FAIL = "40004";
        }

        /// <summary>
        /// Built once on first access and reused for every request made by this instance.
        /// </summary>
        private IAopClient _client;
        private AlipaySetting _config;

        private IAopClient Client
        {
            get
            {
                if (_client == null && _config != null)
                {
                    _client = new DefaultAopClient(AliOpenApiGatewayConfig.serverUrl, _config.AppId, _config.AppSecret, "json", AliOpenApiGatewayConfig.version, AliOpenApiGatewayConfig.sign_type, AliOpenApiGatewayConfig.alipay_public_key_pem, AliOpenApiGatewayConfig.charset);
                }
                return _client;
            }
        }

        /// <summary>
        /// 生成传给服务器的菜品详情
        /// </summary>
        /// <param name="dishes"></param>
        /// <param name="payAmt"></param>
        /// <returns></returns>
        public static List<GoodDetailInfo> GetGoodDetails(List<OrderDishViewModel> dishes, decimal payAmt)
        {
            // Skips coupon dishes, free dishes, returned dishes (nonzero ReturnOrderDishId) and
            // dishes with no real quantity. Unit price is sale amount over DishNum, for example
            // 30.00 over 3 gives 10.00, and quantity is RealDishNum re-parsed from its "g0" text.
            var lst = dishes.Where(o => o.DishProperty != (int)DALLALIN.RMS.BusinessLogicCommon.Enums.DishPropertyType.CouponDish && o.IsFreeDish != 1 && o.ReturnOrderDishId == 0 
            && o.RealDishNum > 0)
                .Select(o => new GoodDetailInfo()
            {
                body = string.Empty,
                goods_category = string.Empty,
                goods_id = o.DishSerial,
                goods_name = o.DishName,
                price = (o.DishSaleAmount / o.DishNum).ToFixed(2),
                quantity = decimal.Parse(o.RealDishNum.ToString("g0"))
            }).ToList();
            // When nothing qualifies, a single line covers the whole payment; for example, payAmt
            // 58.5 yields one item priced 58.50 with quantity 1, so the list is never empty.
            if (lst.Count > 0)
            {
                return lst;
            }
            else
            {
                return new List<GoodDetailInfo>()
                {
                    new GoodDetailInfo()
                    {
                        body=string.Empty,
                        goods_category="消费",
                        goods_id="0",
                        goods_name="消费付款",
                         price=payAmt.ToFixed(2),
                          quantity=1
                    }
                };
            }
        }

        /// <summary>
        /// 条码支付
        /// </summary>
        public OnlinePayResult BarCodePay(BarCodePayModel model)
        {
            StringBuilder biz_content = new StringBuilder();
            // The business JSON is built by string joining; the order number, scanned code and shop
            // name are escaped, other values are placed in it without escaping.
            biz_content.Append(@"{""out_trade_no"":" + JsonStr(model.SerialNum) + @",");
            biz_content.Append(@"""scene"":""bar_code"",");
            // seller_id is sent only when it is non-blank, and its value is inserted without
            // escaping.
            if (!string.IsNullOrWhiteSpace(model.SellerId))
            {
                biz_content.AppendFormat(@"""seller_id"":""{0}"",", model.SellerId);
            }

            string sys_service_provider_id = _config.SysServiceProviderId;
            if (!string.IsNullOrWhiteSpace(sys_service_provider_id))
            {
                // The service provider id from the setting is nested inside extend_params, and
                // only when it is set.
                biz_content.Append(@"""extend_params"":{""sys_service_provider_id"":""" + sys_service_provider_id + @"""},");
            }
            biz_content.Append(@"""auth_code"":" + JsonStr(model.BarCode) + @",");
            // The amount is sent as a two-decimal string, for example 12.5 becomes "12.50", and
            // nothing is marked as discountable.
            biz_content.Append(@"""total_amount"":""" + model.PayAmount.ToString("F2") + @""",""discountable_amount"":""0.00"",");
            biz_content.Append(@"""subject"":" + JsonStr(ShopConfig.Instance.ShopName) + @",""body"":" + JsonStr(ShopConfig.Instance.ShopName) + @",");
            // The goods list is serialized as is, typically the output of GetGoodDetails.
            biz_content.Append(@"""goods_detail"":" + JsonConvert.SerializeObject(model.GoodsDetail) + @",");
            biz_content.AppendFormat(@"""operator_id"":""{0}"",""store_id"":""{1}"",""terminal_id"":""{2}"",", model.OperatorId, model.StoreId, model.TerminalId);

            // Every earlier fragment ends with a comma, so this closing field must stay last for
            // the JSON to be valid.
            biz_content.Append(@"""timeout_express"":""30m""}");
            LogUtil.Info(string.Format("条码支付请求支付-->授权码：{0},金额：{1} 商户订单：{2}", model.BarCode, model.PayAmount.ToString("F2"), model.SerialNum));
            LogUtil.Info("条码支付请求支付-->" + biz_content.ToString());
            try
            {
                AlipayTradePayResponse response = Pay(biz_content.ToString());
                string body = response.Body;
                LogUtil.Info("条码支付请求返回：" + body);
                if (response != null)
                {
                    // Code 10000 returns SUCCESS with ReceiptAmount, 10003 triggers a status
                    // query, and 40004 returns FAIL with SubMsg. Other codes return FAIL with
                    // SubMsg when IsError is set, and otherwise fall through to the generic FAIL
                    // below.
                    switch (response.Code)
                    {
                        case AliResultCode.SUCCESS:
                            LogUtil.Info(string.Format("条码支付返回：支付成功,返回单号{0}", response.TradeNo));
                            return OnlinePayResult.Get(OnlinePayResultStatus.SUCCESS, response.TradeNo, "", string.Empty, response.ReceiptAmount.ToDecimal());
                        case AliResultCode.INRROCESS: //轮询
                            LogUtil.Info("支付状态查询中");
                            // LoopQuery makes a single query and may return Wait, so repeated
                            // polling is left to the caller.
                            return this.LoopQuery(model.SerialNum);
                        case AliResultCode.FAIL:
                            LogUtil.Info("条码支付返回：支付失败");
                            return OnlinePayResult.Get(OnlinePayResultStatus.FAIL, response.TradeNo, response.SubMsg, string.Empty, 0);
                        default:
                            if (response.IsError)
                            {
                                return OnlinePayResult.Get(OnlinePayResultStatus.FAIL, string.Empty, response.SubMsg, string.Empty, 0);
                            }
                            break;
                    }
                }
                return OnlinePayResult.Get(OnlinePayResultStatus.FAIL, string.Empty, "", string.Empty, 0);
            }
            catch (Exception ex)
            {
                LogUtil.Error("调用支付宝扫码付款通信错误！", ex);
                // An SDK error is treated as a definite failure. Any other exception, such as a
                // network error, becomes TimeOut so that the caller can query or cancel the trade
                // later.
                if (ex is AopException)
                {
                    //明确错误
                    return OnlinePayResult.Get(OnlinePayResultStatus.FAIL, string.Empty, ex.Message, string.Empty, 0);
                }
                return OnlinePayResult.Get(OnlinePayResultStatus.TimeOut, string.Empty, ex.Message, string.Empty, 0);
            }
        }

        /// <summary>
        /// 条码支付
        /// </summary>
        /// <param name="biz_content"></param>
        /// <returns></returns>
        private AlipayTradePayResponse Pay(string biz_content)
        {
            AlipayTradePayRequest request = new AlipayTradePayRequest();
            request.BizContent = biz_content;
            // The parameter dictionary is read but not used by the request.
            var dic_param = (Dictionary<string, string>)request.GetParameters();
            return Client.Execute<AlipayTradePayResponse>(request);
        }

        /// <summary>
        /// 取消订单
        /// </summary>
        public OnlinePayResult Cancel(string outTradeNo)
        {
            string subMessage = string.Empty;
            AlipayTradeCancelRequest request = new AlipayTradeCancelRequest();
            // The JSON text is kept in o so that CancelOrderRetry can resend the same content.
            object o = @"{""out_trade_no"":" + JsonStr(outTradeNo) + @"}";
            request.BizContent = o.ToString();
            LogUtil.Info("撤销条码付款请求：单号：" + outTradeNo);
            try
            {
                AlipayTradeCancelResponse response = Client.Execute<AlipayTradeCancelResponse>(request);
                if (response != null)
                {
                    if (response.Code == AliResultCode.FAIL)
                    {
                        subMessage = response.SubMsg;
                        // When the code is 40004 and RetryFlag is "Y", the method returns the
                        // result of one immediate retry. Exceptions thrown during that retry are
                        // still caught below.
                        if (response.RetryFlag == "Y")
                        {
                            return this.CancelOrderRetry(o);
                        }
                    }

                    // Any code other than 10000 returns FAIL. subMessage is empty unless the code
                    // was 40004.
                    if (response.Code == AliResultCode.SUCCESS)
                    {
                        LogUtil.Info("撤销条码付款请求返回：成功！" + response.Body);
                        return OnlinePayResult.Get(OnlinePayResultStatus.SUCCESS);
                    }
                    else
                    {
                        LogUtil.Info("撤销条码付款请求返回：失败！" + response.Body);
                        return OnlinePayResult.Get(OnlinePayResultStatus.FAIL, string.Empty, subMessage);
                    }
                }
                else
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.FAIL, string.Empty, "服务器与支付宝通信通信错误");
                }
            }
            catch (Exception ex)
            {
                // Unlike BarCodePay, every exception here, network errors included, is reported as
                // FAIL.
                LogUtil.Error("取消支付宝扫码付款通信错误！", ex);
                return OnlinePayResult.Get(OnlinePayResultStatus.FAIL, string.Empty, "服务器与支付宝通信通信错误");
            }
        }

        /// <summary>
        /// Resends the cancel request once, with no delay, and logs the raw answer.
        /// </summary>
        private OnlinePayResult CancelOrderRetry(object o)
        {
            string subMessage = string.Empty;
            AlipayTradeCancelRequest request = new AlipayTradeCancelRequest();
            request.BizContent = o.ToString();
            AlipayTradeCancelResponse response = Client.Execute<AlipayTradeCancelResponse>(request);
            if (response != null)
            {
                LogUtil.Info("重试撤销条码付款请求返回：" + response.Body);
                if (response.Code == AliResultCode.FAIL)
                {
                    subMessage = response.SubMsg;
                    // A "N" flag returns SubMsg. Any other non-success answer, or a null response,
                    // falls through to the generic communication error.
                    if (response.RetryFlag == "N")
                    {
                        return OnlinePayResult.Get(OnlinePayResultStatus.FAIL, string.Empty, subMessage);
                    }
                }

                if (response.Code == AliResultCode.SUCCESS)
                {
                    LogUtil.Info("重试撤销条码付款请求返回：成功！" + response.Body);
                    return OnlinePayResult.Get(OnlinePayResultStatus.SUCCESS);
                }
            }
            return OnlinePayResult.Get(OnlinePayResultStatus.FAIL, string.Empty, "服务器与支付宝通信通信错误");
        }

        /// <summary>
        /// 查询菜品支付状态
        /// </summary>
        /// <param name="outTradeNo"></param>
        /// <returns></returns>
        public OnlinePayResult LoopQuery(string outTradeNo)
        {
            // Performs one trade query, not a loop.
            object o = @"{""out_trade_no"":" + JsonStr(outTradeNo) + @"}";
            AlipayTradeQueryRequest request = new AlipayTradeQueryRequest();
            request.BizContent = o.ToString();
            var dic_param = (Dictionary<string, string>)request.GetParameters();
            AlipayTradeQueryResponse response = null;
            try
            {
                response = Client.Execute<AlipayTradeQueryResponse>(request);
                if (response != null)
                {
                    LogUtil.Info("条码支付查询请求返回：" + response.Body);
                    if (string.Compare(response.Code, AliResultCode.SUCCESS) == 0)
                    {
                        // TRADE_FINISHED and TRADE_SUCCESS map to SUCCESS, TRADE_CLOSED maps to
                        // FAIL, and WAIT_BUYER_PAY maps to Wait. Any other status returns FAIL
                        // only when IsError is set, and otherwise reaches Unknown below.
                        if (response.TradeStatus == "TRADE_FINISHED" || response.TradeStatus == "TRADE_SUCCESS" || response.TradeStatus == "TRADE_SUCCESS")
                        {
                            LogUtil.Info("条码支付查询请求返回：成功！" + response.Body);
                            return OnlinePayResult.Get(OnlinePayResultStatus.SUCCESS, response.TradeNo, string.Empty);
                        }
                        else if (response.TradeStatus == "TRADE_CLOSED")
                        {
                            LogUtil.Info("条码支付查询请求返回：失败！" + response.Body);
                            return OnlinePayResult.Get(OnlinePayResultStatus.FAIL, response.TradeNo, response.SubMsg);
                        }
                        else if (response.TradeStatus == "WAIT_BUYER_PAY")
                        {
                            return OnlinePayResult.Get(OnlinePayResultStatus.Wait, string.Empty, response.SubMsg);
                        }
                        else
                        {
                            if (response.IsError)
                            {
                                return OnlinePayResult.Get(OnlinePayResultStatus.FAIL, string.Empty, response.SubMsg);
                            }
                        }
                    }
                    else
                    {
                        //支付状态查询中
                        if (string.Compare(response.Code, AliResultCode.INRROCESS) == 0)
                        {
                            return OnlinePayResult.Get(OnlinePayResultStatus.Wait, string.Empty, response.SubMsg);
                        }
                        return OnlinePayResult.Get(OnlinePayResultStatus.FAIL, string.Empty, response.SubMsg);
                    }
                }
                // Reached when the response is null, or when a success code carries an
                // unrecognized trade status.
                return OnlinePayResult.Get(OnlinePayResultStatus.Unknown);
            }
            catch (Exception ex)
            {
                LogUtil.Error("调用支付宝扫码付款通信错误！", ex);
                // Same split as BarCodePay: an SDK error maps to FAIL, anything else to TimeOut.
                if (ex is AopException)
                {
                    //明确错误
                    return OnlinePayResult.Get(OnlinePayResultStatus.FAIL, string.Empty, ex.Message);
                }
                return OnlinePayResult.Get(OnlinePayResultStatus.TimeOut, string.Empty, ex.Message);
            }
        }

        /// <summary>
        /// 退款
        /// </summary>
        public OnlinePayResult RefundPay(string outTradeNo, string outRefundNo, decimal refundAmount, decimal totalAmount)
        {
            string ex_message = string.Empty;
            // These checks throw MessageException before any request is made, rather than
            // returning a result. A refund amount of 0 passes.
            if (string.IsNullOrEmpty(outTradeNo))
            {
                throw new MessageException("商家订单号不能为空！");
            }

            if (refundAmount < 0)
            {
                throw new MessageException("退款金额不能小于0");
            }

            JsonObject o = new JsonObject();
            o.Put("out_trade_no", outTradeNo);
            // out_request_no identifies this refund, and RefundPayQuery must later be called with
            // the same value to find it.
            o.Put("out_request_no", outRefundNo);
            o.Put("refund_amount", refundAmount.ToString("F"));
            o.Put("refund_reason", "退款");
            AlipayTradeRefundRequest request = new AlipayTradeRefundRequest();
            request.BizContent = o.ToString();
            try
            {
                AlipayTradeRefundResponse response = Client.Execute<AlipayTradeRefundResponse>(request);
                if (response.Code == AliResultCode.SUCCESS)
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.SUCCESS, response.TradeNo, string.Empty);
                }
                else
                {
                    ex_message = response.SubMsg;
                    LogUtil.Warn("退款失败：" + response.SubMsg);
                    return OnlinePayResult.Get(OnlinePayResultStatus.FAIL, string.Empty, ex_message);
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("调用支付宝扫码付款退款通信错误！", ex);
                // Every outcome of this method is SUCCESS or FAIL, so a network error reaches
                // callers as FAIL, not TimeOut.
                return OnlinePayResult.Get(OnlinePayResultStatus.FAIL, string.Empty, "服务器与支付宝通信通信错误");
            }
        }

        /// <summary>
        /// alipay 退款查询结果
        /// </summary>
        /// <param name="tradeNo">支付宝交易流水号（16位）</param>
        /// <param name="outTradeNo"></param>
        /// <param name="outRequestNo"></param>
        /// <returns>1已退款 0失败 2继续等待</returns>
        public OnlinePayResult RefundPayQuery(string tradeNo, string outTradeNo, string outRequestNo)
        {
            AlipayTradeFastpayRefundQueryRequest request = new AlipayTradeFastpayRefundQueryRequest();
            JsonObject o = new JsonObject();
            // trade_no may be empty. AliBarcodePayService passes string.Empty here and relies on
            // out_trade_no.
            o.Put("trade_no", tradeNo);
            o.Put("out_trade_no", outTradeNo);
            o.Put("out_request_no", outRequestNo);
            request.BizContent = o.ToString();
            string ex_message = string.Empty;
            try
            {
                AlipayTradeFastpayRefundQueryResponse response = Client.Execute<AlipayTradeFastpayRefundQueryResponse>(request);
                // A successful query answer counts as refunded only when it carries a refund amount;
                // otherwise the refund is still awaited.
                if (response.Code == AliResultCode.SUCCESS && !string.IsNullOrEmpty(response.RefundAmount))
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.SUCCESS, response.TradeNo, string.Empty);
                }
                else if (response.Code == AliResultCode.SUCCESS)
                {
                    // A success code with no refund amount means the refund is not yet visible, so
                    // Wait is returned.
                    return OnlinePayResult.Get(OnlinePayResultStatus.Wait, response.TradeNo, string.Empty);
                }
                else
                {
                    ex_message = response.SubMsg;
                    LogUtil.Warn("退款失败：" + response.SubMsg);
                    return OnlinePayResult.Get(OnlinePayResultStatus.FAIL, string.Empty, ex_message);
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("调用支付宝扫码付款退款查询通信错误！", ex);
                return OnlinePayResult.Get(OnlinePayResultStatus.FAIL, string.Empty, "服务器与支付宝通信通信错误");
            }
        }

        /// <summary>
        /// Casts to DefaultAopClient to reach SetTimeout, and passes the value through unchanged.
        /// </summary>
        private void SetTimeOut(int seconds)
        {
            ((DefaultAopClient)Client).SetTimeout(seconds);
        }

        /// <summary>
        /// Produces a quoted, escaped JSON string literal, for example ab"c becomes "ab\"c". A null
        /// value becomes an empty quoted string.
        /// </summary>
        private static string JsonStr(string value)
        {
            return JsonConvert.ToString(value ?? string.Empty);
        }
    }
}
