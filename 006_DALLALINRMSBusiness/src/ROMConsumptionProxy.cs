/*
 * Wraps consumption, invoice, data-cleanup and SMS-notification operations as named remote calls.
 * Each public method builds a BusinessRequest with a remote method name and a parameter dictionary
 * that always includes the MD5 hash of the shop key. It hands the request to the inherited
 * RemoteCall and turns the string reply into text, a model or a list. Instances come only from the
 * lazily created singleton Instance. GetFPCode is the one method that composes others: it checks
 * the shop's electronic-invoice flag through ROMShopProxy, builds a VPiaoTongModel, fetches the
 * code through GetVPiaoTongQRCode and checks every '|'-separated part as a URL. The SMS methods
 * and GetFPCode log and swallow exceptions and return an empty string, while the other methods let
 * failures reach the caller.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 提供订单RemoteOracleManager访问的代理
    /// </summary>
    public class ROMConsumptionProxy : ROMBase
    {
        /// <summary>
        /// The constructor is private, so the Instance property is the only way to obtain a proxy.
        /// </summary>
        private ROMConsumptionProxy()
        {
        }

        /// <summary>
        /// Lock object that guards the one-time creation of _instance and is shared by every thread
        /// reading Instance.
        /// </summary>
        private static object _instanceLock = new object();
        /// <summary>
        /// Holds the single proxy once it is created; it stays null until Instance is first read.
        /// </summary>
        private static ROMConsumptionProxy _instance = null;
        /// <summary>
        /// 获取代理对象实例
        /// </summary>
        public static ROMConsumptionProxy Instance
        {
            get
            {
                // This first check is made without the lock, so every read after creation returns
                // without locking.
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        // This second check inside the lock is needed because another thread may
                        // have created the instance between the first check and acquiring the
                        // lock; without it, two proxies could be constructed.
                        if (_instance == null)
                        {
                            _instance = new ROMConsumptionProxy();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// 是否反结账发票
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <returns></returns>
        public string IsAllowReverseSettle(long consumptionId)
        {
            // The remote method asked is "IsRepayment", not one named after this method. It
            // receives the consumption id, the shop organization and the hashed shop key. A null,
            // empty or whitespace-only reply becomes string.Empty; otherwise the reply text is
            // returned as is for the caller to interpret.
            var request = new BusinessRequest();
            request.MethodName = "IsRepayment";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("consumptionId", consumptionId);
            request.Parameters.Add("organizationId", ShopConfig.Instance.ShopOrg);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            var result = RemoteCall(request);
            if (!string.IsNullOrWhiteSpace(result))
            {
                return result;
            }
            return string.Empty;
        }

        /// <summary>
        /// 更新流水
        /// </summary>
        /// <param name="oldConsumptionId"></param>
        /// <param name="newConsumptionId"></param>
        /// <param name="containMemberPay"></param>
        /// <param name="containCreditPay"></param>
        /// <param name="containTicketPay"></param>
        /// <param name="businessTimespanId"></param>
        /// <returns></returns>
        public string UpdateConsumptionFlows(long oldConsumptionId, long newConsumptionId, bool containMemberPay, bool containCreditPay, bool containTicketPay, uint businessTimespanId)
        {
            // Sends the old and new consumption ids, three flags marking which payment kinds
            // (member, credit, ticket) are included, and the business timespan id. The reply is
            // returned as text, or string.Empty when it is blank.
            var request = new BusinessRequest();
            request.MethodName = "UpdateConsumptionFlows";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("oldConsumptionId", oldConsumptionId);
            request.Parameters.Add("newConsumptionId", newConsumptionId);
            request.Parameters.Add("containMemberPay", containMemberPay);
            request.Parameters.Add("containCreditPay", containCreditPay);
            request.Parameters.Add("containTicketPay", containTicketPay);
            request.Parameters.Add("organizationId", ShopConfig.Instance.ShopOrg);
            request.Parameters.Add("businessTimespanId", businessTimespanId);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            var result = RemoteCall(request);
            if (!string.IsNullOrWhiteSpace(result))
            {
                return result;
            }
            return string.Empty;
        }

        /// <summary>
        /// 发票冲红
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <param name="createdBy"></param>
        public OpenedInvoiceViewModel InvoiceFlushRed(long consumptionId, int createdBy)
        {
            // Unlike most methods here, no organizationId is sent; the request carries only the
            // consumption id, the operator and the hashed shop key.
            var request = new BusinessRequest();
            request.MethodName = "InvoiceFlushRed";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("consumptionId", consumptionId);
            request.Parameters.Add("createdBy", createdBy);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            var result = RemoteCall(request);
            // A non-blank reply is deserialized with Json.NET into one OpenedInvoiceViewModel. A
            // blank reply yields null, so callers must check for null.
            if (!string.IsNullOrWhiteSpace(result))
            {
                return JsonConvert.DeserializeObject<OpenedInvoiceViewModel>(result);
            }
            return null;
        }

        /// <summary>
        /// 获取开票记录
        /// </summary>
        /// <param name="consumptionId">消费单Id</param>
        /// <returns></returns>
        public List<OpenedInvoiceViewModel> GetOpenInvoiceRecord(long consumptionId)
        {
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "GetOpenInvoiceRecord";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("consumptionId", consumptionId);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            // Uses the RemoteCall overload with false as a second argument, where most methods
            // here use the single-argument form.
            var result = RemoteCall(request, false);
            if (!string.IsNullOrWhiteSpace(result))
            {
                return JsonConvert.DeserializeObject<List<OpenedInvoiceViewModel>>(result);
            }
            // A blank reply gives an empty list rather than null, so callers can iterate the
            // result without a null check.
            return new List<OpenedInvoiceViewModel>();
        }

        /// <summary>
        /// Sends the whole VPiaoTongModel as one parameter object under "param" and returns the
        /// reply text, or string.Empty when it is blank. GetFPCode is the caller in this file, and
        /// it checks the returned text.
        /// </summary>
        public string GetVPiaoTongQRCode(VPiaoTongModel param)
        {
            var request = new BusinessRequest();
            request.MethodName = "GetVPiaoTongQRCode";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("param", param);
            request.Parameters.Add("organizationId", ShopConfig.Instance.ShopOrg);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            var result = RemoteCall(request);
            if (!string.IsNullOrWhiteSpace(result))
            {
                return result;
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取电子发票二维码
        /// </summary>
        /// <param name="needPay">消费金额</param>
        /// <param name="consumptionId">消费单ID</param>
        /// <param name="createdBy">操作人Id</param>
        /// <param name="orderTime">开单时间</param>
        /// <returns></returns>
        public string GetFPCode(decimal needPay, long consumptionId, int createdBy, DateTime orderTime)
        {
            try
            {
                // The shop's electronic-invoice flag is checked before any argument, so even a
                // zero consumption id triggers the shop-info lookup. When the flag is off, the
                // method logs a warning and returns empty.
                if (!ROMShopProxy.Instance.GetShopInfo(true, 15).EInvoice)
                {
                    LogUtil.Warn("商家未启用电子发票模块!");
                    return String.Empty;
                }
                // A consumption id of 0 returns empty without logging anything.
                if (consumptionId == 0)
                {
                    return String.Empty;
                }
                // Only an exact zero amount is rejected here, and a warning is logged.
                if (needPay == 0)
                {
                    LogUtil.Warn("开票金额为0，不能开票");
                    return "";
                }
                // The amount is formatted with two decimals and the order time as "yyyy-MM-dd
                // HH:mm:ss". For example, needPay 12.5 becomes "12.50" and 3 becomes "3.00".
                var model = new VPiaoTongModel()
                {
                    consumptionId = consumptionId,
                    tradeTime = orderTime.ToString("yyyy-MM-dd HH:mm:ss"),
                    invoiceAmount = needPay.ToString("0.00"),
                    createdBy = createdBy
                };
                string url = Instance.GetVPiaoTongQRCode(model);
                LogUtil.Debug(string.Format("获取消费单ID：{0},电子发票二维码URL:{1}", consumptionId, url));
                //校验地址是否合法
                if (!String.IsNullOrEmpty(url))
                {
                    // The reply may hold several addresses joined by '|'. For "A|B", both A and B
                    // must pass IsUrl; if either fails, the whole method returns empty rather than
                    // a partial result.
                    String[] urls = url.Split('|');
                    if (urls != null && urls.Length > 0)
                    {
                        foreach (var item in urls)
                        {
                            if (!item.IsUrl())
                            {
                                return String.Empty;
                            }
                        }
                    }
                }
                // Reached when every part passed IsUrl, or when the reply was empty, in which case
                // the empty string is returned unchanged.
                return url;
            }
            catch (Exception exc)
            {
                // Any exception, whether from the shop-info lookup, the remote call or the URL
                // check, is logged with the consumption id and turned into an empty string.
                // Callers therefore see a failure and "no code" in the same way.
                LogUtil.Error(String.Format("获取消费单ID：{0},电子发票二维码时出错", consumptionId), exc);
                return String.Empty;
            }
        }

        /// <summary>
        /// 删除指定日期范围内的营业数据
        /// </summary>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        public void DeleteBusinessData(DateTime beginDate, DateTime endDate)
        {
            // Both bounds are sent as "yyyy-MM-dd" strings, so their time of day is dropped and
            // the request carries whole days only.
            var request = new BusinessRequest();
            request.MethodName = "DeleteBusinessData";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("beginDate", beginDate.ToString("yyyy-MM-dd"));
            request.Parameters.Add("endDate", endDate.ToString("yyyy-MM-dd"));
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            // The reply is ignored. This uses the RemoteCall overload with 600 as the second
            // argument, and with no try/catch any failure reaches the caller.
            RemoteCall(request, 600);
        }

        /// <summary>
        /// 删除已撤的菜品
        /// </summary>
        /// <param name="orderDishIds"></param>
        public void DeleteOrderDishes(List<long> orderDishIds)
        {
            var request = new BusinessRequest();
            request.MethodName = "DeleteOrderDishes";
            request.Parameters = new Dictionary<string, object>();
            // The id list is serialized into a single JSON array string under the singular key
            // "orderDishId"; for ids 5 and 7 the value is "[5,7]".
            request.Parameters.Add("orderDishId", JsonConvert.SerializeObject(orderDishIds));
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            RemoteCall(request, 600);
        }

        #region 营销通知
        /// <summary>
        /// 反结账短信通知
        /// </summary>
        /// <param name="consumptionAmount"></param>
        /// <param name="reSettleReason"></param>
        /// <param name="operationTime"></param>
        /// <param name="operatorName"></param>
        /// <param name="tableName"></param>
        public string SendReSettleOrderSms(decimal consumptionAmount, string reSettleReason, DateTime operationTime, string operatorName, string tableName)
        {
            try
            {
                // Every SMS method follows the same pattern: build the request, call remotely,
                // return a non-blank reply, and on any exception log and fall through to
                // string.Empty. The operation time is added as a DateTime object, not as a
                // formatted string as in DeleteBusinessData.
                var request = new BusinessRequest();
                request.MethodName = "SendReSettleOrderSms";
                request.Parameters = new Dictionary<string, object>();
                request.Parameters.Add("consumptionAmount", consumptionAmount);
                request.Parameters.Add("reSettleReason", reSettleReason);
                request.Parameters.Add("operationTime", operationTime);
                request.Parameters.Add("operatorName", operatorName);
                request.Parameters.Add("tableName", tableName);
                request.Parameters.Add("organizationId", ShopConfig.Instance.ShopOrg);
                request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
                var result = RemoteCall(request);
                if (!string.IsNullOrWhiteSpace(result))
                {

                    return result;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged here and not rethrown, so a failed notification never
                // reaches the caller; it only shows up as an empty result.
                LogUtil.Error("反结账短信通知error", ex);
            }
            return string.Empty;
        }

        /// <summary>
        /// 手动折扣短信通知
        /// </summary>
        /// <param name="consumptionAmount"></param>
        /// <param name="discountAmount"></param>
        /// <param name="reason"></param>
        /// <param name="operationTime"></param>
        /// <param name="operatorName"></param>
        /// <param name="tableName"></param>
        public string SendOrderDiscountSms(decimal consumptionAmount, decimal discountAmount, String reason, DateTime operationTime, string operatorName, string tableName)
        {
            try
            {
                // Same shape as SendReSettleOrderSms, with the discount amount added next to the
                // consumption amount and a reason instead of a re-settle reason.
                var request = new BusinessRequest();
                request.MethodName = "SendOrderDiscountSms";
                request.Parameters = new Dictionary<string, object>();
                request.Parameters.Add("consumptionAmount", consumptionAmount);
                request.Parameters.Add("discountAmount", discountAmount);
                request.Parameters.Add("reason", reason);
                request.Parameters.Add("operationTime", operationTime);
                request.Parameters.Add("operatorName", operatorName);
                request.Parameters.Add("tableName", tableName);
                request.Parameters.Add("organizationId", ShopConfig.Instance.ShopOrg);
                request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
                var result = RemoteCall(request);
                if (!string.IsNullOrWhiteSpace(result))
                {

                    return result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("手动折扣短信通知error", ex);
            }
            return string.Empty;
        }

        /// <summary>
        /// 退单短信通知
        /// </summary>
        /// <param name="consumptionAmount"></param>
        /// <param name="reason"></param>
        /// <param name="operationTime"></param>
        /// <param name="operatorName"></param>
        /// <param name="tableName"></param>
        public string SendChargebackSms(decimal consumptionAmount, String reason, DateTime operationTime, string operatorName, string tableName)
        {
            try
            {
                // Same shape as the other SMS methods, carrying the consumption amount and a
                // reason but no separate discount or deduction amount.
                var request = new BusinessRequest();
                request.MethodName = "SendChargebackSms";
                request.Parameters = new Dictionary<string, object>();
                request.Parameters.Add("consumptionAmount", consumptionAmount);
                request.Parameters.Add("reason", reason);
                request.Parameters.Add("operationTime", operationTime);
                request.Parameters.Add("operatorName", operatorName);
                request.Parameters.Add("tableName", tableName);
                request.Parameters.Add("organizationId", ShopConfig.Instance.ShopOrg);
                request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
                var result = RemoteCall(request);
                if (!string.IsNullOrWhiteSpace(result))
                {
                    return result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("退单短信通知error", ex);
            }
            return string.Empty;
        }

        /// <summary>
        /// 减免金额短信通知
        /// </summary>
        /// <param name="consumptionAmount"></param>
        /// <param name="deductionAmount"></param>
        /// <param name="operationTime"></param>
        /// <param name="operatorName"></param>
        /// <param name="tableName"></param>
        public string SendOrderDeductionAmountSms(decimal consumptionAmount, decimal deductionAmount, DateTime operationTime, string operatorName, string tableName)
        {
            try
            {
                // Carries the deduction amount alongside the consumption amount; unlike the refund
                // and discount notices, no reason is sent.
                var request = new BusinessRequest();
                request.MethodName = "SendOrderDeductionAmountSms";
                request.Parameters = new Dictionary<string, object>();
                request.Parameters.Add("consumptionAmount", consumptionAmount);
                request.Parameters.Add("deductionAmount", deductionAmount);
                request.Parameters.Add("operationTime", operationTime);
                request.Parameters.Add("operatorName", operatorName);
                request.Parameters.Add("tableName", tableName);
                request.Parameters.Add("organizationId", ShopConfig.Instance.ShopOrg);
                request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
                var result = RemoteCall(request);
                if (!string.IsNullOrWhiteSpace(result))
                {
                    return result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("减免金额短信通知error", ex);
            }
            return string.Empty;
        }

        /// <summary>
        /// 余额调整短信通知
        /// </summary>
        /// <param name="balanceAdjustment"></param>
        /// <param name="operationTime"></param>
        /// <param name="operatorName"></param>
        /// <param name="cardId"></param>
        public string SendBalanceAdjustmentSms(decimal balanceAdjustment, DateTime operationTime, string operatorName, uint cardId)
        {
            try
            {
                // Keyed by member card id rather than a table name. It carries only the adjustment
                // amount, with no consumption amount and no reason.
                var request = new BusinessRequest();
                request.MethodName = "SendBalanceAdjustmentSms";
                request.Parameters = new Dictionary<string, object>();
                request.Parameters.Add("balanceAdjustment", balanceAdjustment);
                request.Parameters.Add("operationTime", operationTime);
                request.Parameters.Add("operatorName", operatorName);
                request.Parameters.Add("cardId", cardId);
                request.Parameters.Add("organizationId", ShopConfig.Instance.ShopOrg);
                request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
                var result = RemoteCall(request);
                if (!string.IsNullOrWhiteSpace(result))
                {
                    return result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("余额调整短信通知error", ex);
            }
            return string.Empty;
        }
        #endregion

    }
}
