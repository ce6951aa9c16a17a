/*
 * Serves the WeChat restaurant features against the local database and the WeiXin proxy. It lists
 * orders that carry an online payment together with their dining table, and uploads settlement
 * data when the chosen print format shows a QR code or stored-value item. It also tracks whether
 * any such paid normal order is still open. The instance is a lazily created singleton.
 * ExistsWXPayResult keeps the last seen result in a static field and writes the cashier business
 * state only when that result changes, so it suits repeated calls.
 */
using System;
using System.Collections.Generic;
using System.Data;

using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.BusinessLogicCommon.Models;

using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Business;
namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 微餐厅服务。
    /// </summary>
    public class ROMWeiXinService:BaseService
    {
        static object _instanceLock = new object();
        static ROMWeiXinService _instance = null;
        /// <summary>
        /// Null until the first ExistsWXPayResult call, which forces that call to write the state;
        /// afterwards it holds the last query result.
        /// </summary>
        private static bool? _lastWxPaymentStatus = null;
        /// <summary>
        /// 微餐厅服务实例。
        /// </summary>
        public static ROMWeiXinService Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new ROMWeiXinService();
                        }
                    }
                }
                return _instance;
            }
        }


        /// <summary>
        /// 查找挂账订单。
        /// </summary>
        public List<WXPayOrderInfo> FindWXPayOrders()
        {
            // Each matching online payment row yields one result row, so an order with several
            // such payments appears several times. The columns are read by position below, so
            // their order in the SELECT matters.
            string sql = "SELECT o.`order_id`,p.`actually_pay_money`,p.`created_on` FROM consumption c \r\n" +
                         "INNER JOIN dining_order  o ON o.`consumption_id` = c.`consumption_id`\r\n" +
                         "INNER JOIN consumption_payment p ON c.`consumption_id` = p.`consumption_id`\r\n" +
                         "WHERE c.`status_code` = 1 AND c.`consumption_status`<99 AND o.`status_code` = 1 AND o.`order_status` < 99\r\n" +
                         "AND p.`is_from_online` = 1  AND p.`status_code` = 1\r\n" +
                         "AND o.order_property = 1\r\n" +
                         "            ";
            DataTable table = DbUtil.DataManager.IData.ExecuteDataTable(sql);
            List<WXPayOrderInfo> models = new List<WXPayOrderInfo>();
            if (table != null && table.Rows.Count > 0)
            {
                // Dining tables are loaded once for all rows and then matched by OrderId.
                List<DiningTableViewModel> tables = OrderBiz.Instance.FindDiningTableList();
                foreach (DataRow row in table.Rows)
                {
                    WXPayOrderInfo model = new WXPayOrderInfo();
                    // Values that cannot be converted fall back to 0 or DateTime.MinValue instead
                    // of failing.
                    model.OrderId = TryConvertUtil.ToLong(row[0], 0);
                    model.PayMoney = TryConvertUtil.ToDecimal(row[1], 0);
                    model.PayDateTime = TryConvertUtil.ToDateTime(row[2], DateTime.MinValue);
                    var t = tables.Find(o => o.OrderId == model.OrderId);
                    // Orders with no dining table carrying their OrderId are dropped from the
                    // result.
                    if (t != null)
                    {
                        model.TableId = t.DiningTableId;
                        // e.g. serial A01 and name Window give A01-Window.
                        model.TableName = t.TableSerial + "-" + t.TableName;
                        models.Add(model);
                    }
                }
            }
            return models;
        }
        /// <summary>
        /// 上传微信支付对象。
        /// </summary>
        /// <param name="settle">消费对象。</param>
        /// <param name="printBillId">打印格式ID，打印格式中存在微信支付二维码码才生成数据。</param>
        /// <returns>JSON字符串</returns>
        public PayQrCodeResult PostWXPaymentData(ConsumptionSettle settle, long printBillId)
        {
            if (settle == null)
            {
                throw new Evt.Framework.Common.MessageException("数据错误！");
            }


            var printFormatDetails = PrintBiz.Instance.FindPrintFormatDetailList(printBillId);
            // Only print formats holding one of these three item codes need the upload; otherwise
            // null is returned without contacting the proxy.
            bool hasWXPayQR = printFormatDetails.Exists(o => o.ItemCode == "WxPayQRCode"||o.ItemCode == "WxTableQrCode"|| o.ItemCode=="StoredValues");
            if (hasWXPayQR)
            {
                try
                {
                    return ROMWeiXinProxy.Instance.UploadConsumption(settle.GetPreparePaymentUploadModel());
                }
                catch (Exception ex)
                {
                    // Upload failures are logged and reported as null, the same value as the no-QR
                    // case, so callers cannot tell the two apart by the result.
                    LogUtil.Error("更新数据出错", ex);
                    return null;
                }
            }
            return null;
        }


        public void ExistsWXPayResult()
        {
            // Unlike FindWXPayOrders, this filters order_property by OrderPropertyType.Normal and
            // stops at the first match, since only existence matters.
            string sql = string.Format(@"SELECT c.consumption_id FROM consumption c 
INNER JOIN dining_order  o ON o.`consumption_id` = c.`consumption_id`
INNER JOIN consumption_payment p ON c.`consumption_id` = p.`consumption_id`
WHERE c.`status_code` = 1 AND c.`consumption_status`<99 AND o.`status_code` = 1 AND o.`order_status` < 99
AND p.`is_from_online` = 1  AND p.`status_code` = 1 AND o.`order_property` = {0} LIMIT 1
",(int)OrderPropertyType.Normal);
            // A returned consumption_id above zero counts as an open online-paid order.
            bool wxResult = DbUtil.DataManager.IData.ExecuteScalar(sql).ToLong() > 0;
            // The state write is skipped when the result matches the previous call, avoiding a
            // database update on every poll.
            if(!_lastWxPaymentStatus.HasValue || wxResult != _lastWxPaymentStatus)
            {
                SystemBusinessStateBiz.Instance.UpdateValue(SystemBusinessStateBiz.BusinessStateKey.Cashier_WxPayment, wxResult ? "1" : "0");
            }
            _lastWxPaymentStatus = wxResult;
        }
    }
}
