/*
 * Stores and reads the links between online orders or online payments and local records, through
 * one lazily created shared instance. Mapping rows go through the generic repository from BaseBiz,
 * while bulk lookups, locking reads and the ol_online_order table use raw SQL on
 * DataManager.IData. Payment syncing takes two calls: GetSyncOnlineTradePayIds picks rows not yet
 * downloaded, and UpdateOnlinePaymentDownLoadStatus marks them once the caller has handled them.
 * An order's remark is found by first taking its latest online order id from its dishes, then
 * reading that id's row in ol_online_order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evt.Framework.Common;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using Newtonsoft.Json;
using Evt.Framework.DataAccess;
using System.Transactions;
using System.Data;
using MySql.Data.MySqlClient;
using Flurl.Http;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using System.Web;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 在线订单业务
    /// </summary>
    public class OnlineOrderMappingBiz : BaseBiz
    {
        /// <summary>
        /// 锁对象
        /// </summary>
        private static object _lockCurrentObj = new object();
        /// <summary>
        /// 实例
        /// </summary>
        private static OnlineOrderMappingBiz _instance;
        /// <summary>
        /// 实例
        /// </summary>
        public static OnlineOrderMappingBiz Instance
        {
            get
            {
                // The outer null test skips the lock once the instance exists, and the inner test
                // under the lock stops two threads that both saw null from each creating one.
                if (_instance == null)
                {
                    lock (_lockCurrentObj)
                    {
                        if (_instance == null)
                        {
                            _instance = new OnlineOrderMappingBiz();
                        }
                    }
                }
                return _instance;
            }
        }
        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="info"></param>
        public void CreateOnlineOrderMapping(OnlineOrderMappingInfo info)
        {
            // Null input raises BusinessException before anything is written, and the creation
            // time is stamped from RMSDateTime rather than taken from the caller.
            if (info == null) throw new BusinessException("新增数据有误");
            // Without an order number the nickname is stored as given.
            info.CreatedOn = RMSDateTime.Now;
            GetRepository<OnlineOrderMappingInfo>().Create(info);
        }

        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="info"></param>
        public void CreateOnlineOrderMapping(OnlineOrderMappingInfo info, string orderNum)
        {
            if (info == null) throw new BusinessException("新增数据有误");
            // The order number is joined to the nickname with a pipe, so nickname "Amy" and order
            // "A1001" are stored as "Amy|A1001". A null orderNum concatenates as empty and leaves
            // "Amy|".
            info.OnlineNickName = info.OnlineNickName + "|" + orderNum;
            info.CreatedOn = RMSDateTime.Now;
            GetRepository<OnlineOrderMappingInfo>().Create(info); ;
        }

        /// <summary>
        /// 查找没有扫描小票的流水
        /// </summary>
        /// <param name="orderIds"></param>
        /// <returns></returns>
        public List<long> FindNoScanFetchCode(List<long> orderIds)
        {
            // A null or empty list returns an empty list without querying, which also avoids
            // building an "IN ()" clause that MySQL rejects.
            if (orderIds == null || orderIds.Count == 0)
            {
                return new List<long>();
            }
            // Only active rows (status_code=1) still marked unscanned come back, so ids [5,7,9]
            // where only 7 is unscanned yield [7]. Ids with no mapping row are dropped.
            var sql = "SELECT `order_id` FROM online_order_mapping WHERE `has_scan_fetch_code`=0 AND order_id IN (" + String.Join(",", orderIds) + ") AND status_code=1";
            return DataManager.IData.ExecuteDataTable(sql).AsEnumerable().Select(dr => TryConvertUtil.ToLong(dr[0])).ToList();
        }

        /// <summary>
        /// 检查是否已经导入
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public bool ExistsImportOnlineOrder(long orderId)
        {
            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("OrderId", orderId));
            // Existence is checked on OrderId alone, with no status filter, so an inactive mapping
            // still counts as imported.
            return GetRepository<OnlineOrderMappingInfo>().IsExists(conditions);
        }

        /// <summary>
        /// 通过OrderId获取OnlineOrderMapping
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public OnlineOrderMappingInfo GetOnlineOrderByOrderId(long orderId)
        {
            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("OrderId", orderId));
            // Unlike FindNoScanFetchCode, no status_code condition is applied here.
            return GetRepository<OnlineOrderMappingInfo>().GetModel(conditions);
        }

        /// <summary>
        /// 修改在线订单
        /// </summary>
        /// <param name="info"></param>
        /// <param name="fileds"></param>
        public void UpdateOnlineOrderMapping(OnlineOrderMappingInfo info, string fileds)
        {
            GetRepository<OnlineOrderMappingInfo>().Update(info, fileds);
        }

        /// <summary>
        /// 修改在线订单
        /// </summary>
        /// <param name="info"></param>
        public void UpdateOnlineOrderMapping(OnlineOrderMappingInfo info)
        {
            GetRepository<OnlineOrderMappingInfo>().Update(info);
        }

        public void DeleteOnlineOrderMapping(long id)
        {
            GetRepository<OnlineOrderMappingInfo>().Delete(id);
        }

        public OnlineOrderMappingInfo FindOnlineOrderByOnlineOrderId(uint p)
        {
            ConditionCollection conditions = new ConditionCollection();
            // The condition is built with an int. C# casts unchecked by default, so a uint above
            // int.MaxValue wraps to a negative id.
            conditions.Add(new Condition("OnlineOrderId", (int)p));
            return GetRepository<OnlineOrderMappingInfo>().GetModel(conditions);
        }

        public OnlinePaymentMappingInfo FinOnlinePaymentMappingInfoByOnlinePaymentId(int onlinePaymentId, bool locked = false)
        {
            // Without locking, the repository query filters on the payment id and on active status
            // only.
            if (!locked)
            {
              ConditionCollection conditions = new ConditionCollection();
                conditions.Add(new Condition("OnlinePaymentId", onlinePaymentId));
                conditions.Add(new Condition("StatusCode", 1));
                return GetRepository<OnlinePaymentMappingInfo>().GetModel(conditions);
            }
            // With locked set, the same filter runs with FOR UPDATE, so InnoDB holds a lock on the
            // matched row until the surrounding transaction ends. Under plain autocommit the lock
            // is released as soon as the statement finishes.
            string sql = string.Format("SELECT * FROM online_payment_mapping WHERE online_payment_id={0} AND status_code=1 FOR UPDATE", onlinePaymentId);
            return GetRepository<OnlinePaymentMappingInfo>().ListModelBySql(sql).FirstOrDefault();
        }


        public void CreateOnlinePaymentMappingInfo(OnlinePaymentMappingInfo info)
        {
            GetRepository<OnlinePaymentMappingInfo>().Create(info);
        }

        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="onlineOrder"></param>
        public void CreateOnlineOrderForMapping(OnlineOrderModel onlineOrder)
        {
            // REPLACE INTO deletes any row that clashes on a primary or unique key and then
            // inserts the new one. If ol_order_id is such a key, importing the same order twice
            // keeps only the latest values.
            var insertSqlFormat = "REPLACE INTO `ol_online_order`(`ol_order_id`,`order_num`,`user_remark`,`fans_id`,`real_name`,`sex`,`mobile`) VALUES('{0}','{1}','{2}','{3}','{4}','{5}','{6}');";
            // Each text field becomes an empty string when null or whitespace and is then passed
            // through MySqlHelper.EscapeString, so quotes inside remarks or names don't end the
            // literal. OlOrderId, FansId and Sex are formatted as they are.
            var sql = string.Format(insertSqlFormat, onlineOrder.OlOrderId, MySqlHelper.EscapeString(string.IsNullOrWhiteSpace(onlineOrder.OrderNum) ? string.Empty : onlineOrder.OrderNum), MySqlHelper.EscapeString(string.IsNullOrWhiteSpace(onlineOrder.UserRemark) ? string.Empty : onlineOrder.UserRemark),
                onlineOrder.FansId, MySqlHelper.EscapeString(string.IsNullOrWhiteSpace(onlineOrder.RealName) ? string.Empty : onlineOrder.RealName), onlineOrder.Sex, MySqlHelper.EscapeString(string.IsNullOrWhiteSpace(onlineOrder.Mobile) ? string.Empty : onlineOrder.Mobile));
            DataManager.IData.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 通过在线订单ID，获取在线订单的备注信息
        /// </summary>
        /// <param name="onlineOrderId"></param>
        /// <returns></returns>
        public string GetOnlineOrderUserRemark(int onlineOrderId)
        {
            var sql = string.Format("SELECT user_remark FROM ol_online_order WHERE ol_order_id={0}", onlineOrderId);
            return TryConvertUtil.ToString(DataManager.IData.ExecuteScalar(sql));
        }

        /// <summary>
        /// 通过orderid获取上门自取的备注信息
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public string GetOnlineOrderUserRemarkByOrderId(long orderId, out int onlineOrderId,out int contentType)
        {
            // Both out values start at 0 and stay 0 when the order has no online dishes.
            onlineOrderId = 0;
            contentType = 0;
            // The query picks the highest online_order_id above zero among the order's dishes, so
            // dishes with online ids 0, 12 and 15 give 15. The LEFT JOIN keeps that dish even
            // without an ol_online_order row, in which case content_type is NULL.
            var sql = string.Format(@"SELECT od.online_order_id,oo.content_type FROM order_dish od
                         INNER JOIN dining_order o ON od.dining_order_id = o.order_id
                         LEFT JOIN ol_online_order oo on od.online_order_id=oo.ol_order_id
                         WHERE od.online_order_id > 0 AND o.order_id = {0}
                         ORDER BY od.online_order_id DESC LIMIT 1", orderId);

            DataTable dt = DataManager.IData.ExecuteDataTable(sql);
            if (dt != null && dt.Rows.Count > 0)
            {
                onlineOrderId = TryConvertUtil.ToInt(dt.Rows[0]["online_order_id"]);
                contentType = TryConvertUtil.ToInt(dt.Rows[0]["content_type"]);
            }

            // When no online dish was found, an empty string is returned without running the
            // remark query.
            if (onlineOrderId > 0)
            {
                return GetOnlineOrderUserRemark(onlineOrderId);
            }

            return string.Empty;
        }

        /// <summary>
        /// 获取需要下载的交易
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public Dictionary<long, int> GetSyncOnlineTradePayIds(int count)
        {
            // count caps the number of rows returned. There is no ORDER BY, so the database
            // decides which undownloaded rows come back.
            string sql = string.Format(@"SELECT online_payment_mapping_id,online_payment_id FROM online_payment_mapping WHERE is_download_pay_data=0 LIMIT {0}", count);
            var dt = DataManager.IData.ExecuteDataTable(sql);
            Dictionary<long, int> dic = new Dictionary<long, int>();
            dt.AsEnumerable().ToList().ForEach(dr =>
            {
                // Keys are mapping ids and values are online payment ids. Dictionary.Add throws
                // ArgumentException if the same mapping id appears twice.
                dic.Add(TryConvertUtil.ToLong(dr[0]), TryConvertUtil.ToInt(dr[1]));
            });
            return dic;
        }

        /// <summary>
        /// 修改下载状态
        /// </summary>
        /// <param name="ids"></param>
        public void UpdateOnlinePaymentDownLoadStatus(List<long> ids)
        {
            // A null or empty list returns early, so no UPDATE with an empty IN list is sent.
            if (ids == null || ids.Count == 0)
            {
                return;
            }
            // Setting the flag to 1 keeps these rows out of later GetSyncOnlineTradePayIds
            // results.
            string sql = string.Format(@"UPDATE online_payment_mapping SET is_download_pay_data=1 WHERE online_payment_mapping_id IN(" + String.Join(",", ids) + ")");
            DataManager.IData.ExecuteNonQuery(sql);
        }

        public OlOnlineOrderInfo GetOnlineOrderById(int olOrderId)
        {
            var sql = $"select * From `ol_online_order` where ol_order_id={olOrderId};";

            // Returns the first matching row, or null when no row has that ol_order_id.
            return GetRepository<OlOnlineOrderInfo>().ListModelBySql(sql).FirstOrDefault();
        }
    }

  
}
