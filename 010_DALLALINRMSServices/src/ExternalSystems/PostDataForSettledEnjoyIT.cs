/*
 * Sends settled bills to the EnjoyIT mall service and keeps failed requests on disk for resending.
 * PostData builds one SalesMain request per bill, ensures a token through CheckToken, signs the
 * JSON into a Session-Key header and posts it on a background task. Any failure saves the request
 * as JSON under Transactions\EnjoyIT. PostFailData later resends those files with the current
 * token and deletes each accepted one. CheckToken stores a new token on EnjoyITConfig.Intance and
 * in the config file. The remaining classes are the request and response shapes.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    public class PostDataForSettledEnjoyIT : INewExternalDataForSettled
    {
        /// <summary>
        /// Folder for saved failed requests; PostFailData lists the same folder through a path it
        /// builds again.
        /// </summary>
        private static System.String filePath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Transactions\\EnjoyIT");
        /// <summary>
        /// Paths claimed by a PostFailData pass, guarded by locker so two passes do not resend the
        /// same file at once.
        /// </summary>
        private static List<string> _hasSentOrders = new List<string>();
        private static Object locker = new Object();

        public bool IsEnabled
        {
            // ExistsConfigFile is read first, so Intance is not loaded when the file is absent.
            get { return EnjoyITConfig.ExistsConfigFile && EnjoyITConfig.Intance.isenable; }
        }

        /// <summary>
        /// Returns as soon as the Task is started; upload outcomes show only in the log and in
        /// saved files.
        /// </summary>
        public void PostData(ConsumptionInfo consumption, List<ConsumptionPaymentInfo> paymentList, List<OrderDishViewModel> dishes)
        {
            if (!Directory.Exists(filePath))
                Directory.CreateDirectory(filePath);

            // Sent as the quantity; a total of 0 or less is sent as 1 below.
            var orderDishCount = dishes.Sum(a => a.DishNum);
            var IsBlock = false;

            // The amount is the sum of SaleIncome over all payments, and a zero total is neither
            // sent nor saved. For example, payments of 50 and -50 sum to 0 and are skipped.
            var paymentMoney = paymentList.Sum(a => a.SaleIncome);
            if (paymentMoney == decimal.Zero)
            {
                LogUtil.Info("金额为零，不上传-EnjoyIT");
                return;
            }

            var saleCode = consumption.SerialNumber;
            // Serial numbers longer than 20 characters are cut to 16 and given a random suffix
            // from 100 to 998, since Next excludes its upper bound, giving 19 characters. A
            // repeated PostData for the same long serial therefore sends a different c_id.
            if (saleCode.Length > 20)
            {
                saleCode = saleCode.Substring(0, 16) + new Random().Next(100, 999).ToString();
            }
            Task task = Task.Factory.StartNew(() =>
            {
                // Fetches a token only when none is cached, so most requests reuse the stored one.
                CheckToken(false);
                SalesMain data = new SalesMain()
                {
                    UniqueKey = "销售补录接口",
                    ClientTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    Token = EnjoyITConfig.Intance.token,
                    UserNo = EnjoyITConfig.Intance.appid,
                    ObjectData = new List<SalesItem>
                    {
                        new SalesItem()
                        {
                            // The same, possibly shortened, saleCode is the c_id of both the item
                            // and its detail.
                            c_id = saleCode,
                            c_store_id = EnjoyITConfig.Intance.storecode,
                            c_type = "数据采集",    //(数据采集，销售补录，退款补录)
                            c_note = "消费单记录",
                            Details = new List<SalesDetail>()
                            {
                                new SalesDetail()
                                {
                                    c_id = saleCode,
                                    c_sort = "1",
                                    c_provider = EnjoyITConfig.Intance.mallid,
                                    c_store_id = EnjoyITConfig.Intance.storecode,
                                    c_counter_no = EnjoyITConfig.Intance.mallid,
                                    c_gcode = EnjoyITConfig.Intance.itemcode,
                                    c_qtty = orderDishCount <= 0 ? 1 : orderDishCount, //数量
                                    c_amount = paymentMoney, //金额
                                    c_count = 1,
                                    c_pay_type = "现金",    //付款方式 (现金，刷卡，微信，支付宝)
                                    c_dt_sale = consumption.BillDate,
                                    c_note = "消费支付记录"
                                }
                            }
                        }
                    }
                };

                // saleCode plus BillDate to the second makes the file name. A repeated failure for
                // a bill whose serial was not shortened overwrites its earlier saved copy.
                var postFile = Path.Combine(filePath, saleCode + "_" + consumption.BillDate.ToString("yyyyMMddHHmmss") + ".txt");
                try
                {
                    var json = SerializerUtil.SerializeWithJSON(data);
                    // The stored key is decrypted with appkey and put in front of the JSON, and
                    // the MD5 of that string forms the Session-Key header. The header is therefore
                    // tied to exactly the JSON being sent.
                    var str = SecurityUtil.UnEncrypt(EnjoyITConfig.Intance.key, EnjoyITConfig.Intance.appkey);
                    string Key = "Session-Key:" + SecurityUtil.ConvertToMD5(str + json);
                    var res = SerializerUtil.DeserializeWithJSON<SalesResponse>(CRMAPIUtil.CallRemotingMethod(EnjoyITConfig.Intance.url, json, true, Key));
                    // res.Exception is read here even on success, so a response without an
                    // Exception object throws and the catch below saves the request.
                    var log = string.Format("向[领汇广场昂捷]接口提交数据，交易流水号：{0}，交易金额：{1}, 返回信息：{2}:{3}", saleCode, paymentMoney, res.Exception.Code, res.Exception.Message);
                    if (!res.HasException)
                    {
                        LogUtil.Info(log + ",成功");
                    }
                    else
                    {
                        // Code 004 means the token has expired, as the SalesMain.Token note says.
                        // The token is renewed, and if it changed PostData runs again on a new task,
                        // without saving the current request; otherwise the request is saved.
                        if (res.Exception.Code == "004")
                        {
                            CheckToken(true);
                            if (EnjoyITConfig.Intance.token != data.Token)
                            {
                                PostData(consumption, paymentList, dishes);
                                return;
                            }
                        }
                        //文件保存
                        SerializerUtil.SerializeToFileWithJSON(data, postFile);
                        LogUtil.Error(log + ",失败");
                    }
                }
                catch (Exception ex)
                {
                    //文件保存
                    SerializerUtil.SerializeToFileWithJSON(data, postFile);
                    // Network, signing and parse errors all end here, after the request has been
                    // saved for PostFailData.
                    LogUtil.Error("[领汇广场昂捷]对接调用失败。", ex);
                }
            });
            if (IsBlock)
            {
                task.Wait();
            }
        }

        /// <summary>
        /// With isModify false it acts only when no token is cached; with true it always asks for a
        /// new one. The token is the Encrypt result of a random 8-digit number joined to appid,
        /// keyed by appkey. It is stored only if the service accepts it, with the reply's
        /// ObjectData kept as key. On failure nothing changes and the error is only logged.
        /// </summary>
        private static void CheckToken(bool isModify)
        {
            if (String.IsNullOrEmpty(EnjoyITConfig.Intance.token) || isModify)
            {
                var unionCode = new Random().Next(10000000, 99999999);

                SalesMain tokenData = new SalesMain()
                {
                    UniqueKey = "获取令牌",
                    ClientTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    Token = SecurityUtil.Encrypt(unionCode.ToString() + EnjoyITConfig.Intance.appid, EnjoyITConfig.Intance.appkey),
                    UserNo = EnjoyITConfig.Intance.appid
                };
                try
                {
                    // Sent with an empty header value instead of a signed Session-Key.
                    var res = SerializerUtil.DeserializeWithJSON<SalesResponse>(CRMAPIUtil.CallRemotingMethod(EnjoyITConfig.Intance.url, SerializerUtil.SerializeWithJSON(tokenData), true, String.Empty));
                    if (res != null && !res.HasException)
                    {
                        EnjoyITConfig.Intance.token = tokenData.Token;
                        EnjoyITConfig.Intance.key = res.ObjectData;
                        // The file is read again and only token and key change before it is
                        // written back, so other settings stay as they are on disk. If the read
                        // returns null, only the in-memory values change.
                        var modifyFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Data\ExternalSystem", "EnjoyIT.config");
                        var modify = SerializerUtil.DeserializeFormFileWithXML<EnjoyITConfig>(modifyFile);
                        if (modify != null)
                        {
                            modify.token = tokenData.Token;
                            modify.key = res.ObjectData;
                            SerializerUtil.SerializeToFileWithXML(modify, modifyFile);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogUtil.Error("[领汇广场昂捷]更新令牌失败。", ex);
                }
            }
        }

        /// <summary>
        /// Resends the saved request files under the same pending-list scheme as the TaldeNix
        /// upload.
        /// </summary>
        public void PostFailData()
        {
            if (EnjoyITConfig.ExistsConfigFile && EnjoyITConfig.Intance.isenable)
            {
                {
                    if (!Directory.Exists(filePath))
                        return;
                    // This path matches filePath, whose existence was checked just above.
                    string[] postFiles = Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Transactions", "EnjoyIT"), "*.txt");
                    // Only files this pass added to _hasSentOrders are processed, so a file
                    // already claimed by a concurrent pass is skipped.
                    List<string> claimed = new List<string>();
                    foreach (string postFile in postFiles)
                    {
                        lock (locker)
                        {
                            if (!_hasSentOrders.Contains(postFile))
                            {
                                _hasSentOrders.Add(postFile);
                                claimed.Add(postFile);
                            }
                        }
                    }

                    foreach (string postFile in claimed)
                    {
                        try
                        {
                            var modify = SerializerUtil.DeserializeFormFileWithJSON<SalesMain>(postFile);
                            if (modify == null) continue;

                            // The saved token may be stale, so the cached token and current time
                            // replace it before the signature is computed over the updated JSON.
                            modify.Token = EnjoyITConfig.Intance.token;
                            modify.ClientTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                            // A saved request with any zero-amount detail is deleted without being
                            // sent.
                            if (modify.ObjectData.Exists(t => t.Details.Exists(o => o.c_amount == 0)))
                            {
                                LogUtil.Info("金额为零，不上传-EnjoyIT");
                                try
                                {
                                    File.Delete(postFile);
                                }
                                catch (Exception ex)
                                {
                                    LogUtil.Error("删除已上传文件失败！", ex);
                                }
                                break;
                            }


                            var json = SerializerUtil.SerializeWithJSON(modify);
                            var str = SecurityUtil.UnEncrypt(EnjoyITConfig.Intance.key, EnjoyITConfig.Intance.appkey);
                            string Key = "Session-Key:" + SecurityUtil.ConvertToMD5(str + json);
                            var res = SerializerUtil.DeserializeWithJSON<SalesResponse>(CRMAPIUtil.CallRemotingMethod(EnjoyITConfig.Intance.url, json, true, Key));
                            // Logs only the first item and its first detail, matching the
                            // one-item, one-detail shape PostData saves.
                            var log = string.Format("向[领汇广场昂捷]接口提交数据，交易流水号：{0}，交易金额：{1}, 返回信息：{2}:{3}", modify.ObjectData[0].c_id, modify.ObjectData[0].Details[0].c_amount, res.Exception.Code, res.Exception.Message);
                            if (!res.HasException)
                            {
                                LogUtil.Info(log + ",成功");
                                try
                                {
                                    // Only an accepted file is deleted; a rejected one stays for a
                                    // later pass.
                                    File.Delete(postFile);
                                }
                                catch (Exception ex)
                                {
                                    LogUtil.Error("删除已上传文件失败！", ex);
                                }
                            }
                            else
                            {
                                // A 004 code gets no token renewal here, and the file stays in
                                // place.
                                LogUtil.Error(log + ",失败");
                            }
                        }
                        catch (Exception ex)
                        {
                            LogUtil.Error("[领汇广场昂捷]对接调用失败。", ex);
                        }

                        lock (locker)
                        {
                            // Releases the claim so a later pass can pick the file up again if it
                            // still exists.
                            _hasSentOrders.Remove(postFile);
                        }
                        // Short pause between resends.
                        Thread.Sleep(50);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Request envelope for both calls. UniqueKey picks the operation, and ObjectData carries sale
    /// items only in the sales call; CheckToken leaves it null.
    /// </summary>
    [System.Serializable]
    public class SalesMain
    {
        /// <summary>
        /// 调用方法类型
        ///     获取令牌接口 "获取令牌"
        ///     销售补录接口 "销售补录接口"
        /// </summary>
        public string UniqueKey;

        /// <summary>
        /// 客户端当前系统时间，格式："yyyy-MM-dd HH:mm:ss"
        /// </summary>
        public string ClientTime;

        /// <summary>
        /// 第三方/商户 (预约编号) AppId
        /// </summary>
        public string UserNo;

        /// <summary>
        /// 获取令牌 (返回的 object 字符串作为token调用销售补录接口)
        /// 注：因令牌有过期时间，建议：1. 销售补录接口捕获异常返回码 "004"时重新获取token; 2. 每条销售补录记录之前，先花一点时间牌获取一次token
        /// </summary>
        public string Token;

        public List<SalesItem> ObjectData;
    }

    /// <summary>
    /// One sale record; PostData fills a single item holding one detail.
    /// </summary>
    [System.Serializable]
    public class SalesItem
    {
        /// <summary>
        /// 第三方/商户 预约编号
        /// </summary>
        public string c_id;

        /// <summary>
        /// 店铺编号
        /// </summary>
        public string c_store_id;

        /// <summary>
        /// (数据采集，销售补录，退款补录)
        /// </summary>
        public string c_type;

        public string c_note;

        /// <summary>
        /// 营业明细
        /// </summary>
        public List<SalesDetail> Details;
    }

    /// <summary>
    /// One sale line; PostFailData checks c_amount to drop zero-amount records.
    /// </summary>
    [System.Serializable]
    public class SalesDetail
    {
        /// <summary>
        /// 第三方/商户 预约编号
        /// </summary>
        public string c_id;

        /// <summary>
        /// 序号
        /// </summary>
        public string c_sort;

        /// <summary>
        /// 商场编号
        /// </summary>
        public string c_provider;

        /// <summary>
        /// 店铺编号
        /// </summary>
        public string c_store_id;

        /// <summary>
        /// POS 机编号
        /// </summary>
        public string c_counter_no;

        /// <summary>
        /// 商品编码
        /// </summary>
        public string c_gcode;

        /// <summary>
        /// 商品数量
        /// </summary>
        public decimal c_qtty;

        /// <summary>
        /// 销售金额
        /// </summary>
        public decimal c_amount;

        /// <summary>
        /// 客流人数
        /// </summary>
        public int c_count;

        /// <summary>
        /// 付款方式 (现金，刷卡，微信，支付宝)
        /// </summary>
        public string c_pay_type;

        /// <summary>
        /// 销售时间
        /// </summary>
        public DateTime c_dt_sale;

        public string c_note;
    }

    /// <summary>
    /// 获取令牌返回结果
    /// </summary>
    [System.Serializable]
    public class GetTokenResponse
    {
        /// <summary>
        /// 解密令牌 key
        /// </summary>
        public String ObjectData;

        public String UniqueKey;

        public String MethodName;

        public String SourceMethodName;

        public String Tag;

        public String UserState;

        public String Exception;

        public String HasException;
    }

    /// <summary>
    /// Reply shape parsed by both calls. CheckToken keeps ObjectData as the new key, while the
    /// sales paths read HasException and Exception.Code, where 004 makes PostData renew the token.
    /// </summary>
    [System.Serializable]
    public class SalesResponse
    {
        /// <summary>
        /// 接口返回对象
        /// </summary>
        public string ObjectData;

        /// <summary>
        /// 异常内容
        /// </summary>
        public SalesException Exception;

        /// <summary>
        /// true，失败；false，成功
        /// </summary>
        public bool HasException;
    }

    [System.Serializable]
    public class SalesException
    {
        /// <summary>
        /// true，失败；false，成功
        /// </summary>
        public Boolean HasException;

        /// <summary>
        /// 异常类型
        /// </summary>
        public int ExceptionType;

        /// <summary>
        /// 错误码
        /// </summary>
        public string Code;

        /// <summary>
        /// 错误信息
        /// </summary>
        public string Message;

        /// <summary>
        /// 异常堆栈
        /// </summary>
        public string StackTrace;
    }
}
