/*
 * Keeps one status row per table and order in table_status_mapping and derives a table's status
 * from those rows. GetTableStatus reads the rows for a table. UpdateTableStatus creates, updates
 * or deletes the row for one order on one table, and ReSettle reuses it to mark a reopened order's
 * table as taken. Before deleting, it asks OrderBiz whether the order is still open on that table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 餐台状态：table_status_mapping 每行是一张餐台上一个订单（或无订单）的状态，
    /// 餐台没有记录时为空台。虚拟台（同台多单）每单一行。
    /// </summary>
    public class TableStatusMappingBiz : BaseBiz
    {
        #region single way

        private static TableStatusMappingBiz _instance;

        private static readonly object obj = new object();

        public static TableStatusMappingBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new TableStatusMappingBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        #endregion

        private TableStatusMappingBiz() { }

        /// <summary>
        /// 餐台上的状态记录
        /// </summary>
        public List<TableStatusMappingInfo> GetByTableId(int tableId)
        {
            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("dining_table_id", tableId));
            // An empty list is what GetTableStatus reports as an empty table.
            return GetRepository<TableStatusMappingInfo>().ListModel(conditions);
        }

        public void Add(TableStatusMappingInfo info)
        {
            GetRepository<TableStatusMappingInfo>().Create(info);
        }

        /// <summary>
        /// 餐台状态：没有记录为空台，否则取有订单的那行（没有时取第一行）的状态
        /// </summary>
        public DiningTableStatusType GetTableStatus(int tableId)
        {
            var list = GetByTableId(tableId);
            if (list.Count == 0)
            {
                return DiningTableStatusType.Empty;
            }
            // A row tied to an order wins over a row without one. Example: rows with order ids 0
            // and 57 give the status of the 57 row; with several orders, the first row the
            // repository returns decides.
            var mapping = list.FirstOrDefault(o => o.DiningOrderId > 0) ?? list[0];
            // The stored integer is cast straight to the enum, so it must hold a
            // DiningTableStatusType value.
            return (DiningTableStatusType)mapping.TableStatus;
        }

        public DiningTableStatusType GetTableStatus(DiningTableInfo table)
        {
            return GetTableStatus(table.DiningTableId);
        }

        /// <summary>
        /// 订单状态对应的餐台状态：预结为预结，结账为脏台，其它为占用
        /// </summary>
        public DiningTableStatusType GetDiningTableStatusTypeByDiningOrderStatus(DiningOrderStatus orderStatus)
        {
            switch (orderStatus)
            {
                case DiningOrderStatus.Bill:
                    return DiningTableStatusType.Bill;
                case DiningOrderStatus.Over:
                    return DiningTableStatusType.CheckedOut;
                default:
                    return DiningTableStatusType.Taken;
            }
        }

        /// <summary>
        /// 修改订单在餐台上的状态。空台删除该订单在餐台上的记录（订单仍在该台未结时餐台保持占用，不删除）；
        /// 虚拟台结账后不留脏台，同样删除；其它状态修改该记录，没有记录时新增。
        /// </summary>
        public void UpdateTableStatus(long orderId, int tableId, DiningTableStatusType status, bool virtualId = false)
        {
            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("dining_table_id", tableId));
            conditions.Add(new Condition("dining_order_id", orderId));
            var repository = GetRepository<TableStatusMappingInfo>();
            // Empty always takes the delete path. CheckedOut takes it only for a virtual-table
            // order, so an ordinary table keeps its CheckedOut row as the dirty-table state.
            if (status == DiningTableStatusType.Empty || (virtualId && status == DiningTableStatusType.CheckedOut))
            {
                var order = OrderBiz.Instance.GetOrder(orderId);
                // The delete is skipped only when the order is still on this very table in Take or
                // Bill status. An order on another table, a closed order or a missing order lets
                // the row go.
                if (order != null && order.DiningTableId == tableId
                    && (order.OrderStatus == (int)DiningOrderStatus.Take || order.OrderStatus == (int)DiningOrderStatus.Bill))
                {
                    return;
                }
                // Both conditions must match, so only this order's row on this table is removed,
                // and other orders on a shared virtual table keep their rows.
                repository.Delete(conditions);
                return;
            }
            // Looking for the existing row first keeps one row per order and table, and the update
            // writes only the TableStatus column.
            var mapping = repository.GetModel(conditions);
            if (mapping == null)
            {
                repository.Create(new TableStatusMappingInfo()
                {
                    DiningTableId = tableId,
                    DiningOrderId = orderId,
                    TableStatus = (int)status,
                    CreatedOn = RMSDateTime.Now
                });
                return;
            }
            mapping.TableStatus = (int)status;
            repository.Update(mapping, "TableStatus");
        }

        /// <summary>
        /// 反结账：订单的餐台重新占用
        /// </summary>
        public void ReSettle(DiningOrderInfo order)
        {
            // Taken always goes through create-or-update, so a row deleted at checkout is
            // recreated.
            UpdateTableStatus(order.OrderId, order.DiningTableId, DiningTableStatusType.Taken, order.VirtualTableSerial > 0);
        }
    }
}
