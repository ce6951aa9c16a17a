/*
 * Reads and writes Dy takeout order records as DouyinTakeoutOrderInfo. Lookups by the external
 * order id or by the linked dining order id wrap the record in a DyOrderViewModel, or return null
 * when none is found. Create removes emoji from the remark and inserts inside a transaction that
 * is rolled back and rethrown if the insert fails. Both Update overloads end in a repository
 * update of the order record. QueryDeliveryTimeByIds maps dining order ids to an expected time,
 * using Consts.NullDateTime for booked orders.
 */
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 电商外卖订单
    /// </summary>
    public class DyTakeoutOrderBiz : BaseBiz
    {

        /// <summary>
        /// Lock object for the double-checked creation in Instance.
        /// </summary>
        private static readonly object obj = new object();

        private static DyTakeoutOrderBiz _instance;

        public static DyTakeoutOrderBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new DyTakeoutOrderBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        private DyTakeoutOrderBiz()
        {
        }


        /// <summary>
        /// 根据抖音订单ID获取订单信息
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public DyOrderViewModel GetByDyOrderId(string orderId)
        {
            ConditionCollection collection = new ConditionCollection();
            collection.Add(new Condition("orderId", orderId));
            // Matches on the orderId field, which holds the external order id as a string.
            var order = GetRepository<DouyinTakeoutOrderInfo>().GetModel(collection);
            if (order == null)
            {
                return null;
            }

            return new DyOrderViewModel()
            {
                Order = order
            };
        }

        /// <summary>
        /// 根据堂食订单ID获取订单信息
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public DyOrderViewModel GetByRMSOrderId(long orderId)
        {
            ConditionCollection collection = new ConditionCollection();
            collection.Add(new Condition("DiningOrderId", orderId));
            // Matches on DiningOrderId, the id of the linked dining order.
            var order = GetRepository<DouyinTakeoutOrderInfo>().GetModel(collection);
            if (order == null)
            {
                return null;
            }

            return new DyOrderViewModel()
            {
                Order = order
            };
        }
        /// <summary>
        /// 入库抖音外卖订单
        /// </summary>
        /// <param name="order"></param>
        public void Create(DyOrderViewModel order)
        {
            try
            {
                // Emoji are removed before the insert; this changes the remark on the caller's
                // object.
                order.Order.remark = CommonUtil.FilterEmoji(order.Order.remark);

                // The insert runs in a transaction so that a failure can be rolled back through
                // DataManager.
                DataManager.BeginTransaction();

                GetRepository<DouyinTakeoutOrderInfo>().Create(order.Order);

                DataManager.CommitTransaction();
            }
            catch (Exception)
            {
                DataManager.RollbackTransaction();
                // A bare throw rethrows the original exception with its stack trace after the
                // rollback.
                throw;
            }
        }

        public void Update(DouyinTakeoutOrderInfo order, string orderFileds, string detailFileds)
        {

            //订单部分变化
            if (order != null)
            {
                // A null order is skipped. orderFileds limits which columns are written.
                GetRepository<DouyinTakeoutOrderInfo>().Update(order, orderFileds);
            }
        }
        /// <summary>
        /// 疑似处理的预定时间，disaptime 不准确 
        /// </summary>
        /// <param name="dyTakoutOrderIds"></param>
        /// <returns></returns>
        public Dictionary<long, DateTime> QueryDeliveryTimeByIds(List<long> dyTakoutOrderIds)
        {
            if (dyTakoutOrderIds == null || dyTakoutOrderIds.Count == 0)
            {
                // Returns null, not an empty dictionary, when no ids are given.
                return null;
            }
            // The ids are longs joined by commas. For example, [101, 102] gives IN (101,102).
            string sql = @"SELECT  dining_order_id,sys_expect_time,is_book FROM `douyin_takeout_order` WHERE dining_order_id IN (" + String.Join(",", dyTakoutOrderIds) + ")";
            var dy = DataManager.IData.ExecuteDataTable(sql, false);
            Dictionary<long, DateTime> result = new Dictionary<long, DateTime>();

            // A value that cannot be converted falls back to 0 for the id and DateTime.MinValue
            // for the time.
            dy.AsEnumerable().Select(dr => new
            {
                orderId = TryConvertUtil.ToLong(dr[0], 0L),
                time = TryConvertUtil.ToDateTime(dr[1], DateTime.MinValue),
                isBook = TryConvertUtil.ToInt(dr[2]),
            }).ToList().ForEach(t =>
            {
                // If an id appears on several rows, the first row read decides its entry.
                if (!result.ContainsKey(t.orderId))
                {
                    // When is_book is 1, the entry is Consts.NullDateTime instead of
                    // sys_expect_time.
                    if (t.isBook==1)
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
        }

        public void Update(DyOrderViewModel order)
        {
            // Calls the three-argument Update with empty strings for both field lists.
            Update(order.Order, string.Empty, string.Empty);
        }

    }

}
