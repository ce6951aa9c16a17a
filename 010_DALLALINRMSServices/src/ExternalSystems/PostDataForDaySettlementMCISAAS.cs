/*
 * Uploads one business day's consumption data to an external platform as two signed JSON POST
 * requests: a daily summary, then an order list. Each request body is built as a Hashtable,
 * serialized with Json.NET, and turned into a sorted key=value sign string by buildSignStr,
 * buildObject and buildArray. That string, extended with the secret and a millisecond timestamp,
 * is signed with HMAC-MD5, and appKey, timestamp and sign travel as headers through SendRequest.
 * Each upload draws its own batch number from a persisted counter in getBatchNo. A non-empty
 * response is archived under Transactions\MCISaaS as .txt when its code is "0000", otherwise as
 * .err. Every setting comes from MCISAASConfig.Intance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// 滴灌通送业务数据-日清后备选方案
    /// </summary>
    public class PostDataForDaySettlementMCISAAS : INewExternalDataForDaySettlement
    {
        /// <summary>
        /// 上传缩略数据接口
        /// </summary>
        private string summaryAPI = "/dock/nouser/api/oms/order/daily/financial-stat";

        /// <summary>
        /// 上传订单列表数据接口
        /// </summary>
        private string orderListAPI = "/dock/nouser/api/oms/order/daily/order-details";

        /// <summary>
        /// Archive folder for sent payloads. It is created on demand just before the first archive
        /// write.
        /// </summary>
        private static string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Transactions\MCISaaS");

        /// <summary>
        /// 上传缩略数据
        /// </summary>
        public class SummaryData
        {

            /// <summary>
            /// 24小时内，上传批次内必须流水号递增，上传批次内同一商户下必须唯一
            /// </summary>            
            public string batchNo { get; set; }

            /// <summary>
            /// 对应滴灌通平台的商户号，文章开始提到的调接口获取的商户号，要快递注意区分商户号、门店编码，上传接口失败原因需要注意，尤其监管报送的门店编码。
            /// </summary>            
            public string mchId { get; set; } 

            /// <summary>
            /// yyyy-MM-dd HH:mm:ss
            /// </summary>            
            public DateTime batchDatetime { get; set; } 

            public int totalCount { get; set; }

            /// <summary>
            /// 与订单列表接口的orderDetails.actualAmount的合计应一致
            /// </summary>            
            public decimal totalTurnover { get; set; } 

            /// <summary>
            /// 与订单列表接口的orderDetails.actualAmount的合计应一致
            /// </summary>
            public decimal totalActualAmount { get; set; }

            public string remark { get; set; }

           
            /// <summary>
            /// 收银流水数据
            /// </summary>            
            public List<Item> dailyIncomeSummarys { get; set; } = new List<Item>();

            /// <summary>
            /// 收银流水数据
            /// </summary>            
            public class Item
            {               
                /// <summary>
                /// 门店DTID
                /// </summary>
                public string storeId { get; set; }
                /// <summary>
                /// 经营日期
                /// </summary>
                public string businessDate { get; set; }
                /// <summary>
                /// 门店状态 0经营 1歇业
                /// </summary>
                public int storeStatus { get; set; }
                /// <summary>
                /// 交易金额
                /// </summary>
                public decimal turnover { get; set; }
                /// <summary>
                /// 实际收款金额
                /// </summary>
                public decimal actualAmount { get; set; }
            }
        }

        /// <summary>
        /// 上传订单列表数据
        /// </summary>
        public class OrderListData
        {

            /// <summary>
            /// 24小时内，上传批次内必须流水号递增，上传批次内同一商户下必须唯一
            /// </summary>            
            public string batchNo { get; set; }

            /// <summary>
            /// 对应滴灌通平台的商户号，文章开始提到的调接口获取的商户号，要快递注意区分商户号、门店编码，上传接口失败原因需要注意，尤其监管报送的门店编码。
            /// </summary>            
            public string mchId { get; set; }

            /// <summary>
            /// yyyy-MM-dd HH:mm:ss
            /// </summary>            
            public DateTime batchDatetime { get; set; }


            public int totalCount { get; set; }

            /// <summary>
            /// 与订单列表接口的orderDetails.actualAmount的合计应一致
            /// </summary>            
            public decimal totalTurnover { get; set; }

            /// <summary>
            /// 与订单列表接口的orderDetails.actualAmount的合计应一致
            /// </summary>
            public decimal totalActualAmount { get; set; }

            /// <summary>
            /// 经营日期
            /// </summary>
            public string businessDate { get; set; }
            
            public string remark { get; set; }


            /// <summary>
            /// 交易详情
            /// </summary>            
            public List<Order> orderDetails { get; set; } = new List<Order>();


            /// <summary>
            /// 交易详情
            /// </summary>            
            public class Order
            {

                /// <summary>
                /// 门店DTID
                /// </summary>
                public string storeId { get; set; }

                /// <summary>
                /// 交易订单号，门店收银系统产生的缴款订单号
                /// </summary>
                public string orderNo { get; set; }

                /// <summary>
                /// 单据编号
                /// </summary>
                public string originalOrderNo { get; set; }

                /// <summary>
                /// 支付完成时间 yyyy-MM-dd HH:mm:ss
                /// </summary>                
                public DateTime completedAt { get; set; }

                /// <summary>
                /// 交易订单类型 01堂食;98快餐;99外卖
                /// </summary>                
                public string orderType { get; set; }

                /// <summary>
                /// 订单金额
                /// </summary>
                public decimal turnover { get; set; }

                /// <summary>
                /// 实收金额
                /// </summary>
                public decimal actualAmount { get; set; }

                public string remark { get; set; }

                /// <summary>
                /// 订单扩展信息
                /// </summary>
                public string extContentJson { get; set; }

                /// <summary>
                /// 账单明细
                /// </summary>            
                public List<OrderProduct> tradeDetails { get; set; } = new List<OrderProduct>();
            }

            /// <summary>
            /// 账单明细
            /// </summary>            
            public class OrderProduct
            {

                /// <summary>
                /// 产品名称
                /// </summary>
                public string tradeName { get; set; }

                /// <summary>
                /// 数量
                /// </summary>
                public string tradeCount { get; set; }
            }

        }
        /// <summary>
        /// 判断是否启用接口
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                // Reflects the cached config, so a change to isenable in the file is not seen
                // after the first load.
                return MCISAASConfig.Intance.isenable;
            }
        }

        /// <summary>
        /// 上传日结数据
        /// </summary>
        /// <param name="consumptions"></param>
        public void PostData(ConsumptionExternalDTO consumptions)
        {
            // A null argument sends nothing and raises no error.
            if (consumptions == null) return;

            // The summary goes first, then the order list. Each method catches and logs its own
            // exceptions, so the order list is still sent after a failed summary. Each call also
            // consumes its own batch number.
            PostSummaryData(consumptions);
            PostOrderListData(consumptions);

           
        }

        /// <summary>
        /// 执行上传失败备份数据
        /// </summary>
        public void PostFailData()
        {
        }

        /// <summary>
        /// 上传汇总数据
        /// </summary>
        /// <param name="consumptions"></param>
        void PostSummaryData(ConsumptionExternalDTO consumptions)
        {
            try
            {
                // Both totals sum NeedPayAmount, so the two values are equal. For example, amounts
                // 10.5 and 20 give 30.5 for both. An empty list gives 0, and a null Consumptions
                // list throws into the catch below.
                var tanOrderAmount = consumptions.Consumptions.Sum(x => x.NeedPayAmount);
                var discountAmount = consumptions.Consumptions.Sum(x => x.NeedPayAmount);

                #region 汇总数据

                // totalCount is 1 because the summary carries exactly one store-day line in
                // dailyIncomeSummarys. batchDatetime is sent as a formatted string, not a
                // DateTime.
                Hashtable data = new Hashtable()
                {
                    { "batchNo",getBatchNo(consumptions.BusinessDate) },
                    { "batchDatetime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") },
                    { "totalCount",1 },
                    { "mchId", MCISAASConfig.Intance.mchId },
                    { "totalTurnover", tanOrderAmount },
                    { "totalActualAmount", discountAmount },
                };


                // A single-element List<Hashtable>. buildSignStr renders it through the list
                // branch, as dailyIncomeSummarys=[{actualAmount=..., businessDate=...,
                // storeId=..., storeStatus=0, turnover=...}].
                List<Hashtable> dailyIncomeSummary = new List<Hashtable>() { new Hashtable
                    {
                        {"storeId", MCISAASConfig.Intance.storeId},
                        {"businessDate", consumptions.BusinessDate.ToString("yyyy-MM-dd")},
                        {"storeStatus", "0"},
                        {"turnover", tanOrderAmount},
                        {"actualAmount", discountAmount}
                    } };
                data.Add("dailyIncomeSummarys", dailyIncomeSummary);
                // The body and the sign string are both built from data. Any new field must be
                // added before this line so that it appears in both.
                var jsonString = JsonConvert.SerializeObject(data);

                var signStr = buildSignStr(data);
                // false selects milliseconds since the Unix epoch. The same value goes into the
                // signed text and into the timestamp header, so the two always match.
                var Timestamp = GetTimeStamp(false);
                // The signed text has the form
                // "batchDatetime=...&batchNo=...&...&key=<appSecret>&timestamp=<ms>". The secret
                // is both appended here and used as the HMAC key.
                signStr += $"&key={MCISAASConfig.Intance.appSecret}" + $"&timestamp={Timestamp}";

                // HMAC-MD5 yields 16 bytes, which Base64 turns into a 24-character string.
                var sign = Convert.ToBase64String(HmacMD5(signStr, MCISAASConfig.Intance.appSecret));

                // Sent as HTTP headers, not in the JSON body. SendRequest skips any header name
                // already present on the request.
                Dictionary<string, string> dic = new Dictionary<string, string>
                {
                    { "appKey", MCISAASConfig.Intance.appKey },
                    { "timestamp", Timestamp },
                    { "sign", sign },
                    { "verify", "HmacMd5" }
                };

                // domain is joined to the API path by plain concatenation. A WebException or other
                // failure inside SendRequest is rethrown and lands in the catch below.
                var res = SendRequest("POST", MCISAASConfig.Intance.domain + summaryAPI, null, jsonString,
                    "application/json;charset=utf-8", dic);
                // An empty response archives nothing. Error responses never reach this point
                // because SendRequest rethrows on them.
                if (!string.IsNullOrEmpty(res))
                {
                    if (!Directory.Exists(filePath))
                    {
                        Directory.CreateDirectory(filePath);
                    }

                    // The file name follows the pattern <Archive>\yyyyMMdd_summary plus .txt or
                    // .err, keyed by business date.
                    var fileName = Path.Combine(filePath, consumptions.BusinessDate.ToString("yyyyMMdd") + "_summary");
                    // Only the code field is read. A response that is not JSON throws here, and
                    // the catch logs it without archiving.
                    var model = JsonConvert.DeserializeAnonymousType(res, new { code = "" });
                    if (model != null && model.code == "0000")
                    {
                        SerializerUtil.SerializeToFileWithJSON(jsonString, fileName + ".txt");
                    }
                    else
                    {
                        SerializerUtil.SerializeToFileWithJSON(jsonString, fileName + ".err");
                    }
                }
                #endregion

            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so PostData continues with the order
                // list.
                LogUtil.Error("[滴灌通]上传汇总数据失败", ex);
            }
        }

      
        /// <summary>
        /// Builds the order-list upload with one entry per consumption. Dish names are gathered by
        /// matching Orders to the consumption and OrderDishes to those orders. The body is then
        /// signed, sent and archived in the same way as the summary.
        /// </summary>
        void PostOrderListData(ConsumptionExternalDTO consumptions)
        {            
            try
            {                
                var tenOrderAmount = consumptions.Consumptions.Sum(x => x.NeedPayAmount);
                var discountAmount = consumptions.Consumptions.Sum(x => x.NeedPayAmount);
                #region 订单列表
                
                Hashtable data = new Hashtable()
                {
                    { "batchNo",getBatchNo(consumptions.BusinessDate) },
                    { "mchId", MCISAASConfig.Intance.mchId },
                    { "batchDatetime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") },
                    { "totalCount", consumptions.Consumptions.Count },
                    { "totalTurnover", tenOrderAmount },
                    { "totalActualAmount", discountAmount },
                    {"businessDate", consumptions.BusinessDate.ToString("yyyy-MM-dd")},
                };

                List<Hashtable> orderItemList = new List<Hashtable>();

                // Every entry uses orderType "99" and sends NeedPayAmount as both turnover and
                // actualAmount.
                consumptions.Consumptions.ForEach(c =>
                {
                    var item_hashTable = new Hashtable
                    {
                        { "storeId", MCISAASConfig.Intance.storeId},
                        { "orderNo", c.SerialNumber },
                        { "completedAt", c.BillDate.ToString("yyyy-MM-dd HH:mm:ss") },
                        { "orderType", "99" },
                        { "turnover", c.NeedPayAmount},
                        { "actualAmount", c.NeedPayAmount },
                    };
                    var orderDishList = new List<Hashtable>();

                    // Two-step join: first the OrderIds whose ConsumptionId matches this
                    // consumption, then the dishes whose DiningOrderId is among them.
                    // List.Contains is linear, so the cost grows with orders times dishes.
                    var orderIds = consumptions.Orders
                            .FindAll(x => x.ConsumptionId == c.ConsumptionId)
                            .Select(x => x.OrderId).ToList();

                    var orderDishes = consumptions
                        .OrderDishes
                            .FindAll(x => orderIds.Contains(x.DiningOrderId));
                    // A consumption with no dishes still gets an empty tradeDetails list, which
                    // signs as tradeDetails=[].
                    if (orderDishes.Count > 0)
                    {
                        orderDishes.ForEach(d =>
                        {
                            // Only the dish name is sent. No tradeCount key is added.
                            Hashtable dish = new Hashtable { { "tradeName", d.DishName } };
                             
                            orderDishList.Add(dish);
                        });
                    }
                    item_hashTable.Add("tradeDetails", orderDishList);
                    orderItemList.Add(item_hashTable);


                });

                data.Add("orderDetails", orderItemList);

                string jsonString = JsonConvert.SerializeObject(data);

                var signStr = buildSignStr(data);
                var Timestamp = GetTimeStamp(false);
                signStr += $"&key={MCISAASConfig.Intance.appSecret}" + $"&timestamp={Timestamp}";

                var sign = Convert.ToBase64String(HmacMD5(signStr, MCISAASConfig.Intance.appSecret));

                Dictionary<string, string> dic = new Dictionary<string, string>
                {
                    { "appKey", MCISAASConfig.Intance.appKey },
                    { "timestamp", Timestamp },
                    { "sign", sign },
                    { "verify", "HmacMd5" }
                };

                var res = SendRequest("POST", MCISAASConfig.Intance.domain + orderListAPI, null, jsonString, "application/json;charset=utf-8", dic);
                if (!string.IsNullOrEmpty(res))
                {
                    if (!Directory.Exists(filePath))
                    {
                        Directory.CreateDirectory(filePath);
                    }

                    var fileName = Path.Combine(filePath, consumptions.BusinessDate.ToString("yyyyMMdd") + "_orderlist");
                    var model = JsonConvert.DeserializeAnonymousType(res, new { code = "" });
                    if (model != null && model.code == "0000")
                    {
                        SerializerUtil.SerializeToFileWithJSON(jsonString, fileName + ".txt");
                    }
                    else
                    {
                        SerializerUtil.SerializeToFileWithJSON(jsonString, fileName + ".err");
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                LogUtil.Error("[滴灌通]上传订单明细数据失败", ex);
            }
        }

        /// <summary>
        /// 获取时间戳(文档里面指明的key为timestamp)
        /// </summary>
        /// <param name="bflag">是否是秒级时间戳</param>
        /// <returns></returns>
        string GetTimeStamp(bool bflag)
        {
            // UtcNow minus a midnight 1970-01-01 value gives the Unix-epoch offset, because
            // DateTime subtraction ignores Kind. Convert.ToInt64 rounds the fractional part rather
            // than truncating it.
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            var timestamp = string.Empty;
            if (bflag)
                timestamp = Convert.ToInt64(ts.TotalSeconds).ToString();
            else
                timestamp = Convert.ToInt64(ts.TotalMilliseconds).ToString();

            return timestamp;
        }
        /// <summary>
        /// 对参数逐级排序并生成签名字符串(字母A-Z排序，从上到下，从左到右）
        /// </summary>
        /// <param name="paramMap"></param>
        /// <returns></returns>
        string buildSignStr(Hashtable paramMap)
        {
            // A null map is rejected up front rather than failing later on paramMap.Keys.
            if(paramMap == null)
            {
                throw new NullReferenceException("paramMap cannot be null!");
            }
            
            // Keys are sorted at every level. The default comparer orders strings by the
            // current culture. buildObject sorts nested keys the same way.
            ArrayList keys = new ArrayList(paramMap.Keys);
            keys.Sort();
            string signStr = "";

            foreach (var k in keys)
            {
                var v = paramMap[k];
                // A top-level key named sign is never signed. Nested maps in buildObject have no
                // such exclusion.
                if (k.ToString().CompareTo("sign") == 0)
                    continue;
                // Null or empty values are skipped along with their trailing &, so a missing field
                // leaves no empty key= in the string.
                if (v == null)
                    continue;
                if (String.IsNullOrEmpty(v.ToString()))
                    continue;
                else
                {
                    // A nested map is written as key={a=1, b=2}, with its keys sorted by
                    // buildObject.
                    if (v is Hashtable)
                    {
                        signStr += k?.ToString();
                        signStr += "=";
                        signStr += "{";
                        signStr += buildObject((Hashtable)v);
                        signStr += "}";
                    }
                    else if (v is Array)
                    {
                        signStr += k?.ToString();
                        signStr += "=";
                        signStr += "[";
                        signStr += buildArray((Hashtable[])v);
                        signStr += "]";
                    }
                    else if (v is List<Hashtable>)
                    {
                        signStr += k?.ToString();
                        signStr += "=";
                        signStr += "[";
                        signStr += buildArray(((List<Hashtable>)v).ToArray());
                        signStr += "]";
                    }
                    else if (v is double || v is float)
                        signStr += k + "=" + ((double)v).ToString("0.00");
                    else
                    {
                        if (String.IsNullOrEmpty(v.ToString())) continue;
                        signStr += k + "=" + v;
                    }

                }
                // An & follows each kept entry. The final one is cut below, so {a=1, b=2} signs as
                // a=1&b=2.
                signStr += "&";
            }

            if (string.IsNullOrEmpty(signStr))
                return "";

            // Cuts at the last &, which is always the separator appended after the final kept
            // entry.
            return signStr.Substring(0, signStr.LastIndexOf('&'));
        }

        /// <summary>
        /// Renders one nested map as sorted key=value pairs joined by ", ". Null or empty scalar
        /// values are skipped. Nested lists, arrays and maps recurse into buildArray and
        /// buildObject.
        /// </summary>
        string buildObject(Hashtable paramMap)
        {
            string signStr = "";
            ArrayList keys = new ArrayList(paramMap.Keys);
            keys.Sort();
            foreach (var k in keys)
            {
                var v = paramMap[k];
                if (v is Array)
                {
                    signStr += k?.ToString();
                    signStr += "=";
                    signStr += "[";
                    signStr += buildArray((Hashtable[])v);
                    signStr += "]";
                }
                else if (v is List<Hashtable>)
                {
                    signStr += k?.ToString();
                    signStr += "=";
                    signStr += "[";
                    signStr += buildArray(((List<Hashtable>)v).ToArray());
                    signStr += "]";
                }
                else if (v is Hashtable)
                {
                    signStr += k?.ToString();
                    signStr += "=";
                    signStr += "{";
                    signStr += buildObject((Hashtable)v);
                    signStr += "}";
                }
                else if (v is double || v is float)
                    signStr += k + "=" + ((double)v).ToString("0.00");
                else
                {
                    if (v == null || String.IsNullOrEmpty(v.ToString())) continue;
                    signStr += k + "=" + v;
                }
                // The trailing ", " is removed after the loop by cutting at the last comma.
                signStr += ", ";
            }
            if (string.IsNullOrEmpty(signStr))
            {
                return "";
            }
            else return signStr.Substring(0, signStr.LastIndexOf(','));
        }

        /// <summary>
        /// Wraps each non-null map as {...} and joins them with ", ". Null elements are skipped,
        /// and an empty array gives "".
        /// </summary>
        string buildArray(Hashtable[] data)
        {
            string signStr = "";
            for (int i = 0, len = data.Length; i < len; i++)
            {
                if (data[i] != null)
                {
                    signStr += "{";
                    signStr += buildObject(data[i]);
                    signStr += "}";

                    signStr += ", ";
                }
            }
            if (string.IsNullOrEmpty(signStr))
                return "";
            else
                return signStr.Substring(0, signStr.LastIndexOf(','));
        }

        byte[] HmacMD5(string source, String key)
        {
            // Key and text are both UTF-8 encoded, so the server must use the same encoding for
            // the secret and the signed string.
            HMACMD5 hmacmd5 = new HMACMD5(Encoding.UTF8.GetBytes(key));
            var md5 = hmacmd5.ComputeHash(Encoding.UTF8.GetBytes(source));
            // Clear releases the HMAC instance once the 16-byte digest has been taken.
            hmacmd5.Clear();
            return md5;
        }
    
        /// <summary>
        /// 获得批次号
        /// </summary>
        /// <param name="businessDate"></param>
        /// <returns></returns>
        string getBatchNo(DateTime businessDate)
        {
            // 每台设备都从000001开始生成
            int packageSequence = TryConvertUtil.ToInt(DictionaryDataBiz.Instance.GetDictionaryItemByKey("MCISAAS_FLOW_ID", DictionaryDataTypeEnums.Config1001)?.DataValue, 0);
            // Read, increment, then write back the stored counter. A missing or non-numeric value
            // converts to 0, so the first batch is 1. Two calls running at the same time could
            // read the same value.
            packageSequence++;
            DictionaryDataBiz.Instance.SetDictionaryItemByKey("MCISAAS_FLOW_ID", packageSequence.ToString(), DictionaryDataTypeEnums.Config1001, "");

            // For example, a stored counter of 41 becomes the date as yyyyMMdd, then 000042, then
            // mchId. Past 999999 the padded part grows to seven digits. The counter is not reset
            // per date here.
            return businessDate.ToString("yyyyMMdd") + packageSequence.ToString().PadLeft(6, '0')+ MCISAASConfig.Intance.mchId;
        }
        /// <summary>
        /// 发送请求
        /// </summary>
        /// <param name="url"></param>
        /// <param name="httpMethod"></param>
        /// <param name="urlParams"></param>
        /// <param name="body"></param>
        /// <param name="contentType"></param>
        /// <param name="httpHeadres"></param>
        /// <returns></returns>       
        public static string SendRequest(string httpMethod, string url, IDictionary<string, string> urlParams, object body, string contentType = "application/x-www-form-urlencoded", Dictionary<string, string> httpHeadres = null)
        {
            // Verb matching is case-sensitive, so "post" is rejected.
            if (httpMethod != "GET" && httpMethod != "POST")
                throw new NotSupportedException("不支持的谓词" + httpMethod + "，当前仅支持GET、POST");

            //api请求类型
            StreamWriter requestWriter = null;
            StreamReader responseReader = null;
            HttpWebRequest webRequest = null;
            string responseData = null;
            string request_exception = null;
            System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();
            try
            {
                watch.Start();
                if (urlParams != null && urlParams.Count > 0)
                {
                    string separator = url.IndexOf("?") > -1 ? "&" : "?";
                    url = url + separator + urlParams.ToParamString();
                }

                if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    // Both settings are process-wide. They apply to every later HTTPS request in
                    // the application, not only this one.
                    ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;

                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    webRequest = WebRequest.Create(url) as HttpWebRequest;
                    // HTTPS requests go out as HTTP/1.0.
                    webRequest.ProtocolVersion = HttpVersion.Version10;
                }
                else webRequest = WebRequest.Create(url) as HttpWebRequest;
                // ReadWriteTimeout is in milliseconds, so this allows about 2.8 hours per stream
                // read or write. Timeout limits the wait for the response to 60 seconds.
                webRequest.ReadWriteTimeout = 10000000;
                webRequest.Timeout = 60 * 1000;
                webRequest.Method = httpMethod;
                // The body is sent at once without waiting for a 100-Continue reply.
                webRequest.ServicePoint.Expect100Continue = false;

                if (!string.IsNullOrEmpty(contentType))
                {
                    webRequest.ContentType = contentType;
                }
                if (httpHeadres != null && httpHeadres.Count > 0)
                {
                    foreach (var head in httpHeadres)
                    {
                        // A header already on the request keeps its value. Duplicates from the
                        // dictionary are ignored.
                        if (!webRequest.Headers.AllKeys.Contains(head.Key))
                        {
                            webRequest.Headers.Add(head.Key, head.Value);
                        }
                    }
                }

                if (httpMethod == "POST")
                {
                    // A byte[] body is written raw with an explicit ContentLength. Any other body
                    // is written through its text form by a StreamWriter, which encodes as UTF-8
                    // by default.
                    if (body is byte[])
                    {
                        var data = (byte[])body;
                        webRequest.ContentLength = data.Length;
                        using (Stream rs = webRequest.GetRequestStream())
                        {
                            rs.Write(data, 0, data.Length);
                            rs.Close();
                        }
                    }
                    else
                    {
                        requestWriter = new StreamWriter(webRequest.GetRequestStream());
                        requestWriter.Write(body);

                        // Flush pushes the text into the request stream before GetResponse. The
                        // writer itself is closed in finally.
                        requestWriter.Flush();
                    }
                }

                using (Stream s = webRequest.GetResponse().GetResponseStream())
                {
                    using (responseReader = new StreamReader(s))
                    {
                        responseData = responseReader.ReadToEnd();
                    }
                }
            }
            catch (WebException webEx)
            {
                // The error body, when the server sent one, is read only so it can be logged. The
                // exception is then rethrown, so callers never receive that body as a return
                // value.
                using (HttpWebResponse response = (HttpWebResponse)webEx.Response)
                {
                    if (response != null)
                    {
                        using (Stream s = response.GetResponseStream())
                        {
                            responseData = new StreamReader(s).ReadToEnd();
                        }
                    }
                    else
                    {
                        request_exception = webEx.ToString();
                    }

                }
                throw webEx;
            }
            catch (Exception ex)
            {
                request_exception = ex.ToString();
                throw ex;
            }
            finally
            {
                if (requestWriter != null)
                {
                    requestWriter.Close();
                    requestWriter = null;
                }
                if (responseReader != null)
                {
                    responseReader.Close();
                    responseReader = null;
                }
                webRequest = null;
                watch.Stop();
                // Only string bodies appear in the log. The exception text takes precedence over
                // the response when both are present.
                if (body is string)
                {
                    LogRequest(url, body.ToString(), request_exception ?? responseData, watch.ElapsedMilliseconds);
                }
                else
                {
                    LogRequest(url, "", request_exception ?? responseData, watch.ElapsedMilliseconds);
                }
            }
            return responseData;
        }
        static bool CheckValidationResult(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors errors)
        {
            // Accepts a server certificate only when there are no policy errors.
            return errors == System.Net.Security.SslPolicyErrors.None;
        }

        static void LogRequest(string url, string requestData, string responseData, long elapsedMilliseconds = 0)
        {
            // Debug-level log of the URL, request, response and elapsed milliseconds.
            LogUtil.Debug(string.Format("[耗时:{3}ms]Send request: {0}\r\nrequestData:\r\n  {1}\r\nresponseData:\r\n  {2}", url, requestData, responseData, elapsedMilliseconds));
        }
    }
}
