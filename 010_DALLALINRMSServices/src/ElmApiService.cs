/*
 * Wraps calls to the takeout proxy singleton (ROMElmTakeoutProxy.Instance) for shop data, opening
 * and closing the shop, order counts and order actions, and copies the outcome of each successful
 * action into the local ol_ele_order table. Each action method returns the proxy's reply string
 * and treats only the exact text "success" as success. On success it runs one of the private
 * UPDATE helpers. Exceptions are turned into their message text instead of being thrown. Status
 * and refund values are stored as enum member names, and every write sets modified_on and resets
 * sync_status to 0.
 */
using MySql.Data.MySqlClient;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO.DataDTO.Business;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace DALLALIN.RMS.Services
{
    public class ElmApiService
    {
        /// <summary>
        /// Members are written to the database by name through ToString (for example "valid", not
        /// 3), so renaming a member changes the stored text and the status comparison in
        /// ElemeConfirmOrderLite.
        /// </summary>
        public enum ElemOrderStatus
        {
            //未生效
            pending = 0,
            //需处理/未处理
            unprocessed = 1,
            //退款中
            refunding = 2,
            //生效订单
            valid = 3,
            //失效订单
            invalid = 4,
            //已完成
            settled = 5
        }
        public enum ElemOrderRefundStatus
        {
            //无退款
            noRefund = 0,
            //申请退单退款中
            applied = 1,
            //拒绝退单退款
            rejected = 2,
            //仲裁中
            arbitrating = 3,
            //退款失败
            failed = 4,
            //退款成功
            successful = 5

        }

        /// <summary>
        /// Both values are read once from ShopConfig in the constructor, so an existing instance
        /// does not see later config changes.
        /// </summary>
        public string ShopCode { get; private set; }
        public uint OrgId { get; private set; }

        public ElmApiService() 
        {
            ShopCode = ShopConfig.Instance.ShopCode;
            OrgId = (uint)ShopConfig.Instance.ShopOrg;
        }

        /// <summary>
        /// 饿了么店铺信息
        /// </summary>
        /// <returns>OShopResult</returns>
        public OShopResult ElemeGetShop()
        {
            var info= ROMElmTakeoutProxy.Instance.ElemeGetShop();
            
            OShopResult result= new OShopResult() { OShop = info };

            SystemKeyValueCollect systemKeyValueBiz = new SystemKeyValueCollect();
            // Only the exact value "1" counts as enabled; a missing key or any other value gives
            // false.
            result.IsAutoTakeOrder = systemKeyValueBiz["EnabledElmAutoAcceptOrder"] == "1";

            return result;
        }
        public void SetElmIsAutoTakeOrder(bool enable)
        {
            SystemKeyValueCollect systemKeyValueBiz = new SystemKeyValueCollect();
            // Writes the same "1"/"0" convention that ElemeGetShop reads back.
            systemKeyValueBiz["EnabledElmAutoAcceptOrder"] = enable ? "1" : "0";
        }
        public DTO.DataDTO.Business.ElmApiResult.OShop ElemeUpdateShop(bool enable)
        {
            OShopResult.OShopIsOpen shopObj = new OShopResult.OShopIsOpen() { isOpen = enable ? 1 : 0 };

            // Returns the proxy result directly; no local table or setting is changed here.
            return ROMElmTakeoutProxy.Instance.ElemeUpdateShop(enable);
        }
        public DTO.DataDTO.Business.OOrderResult.OOrderCount ElemeOrderGetAllOrderCount()
        {
            var result= ROMElmTakeoutProxy.Instance.ElemeOrderGetAllOrderCount();
            // Item1, Item2 and Item3 are taken as the new, cancelled and refund order lists; each
            // count is its list's size, and UnreplyRemindersCount is always 0.
            return new DTO.DataDTO.Business.OOrderResult.OOrderCount() { UnprocessOrdersCount=result.Item1.Count,UnreplyRemindersCount=0,CancelOrdersCount=result.Item2.Count,RefundOrdersCount=result.Item3.Count,NewOrders=result.Item1,CancelOrders= result.Item2,RefundOrders= result.Item3};
        }

        public string ElemeConfirmOrderLite(string orderId, long rmsOrderId)
        {
            try
            {
                var taskResult= ROMElmTakeoutProxy.Instance.ElemeConfirmOrderLite( orderId,  rmsOrderId);
                // Any reply other than exactly "success" is passed back to the caller unchanged as
                // the error text.
                if (taskResult == "success")
                {
                    SetOrderStatus(orderId, ElemOrderStatus.valid);
                }
                else if(taskResult.Contains("错误代码：BIZ_FAILED_ORDER_STATE<br/>错误描述：操作失败，订单已完结"))
                {
                    //确认订单失败提示订单已完结，那么检查数据库是否订单状态是未处理并且完成状态的饿了么订单，有则修改成失效状态，这样就不会再弹框订单已完结提示了
                    DataTable table = DbUtil.DataManager.IData.ExecuteDataTable($"select * from ol_ele_order where id='{EscapeSql(orderId)}'", false);
                    // A null or empty table means the order is not stored locally, and nothing is
                    // updated.
                    if (table != null && table.Rows.Count > 0)
                    {
                        var status = TryConvertUtil.ToString(table.Rows[0]["status"]);
                        // The column holds enum names, so the comparison is against the text
                        // "unprocessed"; rows in any other state are left as they are.
                        if (status == ElemOrderStatus.unprocessed.ToString())
                        {
                            LogUtil.Info($"饿了么订单被其他客户端接了，状态改为{ElemOrderStatus.invalid}");
                            SetOrderStatus(orderId, ElemOrderStatus.invalid);
                        }
                    }
                }
                return taskResult;
                
            }
            catch(Exception ex)
            {
                // Errors from the proxy or the lookup come back as a string, so callers can only
                // tell success by comparing the result with "success".
                return ex.Message;
            }
        }

        public string ElemeCancelOrderLite(string orderId, string type, string remark)
        {
            try
            {
                var taskResult = ROMElmTakeoutProxy.Instance.ElemeCancelOrderLite( orderId,  type,  remark);
                if (taskResult == "success")
                {
                    // A cancelled order is marked invalid; refundStatus is not touched.
                    SetOrderStatus(orderId, ElemOrderStatus.invalid);
                }
                return taskResult;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        public string ElemeAgreeRefundLite( string orderId)
        {
            try
            {
                var taskResult = ROMElmTakeoutProxy.Instance.ElemeAgreeRefundLite(orderId);
                if (taskResult == "success")
                {
                    // Marks the row invalid and sets refundStatus to successful in one UPDATE.
                    SetOrderAgreeCancle(orderId);
                }
                return taskResult;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
        public string ElemeDisagreeRefundLitee(string orderId, string reason)
        {
            try
            {
                string taskResult = ROMElmTakeoutProxy.Instance.ElemeDisagreeRefundLitee( orderId, reason);
                if (taskResult == "success")
                {
                    // Marks the row valid and sets refundStatus to rejected.
                    SetOrderReject(orderId);
                }
                return taskResult;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        public string StartDeliveryBySelf(string orderId, string phone)
        {
            try
            {
                string taskResult = ROMElmTakeoutProxy.Instance.StartDeliveryBySelf(orderId,phone);
                if (taskResult == "success")
                {
                    // On success this writes the same values as a rejected refund: status valid
                    // and refundStatus rejected.
                    SetOrderReject(orderId);
                }
                return taskResult;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
        public string CompleteDeliveryBySelf(string orderId, string phone)
        {
            try
            {
                string taskResult = ROMElmTakeoutProxy.Instance.CompleteDeliveryBySelf(orderId, phone);
                if (taskResult == "success")
                {
                    // Same row update as after StartDeliveryBySelf.
                    SetOrderReject(orderId);
                }
                return taskResult;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
        /// <summary>
        /// 修改饿了么接口订单状态
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="status"></param>
        private void SetOrderStatus(string orderId, ElemOrderStatus status)
        {
            //修改订单状态。
            string sql = "UPDATE `ol_ele_order` SET `status`='" + status.ToString() + "',modified_on=NOW(),sync_status=0" +
                " WHERE `id`='" + EscapeSql(orderId) + "';";
            // A database failure is only logged, so the caller still receives the proxy's
            // "success" even if the local row was not changed.
            try
            {
                DbUtil.DataManager.IData.ExecuteNonQuery(sql);
            }
            catch (Exception ex)
            {
                LogUtil.Error("修改饿了么订单状态："+status.ToString()+"失败", ex);
            }
           
        }

        private void SetOrderAgreeCancle(string orderId)
        {
            //修改订单状态。
            string sql = "UPDATE `ol_ele_order` SET `status`='" + ElemOrderStatus.invalid.ToString()+"',refundStatus='"+ElemOrderRefundStatus.successful.ToString() + "',modified_on=NOW(),sync_status=0" +
                " WHERE `id`='" + EscapeSql(orderId) + "';";
            try
            {
                // Failure is logged and swallowed, as in SetOrderStatus.
                DbUtil.DataManager.IData.ExecuteNonQuery(sql);
            }
            catch (Exception ex)
            {
                LogUtil.Error("修改饿了么订单状态：" + ElemOrderStatus.invalid.ToString() + "失败", ex);
            }

        }

        private void SetOrderReject(string orderId)
        {
            //修改订单状态。
            string sql = "UPDATE `ol_ele_order` SET `status`='" + ElemOrderStatus.valid.ToString() + "',refundStatus='"+ ElemOrderRefundStatus.rejected.ToString()+ "',modified_on=NOW(),sync_status=0" +
                " WHERE `id`='" + EscapeSql(orderId) + "';";
            try
            {
                // Failure is logged and swallowed, as in SetOrderStatus.
                DbUtil.DataManager.IData.ExecuteNonQuery(sql);
            }
            catch (Exception ex)
            {
                LogUtil.Error("修改饿了么订单拒绝状态：" + ElemOrderStatus.invalid.ToString() + "失败", ex);
            }
           
        }
        /// <summary>
        /// Builds one UPDATE per order, each ending in a semicolon, and sends them all in a single
        /// ExecuteNonQuery call. Status, refund status and the cancel description and time are
        /// copied from the order objects with every value escaped. An empty list produces no SQL,
        /// and nothing is executed.
        /// </summary>
        public void SetOrderCancleStatus(List<DTO.DataDTO.Business.ElmApiResult.OOrder> orders)
        {
            StringBuilder sql = new StringBuilder();
            foreach (var order in orders)
            {
                sql.Append($"UPDATE `ol_ele_order` SET `status`='{EscapeSql(order.status)}',refundStatus='{EscapeSql(order.refundStatus)}',cancelOrderDescription='{EscapeSql(order.cancelOrderDescription)}',cancelOrderCreatedAt='{EscapeSql(order.cancelOrderCreatedAt)}',modified_on=NOW(),sync_status=0 WHERE `id`='{EscapeSql(order.id)}';");
            }
            // Skips the database call when the list was empty.
            if(sql.Length>0)
            {
                try
                {
                    // One call runs every statement, so a failure is logged once for the whole
                    // batch.
                    DbUtil.DataManager.IData.ExecuteNonQuery(sql.ToString());
                }
                catch (Exception ex)
                {
                    LogUtil.Error("修改饿了么订单取消状态失败", ex);
                }
            }
        }
        /// <summary>
        /// Same batching as SetOrderCancleStatus, but only status and refundStatus are copied from
        /// each order.
        /// </summary>
        public void SetOrderRefundStatus(List<DTO.DataDTO.Business.ElmApiResult.OOrder> orders)
        {
            StringBuilder sql = new StringBuilder();
            foreach (var order in orders)
            {
                sql.Append("UPDATE `ol_ele_order` SET `status`='" + EscapeSql(order.status) + "',refundStatus='" + EscapeSql(order.refundStatus) + "', modified_on=NOW(),sync_status=0" +
                " WHERE `id`='" + EscapeSql(order.id) + "';");
            }
            if(sql.Length>0)
            {
                try
                {
                    DbUtil.DataManager.IData.ExecuteNonQuery(sql.ToString());
                }
                catch (Exception ex)
                {
                    LogUtil.Error("修改饿了么订单退款状态失败", ex);
                }
            }
        }

        /// <summary>
        /// Convert.ToString turns null into an empty string, which is returned as it is. Other text
        /// is escaped with MySqlHelper.EscapeString. Every result is placed inside single quotes in
        /// the SQL above.
        /// </summary>
        private static string EscapeSql(object value)
        {
            string text = Convert.ToString(value);
            return string.IsNullOrEmpty(text) ? text : MySqlHelper.EscapeString(text);
        }
    }
}
