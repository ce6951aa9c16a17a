/*
 * Stores and reads an order's extension record and manages per-dish operation authorization rows.
 * Authorization entries are built in memory by CreateOperationAuthorizerInfo and are written only
 * by AddOperationAuthorizers, which runs one generated insert statement. Removal through
 * DeleteOperationAuthorizers is a soft delete that sets status_code to 0, while
 * UpdateOperationAuthorizers deletes rows through the repository before inserting the new list.
 * The order-level reads keep only rows with status_code 1, and for a past business date they query
 * the history tables instead. The class is a lazily created singleton reached through Instance.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Transactions;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 订单表操作类
    /// </summary>
    public partial class OrderBiz : BaseBiz
    {
        /// <summary>
        /// Backing field for the singleton, set once by Instance under the shared lock.
        /// </summary>
        private static OrderBiz _instance;

        /// <summary>
        /// 添加订单扩展信息
        /// </summary>
        public long AddOrderExtend(DiningOrderExtendInfo order)
        {
            // A CreatedBy of 0 counts as unset and is filled with the current staff member's id.
            if (order.CreatedBy == 0)
            {
                order.CreatedBy = (int)ServiceContext.Current.User.StaffId;
            }
            // CreatedOn is always overwritten with the current RMS time, whatever the caller set.
            order.CreatedOn = RMSDateTime.Now;
            GetRepository<DiningOrderExtendInfo>().Create(order);
            // Returns the OrderId already on the input, because the extension row is keyed by the
            // order id; the Create call's result is not used.
            return order.OrderId;
        }

        /// <summary>
        /// 获取订单的扩展信息
        /// </summary>
        public DiningOrderExtendInfo GetOrderExtend(long orderId)
        {
            // A non-positive id returns null without querying the database.
            if (orderId <= 0) return null;
            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("order_id", orderId));
            return GetRepository<DiningOrderExtendInfo>().GetModel(conditions);
        }

        /// <summary>
        /// 更新订单扩展信息
        /// </summary>
        public void UpdateOrderExtend(DiningOrderExtendInfo orderExtend, string fileds)
        {
            // A null record or an OrderId of 0 raises BusinessException before any update.
            // Negative ids pass this check, and fileds goes to the repository's Update unchanged.
            if (orderExtend == null || orderExtend.OrderId == 0)
            {
                throw new BusinessException("订单数据错误！");
            }
            GetRepository<DiningOrderExtendInfo>().Update(orderExtend, fileds);
        }

        /// <summary>
        /// Double-checked locking: the outer check skips the lock once the instance exists, and the
        /// inner check stops two threads that both passed the outer check from creating two
        /// instances. The new modifier hides the base Instance.
        /// </summary>
        public static new OrderBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new OrderBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// A private constructor, so the only instance comes through Instance.
        /// </summary>
        private OrderBiz() { }

        #region OrderDishOperationAuthorizerInfo

        /// <summary>
        /// 创建点菜项的操作授权项。此方法没有将创建的项直接插入到数据库里，需要在调用AddOperationAuthorizers方法插入到数据库中
        /// </summary>
        public static OrderDishOperationAuthorizerInfo CreateOperationAuthorizerInfo(OperationAuthoredType operationType, decimal operationAmount, int author, long itemId, decimal operationAfterValue, decimal operationBeforeValue, int reasonId)
        {
            // Only builds the object. The id comes from SnowFlakeUtil, Operator is the current
            // staff member while Authorizer is the passed author, and StatusCode 1 marks the row
            // active for the queries below.
            return new OrderDishOperationAuthorizerInfo()
            {
                OperationAuthorizerId = SnowFlakeUtil.GetId(),
                OperationAmount = operationAmount,
                Authorizer = author,
                AuthorizeTime = RMSDateTime.Now,
                OrderDishId = itemId,
                OperationAfterValue = operationAfterValue,
                OperationBeforeValue = operationBeforeValue,
                OperationReasonId = reasonId,
                OperationType = (int)operationType,
                Operator = (int)ServiceContext.Current.User.StaffId,
                StatusCode = 1,
            };
        }

        /// <summary>
        /// 创建操作项的授权信息
        /// </summary>
        public void AddOperationAuthorizers(List<OrderDishOperationAuthorizerInfo> list)
        {
            // An empty list returns without running any SQL.
            if (list != null && list.Count == 0) return;
            // All rows go into one insert statement built by the repository and run without a
            // parameter collection.
            string sql = GetRepository<OrderDishOperationAuthorizerInfo>().GetCreateSQL(list);
            DbUtil.DataManager.IData.ExecuteNonQuery(sql);

        }

        /// <summary>
        /// 创建操作项的授权信息
        /// </summary>
        public void AddOperationAuthorizers(OrderDishOperationAuthorizerInfo info)
        {
            // A null entry is ignored; otherwise it is wrapped in a one-item list.
            if (info == null) return;
            AddOperationAuthorizers(new List<OrderDishOperationAuthorizerInfo>() { info });
        }

        /// <summary>
        /// 删除操作项的授权信息
        /// </summary>
        public void DeleteOperationAuthorizers(List<OrderDishOperationAuthorizerInfo> list)
        {
            StringBuilder sb = new StringBuilder();
            String sqlTemplate = string.Empty;

            if (list != null)
            {
                // Each item gets its own UPDATE with indexed parameter names. For two items, the
                // statements use @itemId0/@operationType0 and @itemId1/@operationType1. Rows are
                // kept, only deactivated.
                sqlTemplate = "UPDATE `order_dish_operation_authorizer` SET status_code=0 WHERE order_dish_id = @itemId{0} AND operation_type = @operationType{0};";
                sb.AppendLine(GetOperationAuthorizerSqlBuilder(list.Count, sqlTemplate).ToString());
            }

            if (sb.Length > 0)
            {
                ParameterCollection pc = new ParameterCollection();
                // Parameter names must use the same index i that GetOperationAuthorizerSqlBuilder
                // put into the {0} placeholder, or the statements would find no bound value.
                for (int i = 0; i < list.Count; i++)
                {
                    pc.Add("@itemId" + i, list[i].OrderDishId);
                    pc.Add("@operationType" + i, list[i].OperationType);
                }
                sqlTemplate = sb.ToString();
                DbUtil.DataManager.IData.ExecuteNonQuery(sqlTemplate, pc);
            }
        }

        /// <summary>
        /// 删除操作项的授权项
        /// </summary>
        public void DeleteOperationAuthorizers(long orderDishId, OperationAuthoredType operationType)
        {
            ParameterCollection pams = new ParameterCollection();
            // Soft-deletes every row for this dish and operation type by setting status_code to 0.
            string sqlTemplate = "UPDATE `order_dish_operation_authorizer` SET status_code=0 WHERE order_dish_id = @itemId AND operation_type = @operationType";
            pams.Add("@itemId", orderDishId);
            pams.Add("@operationType", (int)operationType);
            DbUtil.DataManager.IData.ExecuteNonQuery(sqlTemplate, pams);
        }

        /// <summary>
        /// 更新授权信息。删除以前的授权信息，插入新的授权信息
        /// </summary>
        public void UpdateOperationAuthorizers(long orderDishId, List<OrderDishOperationAuthorizerInfo> list)
        {
            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("order_dish_id", orderDishId));
            // Unlike the soft deletes above, this removes all rows for the dish through the
            // repository, whatever their status. The new list is then inserted in a separate call.
            GetRepository<OrderDishOperationAuthorizerInfo>().Delete(conditions);
            if (list != null && list.Count > 0)
            {
                AddOperationAuthorizers(list);
            }
        }

        /// <summary>
        /// 查询某一订单下所有项的操作授权信息
        /// </summary>
        public List<OrderDishOperationAuthorizerInfo> FindOperationAuthorizersByOrderId(long orderId, DateTime bizDate)
        {
            string sql = string.Empty;
            ParameterCollection pc = new ParameterCollection();
            pc.Add("@orderId", orderId);

            // The current business date reads the live tables; any other date reads the history
            // tables. Both versions require the dish and the authorization row to have status_code
            // 1.
            if (BusinessSettingBiz.IsCurBizDate(bizDate))
            {
                sql = @"SELECT oa.* 
FROM order_dish_operation_authorizer oa 
INNER JOIN order_dish od ON oa.`order_dish_id` = od.`order_dish_id`
WHERE od.`dining_order_id` = @orderId AND od.`status_code` = 1 AND oa.status_code=1 ";
            }
            else
            {
                sql = @"SELECT oa.* 
FROM order_dish_operation_authorizer_history oa 
INNER JOIN order_dish_history od ON oa.`order_dish_id` = od.`order_dish_id`
WHERE od.`dining_order_id` = @orderId AND od.`status_code` = 1 AND oa.status_code=1 ";
            }
            DataTable dt = DbUtil.DataManager.IData.ExecuteDataTable(sql, pc, false);
            return GetRepository<OrderDishOperationAuthorizerInfo>().ListModel(dt);
        }

        /// <summary>
        /// This overload always reads the live tables, with no business-date check.
        /// </summary>
        public List<OrderDishOperationAuthorizerInfo> FindOperationAuthorizersByOrderId(long orderId)
        {
            string sql = string.Empty;
            ParameterCollection pc = new ParameterCollection();
            pc.Add("@orderId", orderId);

            sql = @"SELECT oa.* 
FROM order_dish_operation_authorizer oa 
INNER JOIN order_dish od ON oa.`order_dish_id` = od.`order_dish_id`
WHERE od.`dining_order_id` = @orderId AND od.`status_code` = 1 AND oa.status_code=1 ";

            DataTable dt = DbUtil.DataManager.IData.ExecuteDataTable(sql, pc, false);
            return GetRepository<OrderDishOperationAuthorizerInfo>().ListModel(dt);
        }

        /// <summary>
        /// 查询点菜项下的操作授权信息
        /// </summary>
        public List<OrderDishOperationAuthorizerInfo> FindOperationAuthorizersByOrderDishId(long orderDishId)
        {
            // The only condition is the dish id, so status_code is not filtered here.
            Condition condition = new Condition("order_dish_id", orderDishId);
            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(condition);
            return GetRepository<OrderDishOperationAuthorizerInfo>().ListModel(conditions);
        }

        /// <summary>
        /// Matches on dish id and operation type and returns a single model; the conditions include
        /// no status_code filter.
        /// </summary>
        public OrderDishOperationAuthorizerInfo FindOperationAuthorizersByOrderDishId(long orderDishId, OperationAuthoredType type)
        {
            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("order_dish_id", orderDishId));
            conditions.Add(new Condition("operation_type", (int)type));
            return GetRepository<OrderDishOperationAuthorizerInfo>().GetModel(conditions);
        }

        /// <summary>
        /// Formats the template once per index from 0 to count-1, each on its own line. For
        /// example, a count of 3 gives three statements numbered 0, 1 and 2, and a count of 0 or
        /// less gives an empty builder.
        /// </summary>
        private StringBuilder GetOperationAuthorizerSqlBuilder(int count, string sqlTemplate)
        {
            StringBuilder sb = new StringBuilder();
            if (count >= 1)
            {
                for (int i = 0; i < count; i++)
                {
                    sb.AppendLine(string.Format(sqlTemplate, i));
                }
            }
            return sb;
        }

        #endregion
    }
}
