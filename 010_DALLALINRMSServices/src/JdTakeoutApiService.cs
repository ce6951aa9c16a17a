/*
 * Wraps the JD takeout proxy for one shop, returning each proxy reply as a string and turning
 * exceptions into their message text. When the reply equals "success", confirm and cancel also
 * write the matching numeric code into the local ol_jd_order table. Reject, refund and delivery
 * actions only forward to the proxy. Local write failures are logged and swallowed, so "success"
 * is returned even if the row was not updated.
 */
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.Services
{
    public class JdTakeoutApiService
    {
        #region 订单状态
        /// <summary>
        /// 订单状态
        /// </summary>
        public enum JdOrderStatus
        {
            //20010	订单预占
            Lock = 20010,
            //20020	订单已取消
            Cancel = 20020,
            //20030	取消请求申请
            CancelApply = 20030,
            //41000	订单确认中-等待确认
            Pending = 41000,
            //32000	已确认-备菜中
            WaitOut = 32000,
            //33040	配送中
            Deliverying = 33040,
            //33060	商家已送达
            Delivered = 33060,
            //90000	已完成
            Complete = 90000,
        }

        /// <summary>
        /// 订单退款状态
        /// </summary>
        public enum ElemOrderRefundStatus
        {
            noRefund, applied, rejected, arbitrating, failed, successful
        }
        #endregion

        public string ShopCode { get; private set; }
        public uint OrgId { get; private set; }

        /// <summary>
        /// Reads the shop code and organisation from ShopConfig once, at construction.
        /// </summary>
        public JdTakeoutApiService()
        {
            ShopCode = ShopConfig.Instance.ShopCode;
            OrgId = (uint)ShopConfig.Instance.ShopOrg;
        }

        /// <summary>
        /// 获取门店信息
        /// </summary>
        /// <returns></returns>
        public JdStoreInfoResult ElemeGetShop()
        {
            // Returns the proxy's store info unchanged, with no catch.
            return ROMJdTakeoutProxy.Instance.JdGetStoreInfo();
        }

        #region 处理本地门店配置
        /// <summary>
        /// 设置京东本地自动接单标识
        /// </summary>
        /// <param name="enable"></param>
        public void SetJdIsAutoTakeOrder(bool enable)
        {
            SystemKeyValueCollect config = new SystemKeyValueCollect();
            // Writes "1" or "0" under EnabledJdAutoAcceptOrder; nothing in this class reads it
            // back.
            config["EnabledJdAutoAcceptOrder"] = enable ? "1" : "0";
        }
        #endregion

        /// <summary>
        /// 设置商户是否营业
        /// </summary>
        /// <param name="enable">是否营业  true是，false否</param>
        public void JdUpdateShopCloseStatus(bool enable)
        {
            // Forwards the flag and returns nothing, so callers get no result and proxy exceptions
            // propagate.
            ROMJdTakeoutProxy.Instance.JdUpdateShopCloseStatus(enable);
        }

        /// <summary>
        /// 获取订单个数
        /// </summary>
        public Tuple<List<JdOrderInfo>, List<JdOrderInfo>, List<JdOrderInfo>> JdTakeoutOrderGetAllOrderCount()
        {
            // Returns the proxy's three order lists as they are; counting is left to the caller.
            return ROMJdTakeoutProxy.Instance.GetAllJdTakeoutOrderCount();
        }

        #region 处理外卖API请求
        /// <summary>
        /// 确认订单
        /// </summary>
        /// <param name="orderId">订单ID</param>
        public string JdTakeoutConfirmOrder(long orderId, long rmsOrderId)
        {
            try
            {
                // The true flag makes this call a confirm; on success the local order moves to
                // WaitOut (32000).
                string backMsg = ROMJdTakeoutProxy.Instance.JdTakeoutConfirmOrder(orderId, rmsOrderId, true);

                if (backMsg == "success")
                    SetOrderStatus(orderId, JdOrderStatus.WaitOut);

                return backMsg;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// 拒绝订单
        /// </summary>
        /// <param name="orderId">订单ID</param>
        public string JdTakeoutRejectOrder(long orderId, long rmsOrderId)
        {
            try
            {
                // Makes the same proxy call as confirming but with false, and writes no local
                // status for the rejection.
                return ROMJdTakeoutProxy.Instance.JdTakeoutConfirmOrder(orderId, rmsOrderId, false);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// 取消订单
        /// </summary>
        /// <param name="orderId">订单ID</param>
        /// <param name="remark">取消原因</param>
        public string CancelOrder(long orderId, string remark)
        {
            try
            {
                // On success the row is set to Cancel (20020); the remark goes only to the
                // platform.
                string backMsg = ROMJdTakeoutProxy.Instance.JdTakeoutCancelOrder(orderId, remark);

                if (backMsg == "success")
                    SetOrderStatus(orderId, JdOrderStatus.Cancel);

                return backMsg;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        ///同意退款
        /// </summary>
        /// <param name="orderId">订单ID</param>
        public string AgreeRefund(long orderId)
        {
            try
            {
                // Only forwards to the proxy; neither refund decision changes the local order
                // status.
                return ROMJdTakeoutProxy.Instance.JdTakeoutAgreeRefund(orderId);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// 不同意退款
        /// </summary>
        /// <param name="orderId">订单ID</param>
        public string DisagreeRefund(long orderId, string reason)
        {
            try
            {
                return ROMJdTakeoutProxy.Instance.JdTakeoutDisagreeRefund(orderId, reason);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
        #endregion

        #region 自行配送

        /// <summary>
        /// 自行配送订单
        /// </summary>
        /// <param name="orderId">订单ID</param>
        /// <param name="operator">配送员手机号</param>
        public string OrderSerllerDelivery(long orderId, string @operator)
        {
            try
            {
                // @operator is passed through unchanged as the courier's phone number, and the
                // local row is not touched.
                return ROMJdTakeoutProxy.Instance.JdTakeoutOrderSerllerDelivery(orderId, @operator);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// 自行配送商家身份完成配送单
        /// </summary>
        /// <param name="orderId">订单ID</param>
        public string DeliveryComplete(long orderId)
        {
            try
            {
                // Completion is reported only to the platform; the local status stays as it was.
                return ROMJdTakeoutProxy.Instance.JdTakeoutDeliveryComplete(orderId);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        #endregion

        #region 数据库处理
        /// <summary>
        /// 修改订单状态
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="orderStatus"></param>
        private void SetOrderStatus(long orderId, JdOrderStatus orderStatus)
        {
            // Writes the enum's integer without quotes and the long order id inside quotes,
            // alongside modified_on=NOW() and sync_status=0. For example, confirming order 123
            // sets order_status to 32000 where jd_order_id='123'.
            string sql = $"UPDATE `ol_jd_order` SET `order_status`={(int)orderStatus},modified_on=NOW(),sync_status=0 WHERE `jd_order_id`='{orderId}';";
            try
            {
               DbUtil.DataManager.IData.ExecuteNonQuery(sql);
            }
            catch (Exception ex)
            {
                LogUtil.Error("修改京东订单状态：" + orderStatus.ToString() + "失败", ex);
            }
        }
        #endregion
    }
}
