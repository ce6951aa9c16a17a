/*
 * Wraps the Douyin takeout proxy for one shop. Order actions forward to ROMDyTakeoutProxy.Instance
 * and, only when the reply string equals "success", mirror the outcome into the local
 * ol_douyin_order table through the private update helpers. Proxy exceptions are caught and
 * returned as their message text, so callers read every result as a string and compare it with
 * "success". Database failures in the helpers are logged and swallowed, so "success" can come back
 * even if the local row did not change. Two public batch methods write statuses supplied by the
 * caller, and the auto-accept flag lives in local key-value config.
 */
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DALLALIN.RMS.Infrastructure;
using Garlavex.Framework.DataAccess;
using MySql.Data.MySqlClient;
using static DALLALIN.RMS.DTO.DataDTO.Business.DyApiResult;

namespace DALLALIN.RMS.Services
{
    public class DyApiService
    {
        /// <summary>
        /// Member names are written as text into the status column via ToString(), so renaming a
        /// member changes the stored value; for example, valid is stored as 'valid'.
        /// </summary>
        public enum DyOrderStatus
        {
            pending,unprocessed, refunding, valid, invalid, settled
        }

        /// <summary>
        /// Stored the same way in the refundStatus column; only rejected and successful are written
        /// in this class.
        /// </summary>
        public enum DyOrderRefundStatus
        {
            noRefund,applied, rejected, arbitrating, failed, successful 
        }

        public string ShopCode { get; private set; }
        public uint OrgId { get; private set; }

        /// <summary>
        /// Reads the shop code and organisation from ShopConfig once, at construction, so an
        /// existing instance does not see later config changes.
        /// </summary>
        public DyApiService()
        {
            ShopCode = ShopConfig.Instance.ShopCode;
            OrgId = (uint)ShopConfig.Instance.ShopOrg;
        }

        /// <summary>
        /// 抖音获取门店信息
        /// </summary>
        /// <returns></returns>
        public OShopResult DouyinGetShop()
        {
            // The proxy's value for IsAutoTakeOrder is replaced by the local flag. Only the exact
            // string "1" counts as enabled; any other stored value reads as false.
            OShopResult shop = ROMDyTakeoutProxy.Instance.DouyinGetShop();

            //获取本地抖音是否自动接单配置
            SystemKeyValueCollect config = new SystemKeyValueCollect();
            shop.IsAutoTakeOrder = config["EnabledDyAutoAcceptOrder"] == "1";
            return shop;
        }

        #region 处理本地门店配置
        /// <summary>
        /// 设置抖音本地自动接单标识
        /// </summary>
        /// <param name="enable"></param>
        public void SetDyIsAutoTakeOrder(bool enable)
        {
            // Writes "1" or "0" under the same key that DouyinGetShop reads, so the change shows
            // on the next shop fetch.
            SystemKeyValueCollect config = new SystemKeyValueCollect();
            config["EnabledDyAutoAcceptOrder"] = enable ? "1" : "0";
        }
        #endregion

        /// <summary>
        /// 抖音商户是否营业
        /// </summary>
        /// <param name="enable">是否营业  true是，false否</param>
        /// <returns></returns>
        public OShop DouyinUpdateShop(bool enable)
        {
            var shop = new DTO.DataDTO.Business.OShopResult.OShopIsOpen();
            shop.isOpen = enable ? 1 : 0;

            // Only the enable flag reaches the proxy, and the proxy's result is returned
            // unchanged.
            return ROMDyTakeoutProxy.Instance.DouyinUpdateShop(enable);
        }

        /// <summary>
        /// 获取抖音订单个数
        /// </summary>
        public DALLALIN.RMS.DTO.DataDTO.Business.DyApiResult.OOrderResult.OOrderCount DouyinOrderGetAllOrderCount()
        {
            // Item1, Item2 and Item3 are taken as the new, cancelled and refund order lists, and
            // each count is that list's Count. UnreplyRemindersCount is fixed at 0. Nothing here
            // catches errors, so proxy exceptions reach the caller.
            var result = ROMDyTakeoutProxy.Instance.DouyinOrderGetAllOrderCount();
            return new DALLALIN.RMS.DTO.DataDTO.Business.DyApiResult.OOrderResult.OOrderCount()
            {
                UnprocessOrdersCount = result.Item1.Count,
                UnreplyRemindersCount = 0,
                CancelOrdersCount = result.Item2.Count,
                RefundOrdersCount = result.Item3.Count,
                NewOrders = result.Item1,
                CancelOrders = result.Item2,
                RefundOrders = result.Item3,
            };
        }

        #region 处理外卖API请求
        /// <summary>
        /// 抖音商户确认订单
        /// </summary>
        /// <param name="orderId">订单ID</param>
        /// <returns>https://op.jinritemai.com/docs/api-docs/25/643</returns>
        public string DouyinConfirmOrderLite(string orderId, long rmsOrderId)
        {
            try
            {
                // rmsOrderId goes only to the proxy; the local update is keyed by the Douyin order
                // id.
                var backMsg = ROMDyTakeoutProxy.Instance.DouYinWMConfirmOrder(orderId, rmsOrderId);

                // A null reply fails this equality test and then makes the Contains call throw,
                // and the catch below returns that exception's message.
                if (backMsg == "success")
                    SetOrderStatus(orderId, DyOrderStatus.valid);
                //已经被其他接单了
                if (backMsg.Contains("错误代码：BIZ_FAILED_ORDER_STATE<br/>错误描述：操作失败，订单已完结"))
                {
                    // Runs only when the reply contains the platform's BIZ_FAILED_ORDER_STATE text
                    // for an already finished order. The local row is read to see whether this
                    // client still holds the order as unprocessed.
                    var dt =DbUtil.DataManager.IData.ExecuteDataTable($"select * from ol_douyin_order where order_id='{SqlEscape(orderId)}'",false);
                    if (dt!=null&&dt.Rows.Count>0)
                    {
                        // Only a row still at 'unprocessed' is moved to invalid. Rows in any other
                        // state are left alone, and a missing row changes nothing.
                        if (TryConvertUtil.ToString(dt.Rows[0]["status"])==DyOrderStatus.unprocessed.ToString())
                        {
                            LogUtil.Info($"抖音订单被其他客户端接了，状态改为{DyOrderStatus.invalid}");
                            SetOrderStatus(orderId, DyOrderStatus.invalid);
                        }
                    }
                    
                }
                return backMsg;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// 抖音取消订单
        /// </summary>
        /// <param name="orderId">订单ID</param>
        /// <param name="reasonCode">原因代码</param>
        /// <param name="reasonDesc">原因描述</param>
        /// <returns>https://op.jinritemai.com/docs/api-docs/25/586</returns>
        public string DouyinCancelOrderLite(string orderId, int reasonCode, string reasonDesc)
        {
            try
            {
                // On success the local status becomes invalid; reasonCode and reasonDesc go only
                // to the platform.
                string backMsg = ROMDyTakeoutProxy.Instance.DouyinCancelOrderLite(orderId, reasonCode, reasonDesc);

                if (backMsg == "success")
                    SetOrderStatus(orderId, DyOrderStatus.invalid);

                return backMsg;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// 抖音同意退款
        /// </summary>
        /// <param name="orderId">订单ID</param>
        /// <returns>https://op.jinritemai.com/docs/api-docs/25/602</returns>
        public string DouyinAgreeRefundLite(string orderId)
        {
            try
            {
                // On success the row is set to status invalid with refundStatus successful.
                string backMsg = ROMDyTakeoutProxy.Instance.DouyinAgreeRefundLite(orderId);

                if (backMsg == "success")
                    SetOrderAgreeCancle(orderId);

                return backMsg;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// 抖音拒绝退款
        /// </summary>
        /// <param name="orderId">订单ID</param>
        /// <returns>https://op.jinritemai.com/docs/api-docs/25/595</returns>
        public string DouyinDisagreeRefundLitee(string orderId, int reasonCode, string reasonDesc)
        {
            try
            {
                // On success the row goes back to status valid with refundStatus rejected.
                string backMsg = ROMDyTakeoutProxy.Instance.DouyinDisagreeRefundLitee(orderId, reasonCode, reasonDesc);

                if (backMsg == "success")
                    SetOrderReject(orderId);

                return backMsg;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
        #endregion

        #region 秒送处理


        /// <summary>
        /// 开始配送
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public string StartDeliveryBySelf(string orderId, string phone)
        {
            try
            {
                // The delivery status enum is passed as its int value. On success the local status
                // is set to valid, the same as after CompleteDeliveryBySelf, so the table does not
                // record which delivery stage was reached.
                string backMsg = ROMDyTakeoutProxy.Instance.UpdateDeliveryBySelf(orderId, phone, (int)DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform.ThirdTakeoutDeliveryStatus.Delivering);

                if (backMsg == "success")
                    SetOrderStatus(orderId, DyOrderStatus.valid);

                return backMsg;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// 结束配送
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public string CompleteDeliveryBySelf(string orderId, string phone)
        {
            try
            {
                // Makes the same call as StartDeliveryBySelf but with the completed-delivery code;
                // the local row again becomes valid.
                string backMsg = ROMDyTakeoutProxy.Instance.UpdateDeliveryBySelf(orderId, phone, (int)DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform.ThirdTakeoutDeliveryStatus.DeliveryCompleted);

                if (backMsg == "success")
                    SetOrderStatus(orderId, DyOrderStatus.valid);

                return backMsg;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
        #endregion

        #region 数据库处理
        /// <summary>
        /// 转义SQL字符串值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlEscape(object value)
        {
            // Convert.ToString maps null to an empty string and the ?? covers a null result, so
            // EscapeString always receives a string. Every caller places the escaped text inside
            // single quotes in its SQL.
            return MySqlHelper.EscapeString(Convert.ToString(value) ?? string.Empty);
        }

        /// <summary>
        /// 修改订单状态
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="status"></param>
        private void SetOrderStatus(string orderId, DyOrderStatus status)
        {
            // Besides the status text, each update stamps modified_on with NOW() and resets
            // sync_status to 0. A failure is logged and not rethrown, so the caller's "success"
            // reply still stands.
            string sql = $"UPDATE `ol_douyin_order` SET `status`='{status.ToString()}',modified_on=NOW(),sync_status=0 WHERE `order_id`='{SqlEscape(orderId)}';";
            try
            {
                DbUtil.DataManager.IData.ExecuteNonQuery(sql);
            }
            catch (Exception ex)
            {
                LogUtil.Error("修改抖音订单状态：" + status.ToString() + "失败", ex);
            }
        }

        /// <summary>
        /// 同意退款
        /// </summary>
        /// <param name="orderId"></param>
        private void SetOrderAgreeCancle(string orderId)
        {
            // Sets status and refundStatus together in one UPDATE statement, so both columns
            // change in the same write.
            string sql = $"UPDATE `ol_douyin_order` SET `status`='{DyOrderStatus.invalid.ToString()}',refundStatus='{DyOrderRefundStatus.successful.ToString() }',modified_on=NOW(),sync_status=0 WHERE `order_id`='{SqlEscape(orderId)}';";
            try
            {
                DbUtil.DataManager.IData.ExecuteNonQuery(sql);
            }
            catch (Exception ex)
            {
                LogUtil.Error("修改抖音订单状态：" + DyOrderStatus.invalid.ToString() + "失败", ex);
            }
        }

        /// <summary>
        /// 拒绝退款
        /// </summary>
        /// <param name="orderId"></param>
        private void SetOrderReject(string orderId)
        {
            string sql = $"UPDATE `ol_douyin_order` SET `status`='{DyOrderStatus.valid.ToString()}',refundStatus='{DyOrderRefundStatus.rejected.ToString() }',modified_on=NOW(),sync_status=0 WHERE `order_id`='{SqlEscape(orderId)}';";
            try
            {
                DbUtil.DataManager.IData.ExecuteNonQuery(sql);
            }
            catch (Exception ex)
            {
                LogUtil.Error("修改抖音订单拒绝状态：" + DyOrderStatus.invalid.ToString() + "失败", ex);
            }
        }

        /// <summary>
        /// 设置订单取消状态
        /// </summary>
        /// <param name="orders"></param>
        public void SetOrderCancleStatus(List<OOrder> orders)
        {
            // Builds one semicolon-joined batch with an UPDATE per order, taking status and
            // cancel_reasons from the order objects rather than from DyOrderStatus. An empty list
            // builds nothing and skips the database call. A null list throws before that point,
            // and nothing here catches it.
            StringBuilder sb = new StringBuilder();
            foreach (var item in orders)
            {
                sb.Append($"UPDATE `ol_douyin_order` SET `status`='{SqlEscape(item.status)}',cancel_reasons='{SqlEscape(item.cancelReasons)}',modified_on=NOW(),sync_status=0 WHERE `order_id`='{SqlEscape(item.id)}';");
            }
            if (sb.Length > 0)
            {
                try
                {
                    // The whole batch goes through a single ExecuteNonQuery call, so one error is
                    // logged for all the orders together.
                    DbUtil.DataManager.IData.ExecuteNonQuery(sb.ToString());
                }
                catch (Exception ex)
                {
                    LogUtil.Error("修改抖音订单取消状态失败", ex);
                }
            }
        }

        /// <summary>
        /// 设置订单退款状态
        /// </summary>
        /// <param name="orders"></param>
        public void SetOrderRefundStatus(List<OOrder> orders)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var item in orders)
            {
                // Uses the same batching as SetOrderCancleStatus but writes only status;
                // refundStatus and cancel_reasons are left untouched.
                sb.Append($"UPDATE `ol_douyin_order` SET `status`='{SqlEscape(item.status)}', modified_on=NOW(),sync_status=0 WHERE `order_id`='{SqlEscape(item.id)}';");
            }
            if (sb.Length > 0)
            {
                try
                {
                    DbUtil.DataManager.IData.ExecuteNonQuery(sb.ToString());
                }
                catch (Exception ex)
                {
                    LogUtil.Error("修改抖音订单退款状态失败", ex);
                }
            }
        }
        #endregion
    }
}
