/*
 * Calls the delivery platform's open API for one store account. Each public method builds a
 * parameter dictionary and sends it through a new OAuthClientRequest that carries the instance's
 * key, secret and access token, then binds the JSON result to the caller's DTO type. Instances
 * come only from Create, which copies the static Eleme_Key and Eleme_Secret at that moment, so
 * both must be set before Create is called. Every method checks the response error first and
 * throws MessageException with the remote code and message, including the NET_ERROR result the
 * request layer builds for transport or parse failures. Action methods that return no data give
 * back the plain string "success".
 */
using Garlavex.Framework.Common;
using Garlavex.Framework.DataAccess;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DALLALIN.RMS.Infrastructure;
using System.Collections.Generic;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.DTO.DataDTO.Business;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// Keeps only credentials, with no connection or cache, so each call opens and closes its own
    /// HTTP request.
    /// </summary>
    public class ElemeApi
    {
        /// <summary>
        /// Application key shared by all instances; Create reads it on each call, so changing it
        /// later affects only instances created afterwards.
        /// </summary>
        public static string Eleme_Key { get; set; }
        /// <summary>
        /// Application secret, also read by Create; the request layer appends it to the end of the
        /// signed text and never sends it in the body.
        /// </summary>
        public static string Eleme_Secret { get; set; }

        /// <summary>
        /// 饿了么接口连接url
        /// <para>PPE环境：https://open-api.${env}.ele.me</para>
        /// <para>UAT环境：https://open-api.uat.ele.me</para>
        /// <para>沙箱环境：https://exam-anubis.ele.me/anubis-webapi</para>
        /// <para>生产环境：https://open-api.shop.ele.me</para>
        /// </summary>
        public static string ElemeApiUrl
        {
            get
            {
                // Read from configuration on every access rather than cached; OAuthClientRequest
                // reads it once per instance, so a config change applies to requests created after
                // it.
                string url = ConfigUtil.GetConfig("Eleme_URL");
                // A missing or empty Eleme_URL setting falls back to the production endpoint from
                // the list above.
                if (string.IsNullOrEmpty(url))
                {
                    url = "https://open-api.shop.ele.me";
                }
                return url;
            }
        }
        /// <summary>
        /// Set only by the private constructor and passed unchanged to each OAuthClientRequest;
        /// nothing in this class changes them afterwards.
        /// </summary>
        private string _key = string.Empty;
        private string _secret = string.Empty;
        private string _accessToken = string.Empty;

        /// <summary>
        /// Private, so Create is the only way to build an instance.
        /// </summary>
        private ElemeApi(string key, string secret, string accessToken)
        {
            _key = key;
            _secret = secret;
            _accessToken = accessToken;
        }
        /// <summary>
        /// accessToken is not checked here; it is sent as the request token and is part of the
        /// signed text on every call.
        /// </summary>
        public static ElemeApi Create(string accessToken)
        {
            return new ElemeApi(ElemeApi.Eleme_Key, ElemeApi.Eleme_Secret, accessToken);
        }


        /// <summary>
        /// eleme.user.getUser 请求授权企业账户下的菜铺用户
        /// </summary>
        /// <returns>
        /// <para>shopId</para>
        /// <para>shopName</para>
        /// <para>status</para>
        /// </returns>
        public ElmApiResult.OUser ElemeGetUser()
        {
            // A new request object per call; it holds only the three credentials, so calls on one
            // instance do not share state.
            var Request = new OAuthClientRequest(_key, _secret, _accessToken);
            // No business parameters, so the signature covers only app_key and timestamp.
            var result = Request.Request("eleme.user.getUser", new Dictionary<string, object>() 
                );
            // error is null on success; any error, including NET_ERROR from a failed connection,
            // ends the call here with the remote code and message.
            if (result.error != null)
            {
                throw new MessageException("饿了么返回：<br/>错误代码：" + result.error.code + "<br/>错误描述：" + result.error.message);
            }
            // result holds the payload as a JSON token; ToString writes it back to JSON text so it
            // can be bound to the DTO type.
            return JsonConvert.DeserializeObject<ElmApiResult.OUser>(result.result.ToString());
        }

        /// <summary>
        /// eleme.shop.getShop 请求授权企业账户下的门店信息
        /// </summary>
        /// <param name="shopId">繁星 med_shop_info.FRemark 饿了么门店外部编号</param>
        public ElmApiResult.OShop ElemeGetShop(long shopId)
        {
            var Request = new OAuthClientRequest(_key, _secret, _accessToken);
            var result = Request.Request("eleme.shop.getShop", new Dictionary<string, object>() 
                {{ "shopId", shopId }});
            if (result.error != null)
            {
                throw new MessageException("饿了么返回：<br/>错误代码：" + result.error.code + "<br/>错误描述：" + result.error.message);
            }
            return JsonConvert.DeserializeObject<ElmApiResult.OShop>(result.result.ToString());
        }

        /// <summary>
        /// eleme.shop.updateShop 修改门店信息
        /// </summary>
        /// <param name="shopId">繁星 med_shop_info.FRemark 饿了么门店外部编号</param>
        /// <param name="item">门店属性</param>
        public ElmApiResult.OShop ElemeUpdateShop(long shopId, OShopResult.OShopIsOpen item)
        {
            var Request = new OAuthClientRequest(_key, _secret, _accessToken);
            // The whole item is serialized as the properties object, so every field it carries is
            // sent, not only the changed ones.
            var result = Request.Request("eleme.shop.updateShop", new Dictionary<string, object>()
                {
                    {"shopId",shopId},
                    {"properties",item}
                });
            if (result.error != null)
            {
                throw new MessageException("饿了么返回：<br/>错误代码：" + result.error.code + "<br/>错误描述：" + result.error.message);
            }
            return JsonConvert.DeserializeObject<ElmApiResult.OShop>(result.result.ToString());

        }

        /// <summary>
        ///  eleme.shop.setOnlineRefund  门店是否开启在线退款功能
        /// </summary>
        public string ElemeSetOnlineRefund(long shopId, bool enable)
        {
            var Request = new OAuthClientRequest(_key, _secret, _accessToken);
            var result = Request.Request("eleme.shop.setOnlineRefund", new Dictionary<string, object>() 
                {
                    {"shopId",shopId},
                    {"enable", enable}
                });
            if (result.error != null)
            {
                throw new MessageException("饿了么返回：<br/>错误代码：" + result.error.code + "<br/>错误描述：" + result.error.message);
            }
            // Reaching this line means the error was null; the result payload is ignored.
            return "success";
        }

        #region 商品接口

        /// <summary>
        /// eleme.product.category.getShopCategoriesWithChildren  批量获取商家下所有的菜品分类
        /// </summary>
        public List<ElmApiResult.OCategory> ElemeGetShopCategories(long shopId)
        {
            var Request = new OAuthClientRequest(_key, _secret, _accessToken);
            var result = Request.Request("eleme.product.category.getShopCategoriesWithChildren", new Dictionary<string, object>() 
                {
                    {"shopId",shopId}
                });
            if (result.error != null)
            {
                throw new MessageException("饿了么返回：<br/>错误代码：" + result.error.code + "<br/>错误描述：" + result.error.message);
            }
            // The payload is bound as a JSON array; an object in its place would make this call
            // throw a serialization exception.
            return JsonConvert.DeserializeObject<List<ElmApiResult.OCategory>>(result.result.ToString());
        }

        /// <summary>
        /// eleme.product.item.getItemsByCategoryId  根据分类获取商品
        /// </summary>
        public Dictionary<string, ElmApiResult.Oitem> ElemeGetItemsByCategoryId(long categoryId)
        {
            var Request = new OAuthClientRequest(_key, _secret, _accessToken);
            var result = Request.Request("eleme.product.item.getItemsByCategoryId", new Dictionary<string, object>() 
                {
                    {"categoryId",categoryId}
                });
            if (result.error != null)
            {
                throw new MessageException("饿了么返回：<br/>错误代码：" + result.error.code + "<br/>错误描述：" + result.error.message);
            }
            // The payload is bound as a JSON object whose property names become the dictionary
            // keys.
            return JsonConvert.DeserializeObject<Dictionary<string, ElmApiResult.Oitem>>(result.result.ToString());
        }

        /// <summary>
        /// eleme.product.item.updateItem  修改品项信息
        /// </summary>
        public ElmApiResult.Oitem ElemeUpdateItem(OitemResult.OitemUnion item)
        {
            var Request = new OAuthClientRequest(_key, _secret, _accessToken);
            // id and categoryId are sent on their own and again inside properties, since the whole
            // item is serialized there too.
            var result = Request.Request("eleme.product.item.updateItem", new Dictionary<string, object>() 
                {
                    {"itemId",item.id},
                    {"categoryId",item.categoryId},
                    {"properties",item}
                });
            if (result.error != null)
            {
                throw new MessageException("饿了么返回：<br/>错误代码：" + result.error.code + "<br/>错误描述：" + result.error.message);
            }
            return JsonConvert.DeserializeObject<ElmApiResult.Oitem>(result.result.ToString());
        }
        #endregion

        #region 订单接口

        /// <summary>
        /// eleme.order.getAllOrders  按天批量获取某个门店的所有订单ID,单次查询时间跨度最长是31天
        /// </summary>
        public OOrderResult.OrderList ElemeOrderMgetAllOrders(long shopId, string date, int pageNo = 1)
        {
            var Request = new OAuthClientRequest(_key, _secret, _accessToken);
            // One page of up to 20 entries is requested for the given date. A caller pages on
            // with pageNo until it has the total the result reports.
            var result = Request.Request("eleme.order.getAllOrders", new Dictionary<string, object>() 
                {
                    {"shopId",shopId},
                    {"pageNo",pageNo},
                    {"pageSize",20},
                    {"date",date}
                });
            if (result.error != null)
            {
                throw new MessageException("饿了么返回：<br/>错误代码：" + result.error.code + "<br/>错误描述：" + result.error.message);
            }
            // An empty JSON object returns a new, empty OrderList instead of deserializing; a
            // payload that is not a JSON object makes this cast throw.
            if (!((JObject)result.result).HasValues)
            {
                return new OOrderResult.OrderList();
            }
            return JsonConvert.DeserializeObject<OOrderResult.OrderList>(result.result.ToString());
        }

        /// <summary>
        /// eleme.order.mgetOrders  批量获取订单详情
        /// </summary>
        /// <param name="orderIds">订单ID列表</param>
        public Dictionary<string, ElmApiResult.OOrder> ElemeOrderMgetOrders(List<string> orderIds)
        {
            var Request = new OAuthClientRequest(_key, _secret, _accessToken);
            // orderIds is serialized as a JSON array of strings, both in params and in the signed
            // text.
            var result = Request.Request("eleme.order.mgetOrders", new Dictionary<string, object>() 
                {
                    {"orderIds",orderIds}
                });
            if (result.error != null)
            {
                throw new MessageException("饿了么返回：<br/>错误代码：" + result.error.code + "<br/>错误描述：" + result.error.message);
            }
            // An empty JSON object gives an empty dictionary, so callers can loop over the result
            // without a null check.
            if (!((JObject)result.result).HasValues)
            {
                return new Dictionary<string, ElmApiResult.OOrder>();
            }
            return JsonConvert.DeserializeObject<Dictionary<string, ElmApiResult.OOrder>>(result.result.ToString());
        }

        /// <summary>
        /// eleme.order.getUnprocessOrders 根据shopId拉取待处理订单
        /// </summary>
        /// <param name="shopId">繁星 med_shop_info.FRemark 饿了么门店外部编号</param>
        public List<string> ElemeOrderGetUnprocessOrders(long shopId)
        {
            var Request = new OAuthClientRequest(_key, _secret, _accessToken);
            // shopId is sent as a string here, unlike the shop and category calls.
            var result = Request.Request("eleme.order.getUnprocessOrders", new Dictionary<string, object>() 
                {{ "shopId", shopId.ToString() }});
            if (result.error != null)
            {
                throw new MessageException("饿了么返回：<br/>错误代码：" + result.error.code + "<br/>错误描述：" + result.error.message);
            }


            // The payload is a plain array of order id strings; details come from ElemeGetOrder or
            // ElemeOrderMgetOrders.
            return JsonConvert.DeserializeObject<List<string>>(result.result.ToString());
        }

        /// <summary>
        /// eleme.order.getUnreplyReminders 根据shopId拉取催单列表,催单有效状态为未回复10分钟内未回复的催单。
        /// </summary>
        /// <param name="shopId">繁星 med_shop_info.FRemark 饿了么门店外部编号</param>
        public List<ElmApiResult.OReminder> ElemeOrderGetUnreplyReminders(long shopId)
        {
            var Request = new OAuthClientRequest(_key, _secret, _accessToken);
            var result = Request.Request("eleme.order.getUnreplyReminders", new Dictionary<string, object>() 
                {{ "shopId", shopId.ToString() }});
            if (result.error != null)
            {
                throw new MessageException("饿了么返回：<br/>错误代码：" + result.error.code + "<br/>错误描述：" + result.error.message);
            }


            // Each entry is bound to OReminder; an empty array gives an empty list.
            return JsonConvert.DeserializeObject<List<ElmApiResult.OReminder>>(result.result.ToString());
        }




        /// <summary>
        /// eleme.order.getCancelOrders  根据shopId拉取取消订单
        /// </summary>
        /// <param name="shopId">繁星 med_shop_info.FRemark 饿了么门店外部编号</param>
        public List<string> ElemeOrderGetCancelOrders(long shopId)
        {
            var Request = new OAuthClientRequest(_key, _secret, _accessToken);
            var result = Request.Request("eleme.order.getCancelOrders", new Dictionary<string, object>() 
                {{ "shopId", shopId.ToString() }});
            if (result.error != null)
            {
                throw new MessageException("饿了么返回：<br/>错误代码：" + result.error.code + "<br/>错误描述：" + result.error.message);
            }


            // Only ids come back; the cancelled orders' details must be fetched separately.
            return JsonConvert.DeserializeObject<List<string>>(result.result.ToString());
        }

        /// <summary>
        /// eleme.order.getRefundOrders  根据shopId拉取待处理退款订单
        /// </summary>
        /// <param name="shopId">繁星 med_shop_info.FRemark 饿了么门店外部编号</param>
        public List<string> ElemeOrderGetRefundOrders(long shopId)
        {
            var Request = new OAuthClientRequest(_key, _secret, _accessToken);
            var result = Request.Request("eleme.order.getRefundOrders", new Dictionary<string, object>() 
                {{ "shopId", shopId.ToString() }});
            if (result.error != null)
            {
                throw new MessageException("饿了么返回：<br/>错误代码：" + result.error.code + "<br/>错误描述：" + result.error.message);
            }


            // Only ids come back; ElemeAgreeRefundLite or ElemeDisagreeRefundLitee then acts on
            // each order.
            return JsonConvert.DeserializeObject<List<string>>(result.result.ToString());
        }

        /// <summary>
        /// 拉取单个订单详情
        /// </summary>
        /// <param name="orderId">订单ID</param>
        public ElmApiResult.OOrder ElemeGetOrder(string orderId)
        {
            var Request = new OAuthClientRequest(_key, _secret, _accessToken);
            var result = Request.Request("eleme.order.getOrder", new Dictionary<string, object>() 
                {{ "orderId", orderId }});
            if (result.error != null)
            {
                throw new MessageException("饿了么返回：<br/>错误代码：" + result.error.code + "<br/>错误描述：" + result.error.message);
            }


            // Unlike the batch calls, an empty payload is not special-cased here and is bound as
            // it stands.
            return JsonConvert.DeserializeObject<ElmApiResult.OOrder>(result.result.ToString());
        }

        /// <summary>
        /// eleme.order.confirmOrderLite  商家订单轻量化接口-确认订单
        /// </summary>
        /// <param name="orderId">订单ID</param>
        public string ElemeConfirmOrderLite(string orderId)
        {
            var Request = new OAuthClientRequest(_key, _secret, _accessToken);
            var result = Request.Request("eleme.order.confirmOrderLite", new Dictionary<string, object>() 
                {{ "orderId", orderId }});
            if (result.error != null)
            {
                throw new MessageException("饿了么返回：<br/>错误代码：" + result.error.code + "<br/>错误描述：" + result.error.message);
            }


            // The payload is ignored; only the absence of an error is reported.
            return "success";
        }

        /// <summary>
        /// eleme.order.cancelOrderLite  商家订单轻量化接口-取消订单
        /// </summary>
        /// <param name="orderId">订单ID</param>
        public string ElemeCancelOrderLite(string orderId,string type, string remark)
        {
            var Request = new OAuthClientRequest(_key, _secret, _accessToken);
            // type and remark are passed through unchecked; a null value is serialized as JSON
            // null in both params and the signed text.
            var result = Request.Request("eleme.order.cancelOrderLite", new Dictionary<string, object>() 
                {
                    {"orderId",orderId},
                    {"type",type},
                    {"remark",remark},
                });
            if (result.error != null)
            {
                throw new MessageException("饿了么返回：<br/>错误代码：" + result.error.code + "<br/>错误描述：" + result.error.message);
            }


            return "success";
        }

        /// <summary>
        /// eleme.order.agreeRefundLite  商家订单轻量化接口-同意退单
        /// </summary>
        /// <param name="orderId">订单ID</param>
        public string ElemeAgreeRefundLite(string orderId)
        {
            var Request = new OAuthClientRequest(_key, _secret, _accessToken);
            var result = Request.Request("eleme.order.agreeRefundLite", new Dictionary<string, object>() 
                {{ "orderId", orderId }});
            if (result.error != null)
            {
                throw new MessageException("饿了么返回：<br/>错误代码：" + result.error.code + "<br/>错误描述：" + result.error.message);
            }


            return "success";
        }

        /// <summary>
        /// eleme.order.disagreeRefundLite  商家订单轻量化接口-拒绝退单
        /// </summary>
        /// <param name="orderId">订单ID</param>
        public string ElemeDisagreeRefundLitee(string orderId, string reason)
        {
            var Request = new OAuthClientRequest(_key, _secret, _accessToken);
            // reason is not checked here; a null value is sent as JSON null.
            var result = Request.Request("eleme.order.disagreeRefundLite", new Dictionary<string, object>() 
                {
                    {"orderId",orderId},
                    {"reason",reason },
                });
            if (result.error != null)
            {
                throw new MessageException("饿了么返回：<br/>错误代码：" + result.error.code + "<br/>错误描述：" + result.error.message);
            }


            return "success";
        }

        /// <summary>
        /// eleme.order.startDeliveryBySelf  商家开始配送
        /// </summary>
        public string ElemeStartDeliveryBySelf(string orderId, string phone)
        {
            var Request = new OAuthClientRequest(_key, _secret, _accessToken);
            // phone is passed through as given; the same pair of arguments is used for starting
            // and completing self-delivery.
            var result = Request.Request("eleme.order.startDeliveryBySelf", new Dictionary<string, object>() 
                {
                    {"orderId",orderId},
                    {"phone",phone}
                });
            if (result.error != null)
            {
                throw new MessageException("饿了么返回：<br/>错误代码：" + result.error.code + "<br/>错误描述：" + result.error.message);
            }


            return "success";
        }

        /// <summary>
        /// eleme.order.completeDeliveryBySelf  商家确认送达
        /// </summary>
        public string ElemeCompleteDeliveryBySelf(string orderId, string phone)
        {
            var Request = new OAuthClientRequest(_key, _secret, _accessToken);
            // Sends the same fields as ElemeStartDeliveryBySelf; only the action name differs.
            var result = Request.Request("eleme.order.completeDeliveryBySelf", new Dictionary<string, object>() 
                {
                    {"orderId",orderId},
                    {"phone",phone}
                });
            if (result.error != null)
            {
                throw new MessageException("饿了么返回：<br/>错误代码：" + result.error.code + "<br/>错误描述：" + result.error.message);
            }


            return "success";
        }

        /// <summary>
        /// eleme.order.replyReminder 回复催单
        /// </summary>
        /// <param name="remindId">催单ID</param>
        /// <param name="type">回复列表可选值: ALREADY_DELIVERY- 订单已经送出, ALREADY_TAKE- 订单已经取走,PREPARING- 正在备餐,FEW_PACKAGES- 包数偏少,LACK_OF_COMMODITY- 商品缺货,CANCEL- 无法提供服务,取消订单</param>
        /// <param name="content">备注。刚有有内容，不超过120长度。type为单独返回的类型</param>
        public string ElemeReplyReminder(string remindId, string type, string content)
        {
            var Request = new OAuthClientRequest(_key, _secret, _accessToken);
            // Neither type nor content is checked here, so an invalid value only shows up as a
            // MessageException if the platform rejects it.
            var result = Request.Request("eleme.order.replyReminder", new Dictionary<string, object>() 
                {
                    {"remindId",remindId},
                    {"type",type},
                    {"content",content},
                });
            if (result.error != null)
            {
                throw new MessageException("饿了么返回：<br/>错误代码：" + result.error.code + "<br/>错误描述：" + result.error.message);
            }


            // The payload is ignored; success means only that no error came back.
            return "success";
        }


        #endregion
    }
}
