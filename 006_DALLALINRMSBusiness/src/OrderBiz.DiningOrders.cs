/*
 * Reads and writes dining order records through generic repositories, choosing between the live
 * order table and the history table. Most queries build a ConditionCollection that keeps only
 * active rows. When a business date is not the current one, or a live lookup finds nothing,
 * history rows are read and copied into DiningOrderInfo, so callers get the same type from either
 * table. Order writes pass each order through EncodAmount before the repository call, and the
 * update overloads funnel into the field-list version. Serial helpers derive the next group or
 * virtual table serial from MAX queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure.ORM;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Business
{
    public partial class OrderBiz : BaseBiz
    {

        /// <summary>
        /// 查询当前账单下的订单
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public List<DiningOrderInfo> FindRelationOrders(DiningOrderInfo info)
        {
            // The list starts empty and is returned as is when info is null, so callers get an
            // empty list rather than null.
            List<DiningOrderInfo> orderList = new List<DiningOrderInfo>();
            if (info != null)
            {
                ConditionCollection cc = new ConditionCollection();
                cc.Add(new Condition("whole_bill_id", info.WholeBillId));
                cc.Add(new Condition("status_code", (int)StatusCodeEnum.Active));
                // The business date picks the table: the current business date reads the live
                // order table, and any other date reads the history table.
                if (BusinessSettingBiz.IsCurBizDate(info.BusinessDate))
                {
                    orderList.AddRange(GetRepository<DiningOrderInfo>().ListModel(cc));
                }
                else
                {
                    this.GetRepository<DiningOrderHistoryInfo>().ListModel(cc).ForEach(o =>
                    {
                        // Each history row is copied into a DiningOrderInfo so both branches
                        // return the same element type.
                        orderList.Add(ObjectCopyUtil.CopyFrom<DiningOrderHistoryInfo, DiningOrderInfo>(o));
                    });
                }
            }
            return orderList;
        }

        /// <summary>
        /// 查询当前账单下的订单
        /// </summary>
        /// <param name="wholeBillId"></param>
        /// <returns></returns>
        public List<DiningOrderInfo> FindRelationOrdersByWholeId(long wholeBillId)
        {
            List<DiningOrderInfo> orderList = new List<DiningOrderInfo>();

            // Unlike FindRelationOrders(info), this overload never looks at the history table,
            // whatever the bill's business date.
            ConditionCollection cc = new ConditionCollection();
            cc.Add(new Condition("whole_bill_id", wholeBillId));
            cc.Add(new Condition("status_code", (int)StatusCodeEnum.Active));
            orderList.AddRange(GetRepository<DiningOrderInfo>().ListModel(cc));

            return orderList;
        }

        public List<DiningOrderInfo> FindRelationOrders(long orderId)
        {
            // An id of zero or below is rejected with ArgumentNullException before any lookup.
            if (orderId <= 0)
            {
                throw new System.ArgumentNullException("orderId");
            }
            // GetOrder reads only active live rows, so the bill lookup starts from the live table;
            // a null order then makes FindRelationOrders return an empty list.
            DiningOrderInfo info = GetOrder(orderId);
            return FindRelationOrders(info);
        }

        /// <summary>
        /// 新增单个订单
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        public long Add(DiningOrderInfo order)
        {
            // A CreatedBy of 0 is treated as unset and filled from the current session's staff id;
            // any other value is kept.
            if (order.CreatedBy == 0)
            {
                order.CreatedBy = (int)ServiceContext.Current.User.StaffId;
            }
            order.CreatedOn = RMSDateTime.Now;
            // Amounts go through EncodAmount before Create, as on every order write path in this
            // class.
            EncodAmount(order);
            GetRepository<DiningOrderInfo>().Create(order);
            // The id returned is whatever OrderId holds once Create has run.
            return order.OrderId;
        }


        /// <summary>
        /// 更新单个订单
        /// </summary>
        /// <param name="order"></param>
        public void UpdateOrder(DiningOrderInfo order)
        {
            // Passing null as the field list routes through the overload that checks for a null
            // order or a zero OrderId and calls EncodAmount.
            UpdateOrder(order, null);
        }

        /// <summary>
        /// 批量更新订单
        /// </summary>
        /// <param name="orders"></param>
        public void UpdateOrder(List<DiningOrderInfo> orders)
        {
            if (orders == null || orders.Count == 0)
            {
                throw new BusinessException("订单数据错误！");
            }

            // Every entry is checked before any is encoded, so one null in the list aborts the
            // batch before anything is changed or written.
            foreach (DiningOrderInfo order in orders)
            {
                if (order == null)
                {
                    throw new BusinessException("订单数据错误！");
                }
            }

            foreach (DiningOrderInfo order in orders)
            {
                EncodAmount(order);
            }

            // The whole list goes to the repository in one Update call with no field list.
            GetRepository<DiningOrderInfo>().Update(orders);
        }

        /// <summary>
        /// 结算更新订单
        /// </summary>
        /// <param name="orders"></param>
        public void UpdateOrderBySettle(List<DiningOrderInfo> orders)
        {
            // A null or empty list returns quietly here, whereas UpdateOrder(List) throws for the
            // same input.
            if (orders == null || orders.Count == 0)
            {
                return;
            }

            foreach (DiningOrderInfo order in orders)
            {
                EncodAmount(order);
                //设置为待同步状态
                order.SyncStatus = 0;
                // Orders are written one at a time after SyncStatus is reset to 0, each through
                // the single-order overload with no field list.
                this.UpdateOrder(order);
            }
        }

        /// <summary>
        /// 根据指定的字段更新订单
        /// </summary>
        /// <param name="order"></param>
        /// <param name="fileds"></param>
        public void UpdateOrder(DiningOrderInfo order, string fileds)
        {
            // An OrderId of 0 marks an order with no saved id, so it cannot be updated.
            if (order == null || order.OrderId == 0)
            {
                throw new BusinessException("订单数据错误！");
            }

            EncodAmount(order);

            // The field list is passed through as given; the single-argument overload passes null.
            GetRepository<DiningOrderInfo>().Update(order, fileds);
        }

        public int GetMaxGroupSerial()
        {
            ConditionCollection cc = new ConditionCollection();
            cc.Add(new Condition("status_code", (int)StatusCodeEnum.Active));
            // Canceled orders are left out, so their group serials do not count toward the
            // maximum.
            cc.Add(new Condition("order_status", DiningOrderStatus.Canceled, OperationType.NotEqual));

            int nSerial = TryConvertUtil.ToInt(GetRepository<DiningOrderInfo>().Max("group_serial", cc), 1);

            // A converted value of -1 is mapped to 0; for example, a MAX of 7 returns 7 and -1
            // returns 0.
            if (nSerial != -1)
            {
                return nSerial;
            }

            return 0;
        }

        public DiningOrderInfo GetOrderIncludeHistory(long orderId)
        {
            // Ids below 1 return null without querying either table.
            if (orderId < 1)
            {
                return null;
            }

            // The live table is checked first, so history is read only when no active live row
            // exists.
            DiningOrderInfo order = GetOrder(orderId);
            if (order != null)
            {
                return order;
            }
            else
            {
                DiningOrderHistoryInfo info = GetHistoryOrder(orderId);
                if (info == null)
                {
                    return null;
                }
                else
                {
                    return ObjectCopyUtil.CopyFrom<DiningOrderHistoryInfo, DiningOrderInfo>(info);
                }
            }
        }

        /// <summary>
        /// 获取实时订单表的订单信息
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public DiningOrderInfo GetOrder(long orderId)
        {
            if (orderId <= 0)
            {
                return null;
            }

            // Only rows with an active status_code match, so an order with any other status gives
            // null; GetOrderIncludeDel drops that filter.
            ConditionCollection cc = new ConditionCollection();
            cc.Add(new Condition("status_code", (int)StatusCodeEnum.Active));
            cc.Add(new Condition("order_id", orderId));

            return GetRepository<DiningOrderInfo>().GetModel(cc);
        }

        public DiningOrderInfo GetOrderIncludeDel(long orderId)
        {
            if (orderId <= 0)
            {
                return null;
            }

            ConditionCollection cc = new ConditionCollection();
            // No status condition, so the row is returned whatever its status_code.
            cc.Add(new Condition("order_id", orderId));

            return GetRepository<DiningOrderInfo>().GetModel(cc);
        }

        public DiningOrderInfo GetOrderByBookId(int bookId)
        {
            if (bookId <= 0)
            {
                return null;
            }

            ConditionCollection cc = new ConditionCollection();
            cc.Add(new Condition("status_code", (int)StatusCodeEnum.Active));
            // Looks up the live order linked to a booking through book_order_id.
            cc.Add(new Condition("book_order_id", bookId));

            return GetRepository<DiningOrderInfo>().GetModel(cc);
        }

        public DiningOrderInfo GetHistoryOrderByBookId(int bookId)
        {
            if (bookId <= 0)
            {
                return null;
            }

            ConditionCollection cc = new ConditionCollection();
            cc.Add(new Condition("status_code", (int)StatusCodeEnum.Active));
            cc.Add(new Condition("book_order_id", bookId));

            // Same filters as GetOrderByBookId, but against the history table, with the row copied
            // into DiningOrderInfo.
            return ObjectCopyUtil.CopyFrom<DiningOrderHistoryInfo, DiningOrderInfo>(GetRepository<DiningOrderHistoryInfo>().GetModel(cc));
        }

        public DiningOrderHistoryInfo GetHistoryOrder(long orderId)
        {
            // Looks up the history row by key, with no id range check or status filter, unlike
            // GetOrder.
            return GetRepository<DiningOrderHistoryInfo>().GetModel(orderId);
        }

        /// <summary>
        /// 使用DataTable获取订单集合
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public List<DiningOrderInfo> GetOrdersByDataTable(DataTable dt)
        {
            // Maps the rows of a DataTable the caller already holds into order models through the
            // repository.
            return GetRepository<DiningOrderInfo>().ListModel(dt);
        }

        public List<OrderDishInfo> GetOrderDishesByDataTable(DataTable dt)
        {
            return GetRepository<OrderDishInfo>().ListModel(dt);
        }

        /// <summary>
        /// 通过账单ID获取此账单下的所有订单
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <returns></returns>
        public List<DiningOrderInfo> GetOrdersByConsumptionId(long consumptionId)
        {
            ConditionCollection cc = new ConditionCollection();
            // Only ConsumptionId is filtered, so orders of every status_code come back, unlike
            // GetOrderByConsumptionId.
            cc.Add(new Condition("ConsumptionId", consumptionId));

            List<DiningOrderInfo> orders = GetRepository<DiningOrderInfo>().ListModel(cc);

            // Live results win; the history table is read only when the live query returns no
            // rows.
            if (orders != null && orders.Count > 0)
            {
                return orders;
            }

            List<DiningOrderHistoryInfo> oldOrders = GetRepository<DiningOrderHistoryInfo>().ListModel(cc);
            List<DiningOrderInfo> result = new List<DiningOrderInfo>();
            oldOrders.ForEach(old =>
            {
                DiningOrderInfo order = ObjectCopyUtil.CopyFrom<DiningOrderHistoryInfo, DiningOrderInfo>(old);
                result.Add(order);
            });

            return result;

        }

        /// <summary>
        /// 根据orderId删除订单（物理删除）
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public int Delete(long orderId)
        {
            // Physically deletes the live row by key and returns the count the repository reports.
            return GetRepository<DiningOrderInfo>().Delete(orderId);
        }

        public int CreateDiningOrderLogInfo(DiningOrderLogInfo info)
        {
            return GetRepository<DiningOrderLogInfo>().Create(info);
        }

        public List<DiningOrderInfo> GetOrderByConsumptionId(long consumptionId)
        {
            // Passes DateTime.MinValue as the business date, so IsCurBizDate decides which table
            // is read.
            return GetOrderByConsumptionId(consumptionId, DateTime.MinValue);
        }

        public List<DiningOrderInfo> GetOrderByConsumptionId(long consumptionId, DateTime businessDate)
        {
            ConditionCollection cc = new ConditionCollection(new Condition("StatusCode", (int)StatusCodeEnum.Active));
            cc.Add(new Condition("ConsumptionId", consumptionId));
            // Ascending CreatedOn puts the earliest order of the bill first.
            OrderBy order = new OrderBy()
            {
                FieldName = "CreatedOn",
                SortType = SortTypeEnum.Asc
            };
            if (BusinessSettingBiz.IsCurBizDate(businessDate))
            {
                // "*" selects every column of the live rows.
                return GetRepository<DiningOrderInfo>().ListModel(cc, "*", order);
            }
            else
            {
                List<DiningOrderHistoryInfo> oldOrders = GetRepository<DiningOrderHistoryInfo>().ListModel(cc, "*", order);
                List<DiningOrderInfo> result = new List<DiningOrderInfo>();
                oldOrders.ForEach(o =>
                {
                    DiningOrderInfo item = new DiningOrderInfo();
                    item = ObjectCopyUtil.CopyFrom<DiningOrderHistoryInfo, DiningOrderInfo>(o);
                    result.Add(item);
                });
                return result;
            }
        }

        public List<DiningOrderInfo> GetHistoryOrderByConsumptionId(long consumptionId)
        {
            // Always reads the history table with active-status and consumption filters and does
            // not sort.
            ConditionCollection cc = new ConditionCollection(new Condition("StatusCode", (int)StatusCodeEnum.Active));
            cc.Add(new Condition("ConsumptionId", consumptionId));
            List<DiningOrderHistoryInfo> oldOrders = GetRepository<DiningOrderHistoryInfo>().ListModel(cc);
            List<DiningOrderInfo> result = new List<DiningOrderInfo>();
            oldOrders.ForEach(o =>
            {
                DiningOrderInfo order = new DiningOrderInfo();
                order = ObjectCopyUtil.CopyFrom<DiningOrderHistoryInfo, DiningOrderInfo>(o);
                result.Add(order);
            });
            return result;
        }

        public List<DiningOrderInfo> FindCurrentBusinessDateOrders()
        {
            ConditionCollection cc = new ConditionCollection();
            cc.Add(new Condition("status_code", (int)StatusCodeEnum.Active));
            // No date condition is added; the result is every active, non-canceled row in the live
            // table.
            cc.Add(new Condition("order_status", DiningOrderStatus.Canceled, OperationType.NotEqual));
            return GetRepository<DiningOrderInfo>().ListModel(cc);
        }

        public string GetCreateOrderDishRequestMappingSql(List<OrderDishRequestMappingInfo> list)
        {
            // Returns the insert SQL text for the batch, and the caller decides when and with what
            // it runs.
            return GetRepository<OrderDishRequestMappingInfo>().GetCreateSQL(list);
        }

        public string GetCreateOrderDishOperationAuthorizerSql(List<OrderDishOperationAuthorizerInfo> list)
        {
            return GetRepository<OrderDishOperationAuthorizerInfo>().GetCreateSQL(list);
        }

        public string GetOrderDishUpdateSql(OrderDishInfo info, string fileds)
        {
            // The dish passes through EncodAmount before its update SQL is built, like the order
            // write paths.
            EncodAmount(info);

            return GetRepository<OrderDishInfo>().GetUpdateSql(info, fileds);
        }

        /// <summary>
        /// 通过订单ID获取下一个虚拟子台号
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public int GetMaxVirtualTableSerial(long orderId)
        {
            ConditionCollection cc = new ConditionCollection();
            cc.Add(new Condition("order_id", orderId));
            cc.Add(new Condition("status_code", (int)StatusCodeEnum.Active));
            // The MAX result is turned into a string so it can be compared with "-1".
            string max = GetRepository<DiningOrderInfo>().Max("virtual_table_serial", cc).ToString();
            int i = 1;
            // A -1 maximum gives serial 1; otherwise the maximum plus one, for example "3" gives
            // 4.
            if (max != "-1")
                i = TryConvertUtil.ToInt(max) + 1;
            return i;
        }

        /// <summary>
        /// 根据包厢ID获取该包厢下订单的最大virtual_table_serial
        /// </summary>
        /// <param name="tableId"></param>
        /// <returns></returns>
        public int GetMaxDiningOrderVirturlSerial(int tableId)
        {
            // Counts only orders whose status is below Canceled and whose order_property is 1 at
            // the given table.
            string sqlMax = @"SELECT MAX(virtual_table_serial) FROM dining_order WHERE  order_status<{0} AND dining_table_id={1} AND order_property=1";
            // Both values are formatted in as integers: the Canceled enum value and the table id.
            sqlMax = string.Format(sqlMax, (int)DALLALIN.RMS.DTO.DiningOrderStatus.Canceled, tableId);
            // The next serial is the maximum plus one: a MAX of 2 gives 3. If ToInt falls back to
            // the 0 passed in, as for a NULL MAX when no rows match, the result is 1.
            return TryConvertUtil.ToInt(Infrastructure.DbUtil.DataManager.IData.ExecuteScalar(sqlMax), 0) + 1;     
        }
    }
}
