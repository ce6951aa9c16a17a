/*
 * Reads and writes elm takeout orders, each kept as an order row plus a detail row linked by
 * TakeoutOrderId, through one lazily created shared instance. Both lookups find the order row,
 * either by the platform id or by the linked dining order id, then fetch its detail row. They
 * return the pair only when both rows exist. Create inserts the two rows in one transaction,
 * Update writes whichever part it is given, and QueryDeliveryTimeByIds reads raw rows to map
 * dining order ids to delivery times.
 */
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 饿了么外卖订单管理
    /// </summary>
    public class ElmTakeoutOrderBiz : BaseBiz
    {
        /// <summary>
        /// Shared instance, built on the first read of Instance; the private constructor leaves
        /// Instance as the only way to obtain one.
        /// </summary>
        private static ElmTakeoutOrderBiz _instance = null;

        private static readonly object obj = new object();

        public static ElmTakeoutOrderBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        // Checked again inside the lock because two threads can both pass the
                        // outer check; only the first thread to take the lock creates the
                        // instance.
                        if (_instance == null)
                        {
                            _instance = new ElmTakeoutOrderBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        private ElmTakeoutOrderBiz()
        {
        }

        /// <summary>
        /// 根据饿了么ID获取订单详情
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public ElmOrderViewModel GetByElmOrderId(string orderId)
        {
            var conditions = new ConditionCollection();
            conditions.Add(new Condition("id", orderId));
            // Matches the id column against the platform order id string; GetModel yields null
            // when no row matches, and the method then returns null.
            var model = this.GetRepository<ElmTakeoutOrderInfo>().GetModel(conditions);
            if (model == null) { return null; }

            conditions = new ConditionCollection();
            conditions.Add(new Condition("takeout_order_id", model.TakeoutOrderId));
            // The detail row is found through the order row's TakeoutOrderId, not through the
            // platform id.
            var detail = this.GetRepository<ElmTakeoutOrderDetailInfo>().GetModel(conditions);
            // An order without a detail row counts as not found, so a returned view never has a
            // null Detail.
            if (detail == null) { return null; }

            var view = new ElmOrderViewModel();
            view.Detail = detail;
            view.Order = model;
            return view;
        }

        /// <summary>
        /// 根据RMS订单Id获取订单信息
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public ElmOrderViewModel GetByRMSOrderId(long orderId)
        {
            var conditions = new ConditionCollection();
            // Same two-step lookup as GetByElmOrderId, but the order row is found through its link
            // to the dining order.
            conditions.Add(new Condition("DiningOrderId", orderId));
            var model = this.GetRepository<ElmTakeoutOrderInfo>().GetModel(conditions);
            if (model == null) { return null; }

            conditions = new ConditionCollection();
            conditions.Add(new Condition("takeout_order_id", model.TakeoutOrderId));
            var detail = this.GetRepository<ElmTakeoutOrderDetailInfo>().GetModel(conditions);
            if (detail == null) { return null; }

            var view = new ElmOrderViewModel();
            view.Detail = detail;
            view.Order = model;
            return view;
        }

        /// <summary>
        /// 查询订单预约时间
        /// </summary>
        /// <param name="elmTakoutOrderIds"></param>
        public Dictionary<long, DateTime> QueryDeliveryTimeByIds(List<long> elmTakoutOrderIds)
        {
            // Null or empty input returns null rather than an empty dictionary, so callers must
            // check for null.
            if (elmTakoutOrderIds == null || elmTakoutOrderIds.Count == 0) { return null; }
            // The long ids are joined with commas, e.g. [5, 9] gives IN (5,9).
            var sql = "SELECT dining_order_id,deliverTime,book FROM `elm_takeout_order` " +
                                    "WHERE dining_order_id IN (" + string.Join(",", elmTakoutOrderIds) + ")";
            var d = new Dictionary<long, DateTime>();
            DataManager
                .IData
                .ExecuteDataTable(sql)
                .AsEnumerable()
                .Select(dr => new { orderId = TryConvertUtil.ToLong(dr[0], 0), time = TryConvertUtil.ToDateTime(dr[1], DateTime.MinValue), book = TryConvertUtil.ToInt(dr[2]) })
                .ToList()
                .ForEach(t =>
                {
                    // When several rows share a dining order id, only the first row read is kept.
                    if (!d.ContainsKey(t.orderId))
                    {
                        // A book value of 1 maps to Consts.NullDateTime in place of the stored
                        // deliverTime.
                        if (t.book == 1)
                        {
                            d[t.orderId] = Consts.NullDateTime;
                        }
                        else
                        {
                            d[t.orderId] = t.time;
                        }
                    }
                });

            return d;
        }

        public void Create(ElmOrderViewModel order)
        {
            try
            {
                // Emoji are stripped from the description before it is stored.
                order.Order.Description = CommonUtil.FilterEmoji(order.Order.Description);
                DataManager.BeginTransaction(); //开启事务获取数据库连接对象
                this.GetRepository<ElmTakeoutOrderInfo>().Create(order.Order);
                // The detail takes the TakeoutOrderId read from the order after the order insert,
                // so the order must be created first.
                order.Detail.TakeoutOrderId = order.Order.TakeoutOrderId;
                this.GetRepository<ElmTakeoutOrderDetailInfo>().Create(order.Detail);
                DataManager.CommitTransaction();//提交事务
            }
            catch (Exception)
            {
                // A failure in either insert undoes both, and the exception is rethrown to the
                // caller.
                DataManager.RollbackTransaction();//回滚事务
                throw;
            }
        }

        public void Update(ElmTakeoutOrderInfo order, string orderFileds, ElmTakeoutOrderDetailInfo detail, string detailFileds)
        {
            // Either part may be null and is then skipped; each field string goes to the
            // repository's Update unchanged.
            if (order != null)
            {
                this.GetRepository<ElmTakeoutOrderInfo>().Update(order, orderFileds);
            }
            if (detail != null)
            {
                this.GetRepository<ElmTakeoutOrderDetailInfo>().Update(detail, detailFileds);
            }
        }

        public void Update(ElmOrderViewModel order)
        {
            // Writes both parts with an empty field string each.
            Update(order.Order, string.Empty, order.Detail, string.Empty);
        }
    }
}
