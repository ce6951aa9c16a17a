/*
 * Reads and updates kitchen-display cross-off records in the kds_cross_order_dish table and keeps
 * the matching order dish and consumption rows in step with them. The class is a lazily created
 * singleton. Its configuration lookups load active rows (status_code 1) of the current shop org
 * once and then serve them from a cache keyed by table name. The bulk operations (marks, table
 * moves, settlement, calling) first select the cross_id values for the given order dish ids, then
 * send one UPDATE per record. Crossing and revoking change a record, may change its order dish's
 * status, and reset SyncStatus on a consumption, all inside a DataManager transaction.
 * CrossDish(long) opens that transaction itself and calls the record-level overload with useTran
 * false, so the nested call joins the outer transaction instead of committing on its own.
 */
using Evt.Framework.Common;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.DataModel.ViewModels;
using DALLALIN.RMS.DTO.DataModel.ViewModels.KDS;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DALLALIN.RMS.Infrastructure.ORM;
using System.Data;
using System.Threading.Tasks;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// Kds业务处理类
    /// </summary>
    public class KdsCrossDishBiz : BaseBiz
    {
        /// <summary>
        /// Cache key for the common config list. GetKdsGlobalConfig reads the first entry of this
        /// list through FindKdsCommonConfig.
        /// </summary>
        public const string CommonConfigCacheTable = "kds_common_config";
        /// <summary>
        /// Lock object that guards creation of the singleton instance.
        /// </summary>
        private static readonly object obj = new object();
        /// <summary>
        /// Private constructor, so the only way to get an instance is the Instance property.
        /// </summary>
        private KdsCrossDishBiz()
        {

        }

        /// <summary>
        /// Cache key for the dictionary built by FindKdsDishOverTimeMaps.
        /// </summary>
        public const string KdsDishOverTimeMapCacheTable = "kds_dish_over_time_map";

        private static KdsCrossDishBiz _instance;
        public static KdsCrossDishBiz Instance
        {
            get
            {
                // Double-checked locking. The outer check skips the lock once the instance exists;
                // the inner check stops a second thread that waited on the lock from creating
                // another instance.
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new KdsCrossDishBiz();
                        }
                    }
                }
                return _instance;
            }
        }
        public List<KdsCommonConfigInfo> FindKdsCommonConfig()
        {
            // A cache miss is detected by a null result. Only then are active rows (status_code 1)
            // of the current shop org loaded and stored under the same key.
            var cacheValue = this.GetFromCache<List<KdsCommonConfigInfo>>(CommonConfigCacheTable);
            if (cacheValue == null)
            {
                var conditions = new ConditionCollection();
                conditions.Add(new Condition("status_code", 1));
                conditions.Add(new Condition("created_org", ShopConfig.Instance.ShopOrg));
                cacheValue = this.GetRepository<KdsCommonConfigInfo>().ListModel(conditions);
                base.SetCacheValue(CommonConfigCacheTable, cacheValue);
            }
            return cacheValue;
        }

        public Dictionary<string, KdsDishOverTimeMapInfo> FindKdsDishOverTimeMaps()
        {
            var cacheValue = this.GetFromCache<Dictionary<string, KdsDishOverTimeMapInfo>>(KdsDishOverTimeMapCacheTable);
            if (cacheValue == null)
            {
                var conditions = new ConditionCollection();
                conditions.Add(new Condition("status_code", 1));
                conditions.Add(new Condition("created_org", ShopConfig.Instance.ShopOrg));
                // Rows are grouped by DishId and UnitId and only the first row of each group is
                // kept, so duplicate pairs cannot make ToDictionary throw. For DishId 1001 and
                // UnitId 3 the key is "1001_3", and lookups must build the key in the same format.
                cacheValue = this.GetRepository<KdsDishOverTimeMapInfo>().ListModel(conditions).GroupBy(g => new { g.DishId, g.UnitId }).ToDictionary(k => string.Format("{0}_{1}", k.Key.DishId, k.Key.UnitId), v => v.FirstOrDefault());
                base.SetCacheValue(KdsDishOverTimeMapCacheTable, cacheValue);
            }
            return cacheValue;
        }

        /// <summary>
        /// 查询海鲜菜品数据
        /// </summary>
        /// <returns></returns>
        public List<KdsSeafoodDishMapInfo> FindSeafoodDishMaps()
        {
            // This cache key is written as a literal here and again at the SetCacheValue call
            // below. Both must match, or every call misses the cache and reloads.
            var cacheValue = this.GetFromCache<List<KdsSeafoodDishMapInfo>>("kds_seafood_dish_map");
            if (cacheValue == null)
            {
                var conditions = new ConditionCollection();
                conditions.Add(new Condition("status_code", 1));
                conditions.Add(new Condition("created_org", ShopConfig.Instance.ShopOrg));
                cacheValue = this.GetRepository<KdsSeafoodDishMapInfo>().ListModel(conditions);
                base.SetCacheValue("kds_seafood_dish_map", cacheValue);
            }
            return cacheValue;
        }

        /// <summary>
        /// 查询自动划单菜品数据
        /// </summary>
        /// <returns></returns>
        public List<KdsAutoCrossDishMapInfo> FindAutoCrossDishMaps()
        {
            // Same load-on-miss pattern as the seafood map, with its own literal key that the
            // SetCacheValue call below must repeat.
            var cacheValue = this.GetFromCache<List<KdsAutoCrossDishMapInfo>>("kds_auto_cross_dish_map");
            if (cacheValue == null)
            {
                var conditions = new ConditionCollection();
                conditions.Add(new Condition("status_code", 1));
                conditions.Add(new Condition("created_org", ShopConfig.Instance.ShopOrg));
                cacheValue = this.GetRepository<KdsAutoCrossDishMapInfo>().ListModel(conditions);
                base.SetCacheValue("kds_auto_cross_dish_map", cacheValue);
            }
            return cacheValue;
        }

        /// <summary>
        /// 获取Kds划单进度流程
        /// </summary>
        /// <returns></returns>
        public CrossDishFlowType GetCrossDishFlowType()
        {
            // Any failure while reading or deserializing the global config is logged and falls
            // back to CookOnly, so callers always get a flow type.
            try
            {
                return GetKdsGlobalConfig().CrossDishFlowType;
            }
            catch (Exception ex)
            {
                LogUtil.Error("获取KDS划单流程错误！", ex);
                return CrossDishFlowType.CookOnly;
            }
        }

        /// <summary>
        /// 获取KDS全局配置
        /// </summary>
        /// <returns></returns>
        public KdsGlobalConfigVModel GetKdsGlobalConfig()
        {
            // Only the first config row is used. A missing row or a null ConfigJson becomes "{}",
            // and a blank string is replaced below as well. The deserializer therefore always gets
            // an object and returns a model with default property values.
            var json = FindKdsCommonConfig().FirstOrDefault()?.ConfigJson ?? "{}";
            if (string.IsNullOrWhiteSpace(json))
            {
                json = "{}";
            }
            return JsonConvert.DeserializeObject<KdsGlobalConfigVModel>(json);
        }

        /// <summary>
        /// 开启Kds管理
        /// </summary>
        public static bool EnabledKds
        {
            get
            {
                // A new SystemKeyValueCollect is created on every read, so the flag is looked up
                // each time and not cached here.
                return new SystemKeyValueCollect().EnabledKds();
            }
        }

        /// <summary>
        /// 创建新增Kds划单SQL
        /// </summary>
        /// <param name="list">Kds划单信息</param>
        /// <returns>Insert SQL</returns>
        public string CreateAddSql(List<KdsCrossOrderDishInfo> list)
        {
            // Only builds the INSERT statement text for the list; the caller must execute it.
            return this.GetRepository<KdsCrossOrderDishInfo>().GetCreateSQL(list);
        }

        /// <summary>
        /// 查询订单菜品Kds划单记录
        /// </summary>
        /// <param name="orderDishId">订单菜品Id</param>
        /// <returns>Kds划单列表</returns>
        public List<KdsCrossOrderDishInfo> FindByOrderDishId(long orderDishId)
        {
            // Only active records (status_code 1) are returned.
            var sql = string.Format(@"SELECT * FROM kds_cross_order_dish WHERE order_dish_id='{0}' AND status_code=1"
                                      , orderDishId);
            return this.GetRepository<KdsCrossOrderDishInfo>().ListModelBySql(sql);
        }

        /// <summary>
        /// 查询订单下的所有Kds划单记录
        /// </summary>
        /// <param name="orderId">订单Id</param>
        /// <returns>Kds划单列表</returns>
        public List<KdsCrossOrderDishInfo> FindByOrderId(long orderId)
        {
            // kds_cross_order_dish is joined to order_dish so that records can be filtered by the
            // order dish's dining_order_id.
            var sql = string.Format(@"
SELECT cod.* FROM kds_cross_order_dish  cod
INNER JOIN order_dish od ON cod.order_dish_id = od.order_dish_id
WHERE cod.status_code=1 AND od.dining_order_id='{0}'", orderId);
            return this.GetRepository<KdsCrossOrderDishInfo>().ListModelBySql(sql);
        }

        /// <summary>
        /// 根据划单记录Id查询划单记录
        /// </summary>
        /// <param name="crossId">划单记录Id</param>
        /// <returns>Kds划单记录实体</returns>
        public KdsCrossOrderDishInfo FindByCrossId(long crossId)
        {
            // Looks up the record by primary key without a status filter, so deleted records can
            // come back. RevokeCrossDish checks StatusCode for this reason.
            return this.GetRepository<KdsCrossOrderDishInfo>().GetModel(crossId);
        }

        /// <summary>
        /// 查询订单菜品已划菜数量
        /// </summary>
        /// <param name="orderDishId">订单菜品Id</param>
        /// <returns>已划单数量</returns>
        public decimal GetCrossedDishCount(long orderDishId)
        {
            // Adds up dish_num over active records in the Crossed state. SUM yields NULL when no
            // row matches, and 0M is passed as the fallback value for the conversion.
            var sql = string.Format("SELECT SUM(dish_num) FROM kds_cross_order_dish WHERE order_dish_id='{0}' AND cross_status='{1}' AND status_code=1", orderDishId, (int)CrossDishStatus.Crossed);
            var result = DataManager.IData.ExecuteScalar(sql);
            return TryConvertUtil.ToDecimal(result, 0M);
        }

        /// <summary>
        /// 更新已退次数
        /// </summary>
        /// <param name="crossId"></param>
        /// <param name="dishReturnCount"></param>
        public void UpdateReturnNum(long crossId, decimal dishReturnCount)
        {
            // Overwrites return_dish_num with the given total rather than adding to it.
            var sql = string.Format("UPDATE kds_cross_order_dish SET return_dish_num='{0}' WHERE cross_id='{1}' AND status_code=1", dishReturnCount, crossId);
            DataManager.IData.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 更新追加方式
        /// </summary>
        /// <param name="crossIds"></param>
        /// <param name="scene">标记场景</param>
        public void UpdateCrossPayvoiceStatus(List<long> crossIds, CrossDishFlowStatus scene)
        {
            // The list must not be null. An empty list returns without running any SQL.
            if (crossIds.Count <= 0)
            {
                return;
            }
            //默认厨打后追打
            var payvoiceStatus = 4;
            //厨打非必打
            if (scene == CrossDishFlowStatus.Maked)
            {
                payvoiceStatus = 1;
            }
            //厨打后划菜追打
            else if (scene == CrossDishFlowStatus.Completed)
            {
                payvoiceStatus = 2;
            }
            // The ids are joined into the IN list; for [5, 9] the clause reads "cross_id in(5,9)".
            string sql = string.Format("UPDATE kds_cross_order_dish SET is_payvoice={0} WHERE cross_id in({1}) AND status_code=1", payvoiceStatus, string.Join(",", crossIds.Select(t => t.ToString()).ToArray()));
            DataManager.IData.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 设置划单标记
        /// </summary>
        /// <param name="orderDishIds"></param>
        /// <param name="markType"></param>
        public void SetCrossDishMark(List<long> orderDishIds, CrossDishMarkType markType)
        {
            // A null or empty list, or KDS being turned off, ends the call before any query runs.
            if (orderDishIds == null || orderDishIds.Count == 0)
            {
                return;
            }
            if (!EnabledKds)
            {
                return;
            }
            // This lookup has no status_code filter, so deleted records are marked as well.
            var sql = "SELECT cross_id FROM  kds_cross_order_dish WHERE order_dish_id IN(" + string.Join(",", orderDishIds) + ")";
            var crossIds = DataManager.IData.ExecuteDataTable(sql).AsEnumerable().Select(dr => TryConvertUtil.ToBigInt(dr[0])).ToList();
            // Chooses which timestamp column the mark stamps. Mark types not listed below only
            // touch modified_on.
            var timeColumn = "modified_on";//更新时间
            if (markType == CrossDishMarkType.QuickDish)
            {
                timeColumn = "reminder_dish_time";//催菜时间
            }
            else if (markType == CrossDishMarkType.ReturnDish)
            {
                timeColumn = "return_dish_time";//退菜时间
            }
            else if (markType == CrossDishMarkType.SwitchDishTable)
            {
                timeColumn = "switch_table_time";//换台时间
            }
            else if (markType == CrossDishMarkType.UrgentQuickDish)
            {
                timeColumn = "urgent_dish_time";//加急时间
            }
            // dish_mark is updated with a bitwise OR, so earlier marks are kept; adding mark 2 to
            // a dish_mark of 1 gives 3. The timestamp is taken once, so every record in the batch
            // gets the same time. The {0} placeholder is filled with each cross_id in the loop.
            var updateSql = "UPDATE kds_cross_order_dish SET dish_mark = dish_mark|" + ((Int32)markType).ToString() + ",`" + timeColumn + "`='" + RMSDateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' WHERE cross_id='{0}';";
            if (crossIds != null && crossIds.Count > 0)
            {
                var sb = new StringBuilder();
                foreach (var crossId in crossIds)
                {
                    sb.AppendFormat(updateSql, crossId);
                }
                // All per-record UPDATE statements are sent in one ExecuteNonQuery call.
                DataManager.IData.ExecuteNonQuery(sb.ToString());
            }
        }

        /// <summary>
        /// 设置划单标记
        /// </summary>
        /// <param name="crossId"></param>
        /// <param name="markType"></param>
        public void SetCrossDishMark(long crossId, CrossDishMarkType markType)
        {
            // Ids of zero or less are ignored, as is any call made while KDS is turned off.
            if (crossId <= 0)
            {
                return;
            }
            if (!EnabledKds)
            {
                return;
            }
            var timeColumn = "modified_on";//更新时间
            if (markType == CrossDishMarkType.QuickDish)
            {
                timeColumn = "reminder_dish_time";//催菜时间
            }
            else if (markType == CrossDishMarkType.ReturnDish)
            {
                timeColumn = "return_dish_time";//退菜时间
            }
            else if (markType == CrossDishMarkType.SwitchDishTable)
            {
                timeColumn = "switch_table_time";//换台时间
            }
            else if (markType == CrossDishMarkType.UrgentQuickDish)
            {
                timeColumn = "urgent_dish_time";//加急时间
            }
            // Same column choice and bitwise OR as the list overload, applied to one record.
            var updateSql = string.Format("UPDATE kds_cross_order_dish SET dish_mark = dish_mark|{0},`{1}`='{2}' WHERE cross_id='{3}';"
                , ((Int32)markType).ToString(), timeColumn, RMSDateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), crossId);
            DataManager.IData.ExecuteNonQuery(updateSql);
        }

        /// <summary>
        /// fields is a comma-separated list of property names to write, as in
        /// "CrossStatus,CrossEndTime,CrossUser".
        /// </summary>
        public void Update(KdsCrossOrderDishInfo info, string fields)
        {
            this.GetRepository<KdsCrossOrderDishInfo>().Update(info, fields);
        }

        public void Create(KdsCrossOrderDishInfo info)
        {
            this.GetRepository<KdsCrossOrderDishInfo>().Create(info);
        }

        public void Update(List<KdsCrossOrderDishInfo> infos)
        {
            this.GetRepository<KdsCrossOrderDishInfo>().Update(infos);
        }

        /// <summary>
        /// 换台
        /// </summary>
        /// <param name="orderDishIds"></param>
        /// <param name="tableId"></param>
        /// <param name="tableName"></param>
        public void SwapTable(List<long> orderDishIds, int tableId, string tableName)
        {
            // Moves the records of these order dishes to another table by rewriting only the table
            // id and name.
            if (orderDishIds == null || orderDishIds.Count == 0)
            {
                return;
            }
            // No status_code filter, so deleted records are moved too.
            var sql = "SELECT cross_id FROM kds_cross_order_dish WHERE order_dish_id IN(" + string.Join(",", orderDishIds) + ")";
            var crossIds = DataManager.IData.ExecuteDataTable(sql).AsEnumerable().Select(dr => TryConvertUtil.ToBigInt(dr[0])).ToList();
            // The table name is escaped with MySqlHelper.EscapeString. The SET part is shared by
            // every record, and a WHERE clause is appended for each cross_id.
            var updateSql = string.Format("UPDATE kds_cross_order_dish SET dining_table_id = '{0}',dining_table_name='{1}' ", tableId, MySqlHelper.EscapeString(tableName));
            if (crossIds != null && crossIds.Count > 0)
            {
                var sb = new StringBuilder();
                foreach (var crossId in crossIds)
                {
                    sb.Append(updateSql);
                    sb.AppendFormat("  WHERE cross_id = '{0}';", crossId);
                }
                DataManager.IData.ExecuteNonQuery(sb.ToString());
            }
        }

        /// <summary>
        /// 转台
        /// </summary>
        /// <param name="orderDishIds"></param>
        /// <param name="table"></param>
        public void SwapOrder(List<long> orderDishIds, DiningTableViewModel table)
        {
            // Besides the table, also rewrites dining_order_id and consumption_id from the view
            // model, moving the records to another order.
            if (orderDishIds == null || orderDishIds.Count == 0)
            {
                return;
            }
            var sql = "SELECT cross_id FROM kds_cross_order_dish WHERE order_dish_id IN(" + string.Join(",", orderDishIds) + ")";
            var crossIds = DataManager.IData.ExecuteDataTable(sql).AsEnumerable().Select(dr => TryConvertUtil.ToBigInt(dr[0])).ToList();
            var updateSql = string.Format("UPDATE kds_cross_order_dish SET dining_table_id = '{0}',dining_table_name='{1}',dining_order_id='{2}',consumption_id='{3}' ", table.DiningTableId, MySqlHelper.EscapeString(table.TableName), table.OrderId, table.ConsumptionId);
            if (crossIds != null && crossIds.Count > 0)
            {
                var sb = new StringBuilder();
                foreach (var crossId in crossIds)
                {
                    sb.Append(updateSql);
                    sb.AppendFormat("  WHERE cross_id = '{0}';", crossId);
                }
                DataManager.IData.ExecuteNonQuery(sb.ToString());
            }
        }

        public void Settle(List<long> orderDishIds, DiningTableViewModel table, DiningOrderInfo order, ConsumptionInfo consumption)
        {
            if (orderDishIds == null || orderDishIds.Count == 0)
            {
                return;
            }
            // takeout_serial is read alongside cross_id so the loop can tell which records already
            // have a serial.
            var sql = "SELECT cross_id,takeout_serial FROM kds_cross_order_dish WHERE order_dish_id IN(" + string.Join(",", orderDishIds) + ")";
            // A NULL takeout_serial arrives as DBNull, whose ToString gives an empty string, so
            // IsNullOrWhiteSpace below treats it as missing.
            var crossIds = DataManager.IData.ExecuteDataTable(sql).AsEnumerable().Select(dr => Tuple.Create(TryConvertUtil.ToBigInt(dr[0]), dr[1].ToString())).ToList();
            if (crossIds != null && crossIds.Count > 0)
            {
                foreach (var id in crossIds)
                {
                    // Runs one statement per record. business_date is written as a date only, in
                    // yyyy-MM-dd form.
                    var sqlStr = string.Format("UPDATE kds_cross_order_dish SET dining_table_id = '{0}',dining_table_name='{1}',dining_order_id='{2}',consumption_id='{3}',business_date='{4}',consumption_serial_number='{5}' WHERE cross_id = {6}"
                        , table.DiningTableId, MySqlHelper.EscapeString(table.TableName), order.OrderId, consumption.ConsumptionId, consumption.BusinessDate.ToString("yyyy-MM-dd"), MySqlHelper.EscapeString(Convert.ToString(consumption.SerialNumber)), id.Item1);

                    // For TakeFood consumptions, a record without a takeout serial is also given
                    // the order's SnackTakeNumber. Records that already have a serial keep it.
                    if (consumption.OrderProperty == (int)ConsumptionOrderProperty.TakeFood && string.IsNullOrWhiteSpace(id.Item2))
                    {
                        sqlStr = string.Format("UPDATE kds_cross_order_dish SET dining_table_id = '{0}',dining_table_name='{1}',dining_order_id='{2}',consumption_id='{3}',business_date='{4}',consumption_serial_number='{5}',takeout_serial='{6}' WHERE cross_id = {7}"
                        , table.DiningTableId, MySqlHelper.EscapeString(table.TableName), order.OrderId, consumption.ConsumptionId, consumption.BusinessDate.ToString("yyyy-MM-dd"), MySqlHelper.EscapeString(Convert.ToString(consumption.SerialNumber)), MySqlHelper.EscapeString(Convert.ToString(order.SnackTakeNumber)), id.Item1);
                    }

                    DataManager.IData.ExecuteNonQuery(sqlStr);
                }
            }
        }

        /// <summary>
        /// 叫号状态菜品叫号
        /// </summary>
        /// <param name="orderDishIds"></param>
        public void TakeOrderDish(List<long> orderDishIds)
        {
            if (orderDishIds == null || orderDishIds.Count == 0)
            {
                return;
            }
            if (!EnabledKds)
            {
                return;
            }
            // Only records whose is_wait_call is '1' are picked up.
            var sql = "SELECT cross_id FROM kds_cross_order_dish WHERE order_dish_id IN(" + string.Join(",", orderDishIds) + ") AND is_wait_call='1'";
            var crossIds = DataManager.IData.ExecuteDataTable(sql).AsEnumerable().Select(dr => TryConvertUtil.ToBigInt(dr[0])).ToList();
            // Sets is_wait_call to '2' and stamps both times with the database server's NOW().
            // Other methods here take the time from RMSDateTime instead.
            var updateSql = "UPDATE kds_cross_order_dish SET cross_begin_time=NOW(),takeup_dish_time=NOW(),is_wait_call='2' WHERE cross_id='{0}';";
            if (crossIds != null && crossIds.Count > 0)
            {
                var sb = new StringBuilder();
                foreach (var crossId in crossIds)
                {
                    sb.AppendFormat(updateSql, crossId);
                }
                DataManager.IData.ExecuteNonQuery(sb.ToString());
            }
        }

        /// <summary>
        /// 查询菜品 Kds 流程进度
        /// </summary>
        /// <param name="orderDishIds"></param>
        /// <returns></returns>
        public List<KdsOrderDishCrossStageViewModel> GetOrderDishesCrossStage(List<long> orderDishIds)
        {
            if (orderDishIds == null || orderDishIds.Count == 0)
            {
                // Returns null, not an empty list, both for empty input and when no rows are
                // found, so callers must check for null.
                return null;
            }
            // MIN per order dish gives the lowest stage and mode values among its active records.
            // Records at stages 2 and 3 report stage 2.
            var sql = "SELECT order_dish_id,MIN(current_stage) CrossStage,MIN(cross_mode) CrossMode FROM kds_cross_order_dish WHERE status_code=1 AND order_dish_id IN("
                + string.Join(",", orderDishIds) + ") GROUP BY order_dish_id";
            var dt = DataManager.IData.ExecuteDataTable(sql);
            if (dt != null && dt.Rows.Count > 0)
            {
                return dt.AsEnumerable().Select(x => new KdsOrderDishCrossStageViewModel
                {
                    OrderDishId = x["order_dish_id"].ToBigInt(),
                    CrossStage = (CrossDishFlowStatus)x["CrossStage"].ToInt(),
                    CrossMode = x["CrossMode"].ToInt(),
                }).ToList();
            }
            return null;
        }
        #region 划单

        /// <summary>
        /// 整道划单
        /// </summary>
        /// <param name="orderDishId">订单菜品Id</param>
        public void CrossDish(long orderDishId)
        {
            LogUtil.WriteBizLog("划单操作开始【商品明细ID：" + orderDishId + "】");

            // Every check before the transaction throws a BusinessException or MessageException,
            // so nothing is written when the order dish or its order is unusable.
            var orderDish = OrderBiz.Instance.FindOrderDishById(orderDishId);
            if (orderDish == null)
            {
                throw new BusinessException("1090006");
            }
            if (orderDish.OrderDishStatus == (int)OrderDishStatusType.Cancel)
            {
                throw new BusinessException("1090001");
            }
            if (orderDish.ReturnOrderDishId > 0)
            {
                throw new BusinessException("1090002");
            }
            var order = OrderBiz.Instance.GetOrder(orderDish.DiningOrderId);
            if (order == null)  //本地没有订单。
            {
                throw new BusinessException("1090004");
            }
            // Only orders in the Created or Shipped status of TakeoutOrderStatus can be crossed.
            if (order.OrderStatus != (int)TakeoutOrderStatus.Created && order.OrderStatus != (int)TakeoutOrderStatus.Shipped)
            {
                throw new BusinessException("1090018");
            }

            // Set-meal main items (DishMultiMain) are refused; crossing applies to their other
            // items.
            if (orderDish.DishProperty == (int)DishProperty.DishMultiMain)
            {
                throw new MessageException("套餐主商品不允许划单");
            }
            try
            {
                // A single transaction covers all records of the order dish. The inner calls pass
                // useTran false, so they neither begin nor commit their own.
                DataManager.BeginTransaction();

                var kdsCrossOrderDishInfos = FindByOrderDishId(orderDishId);
                var newlyKds = new List<KdsCrossOrderDishInfo>();
                // Only records still in the UnCross state are crossed. If none are left, the
                // transaction commits without changes.
                foreach (var info in kdsCrossOrderDishInfos)
                {
                    if (info.CrossStatus == (int)CrossDishStatus.UnCross)
                    {
                        newlyKds.Add(info);
                    }
                }

                foreach (var info in newlyKds)
                {
                    // The record-level overload catches its own errors and returns 0. The 0 is
                    // turned into an exception here so that the whole batch rolls back.
                    if (CrossDish(info, info.DishNum, false) <= 0)
                    {
                        throw new MessageException("Kds划单失败！");
                    }
                }

                DataManager.CommitTransaction();

            }
            catch (Exception ex)
            {
                // Any failure, including the exception thrown above, rolls back and is thrown
                // again as a MessageException that carries the original message.
                DataManager.RollbackTransaction();
                LogUtil.Error("Kds划单错误", ex);
                throw new MessageException("Kds划单错误：" + ex.Message);
            }
        }

        /// <summary>
        /// Kds划单
        /// </summary>
        /// <param name="kdsCrossDishModel">Kds划单信息</param>
        /// <param name="num"> 划菜数量</param>
        /// <param name="useTran">是否启用事务(默认启用)</param>
        public long CrossDish(KdsCrossOrderDishInfo kdsCrossDishModel, decimal num, bool useTran = true)
        {
            // Stays 0 unless the record is actually crossed. A 0 return signals failure to
            // CrossDish(long).
            long crossId = 0;
            try
            {
                if (useTran)
                {
                    DataManager.BeginTransaction();
                }

                // A missing record, or one deleted since it was read, is refused.
                if (kdsCrossDishModel == null || kdsCrossDishModel.StatusCode == (int)StatusCodeEnum.Deleted)
                {
                    throw new MessageException("要划的商品数据已发生变化，请刷新！");
                }
                var oldOrderDish = OrderBiz.Instance.FindOrderDishById(kdsCrossDishModel.OrderDishId);
                if (oldOrderDish == null)
                {
                    throw new MessageException("要划的商品不存在，请刷新！");
                }
                // Asking for more than the record holds is refused.
                if (kdsCrossDishModel.DishNum < num)
                {
                    throw new MessageException("要划的商品数据已发生变化，请刷新！");
                }
                // After the check above, this branch runs only when num equals DishNum. A smaller
                // num leaves the record unchanged and the result at 0.
                if (kdsCrossDishModel.DishNum <= num)
                {
                    kdsCrossDishModel.DishNum = num;
                    kdsCrossDishModel.CrossStatus = (int)CrossDishStatus.Crossed;
                    kdsCrossDishModel.CrossEndTime = RMSDateTime.Now;
                    kdsCrossDishModel.CrossUser = (int)ServiceContext.Current.User.StaffId;
                    // Only CrossStatus, CrossEndTime and CrossUser are written; the DishNum
                    // assignment above is not included in the field list.
                    Update(kdsCrossDishModel, "CrossStatus,CrossEndTime,CrossUser");
                    // The sum includes the record just updated, since the read happens in the same
                    // transaction. For a dish of 3 split into records of 2 and 1, the first
                    // crossing gives 2 and leaves the status alone; the second gives 3 and marks
                    // the order dish Crossed.
                    if (GetCrossedDishCount(oldOrderDish.OrderDishId) >= oldOrderDish.DishNum)
                    {
                        oldOrderDish.OrderDishStatus = (int)OrderDishStatusType.Crossed;
                        OrderBiz.Instance.UpdateOrderDish(oldOrderDish, "OrderDishStatus");
                    }

                    crossId = kdsCrossDishModel.CrossId;
                }

                // Resets SyncStatus to 0 on the consumption whose id equals the order dish's
                // DiningOrderId. This happens even when nothing was crossed.
                ConsumptionBiz.Instance.UpdateConsumption(new ConsumptionInfo { ConsumptionId = oldOrderDish.DiningOrderId, SyncStatus = 0 }, "SyncStatus");
                if (useTran)
                {
                    DataManager.CommitTransaction();
                }
                // The operation log is written on a background task after the commit. The current
                // ServiceContext is passed as task state and assigned inside the task before the
                // user name is read. Errors in the task are swallowed, so logging cannot change
                // the result.
                System.Threading.Tasks.Task.Factory.StartNew((context) =>
                {
                    ServiceContext.Current = context as ServiceContext;
                    try
                    {
                        var orderInfo = OrderBiz.Instance.GetOrder(OrderBiz.Instance.GetOrderDish(oldOrderDish.OrderDishId).DiningOrderId);
                        var cs = ConsumptionBiz.Instance.Get(orderInfo.ConsumptionId);
                        OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.KdsCrossDish
                            , new OperationLogViewModelNew()
                            {
                                BillId = oldOrderDish.OrderDishId
                                ,
                                BillSerial = orderInfo.SerialNumber
                                ,
                                OperationDetail = "商品： " + oldOrderDish.DishName + " Kds划菜，消费单号: " + cs.SerialNumber + "，划菜用户: " + ServiceContext.Current.User.UserName
                            });
                    }
                    catch
                    {
                    }
                }, ServiceContext.Current);
                return crossId;
            }
            catch (Exception ex)
            {
                // The rollback happens only when this call owns the transaction. Errors are logged
                // and 0 is returned instead of being thrown.
                if (useTran)
                {
                    DataManager.RollbackTransaction();
                }
                LogUtil.Error("Kds划单失败！", ex);
                return 0;
            }
        }

        /// <summary>
        /// 撤销 Kds 划单（按商品明细ID撤销）
        /// </summary>
        /// <param name="orderDishId">账单菜品Id</param>
        /// <param name="useTran">是否启用事务(默认启用)</param>
        public void RevokeCrossDishByOrderDishId(long orderDishId, bool useTran = true)
        {
            //商品信息
            var orderDish = OrderBiz.Instance.FindOrderDishById(orderDishId);
            // These checks run before any transaction and throw straight to the caller.
            if (orderDish == null)
            {
                throw new MessageException("要划的商品不存在，请刷新！");
            }
            //订单信息
            var order = OrderBiz.Instance.GetOrder(orderDish.DiningOrderId);
            if (order == null || order.StatusCode == (int)StatusCodeEnum.Deleted)
            {
                throw new MessageException("要划的商品订单不存在，请刷新！");
            }
            // Dine-in (Consume) orders that are Over cannot be revoked.
            if (order.OrderProperty == (int)ConsumptionOrderProperty.Consume && order.OrderStatus == (int)DiningOrderStatus.Over)//就餐订单结账后不能操作
            {
                throw new MessageException("订单已结账，不能操作！");
            }

            var crossDishInfoList = FindByOrderDishId(orderDishId);
            // Refuses when the recorded quantity exceeds the dish count less the returned count.
            // For DishNum 3 with 1 returned, records summing to 3 exceed 2 and are refused.
            if (crossDishInfoList.Sum(o => o.DishNum) > orderDish.DishNum - orderDish.DishReturnCount)
            {
                throw new MessageException("此菜已" + ROMConfig.ReturnDishDescption + "，无法撤销Kds划单！");
            }
            if (crossDishInfoList == null || crossDishInfoList.Count == 0)
            {
                throw new MessageException("划菜数据不存在，无法操作");
            }
            // Only records in the Crossed state are revoked.
            var crossIds = crossDishInfoList.FindAll(m => m.CrossStatus == (int)CrossDishStatus.Crossed).Select(m => m.CrossId).ToList();
            if (crossIds == null || crossIds.Count == 0)
            {
                throw new MessageException("商品未划单，无法撤销");
            }
            try
            {
                if (useTran)
                {
                    DataManager.BeginTransaction();
                }

                var newKdsInfo = new KdsCrossOrderDishInfo();
                newKdsInfo.CrossStatus = (int)CrossDishStatus.UnCross;
                newKdsInfo.CrossEndTime = RMSDateTime.MinValue;
                newKdsInfo.CrossUser = 0;
                newKdsInfo.TimeoutType = 0;
                Update(newKdsInfo, "CrossStatus,CrossEndTime,CrossUser,TimeoutType");

                orderDish.OrderDishStatus = (int)OrderDishStatusType.Undone;

                // Resets every crossed record in one statement. cross_end_time is set to
                // RMSDateTime.MinValue formatted as yyyy-MM-dd HH:mm:ss.
                var revokeSql = @"UPDATE kds_cross_order_dish 
SET cross_status = {0},
cross_end_time = '{1}',
cross_user = 0,
timeout_type = 0
WHERE cross_id in ({2});";

                var sql = string.Format(revokeSql,
                    (int)CrossDishStatus.UnCross,
                    RMSDateTime.MinValue.ToString("yyyy-MM-dd HH:mm:ss"),
                    String.Join(",", crossIds));

                DataManager.IData.ExecuteNonQuery(sql);

                // The order dish goes back to Undone, since all of its crossed records were reset
                // above.
                OrderBiz.Instance.UpdateOrderDish(orderDish, "OrderDishStatus");

                // Here the consumption id is taken from order.OrderId.
                ConsumptionBiz.Instance.UpdateConsumption(new ConsumptionInfo { ConsumptionId = order.OrderId, SyncStatus = 0 }, "SyncStatus");

                if (useTran)
                {
                    DataManager.CommitTransaction();
                }
            }
            catch (Exception ex)
            {
                if (useTran)
                {
                    DataManager.RollbackTransaction();
                }
                LogUtil.Error("撤销Kds划单错误", ex);
                throw new MessageException("撤销Kds划单错误：" + ex.Message);
            }
        }

        /// <summary>
        /// 撤销 Kds 划单（按划单记录Id撤销）
        /// </summary>
        /// <param name="crossId">划单记录Id</param>
        /// <param name="useTran">是否启用事务(默认启用)</param>
        public void RevokeCrossDish(long crossId, bool useTran)
        {
            // Revokes a single record and sets its order dish back to Undone.
            var kdsCrossDishModel = FindByCrossId(crossId);
            if (kdsCrossDishModel == null)
            {
                throw new MessageException("划菜数据不存在，无法操作");
            }

            // Records that are already uncrossed or deleted return silently, so repeated calls do
            // nothing.
            if (kdsCrossDishModel.CrossStatus == (int)CrossDishStatus.UnCross || kdsCrossDishModel.StatusCode == (int)StatusCodeEnum.Deleted)
            {
                return;
            }

            //商品信息
            var orderDish = OrderBiz.Instance.FindOrderDishById(kdsCrossDishModel.OrderDishId);
            if (orderDish == null)
            {
                throw new MessageException("要划的商品不存在，请刷新！");
            }
            //订单信息
            var order = OrderBiz.Instance.GetOrder(orderDish.DiningOrderId);
            if (order == null || order.StatusCode == (int)StatusCodeEnum.Deleted)
            {
                throw new MessageException("要划的商品订单不存在，请刷新！");
            }
            // Same rule as the order-dish-level revoke: a dine-in order that is Over cannot be
            // changed.
            if (order.OrderProperty == (int)ConsumptionOrderProperty.Consume && order.OrderStatus == (int)DiningOrderStatus.Over)//就餐订单结账后不能操作
            {
                throw new MessageException("订单已结账，不能操作！");
            }

            var crossDishInfoList = CrossDishBiz.Instance.FindByOrderDishId(kdsCrossDishModel.OrderDishId);
            // Same quantity rule as in RevokeCrossDishByOrderDishId, applied to the list read just
            // above.
            if (crossDishInfoList.Sum(o => o.DishNum) > orderDish.DishNum - orderDish.DishReturnCount)
            {
                throw new MessageException("此菜已" + ROMConfig.ReturnDishDescption + "，无法撤销Kds划单！");
            }

            try
            {
                if (useTran)
                {
                    DataManager.BeginTransaction();
                }
                // Clears the cross status, end time, user and timeout type on this record only,
                // inside the optional transaction.
                kdsCrossDishModel.CrossStatus = (int)CrossDishStatus.UnCross;
                kdsCrossDishModel.CrossEndTime = RMSDateTime.MinValue;
                kdsCrossDishModel.CrossUser = 0;
                kdsCrossDishModel.TimeoutType = 0;
                Update(kdsCrossDishModel, "CrossStatus,CrossEndTime,CrossUser,TimeoutType");
                orderDish.OrderDishStatus = (int)OrderDishStatusType.Undone;
                OrderBiz.Instance.UpdateOrderDish(orderDish, "OrderDishStatus");
                ConsumptionBiz.Instance.UpdateConsumption(new ConsumptionInfo { ConsumptionId = order.OrderId, SyncStatus = 0 }, "SyncStatus");

                if (useTran)
                {
                    DataManager.CommitTransaction();
                }
            }
            catch (Exception ex)
            {
                if (useTran)
                {
                    DataManager.RollbackTransaction();
                }
                LogUtil.Error("撤销Kds划单错误", ex);
                throw new MessageException("撤销Kds划单错误：" + ex.Message);
            }
        }
        #endregion
    }
}
