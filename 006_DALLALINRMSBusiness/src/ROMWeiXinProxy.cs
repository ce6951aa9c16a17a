/*
 * Wraps the remote order, payment, refund, polling and stored-value endpoints for the shop set in
 * ShopConfig. Every method builds a SortedDictionary of query parameters that always includes the
 * shop key after SecurityUtil.ConvertToMD5. It turns them into a URL with GetWCTRequestUrl, calls
 * the inherited RemoteCall, and deserializes the string it gets back. UploadConsumption and
 * ReturnAmount also add a timestamp, a nonce and an MD5 signature keyed with the shop key. Most
 * methods map a blank response to a default value: null, 0, an empty list, false or an empty
 * string. Callers use the single lazily created Instance.
 */
using System;
using System.Collections.Generic;
using Evt.Framework.Common;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure;
using Flurl.Http;
using DALLALIN.RMS.DTO;

namespace DALLALIN.RMS.Business
{
    public class ROMWeiXinProxy : ROMBase
    {
        /// <summary>
        /// Used only to serialize the first construction of _instance in Instance.
        /// </summary>
        static Object _instanceLock = new object();
        static ROMWeiXinProxy _instance = null;

        ROMWeiXinProxy()
        {

        }

        public static ROMWeiXinProxy Instance
        {
            get
            {
                // Double-checked creation: the outer test skips the lock once the proxy exists,
                // and the inner test stops a second thread that waited on the lock from building
                // another one.
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new ROMWeiXinProxy();
                        }
                    }
                }

                return _instance;
            }
        }
        #region 订单/交易相关

        /// <summary>
        /// 上传消费数据
        /// </summary>
        /// <param name="data">上传数据实体</param>
        /// <returns>合并支付实体</returns>
        public PayQrCodeResult UploadConsumption(PosConsumptionData data)
        {
            // A null argument throws BusinessException before any request is built.
            if (data == null)
            {
                throw new BusinessException("传送数据有误");
            }
            string json = JsonConvert.SerializeObject(data);

            #region 处理请求链接地址
            SortedDictionary<string, string> dic = new SortedDictionary<string, string>();
            // Whole seconds since 1970-1-1 according to RMSDateTime.Now; for example, a time
            // 1,000.7 seconds after that point is cast down to "1000".
            dic.Add("Timestamp", ((int)(RMSDateTime.Now - Convert.ToDateTime("1970-1-1")).TotalSeconds).ToString());
            // The nonce is an upper-cased MD5 hash of a new Guid, so it differs on every call.
            dic.Add("Nonce", CommonUtil.GetMd5Hash(Guid.NewGuid().ToString()).ToUpper());
            dic.Add("SignType", "MD5");
            dic.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            // The signature is computed over the parameters already in dic, with the raw shop key
            // as the secret. It must be added only after this call; otherwise Sign would be part
            // of its own input. SortedDictionary keeps the keys in a fixed order for the signer.
            string signStr = SignUtil.QueryOrderGetStrByDic(dic, ShopConfig.Instance.ShopKey);
            dic.Add("Sign", signStr);

            string requestUrl = this.GetWCTRequestUrl("UploadConsumption", SignUtil.GetQueryString(dic));
            #endregion

            // The JSON payload is compressed and sent as the request body, and the "compressed"
            // header flags it.
            byte[] content = CommonUtil.Compress(json);
            Dictionary<string, string> customHeaders = new Dictionary<string, string>() { { "compressed", "1" } };


            // This is the RemoteCall overload that takes a byte[] body. The other methods pass
            // headers or null.
            var responseJson = (string)RemoteCall(requestUrl, content, 15, customHeaders, true);
            if (!string.IsNullOrWhiteSpace(responseJson))
            {
                return SerializerUtil.DeserializeWithJSON<PayQrCodeResult>(responseJson);
            }
            // A blank response yields null rather than an empty PayQrCodeResult, so callers must
            // check for null.
            return null;
        }

        /// <summary>
        /// 获取订单的线上支付信息
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public List<OnlinePayVModel> GetPayments(long orderId)
        {
            SortedDictionary<string, string> dic = new SortedDictionary<string, string>();
            // This endpoint gets no timestamp, nonce or signature, only the order id and the shop
            // key.
            dic.Add("DiningOrderId", orderId.ToString());
            dic.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            var responseJson = (string)RemoteCall(GetWCTRequestUrl("GetPayments", SignUtil.GetQueryString(dic)), null, 15, true);
            // The list starts empty, so a blank response returns an empty list rather than null.
            List<OnlinePayVModel> result = new List<OnlinePayVModel>();
            if (!string.IsNullOrWhiteSpace(responseJson))
            {
                result = SerializerUtil.DeserializeWithJSON<List<OnlinePayVModel>>(responseJson);
            }

            return result;
        }

        /// <summary>
        /// 获取需要退款的微信/支付宝的退款信息
        /// </summary>
        /// <returns></returns>
        public List<OnlinePayTradeLogInfo> GetOnlinePaymentRefundInfo()
        {
            SortedDictionary<string, string> dic = new SortedDictionary<string, string>();
            dic.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            // The request carries only the shop key; the server decides which refunds are pending.
            var responseJson = (string)RemoteCall(GetWCTRequestUrl("GetOnlinePaymentRefundInfo", SignUtil.GetQueryString(dic)), null, 15, true);
            List<OnlinePayTradeLogInfo> result = new List<OnlinePayTradeLogInfo>();
            if (!string.IsNullOrWhiteSpace(responseJson))
            {
                result = SerializerUtil.DeserializeWithJSON<List<OnlinePayTradeLogInfo>>(responseJson);
            }

            return result;
        }

        /// <summary>
        /// 获取线上支付信息
        /// </summary>
        /// <param name="onlinePaymentIds"></param>
        /// <returns></returns>
        public List<OnlinePayTradeLogInfo> GetOnlinePaymentInfo(List<int> onlinePaymentIds)
        {
            SortedDictionary<string, string> dic = new SortedDictionary<string, string>();
            dic.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            string requestUrl = this.GetWCTRequestUrl("GetOnlinePaymentInfo", SignUtil.GetQueryString(dic));
            Dictionary<string, string> customHeaders = new Dictionary<string, string>();
            // The id list is sent as JSON in a request header; a null list serializes to the text
            // "null".
            customHeaders.Add("onlinePaymentIds", JsonConvert.SerializeObject(onlinePaymentIds));

            var responseJson = (string)RemoteCall(requestUrl, customHeaders, 15, true);
            List<OnlinePayTradeLogInfo> result = new List<OnlinePayTradeLogInfo>();
            if (!string.IsNullOrWhiteSpace(responseJson))
            {
                result = SerializerUtil.DeserializeWithJSON<List<OnlinePayTradeLogInfo>>(responseJson);
            }

            return result;
        }

        /// <summary>
        /// 微信消息退款
        /// </summary>
        /// <param name="amount">退款金额</param>
        /// <param name="onlineOrderId">订单Id</param>
        /// <returns></returns>
        public string ReturnAmount(decimal amount, int onlineOrderId)
        {
            #region 处理请求链接地址

            SortedDictionary<string, string> dic = new SortedDictionary<string, string>();
            // The signing steps here are the same as in UploadConsumption. They cover RefundAmount
            // and OrderTradePaymentId as well, so changing either value after signing would break
            // the signature.
            dic.Add("Timestamp", ((int)(RMSDateTime.Now - Convert.ToDateTime("1970-1-1")).TotalSeconds).ToString());
            dic.Add("Nonce", CommonUtil.GetMd5Hash(Guid.NewGuid().ToString()).ToUpper());
            dic.Add("SignType", "MD5");
            dic.Add("RefundAmount", amount.ToString());
            // The onlineOrderId argument is sent under the name OrderTradePaymentId.
            dic.Add("OrderTradePaymentId", onlineOrderId.ToString());
            dic.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            string signStr = SignUtil.QueryOrderGetStrByDic(dic, ShopConfig.Instance.ShopKey);
            dic.Add("Sign", signStr);

            string requestUrl = this.GetWCTRequestUrl("refund", SignUtil.GetQueryString(dic));

            #endregion
            // Refund calls pass 20 as the numeric RemoteCall argument, where most other calls pass
            // 15. Exceptions from RemoteCall are not caught here.
            var result = (string)RemoteCall(requestUrl, null, 20, true);

            if (!string.IsNullOrWhiteSpace(result))
            {
                WXReturnAmountResult r = this.DeserializeObject<WXReturnAmountResult>(result);
                if (r != null)
                {
                    // The result is the decrypted r.Sql string, using the shop key followed by the
                    // response's Salt as the key. An empty string means that either nothing came
                    // back or the response did not deserialize.
                    return SecurityUtil.SqlDesDecrypt(ShopConfig.Instance.ShopKey + r.Salt, r.Sql);
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 推送消息入口：微信消息退款
        /// </summary>
        /// <param name="OnlinePayOrderId">线上支付订单Id</param>
        /// <returns></returns>
        public string SendAutoRefundSingleWorkerMQ(int OnlinePayOrderId)
        {
            // Unlike ReturnAmount, every exception is caught and logged, and the caller receives
            // an empty string in that case as well.
            try
            {
                #region 处理请求链接地址

                SortedDictionary<string, string> dic = new SortedDictionary<string, string>();
                // No timestamp, nonce or Sign is added here, even though the response is handled
                // exactly as in ReturnAmount.
                dic.Add("OrderTradePaymentId", OnlinePayOrderId.ToString());
                dic.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

                string requestUrl = this.GetWCTRequestUrl("SendAutoRefundSingleWorkerMQ", SignUtil.GetQueryString(dic));

                #endregion
                var result = (string)RemoteCall(requestUrl, null, 20, true);

                if (!string.IsNullOrWhiteSpace(result))
                {
                    WXReturnAmountResult r = this.DeserializeObject<WXReturnAmountResult>(result);
                    if (r != null)
                    {
                        return SecurityUtil.SqlDesDecrypt(ShopConfig.Instance.ShopKey + r.Salt, r.Sql);
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("推送微信/支付宝退款的自动审核错误", ex);
            }
            // Reached after a caught exception or a blank response. A successful decryption
            // returns earlier.
            return string.Empty;
        }

        #endregion
        #region 微信砍价活动相关

        /// <summary>
        /// 发送微信小程序活动轮训处理结果
        /// </summary>
        /// <param name="datas">数据结果</param>
        /// <returns>返回处理结果</returns>
        public bool SendWXQRCodePollingHandled(List<PollingHandledMessage> datas, string consumptionData)
        {
            // Nothing is sent when there are no results; the method returns false after a warning.
            if (datas == null || datas.Count == 0)
            {
                LogUtil.Warn("警告：通知线上砍价或扫单处理结果为空！");
                return false;
            }

            SortedDictionary<string, string> dic = new SortedDictionary<string, string>();
            dic.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            // The "pollingproxy" and "sc" (shop code) parameters are sent by this method and
            // Polling only. NewPolling omits them.
            dic.Add("pollingproxy", "true");
            dic.Add("sc", ShopConfig.Instance.ShopCode);

            string requestUrl = this.GetWCTRequestUrl("PollingHandled", SignUtil.GetQueryString(dic));
            Dictionary<string, string> customHeaders = new Dictionary<string, string>();
            customHeaders.Add("data", Newtonsoft.Json.JsonConvert.SerializeObject(datas));
            // consumptionData is placed in a header exactly as given, without serialization.
            customHeaders.Add("consumptionData", consumptionData);

            var result = (string)RemoteCall(requestUrl, customHeaders, 15, true);

            // Any non-blank response counts as success; its content is not inspected.
            if (!string.IsNullOrWhiteSpace(result))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <returns></returns>
        public WxBusinessVModel Polling()
        {
            SortedDictionary<string, string> dic = new SortedDictionary<string, string>();
            dic.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            dic.Add("pollingproxy", "true");
            dic.Add("sc", ShopConfig.Instance.ShopCode);
            string requestUrl = string.Empty;

            #region 处理请求链接地址
            requestUrl = this.GetWCTRequestUrl("Polling", SignUtil.GetQueryString(dic));
            #endregion
            // A blank response returns null, so callers must tell "nothing returned" apart from an
            // empty WxBusinessVModel.
            var json = (string)RemoteCall(requestUrl, null, 15, true);

            if (!string.IsNullOrWhiteSpace(json))
            {
                return this.DeserializeObject<WxBusinessVModel>(json);
            }

            return null;
        }

        /// <summary>
        /// 查询(分页)：新的轮询接口
        /// </summary>
        /// <returns></returns>
        public WxBusinessVModel NewPolling()
        {
            SortedDictionary<string, string> dic = new SortedDictionary<string, string>();
            dic.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string requestUrl = string.Empty;

            #region 处理请求链接地址
            // Differs from Polling only in the endpoint name and in sending just the shop key.
            requestUrl = this.GetWCTRequestUrl("NewPolling", SignUtil.GetQueryString(dic));
            #endregion
            var json = (string)RemoteCall(requestUrl, null, 15, true);

            if (!string.IsNullOrWhiteSpace(json))
            {
                return this.DeserializeObject<WxBusinessVModel>(json);
            }

            return null;
        }

        #endregion

        /// <summary>
        /// 微信端扫描查询未导入订单数量
        /// </summary>
        /// <returns></returns>
        public int GetNotImportedOrderCount()
        {
            SortedDictionary<string, string> dic = new SortedDictionary<string, string>();
            dic.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string requestUrl = string.Empty;

            #region 处理请求链接地址
            requestUrl = this.GetWCTRequestUrl("GetNotImportedOrderCount", SignUtil.GetQueryString(dic));
            #endregion
            var json = (string)RemoteCall(requestUrl, null, 15, true);

            if (!string.IsNullOrWhiteSpace(json))
            {
                return this.DeserializeObject<int>(json);
            }

            // A blank response returns 0, which cannot be told apart from a real count of zero.
            return 0;

        }

        /// <summary>
        /// 微信预点单统计数量
        /// </summary>
        /// <returns></returns>
        public int GetWxPreOrderCount()
        {
            SortedDictionary<string, string> dic = new SortedDictionary<string, string>();
            dic.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string requestUrl = string.Empty;

            #region 处理请求链接地址
            requestUrl = this.GetWCTRequestUrl("GetWxPreOrderCount", SignUtil.GetQueryString(dic));
            #endregion
            var json = (string)RemoteCall(requestUrl, null, 15, true);

            if (!string.IsNullOrWhiteSpace(json))
            {
                return this.DeserializeObject<int>(json);
            }

            // As in GetNotImportedOrderCount, 0 stands for both a blank response and zero
            // pre-orders.
            return 0;

        }

        /// <summary>
        /// 查询桌台的二维码地址信息
        /// </summary>
        /// <param name="shortUrlKey">桌台二维码网址的短链接键</param>
        /// <returns>匹配成功返回桌台ID</returns>
        public int QueryShopDiningTableQrcode(string shortUrlKey)
        {
            SortedDictionary<string, string> dic = new SortedDictionary<string, string>();
            dic.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            dic.Add("shortUrlKey", shortUrlKey);
            string requestUrl = GetWCTRequestUrl("QueryShopDiningTableQrcode", SignUtil.GetQueryString(dic));
            var json = (string)RemoteCall(requestUrl, null, 15, true);

            if (!string.IsNullOrWhiteSpace(json))
            {
                // The response body is converted with ToInt directly, not with DeserializeObject.
                // 0 is returned when the response is blank.
                return json.ToInt();
            }

            return 0;
        }

        /// <summary>
        /// 发送加菜模板
        /// </summary>
        /// <param name="dishNum">菜的数量</param>
        /// <param name="dishAmount">菜的价格</param>
        /// <param name="fansId">粉丝ID</param>
        public void SendAddDishTemplate(decimal dishNum, decimal dishAmount, int fansId)
        {
            SortedDictionary<string, string> dic = new SortedDictionary<string, string>();
            dic.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            dic.Add("FansId", fansId.ToString());
            // The decimals are formatted with the default ToString of the current culture before
            // going into the query string.
            dic.Add("DishCount", dishNum.ToString());
            dic.Add("Money", dishAmount.ToString());
            string requestUrl = GetWCTRequestUrl("SendAddDishTemplate", SignUtil.GetQueryString(dic));
            // Passes 5 as the numeric RemoteCall argument; the response is assigned but never
            // read.
            var json = (string)RemoteCall(requestUrl, null, 5, true);
        }

        /// <summary>
        /// 微信订单取餐
        /// </summary>
        /// <param name="onlineOrderId">微信订单Id</param>
        /// <returns></returns>
        public string OrderTake(uint onlineOrderId)
        {
            SortedDictionary<string, string> dic = new SortedDictionary<string, string>();
            dic.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            dic.Add("onlineOrderId", onlineOrderId.ToString());
            string requestUrl = GetWCTRequestUrl("OrderTake", SignUtil.GetQueryString(dic));
            // Returns the raw response string with no deserialization or blank check.
            return (string)RemoteCall(requestUrl, null, 15, true);
        }

        /// <summary>
        /// 获取储值规则(在后台具体实现计算方法)
        /// </summary>
        /// <param name="payMoney">本地计算的储值金额（计算规则参照后台）</param>
        /// <param name="cardMoney">储值卡中的金额。用于特殊计算规则（储值比例）</param>
        /// <returns>返回储值规则</returns>
        public List<StoreValueModel> GetStoredRules(decimal payMoney, decimal cardMoney)
        {
            SortedDictionary<string, string> dic = new SortedDictionary<string, string>();
            dic.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            dic.Add("payMoney", payMoney.ToString());
            dic.Add("cardMoney", cardMoney.ToString());
            string requestUrl = GetWCTRequestUrl("GetStoredRules", SignUtil.GetQueryString(dic));
            // The rules are computed on the server from payMoney and cardMoney. A blank reply
            // returns an empty list.
            var json = (string)RemoteCall(requestUrl, null, 5, true);

            if (!string.IsNullOrWhiteSpace(json))
            {
                return SerializerUtil.DeserializeWithJSON<List<StoreValueModel>>(json);
            }

            return new List<StoreValueModel>();
        }

        /// <summary>
        /// 离线线下储值金额，支持积分，现金-顾客给，支付方式
        /// </summary>
        /// <param name="param">请求参数</param>
        /// <returns>返回储值规则</returns>
        public MemberCardViewModel OfflineOrderStored(OfflineStoredPayPModel param)
        {
            SortedDictionary<string, string> dic = new SortedDictionary<string, string>();
            dic.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            // A null param throws NullReferenceException here, before any request is made.
            dic.Add("CardId", param.CardId.ToString());
            dic.Add("DiningOrderId", param.DiningOrderId.ToString());
            dic.Add("DiningTableId", param.DiningTableId.ToString());
            dic.Add("FansId", param.FansId.ToString());
            dic.Add("GiveMoney", param.GiveMoney.ToString());
            dic.Add("PayPatternId", param.PayPatternId.ToString());
            dic.Add("SelfMoney", param.SelfMoney.ToString());
            // Sign is taken from the caller's model rather than computed here with SignUtil,
            // unlike UploadConsumption and ReturnAmount.
            dic.Add("Sign", param.Sign);
            dic.Add("ThirdTradeNo", param.ThirdTradeNo);
            string requestUrl = GetWCTRequestUrl("OfflineOrderStored", SignUtil.GetQueryString(dic));
            // Passes 8 as the numeric RemoteCall argument. A blank response returns null instead
            // of a MemberCardViewModel.
            var json = (string)RemoteCall(requestUrl, null, 8, true);

            if (!string.IsNullOrWhiteSpace(json))
            {
                return SerializerUtil.DeserializeWithJSON<MemberCardViewModel>(json);
            }

            return null;
        }

    }
}
