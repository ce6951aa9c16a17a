/*
 * Serves dining-table and order data for the point-of-sale back end. It builds the table list with
 * open orders and reservations, reopens settled orders onto their tables, purges old synced
 * business data, and records and reports per-order dish takeup marks. Raw SQL runs through
 * DataManager.IData, and model reads and writes go through GetRepository<T>. FindDiningTableList
 * takes its rows from FindDiningTables and its bookings from ReservationBiz. ReSettle works
 * through the table check, the status-mapping reset, the virtual-table serial and UpdateOrder in
 * that order for each order. Shop-wide values come from singletons such as ShopConfig.Instance and
 * BusinessSettingBiz.Instance.
 */
using Evt.Framework.Common;
using Newtonsoft.Json;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Interfaces;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Web;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 订单业务
    /// </summary>
    public partial class OrderBiz : BaseBiz
    {
        /// <summary>
        /// 查找餐台列表
        /// </summary>
        /// <param name="diningTableId"></param>
        /// <param name="diningOrderId"></param>
        /// <param name="diningTableTypeId"></param>
        /// <param name="status"></param>
        /// <param name="containBookInfo">是否包括预定信息</param>
        /// <returns></returns>
        public List<DiningTableViewModel> FindDiningTableList(int diningTableId, long diningOrderId, int diningTableTypeId, DiningTableStatusType status, bool containBookInfo = true)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            DataTable dtTable = this.FindDiningTables(diningTableId, diningOrderId, diningTableTypeId, status);
            List<DiningTableViewModel> list = new List<DiningTableViewModel>();
            List<DiningTableViewModel> virtualTableList = new List<DiningTableViewModel>();
            OrderDishConfigKeyValueCollect config = new OrderDishConfigKeyValueCollect();
            // The service-fee setting is read once per call, and the same flag is copied onto
            // every row's view model; only the exact string "1" sets it.
            bool IsTypeFeeDiscountBefore = config["SERVICE_FEE_WAY"].Equals("1");
            if (dtTable != null && dtTable.Rows.Count > 0)
            {
                // Starts as an empty list so that, when containBookInfo is false, the reservation
                // pass further down is skipped by its Count check.
                List<ReservationOrder> bookOrderList = new List<ReservationOrder>();
                if (containBookInfo)
                {
                    // Reservations are looked up for the current moment only, so a later booking
                    // for a table is not attached here.
                    bookOrderList = ReservationBiz.Instance.GetCurrentTableHasReservation(RMSDateTime.Now);
                }

                foreach (DataRow row in dtTable.Rows)
                {
                    // The order, waiter and status-mapping columns come from LEFT JOINs, so a
                    // table without an open order carries NULLs in them; most conversions pass an
                    // explicit fallback of 0 for that case.
                    DiningTableViewModel info = new DiningTableViewModel
                    {
                        BillDate = TryConvertUtil.ToDateTime(row["bill_date"]),
                        BookOrder = null,
                        ConsumptionId = TryConvertUtil.ToLong(row["consumption_id"], 0),
                        RepaymentCount = TryConvertUtil.ToInt(row["repayment_count"], 0),
                        CreateOrderDate = TryConvertUtil.ToDateTime(row["CreateOrderDate"]),
                        DiningFee = TryConvertUtil.ToDecimal(row["type_fee"], 0),
                        DiningFeeStr = string.Empty,
                        DiningRemark = row["dining_remark"].ToString(),
                        DiningTableId = TryConvertUtil.ToInt(row["dining_table_id"], 0),
                        DiningTableStatus = (DiningTableStatusType)TryConvertUtil.ToInt(row["table_status"], 0),
                        IsAllowBook = TryConvertUtil.ToInt(row["is_allow_book"], 0),
                        DiningTableTypeId = TryConvertUtil.ToInt(row["dining_table_type_id"], 0),
                        DiningTableTypeName = row["dining_table_type_name"].ToString(),
                        FloorSettingId = TryConvertUtil.ToInt(row["floor_id"], 0),
                        GroupSerial = TryConvertUtil.ToInt(row["group_serial"], 0),
                        IsMainTable = (TryConvertUtil.ToInt(row["IsMainTable"]) == 1) ? true : false,

                        #region Not In OrderRepaymentView
                        OrderAmount = TryConvertUtil.ToDecimal(row["need_pay_amount"]),
                        OrderId = TryConvertUtil.ToLong(row["order_id"], 0),
                        PeopleNum = TryConvertUtil.ToInt(row["people_num"], 0),
                        TableName = row["table_name"].ToString(),
                        #endregion
                        TablePeopleNum = TryConvertUtil.ToInt(row["table_people_num"]),
                        IsTypeFeeDiscountBefore = IsTypeFeeDiscountBefore,
                        TableSerial = row["table_serial"].ToString(),
                        TypeFeeCalculateType = (TableTypeFeeCalculateType)TryConvertUtil.ToInt(row["type_fee_calculate_type"], 0),
                        VirtualTableSerial = TryConvertUtil.ToInt(row["virtual_table_serial"], 0),
                        Waiter = TryConvertUtil.ToInt(row["waiter"], 0),
                        WaiterName = row["waiter_name"].ToString(),
                        OrderPropery = TryConvertUtil.ToInt(row["order_property"], 0),
                        OrderSource = TryConvertUtil.ToInt(row["order_source"], 0),
                        WholeBillId = TryConvertUtil.ToLong(row["whole_bill_id"]),
                        TableCard = TryConvertUtil.ToString(row["table_card_no"]),
                        OrderSerialNumer = row["serial_number"].ToString(),
                        MemoryCode=row["memory_code"].ToString(),
                        OnlineFansId = TryConvertUtil.ToInt(row["online_fans_id"], 0),
                        TimeChargeType = TryConvertUtil.ToInt(row["time_charge_type"], 0),
                        MemberId = TryConvertUtil.ToInt(row["member_id"], 0)
                    };

                    // A virtual table is an extra order sharing a physical table; its name gets
                    // the serial appended (table "A3" with VirtualTableSerial 2 shows as "A3-2"),
                    // and it is held aside so it can be placed after its physical table below.
                    if (info.IsVirtualTable)
                    {
                        info.TableName = info.TableName + "-" + info.VirtualTableSerial.ToString();
                        virtualTableList.Add(info);
                        continue;
                    }

                    list.Add(info);
                }

                // Each physical table takes the first reservation whose TableId matches. Only a
                // free table copies the booked head count into PeopleNum; an occupied table keeps
                // the head count of its order.
                if (bookOrderList.Count > 0)
                {
                    //预约信息
                    foreach (DiningTableViewModel info in list)
                    {
                        ReservationOrder book = bookOrderList.Find(o => !info.IsVirtualTable && o.TableId == info.DiningTableId);
                        if (book != null)
                        {
                            info.BookOrder = book;
                            if (DiningTableStatusType.Free == info.DiningTableStatus)
                            {
                                info.PeopleNum = book.PeopleNum;
                            }
                        }
                    }
                }

                // Sorting by table and serial matters for the insertion below. Each insert lands
                // after the current last entry of that table, so table 5 with serials 2 and 1
                // would come out in the right order only once sorted: 5, 5-1, 5-2.
                virtualTableList = virtualTableList
                    .OrderBy(o => o.DiningTableId)
                    .ThenBy(o => o.VirtualTableSerial)
                    .ToList();

                //把选中的虚拟餐台插入分组的订单的最后一笔
                virtualTableList.ForEach(o =>
                {
                    // A virtual entry whose physical table is not in list finds index -1 and is
                    // dropped here.
                    int findLastIndex = list.FindLastIndex(t => t.DiningTableId == o.DiningTableId);
                    if (findLastIndex > -1)
                    {
                        list.Insert(findLastIndex + 1, o);
                    }
                });

                // When the filters matched only virtual entries, for example a diningOrderId that
                // belongs to a virtual table, list is empty after insertion, and the virtual
                // entries are returned on their own.
                if (list.Count == 0)
                {
                    list.AddRange(virtualTableList);
                }
            }

            return list;


        }

        public List<DiningTableViewModel> FindDiningTableList()
        {
            // Zero for every filter means none of the optional conditions is added, so all active
            // tables of the shop are returned, with booking info by default.
            return this.FindDiningTableList(0, 0, 0, 0);
        }

        #region DataTable
        /// <summary>
        /// Builds the table query: placeholder {0} receives the optional AND clauses, and {1}
        /// receives the shop organization used both for table ownership and for table-type
        /// visibility.
        /// </summary>
        private DataTable FindDiningTables(int tableId, long diningOrderId, int diningTableTypeId, DiningTableStatusType status)
        {
            StringBuilder bf = new StringBuilder();
            // Each active table of this organization is joined to its active table type when that
            // type is open to all organizations or mapped to this one. DISTINCT collapses the
            // duplicate type rows that several mapping rows would produce. The order is joined
            // only through the table's status mapping and only when order_property is 1. With no
            // mapping row, the status reads as 1.
            string sql = @"
SELECT 
	t1.`dining_table_id`,t1.`dining_table_type_id`,	t1.`table_serial`,t1.`table_name` AS table_name,
	t1.`is_beside_the_window`,t1.`floor_id`,t1.`table_people_num`,
	IF(t1.`table_status`=2, 5, IFNULL(tm.`table_status`, 1)) AS table_status,#加入餐台停用状态
	t1.`is_allow_book`, IFNULL(o.order_id, 0) AS order_id,
        t1.`memory_code`,tat.`type_name` AS dining_table_type_name,tat.type_fee,tat.`type_fee_calculate_type`,tat.`time_charge_type`,o.dining_remark,
	o.group_serial,o.need_pay_amount,o.people_num,o.bill_date,o.consumption_id,o.`created_on` CreateOrderDate,	
	o.`waiter`, u.`staff_name` AS `waiter_name`,o.order_property, o.order_source,o.whole_bill_id, o.serial_number,
	o.`virtual_table_serial`,`is_main` AS IsMainTable,
    o.member_id,
    o.repayment_count,o.online_fans_id,o.man_people_num,o.lady_people_num,o.table_card_no
FROM dining_table t1
INNER JOIN (
  SELECT
  DISTINCT dt.`dining_table_type_id`,dt.type_name,dt.`type_fee`,dt.`type_fee_calculate_type`,dt.`time_charge_type`
    FROM dining_table_type dt  
    LEFT JOIN `bm_dining_table_type_org_map` m ON 
                        (   dt.`dining_table_type_id` = m.dining_table_type_id 
                            AND m.status_code=1 
                            )
    WHERE dt.status_code=1  
    AND (dt.is_all_organization = 1 OR m.organization_id={1})
) tat ON t1.`dining_table_type_id` = tat.`dining_table_type_id`
LEFT JOIN table_status_mapping tm ON t1.`dining_table_id` = tm.`dining_table_id`
LEFT JOIN dining_order o ON tm.`dining_order_id` = o.`order_id` AND o.order_property=1
LEFT JOIN `staff` u ON o.`waiter` = u.`staff_id`
WHERE t1.`status_code` = 1 AND t1.table_status=1  AND  t1.created_org={1}
##########条件###########
{0}
#########################
ORDER BY t1.sort_index,t1.table_serial,t1.table_name;";

            ParameterCollection parameters = new ParameterCollection();
            // Each filter is added only for a positive id (or a non-zero status), and its value is
            // bound as a parameter rather than formatted into the text.
            if (diningTableTypeId > 0)
            {
                bf.Append(" AND t1.dining_table_type_id=@diningTableTypeId");
                parameters.Add("@diningTableTypeId", diningTableTypeId);
            }

            if (status != 0)
            {
                // The status filter repeats the IFNULL default, so asking for status 1 also
                // matches tables that have no mapping row at all.
                bf.Append(" AND IFNULL(tm.table_status,1)=@table_status");
                parameters.Add("@table_status", (int)status);
            }

            if (tableId > 0)
            {
                bf.Append(" AND t1.`dining_table_id` = @tableId");
                parameters.Add("@tableId", tableId);
            }

            if (diningOrderId > 0)
            {
                bf.Append(" AND tm.`dining_order_id` = @diningOrderId");
                parameters.Add("@diningOrderId", diningOrderId);
            }


            // Both branches fill {1} with the shop organization; the empty-condition branch leaves
            // {0} blank so the query ends at the fixed WHERE clause.
            if (bf.Length > 0)
            {
                sql = string.Format(sql, bf.ToString().Trim(), ShopConfig.Instance.ShopOrg);
            }
            else
            {
                sql = string.Format(sql, "", ShopConfig.Instance.ShopOrg);
            }
            return DataManager.IData.ExecuteDataTable(sql, parameters);
        }
        #endregion

        #region 更改订单状态
        public void UpdateOrderStatus(long orderId, DiningOrderStatus orderStatus)
        {
            // The enum's integer value and the id are formatted straight into the statement, and
            // status_code is not checked, so a row of any status is updated.
            string updateSql = "UPDATE dining_order SET order_status={0} WHERE order_id={1}";
            updateSql = string.Format(updateSql, (int)orderStatus, orderId);
            DataManager.IData.ExecuteNonQuery(updateSql);
        }
        #endregion

        #region 增加订单打印次数
        public void IncreaseOrderPrintTimes(List<long> orderIds)
        {
            // A null or empty list sends no statement; otherwise one UPDATE raises the count by
            // one for every listed order at once.
            if (orderIds != null && orderIds.Count > 0)
            {
                string updateSql = string.Format("Update dining_order Set readypay_print_count=readypay_print_count+1 Where order_id in ({0})", string.Join(",", orderIds));
                DataManager.IData.ExecuteNonQuery(updateSql);
            }
        }
        #endregion

        #region 重结订单
        public void ReSettle(ConsumptionSourceDTO context)
        {
            // A null context, null order list or empty order list returns without touching
            // anything.
            if (context == null || context.Orders == null || context.Orders.Count == 0)
            {
                return;
            }

            //订单分组号
            int maxGroupSerial = Instance.GetMaxGroupSerial() + 1;

            // Orders are handled one at a time. A failing table check throws out of the loop after
            // the earlier orders in the list have already been written.
            context.Orders.ForEach(order =>
             {
                 //餐台检查
                 var table = TableBiz.Instance.GetDiningTableById(order.Order.DiningTableId);
                 if (table == null || table.TableStatus != (int)StatusCodeEnum.Normal)
                 {
                     throw new BusinessException("订单所属的餐台已停用或被删除");
                 }

                 //关闭餐台状态
                 TableStatusMappingBiz.Instance.ReSettle(order.Order);

                 //计算虚拟餐台
                 var tableHasVirtual = OrderBiz.Instance.FindDiningTable(table.DiningTableId).FindAll(s => s.OrderId != order.Order.OrderId);
                 // The other entries on the same table are checked for a main slot (serial 0) that
                 // is in use, either by an order or by a non-free status. If one is found, this
                 // order becomes a virtual table with the next serial: with serials 0 and 1 taken
                 // it gets 2. Otherwise it takes the main slot.
                 if (tableHasVirtual.Exists(o => o.VirtualTableSerial == 0 && (o.OrderId > 0 || (o.OrderId == 0 && o.DiningTableStatus != DiningTableStatusType.Free))))
                 {
                     order.Order.VirtualTableSerial = tableHasVirtual.Max(o => o.VirtualTableSerial) + 1;
                 }
                 else
                 {
                     order.Order.VirtualTableSerial = 0;
                 }
                 
                 if (order.Order.GroupSerial > 0)
                 {
                     order.Order.GroupSerial = maxGroupSerial;
                 }

                 // RepaymentCount rises by one on every reopen, so it counts how many times the
                 // order has been settled again.
                 order.Order.RepaymentCount++; 

                 //订单重置为未结单
                 order.Order.OrderStatus = (int)DiningOrderStatus.Take;

                 // Only the four listed columns are written, leaving the rest of the order row as
                 // stored.
                 Instance.UpdateOrder(order.Order, "VirtualTableSerial,GroupSerial,RepaymentCount,OrderStatus");
             });
        }
        #endregion

        #region  日日结
        /// <summary>
        /// 查找订单
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public List<DiningOrderInfo> FindDiningOrder(DiningOrderStatus status)
        {
            // Only rows with a normal status_code and the requested order status are listed.
            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("status_code", (int)StatusCodeEnum.Normal));
            conditions.Add(new Condition("order_status", (int)status));
            return this.GetRepository<DiningOrderInfo>().ListModel(conditions);
        }

        /// <summary>
        /// 获取整单中的最高特价菜份数
        /// </summary>
        /// <param name="wholeBillId"></param>
        /// <returns></returns>
        public decimal GetMaxSpecialNum(long wholeBillId)
        {
            // The inner query sums net special-price quantities (ordered minus returned,
            // price_type 2, active rows) per order of the whole bill; the outer query keeps the
            // largest. Example: order A with 3 ordered and 1 returned gives 2, order B with 4
            // gives 4, so 4 is returned. IFNULL yields 0 when the bill has no such dishes.
            string sql = string.Format(@"
SELECT
 IFNULL(MAX(specdish_num),0)
FROM
(
	SELECT 
	SUM(d.`dish_num` - d.`dish_return_count`) AS specdish_num,d.`dining_order_id`
	FROM dining_order o
	INNER JOIN order_dish  d ON o.`order_id` = d.`dining_order_id`
	WHERE o.`whole_bill_id` = {0} AND d.`price_type` = 2 AND d.`status_code`=1
	GROUP BY d.`dining_order_id`
) t1", wholeBillId);
            return TryConvertUtil.ToDecimal(DataManager.IData.ExecuteScalar(sql));
        }


        /// <summary>
        /// 获取订单数量
        /// </summary>
        /// <returns></returns>
        public int GetOrderCount()
        {
            // Counts only orders with a normal status_code, whatever their order status.
            string sql = string.Format("SELECT COUNT(*) FROM dining_order WHERE status_code=1");
            return TryConvertUtil.ToInt(DataManager.IData.ExecuteScalar(sql), 0);
        }
        #endregion

        #region 自动清除本地营业数据
        public void ClearLocalBusinessDate(int days)
        {
            // A days value of zero or less disables the purge entirely.
            if (days > 0)
            {
                // Any failure is logged and swallowed, so the caller never sees an exception from
                // the purge.
                try
                {
                    var currentBusinessDate = BusinessSettingBiz.Instance.CurrentBusinessDate;

                    StringBuilder sbSql = new StringBuilder();
                    // The cutoff is the last second of the day that lies `days` days before the
                    // current business date. With days 30, anything whose business date is earlier
                    // than the end of D minus 30 qualifies.
                    var clearDate = currentBusinessDate.AddDays(0 - days).ToString("yyyy-MM-dd") + " 23:59:59";

                    LogUtil.Info($"开始自动清除本地营业数据,当前营业日期:{currentBusinessDate},days:{days},clearDate:{clearDate}");

                    // Candidates come from both the live and the history consumption tables,
                    // limited to the given sync and consumption status values. The cutoff is
                    // compared as a formatted date-time string.
                    string sql = @"SELECT consumption_id FROM consumption WHERE sync_status=127 AND consumption_status=99 AND business_date<'" + clearDate + @"'
                                 union all
                                SELECT consumption_id FROM consumption_history WHERE sync_status=127 AND consumption_status=99 AND business_date<'" + clearDate + @"'
                                 ";

                    var dt2 = DataManager.IData.ExecuteDataTable(sql);
                    if (dt2 != null && dt2.Rows.Count > 0)
                    {
                        List<long> consumpionIds = dt2.AsEnumerable().Select(x => TryConvertUtil.ToBigInt(x["consumption_id"])).ToList();

                        sql = "select consumption_id from syn_consumption_data where consumption_id in(" + string.Join(",", consumpionIds) + ")";
                        var dtSyn = DataManager.IData.ExecuteDataTable(sql);
                        if (dtSyn != null && dtSyn.Rows.Count > 0)
                        {
                            // An id that still appears in syn_consumption_data is dropped from the
                            // purge list, so data still queued for syncing is kept. Every copy
                            // is removed, so an id listed twice by the UNION is not purged.
                            var synIds = new HashSet<long>(dtSyn.AsEnumerable().Select(x => TryConvertUtil.ToLong(x["consumption_id"])));
                            consumpionIds.RemoveAll(synIds.Contains);
                        }


                        // Deletes run children first: refunds are found through online pay rows
                        // before those rows go, and dishes are found through dining_order before
                        // orders go. Reversing that order would leave the subqueries with nothing
                        // to match, and the child rows would stay.
                        if (consumpionIds.Count > 0)
                        {
                            var consumptionids = string.Join(",", consumpionIds);
                            sbSql.Append("DELETE FROM consumption_online_pay_refund WHERE consumption_online_pay_id IN(SELECT consumption_online_pay_id FROM consumption_online_pay WHERE consumption_id IN(" + consumptionids + "));");
                            sbSql.Append("DELETE FROM consumption_online_pay WHERE consumption_id IN(" + consumptionids + ");");

                            sbSql.Append("DELETE FROM upload_order_exception WHERE consumption_id IN(" + consumptionids + ");");

                            sbSql.Append("DELETE FROM repayment_consumption WHERE consumption_id IN(" + consumptionids + ");");

                            sbSql.Append("DELETE FROM `order_dish_history` WHERE dining_order_id IN(SELECT order_id FROM dining_order WHERE consumption_id IN(" + consumptionids + "));");

                            sbSql.Append("DELETE FROM `order_dish` WHERE dining_order_id IN(SELECT order_id FROM dining_order WHERE consumption_id IN(" + consumptionids + "));");

                            sbSql.Append("DELETE FROM dining_order_history  WHERE consumption_id IN(" + consumptionids + ");");

                            sbSql.Append("DELETE FROM dining_order  WHERE consumption_id IN(" + consumptionids + ");");

                            sbSql.Append("DELETE FROM consumption_payment WHERE consumption_id IN(" + consumptionids + ");");

                            sbSql.Append("DELETE FROM consumption_payment_history WHERE consumption_id IN(" + consumptionids + ");");

                            sbSql.Append("DELETE FROM consumption_rms_pay_log WHERE consumption_id IN(" + consumptionids + ");");

                            sbSql.Append("DELETE FROM consumption_history WHERE consumption_id IN(" + consumptionids + ");");

                            sbSql.Append("DELETE FROM consumption WHERE consumption_id IN(" + consumptionids + ");");

                        }

                    }

                    // All statements go to the database as one batch in a single ExecuteNonQuery;
                    // when no ids survive the sync filter, nothing is sent.
                    if (sbSql.Length > 0)
                    {

                        DataManager.IData.ExecuteNonQuery(sbSql.ToString());
                    }
                    LogUtil.Info($"自动清除本地营业数据完成");
                }
                catch (Exception ex)
                {
                    LogUtil.Error("自动清除本地营业数据Error", ex);
                }
            }

        }
        #endregion

        #region 标记上传临时保存的订单
        public void TableTakeup(long consumptionId, long orderId, int banquetNum)
        {
            // An order id of zero or less is ignored without writing anything.
            if (orderId <= 0)
            {
                return;
            }

            // The banquet count has a floor of 1, so 0 or -3 is stored as 1.
            if (banquetNum <= 0)
            {
                banquetNum = 1;
            }

            // The extend row is keyed by order id and upserted: a new row records the consumption,
            // the creator from the current service context and the creation time.
            var info = this.GetRepository<DiningOrderExtendInfo>().GetModel(orderId);
            if (info == null)
            {
                info = new DiningOrderExtendInfo();
                info.OrderId = orderId;
                info.ConsumptionId = consumptionId;
                info.IsTakeupDish = (int)YesOrNo.Yes;
                info.TakeupBanquetNum = banquetNum;
                info.TakeupTime = RMSDateTime.Now;
                info.CreatedBy = (int)ServiceContext.Current.User.StaffId;
                info.CreatedOn = RMSDateTime.Now;
                this.GetRepository<DiningOrderExtendInfo>().Create(info);
            }
            else
            {
                info.IsTakeupDish = (int)YesOrNo.Yes;
                info.TakeupBanquetNum = banquetNum;
                info.TakeupTime = RMSDateTime.Now;
                // An existing row is updated in only the three takeup columns, so its creator and
                // consumption stay as first stored.
                this.GetRepository<DiningOrderExtendInfo>().Update(info, "IsTakeupDish,TakeupBanquetNum,TakeupTime");
            }
        }

        public List<long> GetTakeupedOrderIds()
        {
            // Every extend row flagged as taken up is returned, regardless of the state of its
            // order.
            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("is_takeup_dish", (int)YesOrNo.Yes));
            var list = this.GetRepository<DiningOrderExtendInfo>().ListModel(conditions);
            if (list != null && list.Count > 0)
            {
                return list.Select(x => x.OrderId).ToList();
            }
            // An empty list rather than null is returned when nothing is flagged.
            return new List<long>();
        }

        /// <summary>
        /// Lists takeup marks made within the last `minutes` minutes, 20 by default, for active
        /// orders with order_status below 99, grouped by floor.
        /// </summary>
        public List<DiningTableOrderTakeupViewModel> GetDiningTableOrderTakeupList(int minutes = 20)
        {
            List<DiningTableOrderTakeupViewModel> list = new List<DiningTableOrderTakeupViewModel>();

            // The table name gets the same "-serial" suffix as in FindDiningTableList, so a
            // virtual table shows as "A3-2". The cutoff time is formatted into the query as a
            // string.
            string sql = @"
select 
s.floor_setting_id as FloorId,
s.floor_name as FloorName,
concat(t.table_name,
if(o.virtual_table_serial>0,concat('-',o.virtual_table_serial),'')
) as TableName,
oe.takeup_banquet_num as BanquetNum,
oe.takeup_time as TakeupTime
from `dining_order_extend` oe
inner join dining_order o on o.order_id=oe.order_id
inner join dining_table t on o.dining_table_id=t.dining_table_id
inner join floor_setting s on t.floor_id=s.floor_setting_id
where o.order_status<99 and o.status_code=1 and oe.is_takeup_dish=1 and oe.takeup_time>='" + RMSDateTime.Now.AddMinutes(0 - minutes).ToString("yyyy-MM-dd HH:mm:ss") + @"'
order by oe.takeup_time desc,o.dining_table_id";

            var dt = DataManager.IData.ExecuteDataTable(sql);
            if (dt != null && dt.Rows.Count > 0)
            {
                // Rows arrive newest first. GroupBy keeps the order in which floors first appear,
                // so the floor with the latest takeup comes first, and tables within a floor stay
                // newest first. The floor name is taken from the first row of each group.
                list = dt
                    .AsEnumerable()
                    .Select(x => new
                    {
                        FloorId = TryConvertUtil.ToInt(x["FloorId"]),
                        FloorName = TryConvertUtil.ToString(x["FloorName"]),
                        TableName = TryConvertUtil.ToString(x["TableName"]),
                        BanquetNum = TryConvertUtil.ToInt(x["BanquetNum"]),
                        TakeupTime = TryConvertUtil.ToDateTime(x["TakeupTime"])
                    })
                    .GroupBy(x => x.FloorId)
                    .Select(x => new DiningTableOrderTakeupViewModel
                    {
                        FloorId = x.Key,
                        FloorName = x.FirstOrDefault().FloorName,
                        TableList = x.Select(z => new DiningTableOrderTakeupViewModel.Table
                        {
                            TableName = z.TableName,
                            BanquetNum = z.BanquetNum,
                        }).ToList()
                    }).ToList();
            }

            return list;
        }
        #endregion

        #region 菜品操作人授权表
        public void CreateOrderDishOperationAuthorizerInfo(OrderDishOperationAuthorizerInfo info)
        {
            // The row is created as given, with no checks here.
            GetRepository<OrderDishOperationAuthorizerInfo>().Create(info);
        }
        #endregion

        #region 打印菜品数量临时数据
        public List<PrintDishCountTemporaryInfo> FindPrintDishCountTemporaryList()
        {
            return GetRepository<PrintDishCountTemporaryInfo>().ListModel();
        }

        public void DeletePrintDishCountTemporaryData()
        {
            // The repository Delete is called without conditions on the temporary print-count
            // data.
            GetRepository<PrintDishCountTemporaryInfo>().Delete();
        }
        #endregion
   
        #region 菜品折上折Action
        /// <summary>
        /// 是否允许菜品折上折
        /// </summary>
        /// <returns></returns>
        public bool CanDoubleDiscount(OrderDishInfo info)
        {
            // Only dishes carrying a member coupon offer can qualify; every other dish returns
            // false.
            if (info.MemberCouponOfferId > 0)
            {
                // The member price scheme is matched on its coupon strategy id; if none is found,
                // or it has no scheme, the answer is false.
                BusinessLogicCommon.Models.MemberPriceSchemeModel couponModel = SpecialPriceSchemeBiz.Instance.MemberPriceSchemes.Find(o => o.PriceScheme.CouponStrategyId == info.MemberCouponOfferId);
                if (couponModel == null || couponModel.PriceScheme == null)
                {
                    return false;
                }
                // Only a discount-type coupon passes its IsDoubleDiscount flag through; any other
                // coupon type falls through to false.
                if (couponModel.PriceScheme.CouponType == (int)DALLALIN.RMS.DTO.Member.MemberCouponType.Discount)
                {
                    return couponModel.PriceScheme.IsDoubleDiscount;
                }
            }
            return false;
        }
        #endregion  

        #region == 营销 ==
        /// <summary>
        /// 菜品是否可以打折
        /// </summary>
        /// <returns></returns>
        public bool IsAllowRateDiscount(IOrderDishData info)
        {
            // The checks run in order, and the first failure returns false: no dish data, an
            // unknown dish, then a dish not flagged for rate discount.
            if (info == null)
            {
                return false;
            }
            bool isOk = false;

            var dish = DishBiz.Instance.GetDish(info.DishId);
            if (dish == null)
            {
                return false;
            }

            isOk = (BusinessLogicCommon.Enums.YesOrNo)dish.IsRateDiscount == BusinessLogicCommon.Enums.YesOrNo.Yes;
            if (!isOk)
            {
                return false;
            }

            //特价菜
            if (info.PriceType == (int)BusinessLogicCommon.Enums.OrderDishPriceType.Special)
            {
                SpecialPriceSchemeModel priceScheme = SpecialPriceSchemeBiz.Instance.GetSpecialPriceSchemeById(info.PriceOfferId);
                return priceScheme != null && (priceScheme.PriceScheme.IsDiscount == (int)YesOrNo.Yes) && isOk;
            }
            else//优惠券
            {
                // Any other dish is refused once a coupon offer is attached, and otherwise
                // allowed.
                if (info.CouponOfferId > 0)
                {
                    return false;
                }
                return isOk;
            }
        }

        /// <summary>
        /// 菜品是否可以打折
        /// </summary>
        /// <returns></returns>
        public bool CanDishRateDiscount(OrderDishInfo info)
        {
            // Takes the same path as IsAllowRateDiscount, passing the order dish as its
            // IOrderDishData.
            return this.IsAllowRateDiscount(info);
        }
        #endregion  
    }
}
