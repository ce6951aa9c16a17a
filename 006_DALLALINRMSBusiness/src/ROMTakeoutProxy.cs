/*
 * Drives a takeout order's life cycle against the remote service. It opens or closes the takeout
 * channel, accepts or refuses orders, marks them shipped, sets the delivery person, finishes,
 * cancels, edits address and remark, queries or cancels logistics, and submits a POS-built order.
 * Most methods send a BusinessRequest with the MD5 of the shop key plus an order id, then
 * deserialize a non-blank reply or return null. SubmitTakeout differs: it serializes the whole
 * model to JSON, compresses it, and posts it with a compressed header to a URL whose query string
 * is built from sorted parameters. QueryLogisticDetail swallows every exception.
 */
using DALLALIN.RMS.Business.Infrastructure;
using System;
using System.Collections.Generic;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 外卖业务
    /// </summary>
    public class ROMTakeoutProxy : ROMBase
    {
        /// <summary>
        /// Private, so Instance is the only way to get one.
        /// </summary>
        private ROMTakeoutProxy()
        {
        }

        private static object _instanceLock = new object();
        private static ROMTakeoutProxy _instance = null;
        public static ROMTakeoutProxy Instance
        {
            get
            {
                // Double-checked creation: no lock after the first build, and the inner test
                // prevents a second instance when threads race.
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new ROMTakeoutProxy();
                        }

                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// 开启关闭外卖通道,开启外卖通道（必须是外卖管理员或管理员才可开启外卖通道）
        /// </summary>
        /// <param name="yesOrNo">真：开通  假：关闭</param>
        /// <returns></returns>
        public BiOrganizationOnlineExtendInfo OpenTakeout(int yesOrNo)
        {
            var request = new BusinessRequest();
            request.MethodName = "OpenTakeout";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey)); //假如商户秘钥不正确，服务端验签不通过
            // The integer is sent unchanged under the key "YesNo".
            request.Parameters.Add("YesNo", yesOrNo); 

            var response = RemoteCall(request, true);
            if (!string.IsNullOrWhiteSpace(response))
            {
                // A non-blank reply becomes the shop's online extension record; a blank one gives
                // null.
                return DeserializeObject<BiOrganizationOnlineExtendInfo>(response);
            }
            return null;
        }


        /// <summary>
        /// 自己处理外卖订单
        /// </summary>
        /// <param name="thirdOrderId">第三方订单编号</param>
        /// <param name="takeoutType"></param>
        /// <returns></returns>
        public void SelfProcessOrder( string thirdOrderId, int takeoutType)
        {
            var request = new BusinessRequest();
            request.MethodName = "SelfProcessOrder";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey)); 
            request.Parameters.Add("thirdOrderId", thirdOrderId);
            request.Parameters.Add("takeoutType", takeoutType);

            // The return value is discarded.
            RemoteCall(request, true);
        }

        /// <summary>
        /// 设置外卖订单配送员
        /// </summary>
        /// <param name="onlineOrderId"></param>
        /// <param name="deliverymanId"></param>
        /// <returns></returns>
        public ResponseTakeoutOrderData SetOrderDeliveryman(int onlineOrderId, int deliverymanId)
        {
            var request = new BusinessRequest();
            request.MethodName = "SetOrderDeliveryman";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey)); //假如商户秘钥不正确，服务端验签不通过
            // These keys are capitalized (OnlineOrderId, DeliverymanId), while QueryLogisticDetail
            // and CancelLogisticOrder use onlineOrderId, so each key must keep its casing as
            // written.
            request.Parameters.Add("OnlineOrderId", onlineOrderId);
            request.Parameters.Add("DeliverymanId", deliverymanId);

            var response = RemoteCall(request, true);
            if (!string.IsNullOrWhiteSpace(response))
            {
                return DeserializeObject<ResponseTakeoutOrderData>(response);
            }
            return null;
        }

        /// <summary>
        /// 设置外卖订单已出单
        /// </summary>
        /// <param name="onlineOrderId"></param>
        /// <returns></returns>
        public ResponseTakeoutOrderData Shipped(int onlineOrderId)
        {
            var request = new BusinessRequest();
            request.MethodName = "Shipped";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey)); //假如商户秘钥不正确，服务端验签不通过
            request.Parameters.Add("OnlineOrderId", onlineOrderId);

            var response = RemoteCall(request, true);
            if (!string.IsNullOrWhiteSpace(response))
            {
                return DeserializeObject<ResponseTakeoutOrderData>(response);
            }
            return null;
        }

        /// <summary>
        /// 接单/拒单 接：接受用户订单，拒：拒绝用户订单
        /// </summary>
        /// <param name="onlineOrderId">外卖订单</param>
        /// <param name="yesOrNo">假拒真接</param>
        /// <param name="diningOrderId">新生成的堂食订单ID，拒单情况下送0</param>
        /// <returns></returns>
        public ResponseTakeoutOrderData AcceptRefusalTakeout(int onlineOrderId, int yesOrNo, long diningOrderId)
        {
            var request = new BusinessRequest();
            request.MethodName = "AcceptRefusalTakeout";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey)); 
            request.Parameters.Add("OnlineOrderId", onlineOrderId);
            // Both the flag and the dining order id are always sent, whether accepting or
            // refusing.
            request.Parameters.Add("YesNo", yesOrNo);
            request.Parameters.Add("DiningOrderId", diningOrderId);

            var response = RemoteCall(request, true);
            if (!string.IsNullOrWhiteSpace(response))
            {
                return DeserializeObject<ResponseTakeoutOrderData>(response);
            }
            return null;
        }

        /// <summary>
        /// 查询物流详情
        /// </summary>
        /// <param name="onlineOrderId"></param>
        /// <returns></returns>
        public DALLALIN.RMS.DTO.WX.TakeoutOrderLogisticVModel QueryLogisticDetail(int onlineOrderId)
        {
            // Any exception, whether from building the request, the call or deserializing, is
            // caught and discarded. A failure and a blank reply both come back as null.
            try
            {
                var request = new BusinessRequest();
                request.MethodName = "QueryLogisticDetail";
                request.Parameters = new Dictionary<string, object>();
                request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
                request.Parameters.Add("onlineOrderId", onlineOrderId);

                var response = RemoteCall(request, true);
                if (!string.IsNullOrWhiteSpace(response))
                {
                    return DeserializeObject<DALLALIN.RMS.DTO.WX.TakeoutOrderLogisticVModel>(response);
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// 取消物流订单
        /// </summary>
        /// <param name="onlineOrderId"></param>
        /// <returns></returns>
        public void CancelLogisticOrder(int onlineOrderId)
        {
            var request = new BusinessRequest();
            request.MethodName = "CancelLogisticOrder";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            request.Parameters.Add("onlineOrderId", onlineOrderId);

            // The return value is discarded.
            RemoteCall(request, true);
        }

        /// <summary>
        /// 完成外卖
        /// </summary>
        /// <param name="onlineOrderId"></param>
        /// <returns></returns>
        public ResponseTakeoutOrderData FinishTakeout(int onlineOrderId)
        {
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "FinishTakeout";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey)); 
            request.Parameters.Add("OnlineOrderId", onlineOrderId);

            var response = RemoteCall(request, true);
            if (!string.IsNullOrWhiteSpace(response))
            {
                return DeserializeObject<ResponseTakeoutOrderData>(response);                
            }
            return null;
        }

        /// <summary>
        /// 修改外卖地址与备注
        /// </summary>
        /// <param name="onlineOrderId"></param>
        /// <param name="address"></param>
        /// <param name="remark"></param>
        /// <returns></returns>
        public void UpdateTakeoutInfo(uint onlineOrderId, string address, string remark)
        {
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "UpdateTakeoutInfo";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey)); 
            // The id is a uint here, unlike the int ids elsewhere, and is stored in the parameters
            // as a boxed uint.
            request.Parameters.Add("onlineOrderId", onlineOrderId);
            request.Parameters.Add("address", address);
            request.Parameters.Add("remark", remark);

            // The reply is ignored.
            RemoteCall(request, true);           
        }

        /// <summary>
        /// 商户取消外卖
        /// </summary>
        /// <param name="onlineOrderId"></param>
        /// <returns></returns>
        public ResponseTakeoutOrderData CancelTakeout(int onlineOrderId)
        {
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "CancelTakeout";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey)); //假如商户秘钥不正确，服务端验签不通过
            request.Parameters.Add("OnlineOrderId", onlineOrderId);

            var response = RemoteCall(request, true);
            if (!string.IsNullOrWhiteSpace(response))
            {
                return DeserializeObject<ResponseTakeoutOrderData>(response);
            }
            return null;
        }

        /// <summary>
        /// 提交外卖订单到ROMS服务器
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public ResponseTakeoutOrderData SubmitTakeout(PosTakeoutModel model)
        {
            // The whole model is serialized to JSON, instead of the parameter dictionary the other
            // methods use.
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(model);

            // A SortedDictionary keeps the query keys in sorted order for SignUtil.GetQueryString;
            // only shopKey is present.
            var parameters = new SortedDictionary<string, string>()
            {
                { "shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey) }
            };
            var reqUrl = GetRequestUrl("SubmitTakeout", SignUtil.GetQueryString(parameters)); //假如商户秘钥不正确，服务端验签不通过
            // The JSON is compressed with CommonUtil.Compress, and the "compressed" header set to
            // "1" marks the body as compressed.
            var data = CommonUtil.Compress(json);
            Dictionary<string, string> httpHeaders = new Dictionary<string, string>() { { "compressed", "1" } };
            // The reply is cast to string; a blank reply leaves result null.
            var response = (string)RemoteCall(reqUrl, data, 15, httpHeaders, true);
            ResponseTakeoutOrderData result = null;
            if (!string.IsNullOrWhiteSpace(response))
            {
                result = DeserializeObject<DALLALIN.RMS.DTO.ResponseTakeoutOrderData>(response);
            }
            return result;
        }
    }
}
