/*
 * ConsumptionBiz is a lazily created singleton that reads and writes consumption records, stored
 * in the consumption table and its consumption_history twin, and the dining orders that point at
 * them through ConsumptionId. It works either through raw SQL on DataManager.IData or through
 * GetRepository. Writes that go through UpdateConsumption or CreateConsumption first pass the
 * amounts through EncodAmount and then may queue a SynConsumptionDataBiz record. Many lookups try
 * the main tables first and fall back to the history tables. GetConsumptionSource calls InitOrder
 * for each related order and bundles the orders with the consumption, its payments and its member
 * trade. Multi-step changes run inside DataManager transactions or an XA transaction from DbUtil.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// Stateless apart from the shared singleton, so every caller works on the same instance and
    /// passes all data in as arguments.
    /// </summary>
    public class ConsumptionBiz : BaseBiz
    {
        /// <summary>
        /// Lock target used only while the singleton is first created.
        /// </summary>
        private static object obj = new object();
        /// <summary>
        /// Holds the single shared instance and stays null until Instance is first read.
        /// </summary>
        private static ConsumptionBiz _instance = null;

        /// <summary>
        /// The constructor is private, so the only way to get an instance is the Instance property.
        /// </summary>
        private ConsumptionBiz()
        {
        }

        /// <summary>
        /// 实例
        /// </summary>
        public static ConsumptionBiz Instance
        {
            // Double-checked locking: the outer null test skips the lock once the instance exists.
            // The inner test stops two threads that both passed the outer test from each building
            // an instance.
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new ConsumptionBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// 对金额对象进行编码
        /// </summary>
        public static void EncodAmount(ConsumptionInfo order)
        {
            // When Consts.EncodeAmt is off, the model's amounts are left exactly as given.
            if (!Consts.EncodeAmt) return;
            // Each of the thirteen amount properties is overwritten in place with the result of
            // emmmmm.tommmme. The caller's object is changed, and calling this twice on the same
            // object applies the function twice.
            order.DiscountAmount = emmmmm.tommmme(order.DiscountAmount);
            order.DishOrgSaleAmount = emmmmm.tommmme(order.DishOrgSaleAmount);
            order.DishSaleAmount = emmmmm.tommmme(order.DishSaleAmount);
            order.MemberPreferentialAmount = emmmmm.tommmme(order.MemberPreferentialAmount);
            order.PresentAmount = emmmmm.tommmme(order.PresentAmount);
            order.SpecialPreferentialAmount = emmmmm.tommmme(order.SpecialPreferentialAmount);
            order.NeedPayAmount = emmmmm.tommmme(order.NeedPayAmount);
            order.ConsumptionAmount = emmmmm.tommmme(order.ConsumptionAmount);
            order.PreferentialAmount = emmmmm.tommmme(order.PreferentialAmount);
            order.OriginalPayMoney = emmmmm.tommmme(order.OriginalPayMoney);
            order.Money = emmmmm.tommmme(order.Money);
            order.InvoiceMoney = emmmmm.tommmme(order.InvoiceMoney);
            order.SaleIncome = emmmmm.tommmme(order.SaleIncome);
        }

        /// <summary>
        /// 获取当前营业所有消费单
        /// </summary>
        public List<ConsumptionInfo> GetCurrentConsumptions()
        {
            // Reads only the main consumption table, keeping rows whose consumption_status is 99
            // and status_code is 1.
            string sql = "SELECT * FROM consumption c WHERE   c.`consumption_status`=99 AND c.`status_code`=1";

            return GetRepository<ConsumptionInfo>().ListModelBySql(sql);
        }

        /// <summary>
        /// 获取当前营业扫吧付订单设置
        /// </summary>
        public List<ConsumptionInfo> GetScanbarPayImportConsumptions()
        {
            // The join yields one row per matching order, so DISTINCT collapses them back to one
            // row per consumption. A consumption is kept when at least one of its orders has an
            // order_source outside 4, 5 and 7. Under SQL NOT IN rules, an order whose source is
            // NULL does not count.
            string sql = @" SELECT DISTINCT c.* FROM consumption c
INNER JOIN dining_order o ON c.consumption_id = o.consumption_id
WHERE c.consumption_status = 99 AND c.status_code = 1 AND o.order_source NOT IN(4, 5, 7);";

            return GetRepository<ConsumptionInfo>().ListModelBySql(sql);
        }

        /// <summary>
        /// 获取消费单
        /// </summary>
        public ConsumptionInfo Get(long consumptionId)
        {
            // Zero and negative ids return null without touching the database.
            if (consumptionId <= 0) return null;
            return GetRepository<ConsumptionInfo>().GetModel(consumptionId);
        }

        /// <summary>
        /// 消费单是否使用会员折扣
        /// </summary>
        public bool IsUseMemberDiscount(long consumptionId)
        {
            // True only when the scalar read for this id converts to the integer 1. Every other
            // value gives false.
            return
                TryConvertUtil.ToInt(
                    DataManager.IData.ExecuteScalar(
                        string.Format("SELECT is_use_member_discount FROM consumption WHERE consumption_id = {0}",
                            consumptionId))) == 1;
        }

        /// <summary>
        /// 查找
        /// </summary>
        public List<ConsumptionCouponDetailInfo> FindConsumptionCoupons(long consumptionId)
        {
            // Only coupon detail rows with status_code 1 are returned. An id with none gives an
            // empty list.
            return
                GetRepository<ConsumptionCouponDetailInfo>().ListModelBySql(
                    string.Format("SELECT * FROM consumption_coupon_detail WHERE consumption_id = {0} AND status_code=1",
                        consumptionId));
        }

        /// <summary>
        /// 获取消费单（优先从主表中获取，如不存在则从历史表中获取。）
        /// </summary>
        public ConsumptionInfo GetFromHistory(long consumptionId)
        {
            // Non-positive ids return null before any query.
            if (consumptionId <= 0) return null;
            // Reads only the history table. Callers that want the main table first, such as
            // GetConsumptionSource, call Get before this.
            var info = GetRepository<ConsumptionHistoryInfo>().GetModel(consumptionId);

            if (info == null)
            {
                return null;
            }

            // The history row is copied into a ConsumptionInfo, so callers get the same type as a
            // main-table read.
            return ObjectCopyUtil.CopyFrom<ConsumptionHistoryInfo, ConsumptionInfo>(info);
        }

        /// <summary>
        /// 修改营业市别
        /// </summary>
        /// <param name="isTran">是否使用事务</param>
        /// <param name="consumption">消费单</param>
        /// <param name="businessTimespan">营业市别</param>
        public void ModifyBusinessTimespan(bool isTran, ConsumptionInfo consumption, BusinessTimespanInfo businessTimespan)
        {
            // Does nothing when either argument is null or the timespan id is not positive.
            if (consumption == null || businessTimespan == null || businessTimespan.BusinessTimespanId <= 0) return;
            // The orders are loaded before any transaction starts, so the update loop below works
            // on this snapshot.
            var orders = OrderBiz.Instance.GetOrderByConsumptionId(consumption.ConsumptionId);
            try
            {
                // When isTran is false, no transaction is begun, committed or rolled back here,
                // and the statements run in whatever scope the caller has.
                if (isTran)
                    DataManager.BeginTransaction();
                // The values are written as quoted strings. MySQL converts them back to numbers
                // when comparing and storing.
                string sql = string.Format("UPDATE consumption SET business_timespan_id = '{0}' WHERE consumption_id = '{1}'", new object[] { businessTimespan.BusinessTimespanId, consumption.ConsumptionId });
                DataManager.IData.ExecuteNonQuery(sql);
                // Each order of the consumption gets the new timespan, writing only the
                // BusinessTimespanId field.
                orders.ForEach((o) =>
                {
                    o.BusinessTimespanId = businessTimespan.BusinessTimespanId;
                    OrderBiz.Instance.UpdateOrder(o, "BusinessTimespanId");
                });
                // The POS operation log is written before the commit, so it is rolled back
                // together with the data changes.
                OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.ChangeConsumptionBusiessTimespan, new OperationLogViewModelNew
                {
                    BillId = consumption.ConsumptionId,
                    BillSerial = consumption.SerialNumber,
                    OperationDetail = "修改营业市别 => " + businessTimespan.Name,
                });
                if (isTran)
                    DataManager.CommitTransaction();
                // The business log is written only after the commit succeeds.
                LogUtil.WriteBizLog(string.Format("消费单ID:{0},修改营业市别,市别[id:{1},名称:{2}]",
                    consumption.ConsumptionId, businessTimespan.BusinessTimespanId, businessTimespan.Name));
            }
            catch (Exception ex)
            {
                // Failures are logged and, with isTran, rolled back. The exception is not
                // rethrown, so the method returns normally either way.
                LogUtil.Error("修改市别异常", ex);
                if (isTran)
                    DataManager.RollbackTransaction();
            }
        }

        /// <summary>
        /// 更新消费积分
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <param name="score"></param>
        public void UpdateScore(long consumptionId, int score)
        {
            // Overwrites the stored score with the given value. A missing id updates no rows and
            // raises nothing.
            string sql = string.Format("UPDATE consumption SET score={0} WHERE consumption_id={1}", score, consumptionId);
            DataManager.IData.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 检测订单是否存在重算
        /// </summary>
        public bool IsReSettleByOrderId(long diningOrderId)
        {
            // Ids below 1 are treated as never recalculated.
            if (diningOrderId < 1)
                return false;
            var orderInfo = OrderBiz.Instance.GetOrder(diningOrderId);
            // A missing order or a RepaymentCount below 1 gives false. Any order that gets past
            // this line has RepaymentCount of at least 1, so the result is true.
            if (orderInfo == null || orderInfo.RepaymentCount < 1) return false;
            //大于0说明此订单已被重算.
            if (orderInfo.RepaymentCount > 0)
                return true;
            return false;
        }

        /// <summary>
        /// 预结
        /// </summary>
        public void PreparePayment(long[] orderIds, bool isPrepare)
        {
            // A null or empty id array leaves everything unchanged.
            if (orderIds == null || orderIds.Length == 0) return;
            // isPrepare true moves orders to Bill; false moves them back to Take.
            DiningOrderStatus newStatus = isPrepare ? DiningOrderStatus.Bill : DiningOrderStatus.Take;
            try
            {
                // All orders share one transaction, so one failing order undoes the changes
                // already made to the others.
                DataManager.BeginTransaction();
                Array.ForEach(orderIds, id =>
                {
                    // Ids with no order are skipped silently.
                    var order = OrderBiz.Instance.GetOrder(id);
                    if (order != null)
                    {
                        // An Over order aborts the whole batch. The catch below rolls back and
                        // rethrows this exception.
                        if (order.OrderStatus == (int)DiningOrderStatus.Over)
                            throw new BusinessException("订单已结账，无法预结");
                        //更新桌台状态
                        TableStatusMappingBiz.Instance.UpdateTableStatus(id, order.DiningTableId
                            , TableStatusMappingBiz.Instance.GetDiningTableStatusTypeByDiningOrderStatus(newStatus));
                        order.OrderStatus = (int)newStatus;
                        // The WeChat ordering setting is re-read for every order. When it is not
                        // "0", the consumption's SyncStatus is reset to 0 through the two-argument
                        // UpdateConsumption.
                        if (SystemBusinessStateBiz.Instance.GetValue(SystemBusinessStateBiz.BusinessStateKey.HasOpenWxOrderDish) != "0")//如果开启微信点菜就更新下，让中间件处理订单
                        {
                            var consumption = new ConsumptionInfo()
                            {
                                ConsumptionId = order.ConsumptionId,
                                SyncStatus = 0,
                            };
                            Instance.UpdateConsumption(consumption, "SyncStatus");
                        }
                        // The table status mapping is changed before the order itself. Both
                        // changes sit in the same transaction.
                        OrderBiz.Instance.UpdateOrder(order, "OrderStatus");
                    }
                });
                DataManager.CommitTransaction();
            }
            catch (Exception ex)
            {
                // Any failure is logged, rolled back and then rethrown to the caller.
                LogUtil.Error("处理预结发生异常", ex);
                DataManager.RollbackTransaction();
                throw ex;
            }
        }

        /// <summary>
        /// 创建预结记录
        /// </summary>
        /// <param name="consumption">消费单</param>
        /// <param name="type">操作类型</param>
        public void CreatePreSettleLog(ConsumptionInfo consumption, PreSettleLogType type)
        {
            // Snapshots the whole consumption as JSON under a new SnowFlake id. A missing service
            // context or user records 0 as creator and authorizer.
            ConsumptionPreSettleLogInfo log = new ConsumptionPreSettleLogInfo
            {
                ConsumptionPreSettleId = SnowFlakeUtil.GetId(),
                ConsumptionData = JsonConvert.SerializeObject(consumption),
                ConsumptionId = consumption.ConsumptionId,
                CreatedBy = (int)(ServiceContext.Current?.User?.StaffId ?? 0),
                CreatedOn = RMSDateTime.Now,
                Authorizer = ServiceContext.Current?.LastOperateAuthorizer ?? 0,
                OperationType = (int)type
            };
            GetRepository<ConsumptionPreSettleLogInfo>().Create(log);
        }

        /// <summary>
        /// 修改
        /// </summary>
        public void UpdateConsumption(ConsumptionInfo model)
        {
            // Amounts are encoded before saving, which also changes the caller's model.
            EncodAmount(model);
            GetRepository<ConsumptionInfo>().Update(model);
            // A sync record is queued only when the model's SyncStatus equals SyncStatus.No and
            // either WeChat ordering is on (setting not "0") or the consumption status is Over.
            if (model.SyncStatus == (int)SyncStatus.No)
            {
                if (SystemBusinessStateBiz.Instance.GetValue(SystemBusinessStateBiz.BusinessStateKey.HasOpenWxOrderDish) != "0" || model.ConsumptionStatus == (int)ConsumptionStatusType.Over)//如果开启微信点菜就更新下，让中间件处理订单
                {
                    SynConsumptionDataBiz.Instance.Create(model.ConsumptionId);
                }
            }
        }

        /// <summary>
        /// Unlike the update paths, creation queues a sync record unconditionally after the row is
        /// written.
        /// </summary>
        public void CreateConsumption(ConsumptionInfo model)
        {
            // EncodAmount runs before Create, so the stored amounts and the caller's model both
            // hold the encoded values.
            EncodAmount(model);
            GetRepository<ConsumptionInfo>().Create(model);
            SynConsumptionDataBiz.Instance.Create(model.ConsumptionId);
        }

        /// <summary>
        /// 查找历史记录同步数量
        /// </summary>
        public int GetHistorySyncCount(DateTime businessDate)
        {
            // Counts history rows of one business date, formatted as yyyy-MM-dd, whose sync_status
            // is 0. The second argument 0 is the fallback passed to TryConvertUtil.ToInt.
            return
                TryConvertUtil.ToInt(
                    DataManager.IData.ExecuteScalar(
                        "SELECT COUNT(*) FROM consumption_history WHERE business_date='" + businessDate.ToString("yyyy-MM-dd") + "' AND sync_status=0"),
                    0);
        }

        /// <summary>
        /// 修改
        /// </summary>
        public void UpdateConsumption(ConsumptionInfo model, string fileds)
        {
            // Only the fields named in fileds are written, but EncodAmount still rewrites every
            // amount on the model object. The sync rule is the same as the single-argument
            // overload.
            EncodAmount(model);
            GetRepository<ConsumptionInfo>().Update(model, fileds);
            if (model.SyncStatus == (int)SyncStatus.No)
            {
                if (SystemBusinessStateBiz.Instance.GetValue(SystemBusinessStateBiz.BusinessStateKey.HasOpenWxOrderDish) != "0" || model.ConsumptionStatus == (int)ConsumptionStatusType.Over)//如果开启微信点菜就更新下，让中间件处理订单
                {
                    SynConsumptionDataBiz.Instance.Create(model.ConsumptionId);
                }
            }
        }

        #region 重算
        /// <summary>
        /// 重算保存
        /// </summary>
        public long SaveRepaymentConsumption(RepaymentConsumptionInfo model)
        {
            // Returns the RepaymentConsumptionId held on the model after Create.
            GetRepository<RepaymentConsumptionInfo>().Create(model);
            return model.RepaymentConsumptionId;
        }

        /// <summary>
        /// 重算保存支付
        /// </summary>
        public void SaveRepaymentConsumptionPay(List<RepaymentConsumptionPayInfo> list)
        {
            // Inserts the whole payment list in one repository call.
            GetRepository<RepaymentConsumptionPayInfo>().Create(list, false);
        }
        #endregion

        /// <summary>
        /// 创建默认消费单
        /// </summary>
        public ConsumptionInfo CreateDefaultConsumption(string serialNum, long consumptionId, int businessTimespanId, OrderPropertyType orderPropertyType)
        {
            // Builds the object without saving it. ServiceContext.Current, its User and its
            // RequestTerminal must be non-null, or a NullReferenceException is thrown. New
            // consumptions start in Take status with member discount enabled.
            return new ConsumptionInfo()
            {
                ConsumptionId = consumptionId,
                BusinessTimespanId = businessTimespanId,
                BusinessDate = BusinessSettingBiz.Instance.CurrentBusinessDate,
                ConsumptionStatus = (int)ConsumptionStatusType.Take,
                CreatedBy = (int)ServiceContext.Current.User.StaffId,
                CreatedOn = RMSDateTime.Now,
                SyncStatus = (int)SyncStatus.No,
                StatusCode = 1,
                SerialNumber = serialNum,
                TerminalId = ServiceContext.Current.RequestTerminal.TerminalId,
                OrderProperty = (int)orderPropertyType,
                IsUseMemberDiscount = 1
            };
        }

        /// <summary>
        /// 根据消费来源
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <returns></returns>
        public ConsumptionSourceDTO GetConsumptionSourceByConsumptionId(long consumptionId)
        {
            // ExecuteScalar returns the first order found on the main table. Only when that gives
            // no positive id is the history table tried. null means neither table has an active
            // order.
            var sql = "SELECT order_id FROM dining_order WHERE status_code=1 AND consumption_id=" + consumptionId;
            long orderId = TryConvertUtil.ToLong(DataManager.IData.ExecuteScalar(sql), 0);
            if (orderId <= 0)
            {
                sql = "SELECT order_id FROM dining_order_history  WHERE status_code=1 AND consumption_id=" + consumptionId;
                orderId = TryConvertUtil.ToLong(DataManager.IData.ExecuteScalar(sql), 0);
                if (orderId <= 0)
                {
                    return null;
                }
            }
            return GetConsumptionSource(orderId);
        }

        /// <summary>
        /// 修正单据状态(实际不会关联 为了数据正确性补)
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <returns></returns>
        public void RepairConsumptionStatus(long consumptionId)
        {
            // Changes status_code from 0 to 1 only for a row that matches every condition. Any
            // other row is left unchanged.
            var sql = $@"update consumption set status_code=1 where consumption_id={consumptionId} and status_code=0 and consumption_status=1 and order_property=3";
            DataManager.IData.ExecuteNonQuery(sql);
        }


        /// <summary>
        /// 根据营业日期查询消费单流水号区间
        /// </summary>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public Tuple<long, long> GetConsumptionIdRangeByBusiness(DateTime beginDate, DateTime endDate)
        {
            // BETWEEN includes both dates, and UNION ALL merges both tables before MIN and MAX are
            // taken. With no matching rows, the aggregates still return one row of NULLs, which
            // are passed to ToLong with 0 as the fallback.
            var sql = $@"
SELECT MIN(consumption_id) minConsumption_id,MAX(consumption_id) maxConsumption_id FROM (
SELECT consumption_id FROM consumption WHERE business_date BETWEEN '{beginDate.ToString("yyyy-MM-dd")}' AND '{endDate.ToString("yyyy-MM-dd")}'
UNION ALL
SELECT consumption_id FROM consumption_history WHERE business_date BETWEEN '{beginDate.ToString("yyyy-MM-dd")}' AND '{endDate.ToString("yyyy-MM-dd")}'
)tmp";
            // A null table or no rows gives (0, 0).
            var data = DataManager.IData.ExecuteDataTable(sql, false);
            if (data != null && data.Rows.Count > 0)
            {
                var minConsumption_id = TryConvertUtil.ToLong(data.Rows[0]["minConsumption_id"], 0);
                var maxConsumption_id = TryConvertUtil.ToLong(data.Rows[0]["maxConsumption_id"], 0);
                return new Tuple<long, long>(minConsumption_id, maxConsumption_id);
            }
            return new Tuple<long, long>(0, 0);
        }

        /// <summary>
        /// 根据营业日期查询消费单流水号
        /// </summary>
        /// <param name="businessDate"></param>
        /// <returns></returns>
        public List<long> GetConsumptionIdRangeByBusiness(DateTime businessDate)
        {
            // UNION drops an id that appears in both tables, so each id is listed once.
            var sql = $@"
SELECT consumption_id FROM (
SELECT consumption_id FROM consumption WHERE business_date='{businessDate.ToString("yyyy-MM-dd")}'
UNION
SELECT consumption_id FROM consumption_history WHERE business_date='{businessDate.ToString("yyyy-MM-dd")}'
)tmp";
            var data = DataManager.IData.ExecuteDataTable(sql, false);
            if (data != null && data.Rows.Count > 0)
            {
                // Converts each row's id with 0 as the fallback and returns them in the order the
                // database produced.
                return data.AsEnumerable().Select(x => new { consumption_id = TryConvertUtil.ToLong(x["consumption_id"], 0) }).ToList().Select(x => x.consumption_id).ToList();
            }
            return new List<long>();
        }

        /// <summary>
        /// 根据id区间查询消费单流水号
        /// </summary>
        /// <param name="minConsumptionId"></param>
        /// <param name="maxConsumptionId"></param>
        /// <returns></returns>
        public List<long> GetConsumptionIdRangeById(long minConsumptionId, long maxConsumptionId)
        {
            // Both bounds are inclusive, and ids present in both tables appear once because of
            // UNION.
            var sql = $@"
SELECT consumption_id FROM (
SELECT consumption_id FROM consumption WHERE consumption_id BETWEEN {minConsumptionId} AND {maxConsumptionId}
UNION
SELECT consumption_id FROM consumption_history WHERE consumption_id BETWEEN {minConsumptionId} AND {maxConsumptionId}
)tmp";
            var data = DataManager.IData.ExecuteDataTable(sql, false);
            if (data != null && data.Rows.Count > 0)
            {
                // A null or empty result gives an empty list, never null.
                return data.AsEnumerable().Select(x => new { consumption_id = TryConvertUtil.ToLong(x["consumption_id"], 0) }).ToList().Select(x => x.consumption_id).ToList();
            }
            return new List<long>();
        }

        /// <summary>
        /// 消费来源
        /// </summary>
        public ConsumptionSourceDTO GetConsumptionSource(long orderId)
        {
            // The main order starts empty, so InitOrder loads it, including from history. Because
            // getHistory is true, InitOrder does not move it to the current business date.
            var mainOrder = new DiningOrder();
            InitOrder(orderId, ref mainOrder, true, true, true);
            // Related orders include the main order itself. It is added first, and the loop skips
            // its id to avoid a duplicate.
            var orders = OrderBiz.Instance.FindRelationOrders(mainOrder.Order);
            var sourceOrders = new List<DiningOrder>();
            sourceOrders.Add(mainOrder);
            if (orders.Count > 1)
            {
                foreach (var order in orders)
                {
                    if (order.OrderId != mainOrder.Order.OrderId)
                    {
                        // Setting tempOrder.Order before InitOrder lets InitOrder reuse the loaded
                        // order instead of fetching it again.
                        var tempOrder = new DiningOrder();
                        tempOrder.Order = order;
                        InitOrder(order.OrderId, ref tempOrder, true, true, true);
                        sourceOrders.Add(tempOrder);
                    }
                }
            }

            var isHistory = false;
            // The consumption is looked up in the main table first and then in history. When
            // neither has it, MessageException stops the whole call.
            var consumption = Instance.Get(mainOrder.Order.ConsumptionId);
            if (consumption == null)
            {
                consumption = Instance.GetFromHistory(mainOrder.Order.ConsumptionId);
                if (consumption == null)
                {
                    throw new MessageException("获取消费单失败，可能是因为脏数据造成！");
                }
                isHistory = true;
            }

            // Payments come from whichever table the consumption was found in, so the two stay
            // consistent.
            var payments = new List<ConsumptionPaymentInfo>();
            //优先从主表中获取，如不存在则从历史表中获取。
            if (!isHistory)
            {
                payments =
                    ConsumptionPaymentBiz.Instance.GetByConsumptionId(mainOrder.Order.ConsumptionId, false);
            }
            else
            {
                payments =
                    ConsumptionPaymentBiz.Instance.GetByConsumptionIdFromHistory(mainOrder.Order.ConsumptionId, false);
            }
            //交易记录
            var tradeLog = ConsumptionMemberTradeBiz.Instance.GetByConsumptionId(consumption.ConsumptionId);
            var listTradeLog = new List<ConsumptionMemberTradeInfo>();
            if (tradeLog != null)
            {
                listTradeLog.Add(tradeLog);
            }
            // Orders sharing a BookOrderId keep only the first occurrence's BookAmount; later ones
            // are zeroed so the booking amount is counted once. Example: BookOrderIds 7, 7, 0, 0
            // leave amounts on the first and third orders and zero the second and fourth.
            var visitedPrepareOrdersList = new List<int>();
            foreach (var order in sourceOrders)
            {
                if (!visitedPrepareOrdersList.Contains(order.BookOrderId))
                {
                    visitedPrepareOrdersList.Add(order.BookOrderId);
                }
                else
                {
                    order.BookAmount = 0;
                }

            }
            return new ConsumptionSourceDTO
            {
                ConsumptionInfo = consumption,
                MainOrder = mainOrder,
                Orders = sourceOrders,
                Payments = payments,
                ListMemberTrade = listTradeLog
            };
        }
        #region 底层公用方法：初始化订单信息

        /// <summary>
        /// 初始化订单信息
        /// <paramref name="getHistory">将检查历史表中是否包含此订单</paramref>
        /// </summary>
        public void InitOrder(long orderId, ref DiningOrder order, bool getHistory, bool needGetDish, bool getBookAmount)
        {
            //获取订单信息
            if (order.Order == null)
            {
                // The order is loaded only when the caller has not supplied one, and the lookup
                // includes the history table.
                order.Order = OrderBiz.Instance.GetOrderIncludeHistory(orderId);
            }
            // A missing order throws instead of returning partial data.
            if (order.Order == null)
            {
                throw new MessageException("订单状态已发生变化，请刷新！");
            }
            // With getHistory false, an order from an earlier business date is moved to the
            // current date. Its consumption's BusinessDate is moved too, and SyncStatus is set to
            // No.
            if (!getHistory && !BusinessSettingBiz.IsCurBizDate(order.Order.BusinessDate))
            {
                order.Order.BusinessDate = BusinessSettingBiz.Instance.CurrentBusinessDate;
                OrderBiz.Instance.UpdateOrder(order.Order, "BusinessDate");
                var newConsumptionInfo = new ConsumptionInfo()
                {
                    ConsumptionId = order.Order.ConsumptionId,
                    BusinessDate = order.Order.BusinessDate,
                    SyncStatus = (int)SyncStatus.No
                };
                // This update goes through EncodAmount and the sync rule, so a sync record may be
                // queued.
                UpdateConsumption(newConsumptionInfo, "BusinessDate,SyncStatus");
            }

            //餐台
            if (order.Order.OrderStatus == (int)DiningOrderStatus.Over || order.Order.OrderProperty != (int)OrderPropertyType.Normal)
            {
                // Over orders and non-Normal orders get a table view built from the table record.
                // Other orders take the view from FindDiningOrderViewModelByOrderId.
                var dt = TableBiz.Instance.GetDiningTableById(order.Order.DiningTableId);
                DiningTableTypeInfo disinggTableTyle = new DiningTableTypeInfo();
                if (dt != null)
                {
                    // The table type is looked up only when the table still exists.
                    disinggTableTyle = TableTypeBiz.Instance.FindDiningTableTypeById(dt.DiningTableTypeId);
                }
                //for the table maybe had been delete by someone.
                if (disinggTableTyle == null)
                {
                    // A null type lookup is replaced with an empty type so the name assignment
                    // below cannot fail.
                    disinggTableTyle = new DiningTableTypeInfo();
                }
                // When the table record is missing, name and serial are empty and the ids are 0.
                var dtVM = new DiningTableViewModel();
                dtVM.OrderId = order.Order.OrderId;
                dtVM.OrderSerialNumer = order.Order.SerialNumber;
                dtVM.VirtualTableSerial = order.Order.VirtualTableSerial;
                dtVM.Waiter = order.Order.Waiter;
                dtVM.WaiterName = UserBiz.Instance.GetLoginNameById(order.Order.Waiter);
                dtVM.WholeBillId = order.Order.WholeBillId;
                dtVM.TableName = (dt == null ? string.Empty : dt.TableName);
                dtVM.TableSerial = (dt == null ? string.Empty : dt.TableSerial);
                dtVM.DiningTableId = (dt == null ? 0 : dt.DiningTableId);
                dtVM.DiningTableTypeId = (dt == null ? 0 : dt.DiningTableTypeId);
                dtVM.DiningTableTypeName = disinggTableTyle.TypeName;
                dtVM.PeopleNum = order.Order.PeopleNum;
                dtVM.FloorSettingId = dt?.FloorId ?? 0;
                //虚拟单名称特殊处理下，名称显示为已点单，序号显示taleSerial
                if (order.Order.VirtualTableSerial > 0)
                {
                    // A virtual serial is appended to the name, for example table "A1" with serial
                    // 2 becomes "A1-2".
                    dtVM.TableName += "-" + order.Order.VirtualTableSerial;
                }
                order.Table = dtVM;
            }
            else
            {
                order.Table = OrderBiz.Instance.FindDiningOrderViewModelByOrderId(orderId);
            }
            // A missing table view is logged, not thrown. order.Table stays null, so callers must
            // handle that.
            if (order.Table == null)//记录一个错误日志，桌台列表没找到。
            {
                LogUtil.Error(string.Format("订单id:{0}没有餐台信息,请检查桌台状态映射信息", orderId));
            }

            #region 菜品
            if (needGetDish)
            {
                // History lookups pass the order's business date. Otherwise DateTime.MinValue is
                // passed as the date.
                order.Dishes = OrderBiz.Instance.GetOrderDishesByOrderId(orderId, (getHistory ? order.Order.BusinessDate : DateTime.MinValue));
            }
            else
            {
                // When dishes are not requested, an empty list is set so callers never see null
                // dishes.
                order.Dishes = new List<OrderDishViewModel>();
            }
            #endregion

            #region 订单计时
            // Timers and the time-charge offer are loaded for every order, including history.
            order.OrderTimers = DiningOrderTimerBiz.Instance.GetOrderTimeIncludeHistory(order.Order.OrderId);

            order.TimeChargeOfferId = DiningOrderTimerBiz.Instance.FindTimeChargeOfferByOrderId(order.Order.OrderId);
            #endregion
        }

        #endregion

        /// <summary>
        /// 会员无积分退出
        /// </summary>
        public void UnUseMemberCardInTrans(long orderId)
        {
            // Wraps UnUseMemberCard in an XA transaction from DbUtil.
            TransactionManager tx = DbUtil.GetTransactionManager();
            try
            {
                tx.XAStart();
                UnUseMemberCard(orderId);
                tx.XACommit();
            }
            catch (Exception ex)
            {
                // On failure the connection pools are cleared with the exception before the
                // rollback, and the exception is rethrown.
                DbUtil.ClearPools(ex);
                tx.XARollback();
                throw ex;
            }
        }

        /// <summary>
        /// 会员无积分退出
        /// </summary>
        /// <param name="orderId"></param>
        public void UnUseMemberCard(long orderId)
        {
            // A missing order, a missing consumption, or a consumption with no member card makes
            // this a silent no-op.
            var orderInfo = OrderBiz.Instance.GetOrder(orderId);
            if (orderInfo == null || orderInfo.ConsumptionId <= 0) return;
            var consumption = Get(orderInfo.ConsumptionId);
            if (consumption == null || consumption.MemberCardId <= 0) return;

            // Card, member and score are cleared together, and only those three columns are
            // written. The repository update here does not run EncodAmount or queue a sync record.
            consumption.MemberCardId = 0;
            consumption.MemberId = 0;
            consumption.Score = 0;
            GetRepository<ConsumptionInfo>().Update(consumption, "MemberCardId,MemberId,Score");
        }

        /// <summary>
        /// 收银补打，更新消费单的打印次数
        /// </summary>
        /// <param name="consumptionId">消费单Id</param>
        public void IncreasePrintTimesOfCashier(long consumptionId)
        {
            // Ids below 1 are ignored.
            if (consumptionId < 1)
            {
                return;
            }

            // Both statements run. Whichever table holds the row gets print_count raised by one
            // and sync_status set to 0.
            string sql =
                string.Format(@"
Update consumption Set print_count=print_count+1,sync_status=0 Where consumption_id='{0}';
Update consumption_history Set print_count=print_count+1,sync_status=0 Where consumption_id='{0}';",
                    consumptionId);
            // The sync record is queued before the SQL runs.
            SynConsumptionDataBiz.Instance.Create(consumptionId);
            DataManager.IData.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 收银补打，更新消费单的打印次数
        /// </summary>
        /// <param name="orderId">订单Id</param>
        public void IncreasePrintTimesOfCashierByOrderId(long orderId)
        {
            // The order may be current or historical. A missing order throws MessageException.
            DiningOrderInfo order = OrderBiz.Instance.GetOrderIncludeHistory(orderId);
            if (order == null)
            {
                throw new MessageException("更新消费单打印次数失败，订单状态已发生变化。");
            }

            IncreasePrintTimesOfCashier(order.ConsumptionId);
        }

        /// <summary>
        /// 验证消费单单的权限
        /// </summary>
        /// <param name="freeMoney">消费单消费的总金额(原价销售的总金额，包括高于10元(默认)的抹零总额)</param>
        /// <param name="author">权限者</param>
        /// <returns>flag true通过,false 不在权限范围</returns>
        public CheckUserRightResultDTO CheckConsumptionRoleAmount(decimal freeMoney, int author)
        {
            // The result starts as passing. A non-positive amount or authorizer passes without any
            // limit lookup.
            var result = new CheckUserRightResultDTO { flag = true, Message = string.Empty };

            if (freeMoney <= 0 || author <= 0)
            {
                return result;
            }

            var per = RoleBiz.Instance.FindRolePermissionLimitByLoginName(author);
            var todayMoney = 0M;
            BusinessSettingBiz.Instance.GetDiningConfig();

            // A limit counts as active only when above RoleLimitValues.MinusOne. The single-bill
            // limit is checked first and needs no usage query. Its message shows 0.00 as the
            // amount already used on this bill.
            if (per.SingleCutLimit > BLLAssit.RoleLimitValues.MinusOne && freeMoney > per.SingleCutLimit)
            {
                result.flag = false;
                result.Message = "您本单已减免和免单金额为：" + 0.00M.ToFixedStr(2) + "元";
                result.Message += "\n本次减免和免单金额为：" + freeMoney.ToFixedStr(2) + "元";
                result.Message += "\n超过您当前权限可减免和免单的金额为：" + per.SingleCutLimit.ToFixedStr(2) + "元，";
                result.Message += "减免或免单失败！";
                return result;
            }
            var businessDate = BusinessSettingBiz.Instance.CurrentBusinessDate;
            // Daily check: used plus requested must not exceed the limit. Example: limit 200, used
            // 150, request 60 gives 210, so the check fails.
            if (per.DailyCutLimit > BLLAssit.RoleLimitValues.MinusOne)
            {
                todayMoney = RoleBiz.Instance.GetTodayUsedMoney(author, RolePermissionLimitType.Cut);

                if (todayMoney + freeMoney > per.DailyCutLimit)
                {
                    result.flag = false;
                    result.Message = "您今天["
                                     + businessDate.ToString("yyyy-MM-dd") + "日]已减免和免单金额为："
                                     + todayMoney.ToFixedStr(2) + "元";
                    result.Message += "\n本次减免和免单金额为：" + freeMoney.ToFixedStr(2) + "元";
                    result.Message += "\n超过您当前权限可减免和免单的金额为：" + per.DailyCutLimit.ToFixedStr(2) + "元，";

                    result.Message += "减免或免单失败！";
                    return result;
                }
            }
            // Monthly limits of 999999 or more are skipped.
            if (per.MonthlyCutLimit > BLLAssit.RoleLimitValues.MinusOne
                && per.MonthlyCutLimit < 999999M)
            {
                // The same variable now holds the month's usage, and the comparison works like the
                // daily one.
                todayMoney = RoleBiz.Instance.GetMonthUsedMoney(author, RolePermissionLimitType.Cut);

                if (todayMoney + freeMoney > per.MonthlyCutLimit)
                {
                    result.flag = false;
                    result.Message = "您本月["
                                     + businessDate.ToString("yyyy年MM月") + "]已减免和免单金额为："
                                     + todayMoney.ToFixedStr(2) + "元";
                    result.Message += "\n本次减免和免单金额为：" + freeMoney.ToFixedStr(2) + "元";
                    result.Message += "\n超过您当前权限可减免和免单的金额为：" + per.MonthlyCutLimit.ToFixedStr(2) + "元，";
                    result.Message += "减免或免单失败！";
                    return result;
                }
            }
            return result;
        }

        /// <summary>
        /// 通过订单id获取消费单数据
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public ConsumptionInfo GetConsumptionByOrderId(long orderId)
        {
            // Reads the order from the main table only. A missing order or a StatusCode other than
            // 1 throws. The returned consumption can still be null.
            var order = GetRepository<DiningOrderInfo>().GetModel(orderId);

            if (order == null || order.StatusCode != 1) //已经删除
            {
                throw new MessageException("订单状态已发生变化。");
            }
            return GetRepository<ConsumptionInfo>().GetModel(order.ConsumptionId);

        }


        /// <summary>
        /// 数据集转化为消费单集合
        /// </summary>
        /// <returns></returns>
        public List<ConsumptionInfo> GetConsumptionByDataTable(DataTable dt)
        {
            // Maps an already loaded DataTable to models without a query.
            return GetRepository<ConsumptionInfo>().ListModel(dt);
        }

        /// <summary>
        /// 补录发票
        /// </summary>
        /// <param name="invoiceMoney">需补录发票金额</param>
        /// <param name="invoiceRemark">备注</param>
        /// <param name="consumptionId">消费单Id</param>
        public void UpdateConsumptionInvoiceMoney(long consumptionId, decimal invoiceMoney,
            string invoiceRemark)
        {
            // Negative amounts are rejected, and zero is allowed.
            if (invoiceMoney < 0)
            {
                throw new MessageException("补开发票金额不能小于0");
            }


            // Both tables are read. The method throws only when neither holds a row with
            // StatusCode other than 0.
            ConsumptionInfo info = GetRepository<ConsumptionInfo>().GetModel(consumptionId);
            ConsumptionHistoryInfo hisinfo = GetRepository<ConsumptionHistoryInfo>().GetModel(consumptionId);

            if (info == null || info.StatusCode == 0)
            {
                if (hisinfo == null || hisinfo.StatusCode == 0)
                {
                    throw new BusinessException("单据状态已经发生变化,请刷新后在操作!");
                }
            }
            // A partial object carries only the fields to write. The main table is tried first,
            // and the affected row count decides whether history is tried.
            var dInfo = new ConsumptionInfo()
            {
                ConsumptionId = consumptionId,
                InvoiceMoney = invoiceMoney,
                InvoiceRemark = invoiceRemark,
                SyncStatus = (int)SyncStatus.No
            };
            //先更新关账前消费单
            int result = GetRepository<ConsumptionInfo>().Update(dInfo, "InvoiceMoney,InvoiceRemark,SyncStatus");
            // Zero affected rows on the main table leads to the same fields being written to the
            // history row.
            if (result == 0)//如果没有更新成功，目标有可能是已经关账的消费单，再次更新已关账后的消费单
            {
                var historyInfo = new ConsumptionHistoryInfo
                {
                    ConsumptionId = consumptionId,
                    InvoiceMoney = invoiceMoney,
                    InvoiceRemark = invoiceRemark
                };
                GetRepository<ConsumptionHistoryInfo>().
                    Update(historyInfo, "InvoiceMoney,InvoiceRemark,SyncStatus");
            }
        }


        /// <summary>
        /// 根据serialNumber获取关账后的消费单（完结）
        /// </summary>
        /// <param name="serialNumber">单据号码</param>
        /// <returns></returns>
        public ConsumptionInfo GetConsumptionBySerialNumberIncludeHistory(string serialNumber)
        {
            // The serial is escaped with MySqlHelper.EscapeString before it goes into the SQL, and
            // null becomes an empty string.
            var escapedSerialNumber = MySqlHelper.EscapeString(serialNumber ?? string.Empty);
            // UNION merges rows from both tables and drops identical duplicates. FirstOrDefault
            // returns the first row, or null when neither table matches.
            var sql = $@"SELECT * FROM consumption c WHERE c.serial_number='{escapedSerialNumber}'
                        union
                        SELECT * FROM consumption_history c WHERE c.serial_number='{escapedSerialNumber}'
                        ";
            return GetRepository<ConsumptionInfo>().ListModelBySql(sql)
                 .FirstOrDefault();
        }

        /// <summary>
        /// 获取当前营业已完结消费单
        /// </summary>
        /// <returns></returns>
        public List<ConsumptionInfo> GetConsumptionListForBatchModifyBusinessTimespan()
        {
            // Reads the same status filter as GetCurrentConsumptions but keeps only rows whose
            // settlement_log_id is 0, newest bill date first.
            var sql = $@"SELECT * FROM consumption c WHERE c.consumption_status=99 and c.status_code=1 and c.settlement_log_id=0 order by bill_date desc";
            return GetRepository<ConsumptionInfo>().ListModelBySql(sql);
        }

        /// <summary>
        /// 获取消费单的折扣描述
        /// </summary>
        /// <param name="orderList">订单ID</param>
        /// <param name="orderDishList">订单菜品集合</param>
        /// <param name="orderInfo">订单信息</param>
        /// <param name="discountDesc">折扣描述</param>
        /// <param name="conDiscountDesc">消费单折扣描述</param>
        /// <param name="discountSchemeId">定价方案ID</param>
        /// <returns>返回消费单定价方案ID</returns>
        public int GetConsumptionDiscountDesc(List<DiningOrder> orderList, List<OrderDish> orderDishList,
            DiningOrderInfo orderInfo, out string discountDesc, out string conDiscountDesc, int discountSchemeId = 0)
        {
            // Both descriptions start empty, so an unmatched case returns empty text.
            discountDesc = string.Empty;
            conDiscountDesc = string.Empty;
            // Picks order dishes whose dish has IsRateDiscount 1 and whose DishProperty is not 2.
            // Only these feed the consumption-level discount.
            var dishList = DishBiz.Instance.FindAllDishList(true);

            var orderDishIds =
              orderDishList.FindAll(a => a.DishProperty != 2 && dishList.FindAll(b => b.IsRateDiscount == 1).Select(b => b.DishId).Contains(a.DishId)).Select(a => a.OrderDishId).ToArray();

            // consumptionDiscount is a percentage from GetConsumptionDiscount. The next line flags
            // a member coupon offer when any dish has DiscountType 3 or 5, searched in orderList
            // when given and otherwise in orderDishList.
            var consumptionDiscount = GetConsumptionDiscount(orderDishList, orderDishIds);
            //判断是否享受了会员卡的折扣,userOffer为true表示已经享受了会员券。
            var isMemberCouponOffer = orderList == null ? orderDishList.Exists(a => a.DiscountType == 3 || a.DiscountType == 5) : orderList.Exists(a => a.Dishes.Exists(b => b.DiscountType == 3 || b.DiscountType == 5));

            //判断是否是会员双享折扣
            var memberPriceSchemeModels = SpecialPriceSchemeBiz.Instance.MemberPriceSchemes;
            // hasDoubleCoupon is true when some dish's MemberCouponOfferId matches a member scheme
            // with CouponType 1 and IsDoubleDiscount. It later replaces the description with
            // "折上折".
            var hasDoubleCoupon = orderList == null ? memberPriceSchemeModels.Exists(o => orderDishList.Exists(a => a.MemberCouponOfferId == o.PriceScheme.CouponStrategyId && o.PriceScheme.CouponType == 1 && o.PriceScheme.IsDoubleDiscount)) :
                        memberPriceSchemeModels.Exists(o => orderList.Exists(b => b.Dishes.Exists(a => a.MemberCouponOfferId == o.PriceScheme.CouponStrategyId && o.PriceScheme.CouponType == 1 && o.PriceScheme.IsDoubleDiscount)));

            #region 获取当前使用的默认折扣方案

            // A caller value of 0 is replaced with the highest DiscountSchemeId among the dishes.
            // That id is returned at the end.
            if (discountSchemeId == 0)
            {
                discountSchemeId = orderDishList != null && orderDishList.Count > 0
                    ? orderDishList.Max(a => a.DiscountSchemeId)
                    : 0;
            }

            #endregion

            //存在折扣
            if ((orderInfo.Discount < 100 || consumptionDiscount < 100) && isMemberCouponOffer)
            {
                // Reached when the order or consumption discount is below 100 and a member coupon
                // offer applies.
                var useMemberSchemeDesc = false;
                if (orderInfo.UsedMemberDiscount == 1 && orderInfo.MemberCardId > 0)
                {
                    if (orderDishList.Exists(t => t.MemberDiscountAmount > 0 || t.MemberPreferentialAmount > 0))
                    {
                        // The member scheme name is used only when the order uses a member card,
                        // some dish has member discount or member preferential, and no dish has a
                        // normal discount.
                        if (!orderDishList.Exists(t => t.NormalDiscountAmount > 0))//只有将所有菜品的会员折扣均用上才显示会员折扣方案
                        {
                            useMemberSchemeDesc = true;
                            var memberCardInfo = MemberBiz.Instance.GetMemberCardFormDbCache(orderInfo.MemberCardId);
                            if (memberCardInfo != null)
                            {
                                // Among member schemes valid for this card level (or all levels)
                                // on the bill's weekday, or on today's when orderList is null, the
                                // one with the latest AuditTime wins.
                                var powerFulMemberPriceScheme = memberPriceSchemeModels.FindAll(a => (a.PriceScheme.IsAllMemberType ||
                                    a.PriceSchemeMemberTypeMappings.Exists(b => b.MemberTypeId == memberCardInfo.CardLevelId)) &&
                                    a.PriceSchemeWeeks.Exists(b => (int)(orderList == null ? RMSDateTime.Now.DayOfWeek : orderList[0].Order.BillDate.DayOfWeek) == b.WeekDay))
                                    .OrderByDescending(a => a.PriceScheme.AuditTime).FirstOrDefault();
                                if (powerFulMemberPriceScheme != null)
                                {
                                    discountDesc = powerFulMemberPriceScheme.PriceScheme.CouponName;
                                }
                            }
                        }
                    }
                }
                if (!useMemberSchemeDesc)
                {
                    // The "0.##" format drops trailing zeros: Discount 85 gives "8.5折", 90 gives
                    // "9折", and a consumption discount of 87.5 gives "8.75折".
                    discountDesc = ((orderInfo.Discount / 10M)).ToString("0.##") + "折";
                    conDiscountDesc = ((consumptionDiscount / 10M)).ToString("0.##") + "折";
                    // A double-discount scheme on a member order overrides both texts with "折上折".
                    if (orderInfo.UsedMemberDiscount == 1 && orderInfo.MemberCardId > 0 && hasDoubleCoupon)
                    {
                        discountDesc = "折上折";
                        conDiscountDesc = discountDesc;
                    }
                }
            }
            else if (discountSchemeId > 0)//否则存在定价方案，并且商品价格优惠，店折扣为100时只有定价优惠
            {
                // The scheme name comes only from currently valid schemes. An expired id leaves
                // the description empty.
                var schemeInfo = SpecialPriceSchemeBiz.Instance.FindValidPriceScheme().FirstOrDefault(a => a.PriceSchemeId == discountSchemeId);
                if (schemeInfo != null)
                {
                    discountDesc = schemeInfo.SchemeName;
                    if (orderInfo.UsedMemberDiscount == 1 && orderInfo.MemberCardId > 0 && hasDoubleCoupon)
                    {
                        discountDesc = "折上折";
                    }
                }
            }
            else
            {
                //如果菜品中有会员折扣，显示会员折扣方案
                if (orderInfo.UsedMemberDiscount == 1 && orderInfo.MemberCardId > 0
                    && orderDishList.Exists(t => t.MemberDiscountAmount > 0 || t.MemberPreferentialAmount > 0))
                {
                    // Same member scheme choice as above, with an extra filter: schemes that list
                    // PriceSchemeDays must also match one of those entries.
                    var memberCardInfo = MemberBiz.Instance.GetMemberCardFormDbCache(orderInfo.MemberCardId);
                    if (memberCardInfo != null)
                    {
                        var powerFulMemberPriceScheme = memberPriceSchemeModels.FindAll(a => (a.PriceScheme.IsAllMemberType || a.PriceSchemeMemberTypeMappings.Exists(b => b.MemberTypeId == memberCardInfo.CardLevelId))
                            && a.PriceSchemeWeeks.Exists(b => (int)(orderList == null ? RMSDateTime.Now.DayOfWeek : orderList[0].Order.BillDate.DayOfWeek) == b.WeekDay)
                            && (a.PriceSchemeDays == null || a.PriceSchemeDays.Count <= 0 || (a.PriceSchemeDays != null && a.PriceSchemeDays.Count > 0 &&
                            a.PriceSchemeDays.Exists(t => (int)(orderList == null ? RMSDateTime.Now.DayOfWeek : orderList[0].Order.BillDate.DayOfWeek) == t.MonthDay)
                            )))
                            .OrderByDescending(a => a.PriceScheme.AuditTime).FirstOrDefault();
                        if (powerFulMemberPriceScheme != null)
                        {
                            discountDesc = powerFulMemberPriceScheme.PriceScheme.CouponName;
                        }
                    }
                }
                else if (orderInfo.MemberCardId > 0 && orderDishList != null && orderDishList.Exists(t => t.MemberDiscount < 100 && t.MemberCouponOfferId > 0))
                {
                    // Uses the first dish with a coupon offer and looks for a CouponType 1 member
                    // scheme with that strategy id.
                    var couponOfferId = orderDishList.Where(t => t.MemberCouponOfferId > 0).FirstOrDefault().MemberCouponOfferId;
                    var memberPriceScheme = memberPriceSchemeModels.Find(o => couponOfferId == o.PriceScheme.CouponStrategyId && o.PriceScheme.CouponType == 1);
                    if (memberPriceScheme != null)
                        discountDesc = memberPriceScheme.PriceScheme.CouponName;
                }
            }
            // When no separate consumption text was set, it repeats the order text.
            if (string.IsNullOrEmpty(conDiscountDesc))
            {
                conDiscountDesc = discountDesc;
            }
            return discountSchemeId;
        }

        /// <summary>
        /// 根据选择占用的菜品计算消费单的折扣
        /// </summary>
        private decimal GetConsumptionDiscount(List<OrderDish> orderDishList, long[] orderdishids)
        {
            // Defaults to 100, meaning no discount, and an empty id list returns that at once.
            decimal consumptionDiscount = 100M;
            if (orderdishids.Length == 0)
            {
                return consumptionDiscount;
            }
            orderDishList = orderDishList.FindAll(a => orderdishids.Contains(a.OrderDishId));
            var sumAfterDisAmt = orderDishList.Sum(o => o.AfterDiscountAmount);
            // The base is original sale amount minus member, special and other preferential
            // amounts. Example: after-discount sum 85 over a base of 100 gives 85.
            var sumOrderDishAmt = orderDishList.Sum(a => a.DishOrgSaleAmount - a.MemberPreferentialAmount - a.SpecialPreferentialAmount - a.OtherPreferentialAmount);
            // A zero or negative base keeps 100, which avoids dividing by zero.
            if (sumOrderDishAmt > 0)
            {
                consumptionDiscount = sumAfterDisAmt / sumOrderDishAmt * 100;
            }
            return consumptionDiscount;
        }

        /// <summary>
        /// 数据集转化为消费单集合
        /// </summary>
        /// <returns></returns>
        public List<ConsumptionCouponDetailInfo> GetConsumptionCouponsByDataTable(DataTable dt)
        {
            // Maps a loaded DataTable to coupon detail models.
            return GetRepository<ConsumptionCouponDetailInfo>().ListModel(dt);
        }

        /// <summary>
        /// 添加消费单优惠券
        /// </summary>
        /// <param name="info"></param>
        public void AddConsumptionCoupons(ConsumptionCouponDetailInfo info)
        {
            // Inserts one coupon detail row as given.
            GetRepository<ConsumptionCouponDetailInfo>().Create(info);
        }

        /// <summary>
        /// 获取最后一次预结时间
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <returns></returns>
        public DateTime GetLastPreSettleDate(long consumptionId)
        {
            // The newest log is chosen by highest pre-settle id. No log gives DateTime.MinValue.
            var sql = $"SELECT created_on FROM `consumption_pre_settle_log` WHERE consumption_id={consumptionId} ORDER BY `consumption_pre_settle_id` DESC  LIMIT 1";
            return TryConvertUtil.ToDateTime(DataManager.IData.ExecuteScalar(sql), DateTime.MinValue);
        }

        /// <summary>
        /// 获取使用的券数量
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <param name="paymentPatternId"></param>
        /// <returns></returns>
        public int GetUseFixedTicketCount(long consumptionId, int paymentPatternId)
        {
            // IFNULL turns an empty sum into 0, and only active rows with a positive ticket number
            // count.
            var sql = $@"select IFNULL(SUM(fixed_ticket_number),0) as fixed_ticket_number from consumption_payment 
            where consumption_id={consumptionId} and payment_type_id={paymentPatternId} and status_code=1 and fixed_ticket_number>0";
            return TryConvertUtil.ToInt(DataManager.IData.ExecuteScalar(sql));
        }

        /// <summary>
        /// 获取参考价格总额依据最新的
        /// </summary>
        /// <param name="orderDishes"></param>
        /// <returns></returns>
        public decimal GetDishReferencePriceSumAmount(List<OrderDishViewModel> orderDishes)
        {
            // Each dish is priced by its matching DishId and DishPortionsId mapping times DishNum.
            // A dish with no mapping adds 0. Example: price 12 and quantity 3 add 36.
            var dishPortionList = DishBiz.Instance.FindDishPortionsMappingList();

            return orderDishes.Sum(m => (dishPortionList.FirstOrDefault(o => o.DishId == m.DishId && o.DishPortionsId == m.DishPortionsId)?.Price ?? 0) * m.DishNum);
        }
    }

}
