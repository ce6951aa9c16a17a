/*
 * Looks up, inserts and updates JD takeout orders through one shared instance. An order is fetched
 * by its JD order id or by its dining order id and wrapped in a view model. Expected delivery
 * times for a batch of dining orders are read with raw SQL. New orders are inserted inside a
 * transaction after their buyer remark is cleaned, while updates go straight to the repository.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DbUtil = DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business
{
    public class JdTakeoutOrderBiz : BaseBiz
    {
        #region 构造方法
        private static readonly object obj = new object();
        private static JdTakeoutOrderBiz _instance;
        public static JdTakeoutOrderBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new JdTakeoutOrderBiz();
                        }
                    }
                }
                return _instance;
            }

        }
        private JdTakeoutOrderBiz() { }
        #endregion

        /// <summary>
        /// Matches the jd_order_id column and returns null when no row matches. Otherwise it
        /// returns a view model that holds only the order.
        /// </summary>
        public JdTakeoutOrderViewModel GetByJdOrderId(long orderId)
        {
            ConditionCollection cdts = new ConditionCollection();
            cdts.Add(new Condition("jd_order_id", orderId));
            JdTakeoutOrderInfo orderInfo = this.GetRepository<JdTakeoutOrderInfo>().GetModel(cdts);
            if (orderInfo == null) { return null; }

            return new JdTakeoutOrderViewModel()
            {
                Order = orderInfo
            };
        }

        /// <summary>
        /// Works like GetByJdOrderId but matches the DiningOrderId column.
        /// </summary>
        public JdTakeoutOrderViewModel GetByRMSOrderId(long orderId)
        {
            ConditionCollection cdts = new ConditionCollection();
            cdts.Add(new Condition("DiningOrderId", orderId));
            JdTakeoutOrderInfo orderInfo = this.GetRepository<JdTakeoutOrderInfo>().GetModel(cdts);
            if (orderInfo == null) { return null; }

            return new JdTakeoutOrderViewModel()
            {
                Order = orderInfo
            };
        }

        public Dictionary<long, DateTime> QueryDeliveryTimeByIds(List<long> elmTakoutOrderIds)
        {
            #region  获取的IDS不能为空
            // A null or empty id list returns null rather than an empty dictionary, so callers
            // must check for null.
            if (elmTakoutOrderIds == null || elmTakoutOrderIds.Count == 0)
            {
                return null;
            }
            #endregion

            #region  拼接要执行的SQL,查找预计送达时间
            // IsBook is 0 when business_tag contains dj_aging_immediately and 1 otherwise. A null
            // tag also gives 1, because IFNULL turns it into an empty string.
            string sql = @"SELECT dining_order_id AS OrderId,order_pre_end_delivery_time AS DeliveryTime,IF(IFNULL(business_tag, '') LIKE '%dj_aging_immediately%', 0, 1) AS IsBook FROM `jd_takeout_order` WHERE dining_order_id IN (" + string.Join(",", elmTakoutOrderIds) + ")";
            var result = new Dictionary<long, DateTime>();
            DbUtil.DataManager.IData.ExecuteDataTable(sql).AsEnumerable()
                    .Select(dr =>
                    {
                        return new
                        {
                            orderId = TryConvertUtil.ToLong(dr[0]),
                            time = TryConvertUtil.ToDateTime(dr[1]),
                            book = TryConvertUtil.ToInt(dr[2])
                        };
                    }).ToList().ForEach(t =>
                    {
                        // If an id appears in several rows, only the first row read is kept.
                        if (!result.ContainsKey(t.orderId))
                        {
                            // Rows flagged 1 map to Consts.NullDateTime, so only rows carrying the
                            // immediate tag keep their time. For example, a tagged row with time
                            // 12:30 yields 12:30, while an untagged row yields
                            // Consts.NullDateTime.
                            if (t.book == 1)
                            {
                                result[t.orderId] = Consts.NullDateTime;
                            }
                            else
                            {
                                result[t.orderId] = t.time;
                            }
                        }
                    });

            return result;
            #endregion
        }
        public void Create(JdTakeoutOrderViewModel order)
        {
            try
            {
                // The remark is filtered only when it has visible text; null or blank remarks are
                // stored unchanged.
                if (!string.IsNullOrWhiteSpace(order.Order.BuyerRemark))
                {
                    //去掉emoji系列表情等
                    order.Order.BuyerRemark = CommonUtil.FilterEmoji(order.Order.BuyerRemark);
                }
                DbUtil.DataManager.BeginTransaction();
                this.GetRepository<JdTakeoutOrderInfo>().Create(order.Order);
                DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception)
            {
                // A failure in the insert or the commit is rolled back and then rethrown, so the
                // caller still sees the original exception.
                DbUtil.DataManager.RollbackTransaction();
                throw;
            }
        }

        /// <summary>
        /// Does nothing when order is null. Only orderFileds is handed to the repository.
        /// </summary>
        public void Update(JdTakeoutOrderInfo order, string orderFileds, string detailFileds)
        {
            if (order != null)
            {
                this.GetRepository<JdTakeoutOrderInfo>().Update(order, orderFileds);
            }
        }

        public void Update(JdTakeoutOrderViewModel order)
        {
            Update(order.Order, string.Empty, string.Empty);
        }
    }
}
