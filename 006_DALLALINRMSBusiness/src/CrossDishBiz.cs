/*
 * Tracks each ordered dish through serving by reading and updating rows of the cross_order_dish
 * table and its history copy. It marks work as started, ORs flag bits into dish_mark, sets the
 * is_payvoice stage and return quantities, soft-deletes uncrossed rows, and builds the pending
 * lists, take-meal views and paged reports. Every method builds SQL text by putting ids, enum
 * values and dates straight into the string, then runs it through DataManager.IData or the generic
 * CrossOrderDishInfo repository. The single shared instance resolves the table name once in its
 * constructor. Most queries only see rows with status_code=1, and setting status_code to 0 is how
 * a row is withdrawn.
 */
using Garlavex.Framework.DataAccess;
using MySql.Data.MySqlClient;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 划单业务逻辑
    /// </summary>
    public class CrossDishBiz : BaseBiz
    {
        /// <summary>
        /// Lock target used only while the shared instance is being created.
        /// </summary>
        private static readonly object obj = new object();

        /// <summary>
        /// 当前单例
        /// </summary>
        private static CrossDishBiz _instance;

        /// <summary>
        /// 当前单例
        /// </summary>
        public static CrossDishBiz Instance
        {
            get
            {
                // The outer check skips the lock once the instance exists. The inner check stops
                // two threads that both saw null from each building an instance.
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new CrossDishBiz();
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// 划单表名
        /// </summary>
        string _tableName = string.Empty;

        /// <summary>
        /// Private, so the only instance is the one Instance builds.
        /// </summary>
        private CrossDishBiz()
        {
            // The table name is read once here, and every method that puts _tableName into SQL
            // relies on it. Other methods name cross_order_dish directly instead.
            _tableName = GetRepository<CrossOrderDishInfo>().ReceiveTableName;
        }

        /// <summary>
        /// 启用划单
        /// </summary>
        public static bool EnabledCrossDish
        {
            get
            {
                // Reads the dining config on every access rather than caching it. Only the value 1
                // enables cross-dish handling.
                return BusinessSettingBiz.Instance.GetDiningConfig().IsMarkServingDish == 1;
            }
        }

        /// <summary>
        /// 生成插入SQL
        /// </summary>
        public string CreateAddSql(List<CrossOrderDishInfo> list)
        {
            // Only produces the INSERT text and does not run it, so the caller decides when and
            // with what else it is executed.
            return GetRepository<CrossOrderDishInfo>().GetCreateSQL(list);
        }

        /// <summary>
        /// 制作点单的商品
        /// </summary>
        public void TakeOrderDish(List<long> orderDishIds)
        {
            // A null or empty list returns before any query, which also avoids sending an empty IN
            // () list.
            if (orderDishIds == null || orderDishIds.Count == 0)
            {
                return;
            }
            // With the setting off, no row is touched even when ids are given.
            if (!EnabledCrossDish)
            {
                return;
            }

            // Only rows still waiting (is_wait_call '1') are picked, so a second call for the same
            // dishes finds nothing and does not reset cross_begin_time.
            var sql = $"SELECT cross_id FROM  {_tableName} WHERE order_dish_id IN({string.Join(",", orderDishIds)}) AND is_wait_call='1'";
            var list = GetRepository<CrossOrderDishInfo>().ListModelBySql(sql);
            // The doubled braces leave a literal {0} in the template for AppendFormat to fill
            // later. For example, CrossId 42 gives "... WHERE cross_id='42';".
            var takeoutSql = $"UPDATE {_tableName} SET cross_begin_time=NOW(),is_wait_call='2' WHERE cross_id='{{0}}';";
            if (list != null && list.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (var item in list)
                {
                    sb.AppendFormat(takeoutSql, item.CrossId);
                }

                // All the UPDATE statements are joined into one string and sent in a single
                // ExecuteNonQuery call.
                DataManager.IData.ExecuteNonQuery(sb.ToString());
            }
        }


        /// <summary>
        /// 获取线上订单备注信息
        /// </summary>
        public Dictionary<long, List<string>> GetOnlineOrderRemarks(List<long> orderIds)
        {
            // Null input or an empty list gives null, not an empty dictionary, so callers must
            // check for null.
            if (orderIds == null || orderIds.Count == 0)
            {
                return null;
            }

            // The inner join drops orders that have no online mapping, so those orders have no key
            // in the result.
            string sql = $@"SELECT mp.order_id,o.user_remark FROM `online_order_mapping` mp
INNER JOIN `ol_online_order` o ON mp.online_order_id = o.`ol_order_id`
WHERE mp.order_id IN ({string.Join(",", orderIds)})";



            // Each row becomes an (order id, remark) pair, and grouping by order id collects every
            // remark for that order. For example, rows (7,"a"), (7,"b") and (9,"") give
            // {7:["a","b"], 9:[""]}.
            return DataManager.IData.ExecuteDataTable(sql).AsEnumerable().Select(dr => new Tuple<long, string>(dr[0].ToBigInt(), dr[1].ToString())).ToList().GroupBy(g => g.Item1).ToDictionary(k => k.Key, v => v.Select(t => t.Item2).ToList());


        }

        /// <summary>
        /// 添加划单标识
        /// </summary>
        public void SetCrossDishMark(List<long> orderDishIds, CrossDishMarkType markType)
        {
            if (orderDishIds == null || orderDishIds.Count == 0)
            {
                return;
            }

            // Unlike TakeOrderDish, this does not check EnabledCrossDish and does not filter on
            // is_wait_call or status_code, so every cross row of the listed dishes gets the mark.
            var sql = $"SELECT cross_id FROM  {_tableName} WHERE order_dish_id IN({string.Join(",", orderDishIds)})";
            var list = GetRepository<CrossOrderDishInfo>().ListModelBySql(sql);
            // The bitwise OR adds the flag without clearing any others, and applying the same mark
            // twice changes nothing. For example, if dish_mark is 1 and the mark value is 4, the
            // column becomes 5.
            var dishMark = $"UPDATE {_tableName} SET dish_mark = dish_mark|{((int)markType).ToString()} WHERE cross_id='{{0}}';";
            if (list != null && list.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (var item in list)
                {
                    sb.AppendFormat(dishMark, item.CrossId);
                }
                DataManager.IData.ExecuteNonQuery(sb.ToString());
            }
        }

        /// <summary>
        /// 添加划单标识1对象
        /// </summary>
        public void SetCrossDishMark(long crossId, CrossDishMarkType markType)
        {
            // Ids of zero or less are ignored without touching the database.
            if (crossId <= 0)
            {
                return;
            }
            var takeoutSql = $"UPDATE {_tableName} SET dish_mark = dish_mark|{((int)markType).ToString()} WHERE cross_id='{crossId}';";
            DataManager.IData.ExecuteNonQuery(takeoutSql);
        }

        /// <summary>
        /// 查询划单菜欧冠
        /// </summary>
        public DataTable FindCrossDishes(CrossDishMode mode, bool showOnlineOrderAfterScan = false, bool crossByOrderSaveDish = false)
        {
            // By default only uncrossed rows (cross_status=0) are listed.
            var where = " and cod.`cross_status`=0 ";
            if (mode == CrossDishMode.Detail && crossByOrderSaveDish)//整单保存的账单，划单需要必须订单已完成
            {
                where = string.Empty;
            }
            
            // TableName gets the virtual serial appended when it is above 0, so table "A1" with
            // serial 2 shows as "A1-2". Orders with snack_type 4 are excluded. In Detail mode with
            // crossByOrderSaveDish, crossed rows are listed too, but the derived join keeps only
            // orders whose active rows are not all crossed. For example, 1 crossed out of 3 rows
            // is kept, while 3 out of 3 is dropped.
            string takeoutSql = $@"SELECT 
#餐台
dt.`dining_table_id` AS TableId,
case when o.virtual_table_serial>0 then concat(dt.`table_name`,'-',o.virtual_table_serial) else dt.`table_name` end AS TableName,
dt.floor_id,
#商品
od.`dish_id` AS DishId,dish.`dish_serial` AS DishSerial,od.`dish_name` AS DishName,dish.`dish_spell` AS DishSpell,
dish.dish_type_id AS DishTypeId,
dish.is_temporary AS IsTempDish,
#单位
od.`dish_portions_id` AS UnitId,dp.`dish_portions_name` AS UnitName,
IF(od.is_confirm_weight = 1,0,1) AS IsWeighDish,
od.tea_type AS TeaType,
od.is_take_out,
#划单信息
cod.`dish_mark` AS DishRemark,cod.`is_wait_call` AS WaitCallStatus,cod.`cross_id` AS CrossId,
cod.`order_dish_id` AS OrderDishId,cod.`dish_num` AS DishNum,
cod.`return_dish_num` AS ReturnDishNum,
cod.`cross_begin_time` AS BeginTime,
IF(o.order_status=99,1,0) AS IsSettled,
o.order_id AS OrderId,
o.order_source AS OrderSource,
o.snack_type  AS SnackType,
o.begin_time AS OrderBeginTime,
o.snack_take_number AS SnackTakeNumber,
o.people_num AS PeopleNum,
cod.is_payvoice AS IsPayvoice,
cod.cross_status as CrossStatus,
cod.current_scene as CurrentScene,
o.dining_remark,
cod.`cross_end_time` AS EndTime
FROM cross_order_dish cod
INNER JOIN order_dish od ON cod.`order_dish_id` = od.`order_dish_id`
INNER JOIN dining_order o ON od.`dining_order_id` = o.`order_id` AND o.snack_type<>4 /*AND (o.`order_status` < 99 OR o.order_property>1)*/
INNER JOIN dining_table dt ON o.`dining_table_id` = dt.`dining_table_id`
INNER JOIN dish dish ON od.`dish_id` = dish.`dish_id`
INNER JOIN `dish_portions` dp ON od.`dish_portions_id` = dp.`dish_portions_id`
{(mode==CrossDishMode.Detail && crossByOrderSaveDish?$@"
INNER JOIN (SELECT 
od.dining_order_id,
SUM(IF(cod.`cross_status`=1,1,0)) crossedCount,
COUNT(*) allCount
FROM cross_order_dish cod
INNER JOIN order_dish od ON cod.`order_dish_id` = od.`order_dish_id`
WHERE cod.status_code=1
GROUP BY od.`dining_order_id`) t1 ON o.order_id = t1.dining_order_id AND t1.crossedCount<t1.allCount
":"")}

WHERE cod.status_code=1 {where}";
            // This branch ignores mode and crossByOrderSaveDish. Both of its queries list only
            // uncrossed rows, and their TableName carries no virtual serial suffix.
            if (showOnlineOrderAfterScan)
            {

                // The first query finds orders with no online mapping row. The LEFT JOIN leaves
                // m.order_id NULL for them, and the condition appended below tests for that.
                takeoutSql = $@"SELECT 
DISTINCT
#餐台
dt.`dining_table_id` AS TableId,dt.`table_name` AS TableName,dt.floor_id,
#商品
od.`dish_id` AS DishId,dish.`dish_serial` AS DishSerial,od.`dish_name` AS DishName,dish.`dish_spell` AS DishSpell,
dish.dish_type_id AS DishTypeId,
dish.is_temporary AS IsTempDish,
#单位
od.`dish_portions_id` AS UnitId,dp.`dish_portions_name` AS UnitName,
IF(od.is_confirm_weight = 1,0,1) AS IsWeighDish,
od.tea_type AS TeaType,
od.is_take_out,
#划单信息
cod.`dish_mark` AS DishRemark,cod.`is_wait_call` AS WaitCallStatus,cod.`cross_id` AS CrossId,
cod.`order_dish_id` AS OrderDishId,cod.`dish_num` AS DishNum,
cod.`return_dish_num` AS ReturnDishNum,
cod.`cross_begin_time` AS BeginTime,
IF(o.order_status=99,1,0) AS IsSettled,
o.order_id AS OrderId,
o.order_source AS OrderSource,
o.snack_type  AS SnackType,
o.begin_time AS OrderBeginTime,
o.snack_take_number AS SnackTakeNumber,
o.people_num AS PeopleNum,
cod.is_payvoice AS IsPayvoice,
cod.cross_status as CrossStatus,
cod.current_scene as CurrentScene,
o.dining_remark,
cod.`cross_end_time` AS EndTime
FROM cross_order_dish cod
INNER JOIN order_dish od ON cod.`order_dish_id` = od.`order_dish_id`
INNER JOIN dining_order o ON od.`dining_order_id` = o.`order_id` AND o.snack_type<>4 /*AND (o.`order_status` < 99 OR o.order_property>1)*/
INNER JOIN dining_table dt ON o.`dining_table_id` = dt.`dining_table_id`
INNER JOIN dish dish ON od.`dish_id` = dish.`dish_id`
INNER JOIN `dish_portions` dp ON od.`dish_portions_id` = dp.`dish_portions_id`
LEFT JOIN online_order_mapping m ON m.order_id = o.order_id
WHERE cod.`cross_status` = 0 AND cod.status_code=1
";
                // Appended after the existing WHERE, so it is ANDed with the status filters.
                takeoutSql += " AND (m.order_id IS NULL )";
                var offlineRows = DataManager.IData.ExecuteDataTable(takeoutSql);

                // The second query finds online orders whose fetch code has been scanned, earliest
                // scan first. Online orders that have not been scanned appear in neither result.
                takeoutSql = @"
SELECT 
DISTINCT
#餐台
dt.`dining_table_id` AS TableId,dt.`table_name` AS TableName,dt.floor_id,
#商品
od.`dish_id` AS DishId,dish.`dish_serial` AS DishSerial,od.`dish_name` AS DishName,dish.`dish_spell` AS DishSpell,
dish.dish_type_id AS DishTypeId,
dish.is_temporary AS IsTempDish,
#单位
od.`dish_portions_id` AS UnitId,dp.`dish_portions_name` AS UnitName,
IF(od.is_confirm_weight = 1,0,1) AS IsWeighDish,
od.tea_type AS TeaType,
od.is_take_out,
#划单信息
cod.`dish_mark` AS DishRemark,cod.`is_wait_call` AS WaitCallStatus,cod.`cross_id` AS CrossId,
cod.`order_dish_id` AS OrderDishId,cod.`dish_num` AS DishNum,
cod.`return_dish_num` AS ReturnDishNum,
cod.`cross_begin_time` AS BeginTime,
IF(o.order_status=99,1,0) AS IsSettled,
o.order_id AS OrderId,
o.order_source AS OrderSource,
o.snack_type  AS SnackType,
o.begin_time AS OrderBeginTime,
o.snack_take_number AS SnackTakeNumber,
o.people_num AS PeopleNum,
cod.is_payvoice AS IsPayvoice,
cod.cross_status as CrossStatus,
cod.current_scene as CurrentScene,
o.dining_remark,
cod.`cross_end_time` AS EndTime
FROM cross_order_dish cod
INNER JOIN order_dish od ON cod.`order_dish_id` = od.`order_dish_id`
INNER JOIN dining_order o ON od.`dining_order_id` = o.`order_id` AND o.snack_type<>4 /*AND (o.`order_status` < 99 OR o.order_property>1)*/
INNER JOIN dining_table dt ON o.`dining_table_id` = dt.`dining_table_id`
INNER JOIN dish dish ON od.`dish_id` = dish.`dish_id`
INNER JOIN `dish_portions` dp ON od.`dish_portions_id` = dp.`dish_portions_id`
LEFT JOIN online_order_mapping m ON m.order_id = o.order_id
WHERE cod.`cross_status` = 0 AND cod.status_code=1 AND m.has_scan_fetch_code = 1
ORDER BY m.scan_fetch_code_time ASC
";
                // This table becomes the returned result, with the offline rows appended after the
                // scanned ones.
                var scannedRows = DataManager.IData.ExecuteDataTable(takeoutSql);



                foreach (DataRow dr in offlineRows.Rows)
                {
                    try
                    {
                        // The new row takes the scanned table's schema. Copying ItemArray works by
                        // position, which holds because both queries select the same columns in
                        // the same order.
                        DataRow ndr = scannedRows.NewRow();
                        ndr.ItemArray = dr.ItemArray;
                        scannedRows.Rows.Add(ndr);
                    }
                    catch (Exception e)
                    {
                        // A row that fails to copy is logged and skipped, and the loop goes on
                        // with the rest.
                        LogUtil.Error("添加划单对象错误！", e);
                    }

                }



                return scannedRows;
            }
            else
            {
                // Without the scan option, the single query built above is run as is.
                return DataManager.IData.ExecuteDataTable(takeoutSql);
            }

        }

        /// <summary>
        /// 查询外卖定单划单商品（已混合拼菜）
        /// </summary>
        public List<TakeMealCrossViewModel> GetTakeMealCrossDishes(int createTakeoutMealOffineType)
        {
            // Uses Simple mode, so only uncrossed rows come in. DishNum is the net of dish_num
            // minus returns, so 3 ordered with 1 returned gives 2. Rows with a net quantity of 0
            // or less, or a blank take number, are dropped. For the label, a scan-order source
            // uses the take number, type 2 uses the table name, and any other case uses the take
            // number.
            return FindCrossDishes(CrossDishMode.Simple)
                .AsEnumerable()
                .Select(dr => new
                {
                    DishId = dr["DishId"].ToString().ToInt(0),
                    DishTypeId = dr["DishTypeId"].ToString().ToInt(0),
                    DishName = dr["DishName"].ToString(),
                    DishNum = dr["DishNum"].ToDecimal() - dr["ReturnDishNum"].ToDecimal(),
                    TableName = dr["TableName"].ToString(),
                    UnitName = dr["UnitName"].ToString(),
                    SnackTakeNumber = dr["SnackTakeNumber"].ToString(),
                    Source = dr["OrderSource"].ToString().ToInt()
                })
                .Where(t => t.DishNum > 0 && !string.IsNullOrWhiteSpace(t.SnackTakeNumber))
                .Select(o => new TakeMealCrossViewModel
                {
                    DishId = o.DishId,
                    DishTypeId = o.DishTypeId,
                    DishName = o.DishName,
                    DishNum = o.DishNum,
                    UnitName = o.UnitName,
                    TakeNumberOrderTableName = o.Source == (int)OrderSourceType.ScanOrderDish ? o.SnackTakeNumber : (createTakeoutMealOffineType == 2) ? o.TableName : !string.IsNullOrWhiteSpace(o.SnackTakeNumber) ? o.SnackTakeNumber : o.TableName
                })
                .ToList();

        }

        /// <summary>
        /// 查询划单统计报表
        /// </summary>
        public DataTable QueryCrossDishReport(DateTime beginDate, DateTime endDate, string dishSerial, int tableId, List<int> dishIds, int pageIndex, int pageSize, out int recordCount)
        {
            // The out parameter is assigned first so the early return below is valid.
            recordCount = 0;
            // Null dishIds means no dish filter, but an empty list returns null with recordCount
            // 0.
            if (dishIds != null && dishIds.Count == 0)
            {
                return null;
            }

            string sql = string.Empty;

            // The current business date decides whether the live tables, the history tables or
            // both are queried.
            DateTime businessDate = BusinessSettingBiz.Instance.CurrentBusinessDate;
            string sqlCount = string.Empty;

            // This shared column list fills {0} in every variant so live and history rows have the
            // same columns. Each branch then adds IsHistory to show where a row came from.
            string selectSql = @"
cod.`cross_id` AS CrossId,
dt.`table_name` AS TableName,
IF(c.`consumption_status`=99,c.`serial_number`,'[未结账]') AS SerialNumber,
od.`dish_name` AS DishName, cod.`dish_num` AS DishNum,cod.return_dish_num AS ReturnDishNum, dp.`dish_portions_name` AS UnitName,dish.dish_serial AS DishSerial,
cod.`created_on` AS OrderTime, 
cod.`cross_begin_time` AS CrossBeginTime,cod.`cross_end_time` AS CrossEndTime,
cod.`dish_mark` AS DishMark,cod.`is_wait_call` AS WaitCallStatus,
cod.`timeout_type` AS TimeoutType, cod.`cross_status` AS CrossStatus,c.`consumption_status` AS ConsumptionStatus,
cod.current_scene as CurrentScene,
o.order_property AS OrderProperty,
CONCAT('[',staff.staff_serial,']',staff.staff_name) as CrossDishPerson,
CONCAT('[',staff_order.staff_serial,']',staff_order.staff_name) as OrderDishPerson,
od.dish_id as DishId,
o.snack_take_number AS SnackTakeNumber 
                ";
            // When the range is exactly today, only live tables are read. Live rows count if they
            // are crossed, or uncrossed in a settled order with order_property 1, or uncrossed
            // with current_scene above 0.
            if (businessDate.Date == beginDate.Date
                && businessDate.Date == endDate.Date)
            {
                sql = @"
SELECT 
{0},0 AS IsHistory
FROM cross_order_dish cod
INNER JOIN order_dish od ON cod.`order_dish_id` = od.`order_dish_id`
INNER JOIN dining_order o ON od.`dining_order_id` = o.`order_id`
INNER JOIN dining_table dt ON o.`dining_table_id` = dt.`dining_table_id`
INNER JOIN dish dish ON od.`dish_id` = dish.`dish_id`
INNER JOIN `dish_portions` dp ON od.`dish_portions_id` = dp.`dish_portions_id`
INNER JOIN consumption c ON o.`consumption_id` = c.`consumption_id` 
LEFT JOIN staff ON cod.cross_user=staff.staff_id
LEFT JOIN staff staff_order ON od.created_by=staff_order.staff_id
WHERE cod.`status_code` = 1 
AND o.business_date>='{1}' AND o.business_date<='{2}'
AND (cod.cross_status = 1 OR (cod.cross_status=0 AND o.order_status=99 AND o.order_property=1 ) or (cod.cross_status=0 and cod.current_scene>0) )
{3}
ORDER BY cod.cross_end_time DESC, od.created_on ASC
LIMIT {4}
";

                sqlCount = @"
SELECT 
COUNT(*)
FROM cross_order_dish cod
INNER JOIN order_dish od ON cod.`order_dish_id` = od.`order_dish_id`
INNER JOIN dining_order o ON od.`dining_order_id` = o.`order_id`
INNER JOIN dining_table dt ON o.`dining_table_id` = dt.`dining_table_id`
INNER JOIN dish dish ON od.`dish_id` = dish.`dish_id`
INNER JOIN `dish_portions` dp ON od.`dish_portions_id` = dp.`dish_portions_id`
INNER JOIN consumption c ON o.`consumption_id` = c.`consumption_id` 
WHERE cod.`status_code` = 1
AND o.business_date>='{0}' AND o.business_date<='{1}'
AND (cod.cross_status = 1 OR (cod.cross_status=0 AND o.order_status=99 AND o.order_property=1 ) or (cod.cross_status=0 and cod.current_scene>0) )
{2}
                ";

            }
            else if (businessDate.Date >= beginDate.Date && businessDate.Date <= endDate)
            {
                // When the range includes today, the live half applies only the status rules and
                // has no business_date condition, while the history half uses the date range.
                // Because of the UNION, ordering uses the t1 column aliases.
                sql = @"
SELECT * FROM(
    SELECT 
    {0},0 AS IsHistory
    FROM cross_order_dish cod
    INNER JOIN order_dish od ON cod.`order_dish_id` = od.`order_dish_id`
    INNER JOIN dining_order o ON od.`dining_order_id` = o.`order_id`
    INNER JOIN dining_table dt ON o.`dining_table_id` = dt.`dining_table_id`
    INNER JOIN dish dish ON od.`dish_id` = dish.`dish_id`
    INNER JOIN `dish_portions` dp ON od.`dish_portions_id` = dp.`dish_portions_id`
    INNER JOIN consumption c ON o.`consumption_id` = c.`consumption_id` 
    LEFT JOIN staff ON cod.cross_user=staff.staff_id
    LEFT JOIN staff staff_order ON od.created_by=staff_order.staff_id
    WHERE cod.`status_code` = 1 
    AND (cod.cross_status = 1 OR (cod.cross_status=0 AND o.order_status=99 AND o.order_property=1 ) or (cod.cross_status=0 and cod.current_scene>0) )
    {3}
    UNION ALL
    SELECT 
    {0},1 AS IsHistory
    FROM cross_order_dish_history cod
    INNER JOIN order_dish_history od ON cod.`order_dish_id` = od.`order_dish_id`
    INNER JOIN dining_order_history o ON od.`dining_order_id` = o.`order_id`
    INNER JOIN dining_table dt ON o.`dining_table_id` = dt.`dining_table_id`
    INNER JOIN dish dish ON od.`dish_id` = dish.`dish_id`
    INNER JOIN `dish_portions` dp ON od.`dish_portions_id` = dp.`dish_portions_id`
    INNER JOIN consumption_history c ON o.`consumption_id` = c.`consumption_id` 
    LEFT JOIN staff ON cod.cross_user=staff.staff_id
    LEFT JOIN staff staff_order ON od.created_by=staff_order.staff_id
    WHERE cod.`status_code` = 1 
    AND o.business_date>='{1}' AND o.business_date<='{2}'
    {3}
) AS t1
ORDER BY t1.CrossEndTime DESC,t1.OrderTime ASC
LIMIT {4}
";


                // Adds the counts of the two halves so recordCount matches the union above. These
                // counts leave out the staff joins.
                sqlCount = @"
SELECT SUM(totalCount) FROM(
    SELECT 
    COUNT(*) AS totalCount
    FROM cross_order_dish cod
    INNER JOIN order_dish od ON cod.`order_dish_id` = od.`order_dish_id`
    INNER JOIN dining_order o ON od.`dining_order_id` = o.`order_id`
    INNER JOIN dining_table dt ON o.`dining_table_id` = dt.`dining_table_id`
    INNER JOIN dish dish ON od.`dish_id` = dish.`dish_id`
    INNER JOIN `dish_portions` dp ON od.`dish_portions_id` = dp.`dish_portions_id`
    INNER JOIN consumption c ON o.`consumption_id` = c.`consumption_id` 
    WHERE cod.`status_code` = 1 
    AND (cod.cross_status = 1 OR (cod.cross_status=0 AND o.order_status=99 AND o.order_property=1 ) or (cod.cross_status=0 and cod.current_scene>0) )
    {2}
    UNION ALL
    SELECT 
    COUNT(*)  AS totalCount
    FROM cross_order_dish_history cod
    INNER JOIN order_dish_history od ON cod.`order_dish_id` = od.`order_dish_id`
    INNER JOIN dining_order_history o ON od.`dining_order_id` = o.`order_id`
    INNER JOIN dining_table dt ON o.`dining_table_id` = dt.`dining_table_id`
    INNER JOIN dish dish ON od.`dish_id` = dish.`dish_id`
    INNER JOIN `dish_portions` dp ON od.`dish_portions_id` = dp.`dish_portions_id`
    INNER JOIN consumption_history c ON o.`consumption_id` = c.`consumption_id` 
    WHERE cod.`status_code` = 1 
    AND o.business_date>='{0}' AND o.business_date<='{1}'
    {2}
) AS t1
";
            }
            else
            {
                // When the range does not include today, only history tables are read, and no
                // cross_status condition is applied.
                sql = @"
SELECT 
{0},1 AS IsHistory
FROM cross_order_dish_history cod
INNER JOIN order_dish_history od ON cod.`order_dish_id` = od.`order_dish_id`
INNER JOIN dining_order_history o ON od.`dining_order_id` = o.`order_id`
INNER JOIN dining_table dt ON o.`dining_table_id` = dt.`dining_table_id`
INNER JOIN dish dish ON od.`dish_id` = dish.`dish_id`
INNER JOIN `dish_portions` dp ON od.`dish_portions_id` = dp.`dish_portions_id`
INNER JOIN consumption_history c ON o.`consumption_id` = c.`consumption_id` 
LEFT JOIN staff ON cod.cross_user=staff.staff_id
LEFT JOIN staff staff_order ON od.created_by=staff_order.staff_id
WHERE cod.`status_code` = 1 
AND o.business_date>='{1}' AND o.business_date<='{2}'
{3}
ORDER BY cod.cross_end_time DESC, od.created_on ASC
LIMIT {4}
";

                sqlCount = @"
SELECT 
COUNT(*)
FROM cross_order_dish_history cod
INNER JOIN order_dish_history od ON cod.`order_dish_id` = od.`order_dish_id`
INNER JOIN dining_order_history o ON od.`dining_order_id` = o.`order_id`
INNER JOIN dining_table dt ON o.`dining_table_id` = dt.`dining_table_id`
INNER JOIN dish dish ON od.`dish_id` = dish.`dish_id`
INNER JOIN `dish_portions` dp ON od.`dish_portions_id` = dp.`dish_portions_id`
INNER JOIN consumption_history c ON o.`consumption_id` = c.`consumption_id` 
WHERE cod.`status_code` = 1 
AND o.business_date>='{0}' AND o.business_date<='{1}'
{2}
";
            }
            // The same filter text goes into both the page query and the count query.
            StringBuilder where = new StringBuilder();
            if (tableId > 0)
            {
                where.AppendFormat(" AND dt.dining_table_id='{0}' ", tableId);
            }
            // The search text is escaped with MySqlHelper.EscapeString and matched as a substring
            // of the dish serial, name or spelling.
            if (!string.IsNullOrWhiteSpace(dishSerial))
            {
                where.AppendFormat(" AND (dish.`dish_serial` like '%{0}%' or dish.dish_name like '%{0}%' or dish.dish_spell like '%{0}%') ", MySqlHelper.EscapeString(dishSerial));
            }
            if (dishIds != null && dishIds.Count > 0)
            {
                where.AppendFormat(" AND dish.`dish_id` IN ({0}) ", string.Join(",", dishIds));
            }
            // The page number is 1-based. For example, pageIndex 3 with pageSize 20 gives "LIMIT
            // 40,20". The dates are formatted with the default DateTime text.
            sql = string.Format(sql, selectSql, beginDate, endDate, where.ToString(), string.Format("{0},{1}", (pageIndex - 1) * pageSize, pageSize));
            // The count template uses shifted placeholders: {0} and {1} are the dates and {2} is
            // the filter.
            sqlCount = string.Format(sqlCount, beginDate, endDate, where.ToString());

            // The total is fetched before the page itself. Both run as separate statements.
            recordCount = TryConvertUtil.ToInt(DataManager.IData.ExecuteScalar(sqlCount));

            return DataManager.IData.ExecuteDataTable(sql);
        }

        /// <summary>
        /// 根据划单id获取划单对象
        /// </summary>
        public CrossOrderDishInfo GetById(long crossId)
        {
            // Looks up a single row by primary key through the repository.
            return GetRepository<CrossOrderDishInfo>().GetModel(crossId);
        }

        /// <summary>
        /// 是否换台
        /// </summary>
        public bool IsDishSwitchTable(CrossOrderDishInfo crossOrder)
        {
            if (crossOrder == null)
            {
                return false;
            }

            // Counts the active cross rows in the same order as the given dish (found through its
            // order_dish_id) whose dish_mark has the SwitchTable bit set. The test mark&flag=flag
            // keeps rows where that bit is on, whatever other bits are set.
            var sql = $@"select COUNT(od.order_dish_id) as COUNT from order_dish od
inner join  cross_order_dish c on od.order_dish_id=c.order_dish_id and c.status_code=1
where od.dining_order_id in(select dining_order_id from order_dish where order_dish_id={crossOrder.OrderDishId} and status_code=1) 
and dish_mark&{(int)CrossDishMarkType.SwitchTable}={(int)CrossDishMarkType.SwitchTable}";//换台订单应只有1个商品需要划单
            var isPrinted = TryConvertUtil.ToInt(DataManager.IData.ExecuteScalar(sql));
            // Any matching row in the order gives true.
            if (isPrinted <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 删除未划单商品
        /// </summary>
        void DeleteUnCrossDishByOrderDishId(long orderDishId)
        {
            // Soft delete: status_code goes to 0, and only while the row is still uncrossed, so
            // crossed rows are kept.
            string takeoutSql = $"UPDATE {_tableName} SET status_code=0 WHERE order_dish_id = '{orderDishId}' AND cross_status='{(int)CrossDishStatus.UnCross}';";
            DataManager.IData.ExecuteNonQuery(takeoutSql);
        }

        /// <summary>
        /// 修改划单状态
        /// </summary>
        public void Update(CrossOrderDishInfo info, string fields)
        {
            GetRepository<CrossOrderDishInfo>().Update(info, fields);
        }

        /// <summary>
        /// 添加划单
        /// </summary>
        public void Create(CrossOrderDishInfo info)
        {
            GetRepository<CrossOrderDishInfo>().Create(info);
        }

        /// <summary>
        /// 根据OrderDishId查询CrossOrderDish
        /// </summary>
        public List<CrossOrderDishInfo> FindByOrderDishId(long orderDishId)
        {
            // Returns only active rows. A dish can have several cross rows, which is why a list is
            // returned.
            string takeoutSql = $"SELECT * FROM cross_order_dish WHERE order_dish_id='{orderDishId}' AND status_code=1";
            return GetRepository<CrossOrderDishInfo>().ListModelBySql(takeoutSql);
        }

        /// <summary>
        /// 获取订单的所有划单单
        /// </summary>
        public List<CrossOrderDishInfo> FindByOrderId(long orderId)
        {
            // Collects the active cross rows of every dish in the order through the order_dish
            // join.
            string takeoutSql = $@"
SELECT cod.* FROM cross_order_dish  cod
INNER JOIN order_dish od ON cod.order_dish_id = od.order_dish_id
WHERE cod.status_code=1 AND od.dining_order_id='{orderId}'";
            return GetRepository<CrossOrderDishInfo>().ListModelBySql(takeoutSql);
        }

        /// <summary>
        /// 获取已划单数量
        /// </summary>
        public decimal GetCrossedDishCount(long orderDishId)
        {
            // Only crossed, active rows are summed, and return_dish_num is not subtracted here.
            string sql = $"SELECT SUM(dish_num) FROM cross_order_dish WHERE order_dish_id='{orderDishId}' AND cross_status='{(int)CrossDishStatus.Crossed}' AND status_code=1";
            return TryConvertUtil.ToDecimal(DataManager.IData.ExecuteScalar(sql));
        }

        /// <summary>
        /// 修改退征数量
        /// </summary>
        public void UpdateReturnNum(long crossId, decimal dishReturnCount)
        {
            // Replaces the stored return count rather than adding to it, and leaves inactive rows
            // untouched.
            string sql = $"UPDATE cross_order_dish SET return_dish_num='{dishReturnCount}' WHERE cross_id='{crossId}' AND status_code=1";
            DataManager.IData.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 更改商品是否配菜状态
        /// </summary>
        public void UpdateCrossPayvoiceStatus(List<long> crossIds, CrossDishFlowStatus scene)
        {
            // An empty list returns without a query.
            if (crossIds.Count <= 0)
            {
                return;
            }
            // Scenes other than the three below keep 4. For example, Prepare stores 2.
            int payvoice = 4;
            switch (scene)
            {
                case CrossDishFlowStatus.Maked:
                    payvoice = 1;
                    break;
                case CrossDishFlowStatus.Prepare:
                    payvoice = 2;
                    break;
                case CrossDishFlowStatus.Completed:
                    payvoice = 4;
                    break;
            }

            string sql = $"UPDATE cross_order_dish SET is_payvoice={payvoice} WHERE cross_id in({string.Join(",", crossIds.Select(t => t.ToString()).ToArray())}) AND status_code=1";/*is_payvoice为2表示订单中心沽清*/
            DataManager.IData.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 更改商品是否配菜状态(兼容老版本)
        /// </summary>
        public void UpdateCrossPayvoiceStatus(List<long> crossIds)
        {
            if (crossIds.Count <= 0)
            {
                return;
            }

            // Always stores 1, the same value the Maked scene gives in the overload above.
            string sql = $"UPDATE cross_order_dish SET is_payvoice=1 WHERE cross_id in({string.Join(",", crossIds.Select(t => t.ToString()).ToArray())}) AND status_code=1";
            DataManager.IData.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// Sums the uncrossed, active quantities, net of returns, per dish and unit, for dishes
        /// that are either listed in containDishIds or belong to a type in containDishTypeIds,
        /// minus any excluded ids. A null or empty list is replaced with {0} so the IN list is
        /// never empty. The exclusion clause is only added when the list has entries.
        /// </summary>
        public List<NoCrossDishBillDishItemViewModel> SumNoCrossDishes(List<int> containDishIds = null, List<int> containDishTypeIds = null, List<int> excludeDishIds = null)
        {
            //无需划单的账单
            if (containDishIds == null || containDishIds.Count == 0)
            {
                containDishIds = new List<int> { 0 };
            }
            if (containDishTypeIds == null || containDishTypeIds.Count == 0)
            {
                containDishTypeIds = new List<int> { 0 };
            }
            var sqlCrossDish = $@"SELECT
SUM(cod.dish_num-cod.return_dish_num) AS dish_num,d.dish_name,p.dish_portions_name
FROM `cross_order_dish` cod
INNER JOIN order_dish od ON cod.order_dish_id = od.order_dish_id
INNER JOIN dish d ON od.dish_id = d.dish_id
INNER JOIN `dish_portions` p ON od.dish_portions_id = p.dish_portions_id
WHERE cod.cross_status=0 AND cod.status_code=1 AND od.status_code=1 
and (d.dish_id in({string.Join(",", containDishIds)}) or d.dish_type_id in({string.Join(",", containDishTypeIds)}))
{(excludeDishIds != null && excludeDishIds.Count > 0 ? $" and d.dish_id not in({string.Join(",", excludeDishIds)}) " : "")}
GROUP BY od.dish_portions_id,od.dish_id";

            // Columns are read by position. The name joins the dish and unit, so "Rice" with unit
            // "Bowl" becomes "Rice(Bowl)".
            return DataManager.IData.ExecuteDataTable(sqlCrossDish).AsEnumerable()
                .Select(dr => new NoCrossDishBillDishItemViewModel()
                {
                    Name = $"{dr[1]}({dr[2]})",
                    Num = dr[0].ToDecimal()
                })
                .ToList();
        }

        /// <summary>
        /// 判断该账单是否已经有该账单的划单为换桌（避免重复打划单）
        /// </summary>
        public bool IsDishSwitchDishTable(CrossOrderDishInfo crossOrder)
        {
            // A null input gives false without querying.
            if (crossOrder == null)
            {
                return false;
            }

            // Runs the same query as IsDishSwitchTable, so both return the same answer for the
            // same input.
            var sql = $@"select COUNT(od.order_dish_id) as COUNT from order_dish od
inner join  cross_order_dish c on od.order_dish_id=c.order_dish_id and c.status_code=1
where od.dining_order_id in(select dining_order_id from order_dish where order_dish_id={crossOrder.OrderDishId} and status_code=1) 
and dish_mark&{(int)CrossDishMarkType.SwitchTable}={(int)CrossDishMarkType.SwitchTable}";
            var isPrinted = TryConvertUtil.ToInt(DataManager.IData.ExecuteScalar(sql));
            if (isPrinted <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 订单对应商品是否都做完
        /// </summary>
        public bool IsOrderWholeCrossDishComplete(long diningOrderId)
        {
            // This counts active uncrossed rows for the order. An order with no cross rows at all
            // also returns true.
            var sql = $@"SELECT COUNT(1) FROM order_dish od
                            INNER JOIN cross_order_dish cod ON od.order_dish_id=cod.order_dish_id
                            WHERE od.dining_order_id={diningOrderId} AND cross_status={(int)CrossDishStatus.UnCross} AND cod.status_code=1";
            // Any nonzero count means at least one active row is still uncrossed.
            var count = TryConvertUtil.ToInt(DataManager.IData.ExecuteScalar(sql));
            if (count != 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 批量获取账单对应商品的所在制作节点
        /// </summary>
        public Dictionary<long, CrossDishFlowStatus> GetOrderDishesCrossStage(List<long> orderDishIds)
        {
            // Null input or an empty list gives null, not an empty dictionary.
            if (orderDishIds == null || orderDishIds.Count == 0)
            {
                return null;
            }
            // MIN picks the least advanced stage among a dish's active rows. For example, a dish
            // split into rows at stages 2 and 1 reports 1. Dishes with no active rows have no key
            // in the result.
            var sql = $"SELECT order_dish_id,MIN(current_scene) FROM cross_order_dish WHERE status_code=1 AND order_dish_id IN({string.Join(",", orderDishIds)}) GROUP BY order_dish_id";
            // The stored integer is cast straight to CrossDishFlowStatus without a range check.
            return DataManager.IData.ExecuteDataTable(sql).AsEnumerable().Select(dr => new { id = dr[0].ToLong(), stage = dr[1].ToInt() }).ToDictionary(k => k.id, v => (CrossDishFlowStatus)v.stage);
        }
    }
}
