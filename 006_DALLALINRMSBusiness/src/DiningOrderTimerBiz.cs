/*
 * Manages the time-charge records attached to dining orders in dining_order_timer. It reads the
 * active records of an order, adds, edits, soft-deletes and stops them, and finds tables whose
 * package time is about to run out. Lookups query against dining_order first and fall back to
 * dining_order_history when nothing is found. Creating and deleting also write a POS operation log
 * that names the offers through GetTimerChargeOfferNameById and reads the order's serial number
 * via OrderBiz, with the current ServiceContext user as operator. Offer ids on a record are kept
 * as a comma-separated string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure.ORM;
using DALLALIN.RMS.Infrastructure.Util;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using Newtonsoft.Json;
using System.Data;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Business
{
    public class DiningOrderTimerBiz : BaseBiz
    {
        #region current
        private static object obj = new object();
        private static DiningOrderTimerBiz _instance = null;
        DiningOrderTimerBiz() { }
        public static DiningOrderTimerBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new DiningOrderTimerBiz();
                        }
                    }
                }
                return _instance;
            }
        }
        #endregion

        /// <summary>
        /// 根据订单ID查询最新的订单计时
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public List<DiningOrderTimerInfo> FindByOrderId(long orderId)
        {
            #region 方法一
            // Keeps only active rows (status_code 1) created no earlier than the order itself.
            // Rows are sorted by BeginTime and then CreatedOn, so two timers with the same start
            // keep their creation order.
            string sql = string.Format(@"SELECT t.* FROM dining_order_timer t 
INNER JOIN dining_order o ON t.dining_order_id = o.order_id
WHERE t.status_code = 1 AND t.created_on >= o.created_on
AND o.order_id = {0};", orderId);
            return GetRepository<DiningOrderTimerInfo>().ListModelBySql(sql).OrderBy(o => o.BeginTime).ThenBy(o => o.CreatedOn).ToList();
            #endregion
        }

        public List<DiningOrderTimerInfo> GetOrderTimeIncludeHistory(long orderId)
        {
            // Any active timer on the live order wins; the history query runs only when the live
            // query returns an empty list.
            var models = FindByOrderId(orderId);
            if (models.Count > 0)
            {
                return models;
            }

            #region 历史单查询
            string sql = string.Format(@"SELECT t.* FROM dining_order_timer t 
INNER JOIN dining_order_history o ON t.dining_order_id = o.order_id
WHERE t.status_code = 1 AND t.created_on >= o.created_on
AND o.order_id = {0};", orderId);
            return GetRepository<DiningOrderTimerInfo>().ListModelBySql(sql).OrderBy(o => o.BeginTime).ThenBy(o => o.CreatedOn).ToList();
            #endregion
        }

        /// <summary>
        /// 获取计时方案Id
        /// </summary>
        /// <returns></returns>
        public string FindTimeChargeOfferByOrderId(long orderId)
        {
            #region dining_order
            // Takes the offer id of the newest active timer only; an empty result converts to an
            // empty string.
            var sql = $@"SELECT t.time_charge_offer_id FROM dining_order_timer t 
                        INNER JOIN dining_order o ON t.dining_order_id = o.order_id
                        WHERE t.created_on >= o.created_on
                        AND o.order_id = {orderId} and t.status_code=1 order by t.created_on desc limit 1;";
            var offerId = TryConvertUtil.ToString(DbUtil.DataManager.IData.ExecuteScalar(sql), "");
            #endregion

            // A blank value, whether no row or an empty column, moves the search on to
            // dining_order_history.
            if (!string.IsNullOrWhiteSpace(offerId))
            {
                return offerId;
            }

            #region dining_order_history
            sql = $@"SELECT t.time_charge_offer_id FROM dining_order_timer t 
                        INNER JOIN dining_order_history o ON t.dining_order_id = o.order_id
                        WHERE t.created_on >= o.created_on
                        AND o.order_id = {orderId} and t.status_code=1 order by t.created_on desc limit 1;";
            return TryConvertUtil.ToString(DbUtil.DataManager.IData.ExecuteScalar(sql), "");
            #endregion
        }

        public void CreateDiningOrderTimer(DiningOrderTimerInfo model)
        {
            // Only a running timer (IsStop 0) is checked. An order may hold any number of stopped
            // timers but at most one running active one, and adding a stopped timer skips the
            // check.
            if (model.IsStop == 0)
            {
                ConditionCollection wh = new ConditionCollection(new Condition("StatusCode", 1));
                wh.Add(new Condition("DiningOrderId", model.DiningOrderId));
                wh.Add(new Condition("IsStop", 0));

                bool IsExists = GetRepository<DiningOrderTimerInfo>().IsExists(wh);
                if (IsExists)
                {
                    throw new BusinessException("已存在正在计时中的数据！");
                }

            }

            GetRepository<DiningOrderTimerInfo>().Create(model);

            // The order is loaded only to put its serial number into the log entry.
            var diningOrderInfo = OrderBiz.Instance.GetOrder(model.DiningOrderId);
            OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.AddTimerCharge, new OperationLogViewModelNew()
            {
                Authorizer = ServiceContext.Current.LastOperateAuthorizer,
                Operator = (int)ServiceContext.Current.User.StaffId,
                OperationDetail = $"添加计时方案[{GetTimerChargeOfferNameById(model.TimeChargeOfferId)}]",
                BillId = model.DiningOrderId,
                BillSerial = diningOrderInfo.SerialNumber
            });
        }

        public void ModifyDiningOrderTimer(DiningOrderTimerInfo model)
        {
            // A start later than the end is rejected, while equal times pass. Only the listed
            // columns are updated, so the offer id, order id and status of the stored row stay
            // unchanged.
            if (model.BeginTime > model.EndTime)
            {
                throw new BusinessException("计时开始时间不能大于结账时间");
            }

            GetRepository<DiningOrderTimerInfo>().Update(model, "begin_time,end_time,is_stop,modified_on,modified_by,manual_discount");
        }

        public void Delete(DiningOrderTimerInfo model)
        {
            // Soft delete: status_code 0 hides the row from every lookup in this class, since each
            // one filters on status_code 1.
            string sql = string.Format("UPDATE dining_order_timer SET status_code = 0 WHERE dining_order_timer_id='{0}'", model.DiningOrderTimerId);
            DbUtil.DataManager.IData.ExecuteNonQuery(sql);

            var diningOrderInfo = OrderBiz.Instance.GetOrder(model.DiningOrderId);
            OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.DelTimerCharge, new OperationLogViewModelNew
            {
                Authorizer = ServiceContext.Current.LastOperateAuthorizer,
                Operator = (int)ServiceContext.Current.User.StaffId,
                OperationDetail = $"删除计时方案[{GetTimerChargeOfferNameById(model.TimeChargeOfferId)}]",
                BillId = model.DiningOrderId,
                BillSerial = diningOrderInfo.SerialNumber
            });
        }

        public void StopOrderTimers(long orderId)
        {
            // Marks every timer of the order as stopped, whatever its status_code, and writes no
            // log.
            string sql = $"UPDATE dining_order_timer SET is_stop=1 WHERE dining_order_id={orderId};";

            DbUtil.DataManager.IData.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 套包过期提醒
        /// </summary>
        public void FindPackageExpiredRemind(out List<string> tableNos, out string time)
        {

            // All offers are loaded once so that the ids of each timer are matched in memory.
            List<TimeChargeOfferInfo> offerList = TimeChargeOfferBiz.Instance.FindTimeChargeOfferList();
            List<string> _tableNos = new List<string>();
            string _time = "";
            #region 查询未结单点酒的订单
            // Selects running active timers on orders with order_status 1 together with their
            // table name. The join to dining_table is a left join, so a timer whose table row is
            // missing is still returned.
            string sql = @"SELECT ot.dining_order_id,dt.table_name,ot.begin_time,ot.time_charge_offer_id FROM `dining_order_timer` ot
                        LEFT JOIN dining_order o ON ot.dining_order_id=o.order_id
                        LEFT JOIN `dining_table` dt ON dt.dining_table_id=o.dining_table_id
                        WHERE ot.status_code=1 AND ot.is_stop=0 and o.order_status=1";
            DataTable dtOt = DbUtil.DataManager.IData.ExecuteDataTable(sql, false);
            // A begin_time that cannot be converted falls back to DateTime.MaxValue.
            if (dtOt != null && dtOt.Rows.Count > 0)
            {
                //继续循环  并判断该派单是否包含了特殊的计时方案（第2步计时时长小时1,指定得小时后提醒过期，立即提醒）
                dtOt.AsEnumerable().Select(x => new { OrderId = TryConvertUtil.ToInt(x["dining_order_id"]), TableName = TryConvertUtil.ToString(x["table_name"]), BeginTime = TryConvertUtil.ToDateTime(x["begin_time"], DateTime.MaxValue), TimeChargeOfferId = TryConvertUtil.ToString(x["time_charge_offer_id"]) }).ToList()
                 .ForEach((x) =>
                 {
                     if (!string.IsNullOrEmpty(x.TimeChargeOfferId))
                     {
                         // Each comma-separated piece is turned into an offer id through
                         // TryConvertUtil.ToInt.
                         List<int> offerIds = x.TimeChargeOfferId.Split(",").Select(z => TryConvertUtil.ToInt(z)).ToList();

                         if (offerIds != null && offerIds.Count > 0)
                         {
                             //接着判断该桌单是否触发过期
                             offerIds.ForEach(offer =>
                             {
                                 TimeChargeOfferInfo model = offerList.Find(z => z.TimeChargeOfferId == offer);

                                 if (model != null)
                                 {
                                     // PackageSetting JSON is read into an anonymous shape with
                                     // three integer fields; the template values of 1 only fix the
                                     // types.
                                     var d = JsonConvert.DeserializeAnonymousType(model.PackageSetting, new { EnablePackageExpiredRemind = 1, BasicBurningTime = 1, PackageExpiredRemindTime = 1 });

                                     if (d != null && d.EnablePackageExpiredRemind == 1)
                                     {
                                         //判断是否触发
                                         var endTime = x.BeginTime.AddHours(d.BasicBurningTime).ToString("yyyy-MM-dd HH:mm");

                                         // The package ends BasicBurningTime hours after
                                         // BeginTime, and the reminder fires when now plus
                                         // PackageExpiredRemindTime minutes equals that end,
                                         // compared to the minute. For example, a start at 18:00
                                         // with 3 hours and 15 minutes gives an end of 21:00, and
                                         // the reminder matches only during the minute 20:45. A
                                         // caller that checks less often than once a minute can
                                         // miss it.
                                         var curTime = DateTime.Now.AddMinutes(d.PackageExpiredRemindTime).ToString("yyyy-MM-dd HH:mm");

                                         if (curTime == endTime)
                                         {
                                             // Every matched table shares one time, the last
                                             // minute matched. A table is added once for each
                                             // triggering offer and for each of its timers.
                                             _time = TryConvertUtil.ToDateTime(curTime).ToString("HH:mm");
                                             _tableNos.Add(x.TableName);
                                         }
                                     }
                                 }
                             });
                         }
                     }
                 });
            }
            #endregion

            // With no match the caller gets an empty list and an empty string.
            tableNos = _tableNos;
            time = _time;

        }


        /// <summary>
        /// 根据计时方案id串获取名称
        /// </summary>
        /// <param name="diningOrderTimerOfferId">计时方案id  多个用,分割</param>
        /// <returns></returns>
        public string GetTimerChargeOfferNameById(string diningOrderTimerOfferId)
        {
            // Empty or null input returns an empty string, and a single id with no matching offer
            // returns null through the ?. operator. For several ids, unknown ids are dropped and
            // names follow the order of the offer list, not the id string. For example, "3,1"
            // gives "A,C" when the list holds offer 1 "A" before offer 3 "C".
            string offerName = "";
            if (!string.IsNullOrEmpty(diningOrderTimerOfferId))
            {
                List<TimeChargeOfferInfo> offerList = TimeChargeOfferBiz.Instance.FindTimeChargeOfferList();
                if (diningOrderTimerOfferId.Contains(","))
                {
                    List<int> offerIds = diningOrderTimerOfferId.Split(',').Select(x => TryConvertUtil.ToInt(x)).ToList();
                    offerName = string.Join(",", offerList.FindAll(x => offerIds.Contains(x.TimeChargeOfferId)).Select(x => x.OfferName).ToList());
                }
                else
                {
                    offerName = offerList.Find(x => x.TimeChargeOfferId == TryConvertUtil.ToInt(diningOrderTimerOfferId))?.OfferName;
                }

            }
            return offerName;
        }
    }
}
