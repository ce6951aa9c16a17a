using Garlavex.Framework.DataAccess;
using MySql.Data.MySqlClient;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.DataModel.DataModels;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;
using DALLALIN.RMS.BusinessLogicCommon;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;
using DALLALIN.Data.DataSetSurrogate;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 同步上传数据
    /// </summary>
    public class UploadDataBiz : BaseBiz
    {
        /// <summary>
        /// 每次取出上传记录数
        /// </summary>
        private readonly int _dataSize = 20;


        /// <summary>
        /// 在线库、本地库表映射
        /// </summary>
        private Dictionary<string, string> OnlineTableMapping = new Dictionary<string, string>()
        {
             {ConstData.BiDicDataCanUp.Name,"pos_bi_dic_data_can_up"},
             {SettlementLogInfo.RMS_MAIN_TABLE,"pos_settlement_log"},
             {DaySettlementInfo.RMS_MAIN_TABLE,"pos_day_settlement"},
             {DishSaleOutInfo.RMS_MAIN_TABLE,"pos_dish_sale_out"},
             {DishSaleOutPortionsInfo.RMS_MAIN_TABLE,"pos_dish_sale_out_portions" },
             {ConsumptionInfo.RMS_MAIN_TABLE,"pos_consumption" },
             {ConsumptionMemberTradeInfo.RMS_MAIN_TABLE,"pos_consumption_member_trade" },
             {ConsumptionOnlinePayInfo.RMS_MAIN_TABLE,"pos_consumption_online_pay" },
             {ConsumptionPaymentInfo.RMS_MAIN_TABLE,"pos_consumption_payment" },
             {ConsumptionPaymentTicketMappingInfo.RMS_MAIN_TABLE,"pos_consumption_payment_ticket_mapping" },
             {DiningOrderInfo.RMS_MAIN_TABLE,"pos_dining_order" },
             {OnlineOrderMappingInfo.RMS_MAIN_TABLE,"pos_online_order_mapping" },
             {OrderDishInfo.RMS_MAIN_TABLE,"pos_order_dish" },
             {OrderDishOperationAuthorizerInfo.RMS_MAIN_TABLE,"pos_order_dish_operation_authorizer" },
             {OrderDishRequestMappingInfo.RMS_MAIN_TABLE,"pos_order_dish_request_mapping" },
             {RepaymentConsumptionInfo.RMS_MAIN_TABLE,"pos_repayment_consumption" },
             {SendDishInfo.RMS_MAIN_TABLE,"pos_send_dish" },
             {ConsumptionImsBomInfo.RMS_MAIN_TABLE,"pos_consumption_ims_bom" },
             {DaySettlementLogInfo.RMS_MAIN_TABLE,"pos_day_settlement_log" },
             {UploadOrderExceptionInfo.RMS_MAIN_TABLE,"pos_upload_order_exception" },
             {TakeoutDeliveryInfo.RMS_MAIN_TABLE,"pos_takeout_delivery" },
             {WemallTakeoutOrderInfo.RMS_MAIN_TABLE,"pos_wemall_takeout_order" }
        };

        /// <summary>
        /// 表主键对应的字段
        /// </summary>
        private Dictionary<string, string> DicTableKey = new Dictionary<string, string>()
        {
             {ConstData.BiDicDataCanUp.Name,"dic_data_can_up_id"},
              {SettlementLogInfo.RMS_MAIN_TABLE,"settlement_log_id"},
             {DaySettlementInfo.RMS_MAIN_TABLE,"day_settlement_id"},
             {DishSaleOutInfo.RMS_MAIN_TABLE,"dish_sale_out_id"},
             {DishSaleOutPortionsInfo.RMS_MAIN_TABLE,"dish_sale_out_portions_id" },
             {ConsumptionInfo.RMS_MAIN_TABLE,"consumption_id" },
             {ConsumptionMemberTradeInfo.RMS_MAIN_TABLE,"consumption_member_trade_id" },
             {ConsumptionPaymentInfo.RMS_MAIN_TABLE,"payment_id" },
             {ConsumptionPaymentTicketMappingInfo.RMS_MAIN_TABLE,"mapping_id" },
             {DiningOrderInfo.RMS_MAIN_TABLE,"order_id" },
             {OnlineOrderMappingInfo.RMS_MAIN_TABLE,"online_order_mapping_id" },
             {OrderDishInfo.RMS_MAIN_TABLE,"order_dish_id" },
             {OrderDishOperationAuthorizerInfo.RMS_MAIN_TABLE,"operation_authorizer_id" },
             {ConsumptionOnlinePayInfo.RMS_MAIN_TABLE,"consumption_online_pay_id" },
             {OrderDishRequestMappingInfo.RMS_MAIN_TABLE,"mapping_id" },
             {RepaymentConsumptionInfo.RMS_MAIN_TABLE,"repayment_consumption_id" },
             {SendDishInfo.RMS_MAIN_TABLE,"send_id" },
             {SyncUploadDataDeleteInfo.RMS_MAIN_TABLE,"sync_upload_data_delete_id" },
             {ConsumptionImsBomInfo.RMS_MAIN_TABLE,"consumption_ims_bom_id" },
             {DaySettlementLogInfo.RMS_MAIN_TABLE,"day_settlement_log_id" },
             {UploadOrderExceptionInfo.RMS_MAIN_TABLE,"order_exception_id" },
             {WineStoragePositionInfo.RMS_MAIN_TABLE,"storage_position_id" },
             {WineStorageSaveInfo.RMS_MAIN_TABLE,"storage_save_id" },
             {WineStorageSaveDetailInfo.RMS_MAIN_TABLE,"save_detail_id" },
             {WineStorageTakeInfo.RMS_MAIN_TABLE,"storage_take_id" },
             {WineStorageTakeDetailInfo.RMS_MAIN_TABLE,"storage_take_detail_id" },
             {MemRechargeOnlinePayInfo.RMS_MAIN_TABLE,"mem_recharge_online_pay_id" },
             {MemRechargeOnlinePayRefundInfo.RMS_MAIN_TABLE,"refund_id" },
             {MemCreditOnlinePayInfo.RMS_MAIN_TABLE,"mem_credit_online_pay_id" },
             {MemCreditOnlinePayRefundInfo.RMS_MAIN_TABLE,"refund_id" },
             {TakeoutDeliveryInfo.RMS_MAIN_TABLE,"takeout_delivery_id" },
             {CdTakeoutOrderInfo.RMS_MAIN_TABLE,"takeout_order_id" },
             {CdTakeoutOrderRefundInfo.RMS_MAIN_TABLE,"refund_id" },
             {WemallTakeoutOrderInfo.RMS_MAIN_TABLE,"takeout_order_id" },
             {EleOrderInfo.RMS_MAIN_TABLE,"id" },
             {KdsStaffAttendanceLogInfo.RMS_MAIN_TABLE,"id" }
        };

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="dataSize"></param>
        public UploadDataBiz(int dataSize)
        {
            // Replaces the default batch of 20 rows. The value becomes the LIMIT of each
            // single-table SELECT in FillUploadSingleTableData, so 0 makes every single-table
            // query return no rows.
            this._dataSize = dataSize;
        }

        /// <summary>
        /// Keeps the field default, so each polled table yields at most 20 rows per call.
        /// </summary>
        public UploadDataBiz() { }



        /// <summary>
        /// 获取待上传的单表数据，并更新状态
        /// </summary>
        /// <returns></returns>
        public DataSet GetUploadSingleTableData()
        {
            // Collects one DataTable per polled table that had pending rows. Tables with nothing
            // pending are not added, so the result can be empty.
            DataSet target = new DataSet();
            // Running total of rows gathered in the first pass. It decides whether the
            // lower-priority tables are polled in this call.
            int targetTableRows = 0;

            // The eleven tables in this block are polled on every call, in this order. Each call
            // both reads rows and marks them 126 in the database, so rows claimed here are claimed
            // even if the caller later discards the DataSet.
            FillUploadSingleTableData<BiDicDataCanUpInfo>(target, _dataSize);
            FillUploadSingleTableData<SettlementLogInfo>(target, _dataSize);
            FillUploadSingleTableData<DaySettlementInfo>(target, _dataSize);
            FillUploadSingleTableData<EleOrderInfo>(target, _dataSize);
            FillUploadSingleTableData<TakeoutDeliveryInfo>(target, _dataSize);
            FillUploadSingleTableData<MemRechargeOnlinePayInfo>(target, _dataSize);
            FillUploadSingleTableData<MemRechargeOnlinePayRefundInfo>(target, _dataSize);
            FillUploadSingleTableData<MemCreditOnlinePayInfo>(target, _dataSize);
            FillUploadSingleTableData<MemCreditOnlinePayRefundInfo>(target, _dataSize);
            FillUploadSingleTableData<DaySettlementLogInfo>(target, _dataSize);
            FillUploadSingleTableData<UploadOrderExceptionInfo>(target, _dataSize);

            // Sums the rows of every table added so far. With the default batch size each table
            // adds at most 20 rows, so the total here is at most 220.
            foreach (DataTable dt in target.Tables)
            {
                targetTableRows += dt.Rows.Count;
            }

            // The six wine-storage and KDS attendance tables are polled only when the first pass
            // is light. For example, tables returning 20, 20 and 15 rows total 55, so they are
            // skipped this round; 20 plus 10 gives 30 and lets them in. Rows skipped keep their
            // status and are picked up on a later call.
            if (targetTableRows < 50)
            {
                // These six tables follow the same claim-and-read rule as the first eleven, each
                // limited to the same batch size.
                FillUploadSingleTableData<WineStoragePositionInfo>(target, _dataSize);
                FillUploadSingleTableData<WineStorageSaveDetailInfo>(target, _dataSize);
                FillUploadSingleTableData<WineStorageSaveInfo>(target, _dataSize);
                FillUploadSingleTableData<WineStorageTakeDetailInfo>(target, _dataSize);
                FillUploadSingleTableData<WineStorageTakeInfo>(target, _dataSize);
                FillUploadSingleTableData<KdsStaffAttendanceLogInfo>(target, _dataSize);
            }
            // Table names are still the local receive table names.
            // ConvertToROMTableSingleTableData maps them to pos_ names before upload.
            return target;
        }

        /// <summary>
        /// Returns every row of bi_dic_data_can_up with no status filter and without changing any
        /// sync_status.
        /// </summary>
        public DataSet GetUploadBusinessDateData()
        {
            return DataManager.IData.ExecuteDataSet("SELECT * FROM bi_dic_data_can_up", false);
        }
        /// <summary>
        /// 填充dataset数据
        /// </summary>
        private void FillUploadSingleTableData<T>(DataSet target, int dataSize) where T : Evt.Framework.DataAccess.Model, new()
        {
            // The column list, the receive table and its primary key all come from the repository
            // for T. The SELECT, the UPDATE and the resulting DataTable name therefore all follow
            // that model's mapping.
            List<string> fields = GetRepository<T>().GetAllFieldListWithTag();

            string receiveTableName = GetRepository<T>().ReceiveTableName;

            string primaryKeyName = GetRepository<T>().ReceivePrimaryKeyName;
            // Takes the oldest rows first by created_on. Any row below 127 qualifies, including
            // rows already set to 126 by an earlier call that were never moved on to 127, so such
            // rows are read and sent again. Example with batch size 20: the query is limited to
            // `limit 0,20`.
            string sql = string.Format("SELECT {0} FROM  {1} WHERE sync_status < 127 order by created_on limit 0,{2};", string.Join(",", fields),
                receiveTableName, dataSize);
            // Runs without extra parameters; the SQL text is fully built above.
            DataTable dt = DataManager.IData.ExecuteDataTable(sql, false);
            // A null or empty result adds no table and updates nothing, so the status of this
            // table is untouched.
            if (dt != null && dt.Rows.Count > 0)
            {
                //取出主键ID,用于更新状态
                string ids = string.Empty;
                // The online takeout order table has string keys. Each key is escaped with
                // MySqlHelper.EscapeString and wrapped in single quotes, and a null key becomes an
                // empty string. Example: keys a1 and b2 give 'a1','b2'.
                if (receiveTableName == EleOrderInfo.RMS_MAIN_TABLE)//线上外卖订单表主键为varchar(32)
                {
                    ids = string.Join(",", dt.ColumnValue2List<string>(primaryKeyName).Select(m => "'" + MySqlHelper.EscapeString(m ?? string.Empty) + "'"));
                }
                else if (receiveTableName == KdsStaffAttendanceLogInfo.RMS_MAIN_TABLE)
                {
                    //KDS员工签到、签退记录表主键统一为本地表记录自增ID,表中无任何业务性质主键
                    ids = string.Join(",", dt.ColumnValue2List<long>(primaryKeyName));
                }
                else
                {
                    // Numeric keys are read as longs and joined without quotes. Example: ids 101,
                    // 102 and 103 give 101,102,103. The KDS attendance branch above builds the
                    // same list.
                    ids = string.Join(",", dt.ColumnValue2List<long>(primaryKeyName));
                }
                // Marks exactly the rows just read as 126. They stay below 127, so they remain
                // eligible for later reads until SetUploadSingleTableDataStatus moves them to 127.
                sql = string.Format("UPDATE {0} SET sync_status = {1} WHERE {2} IN ({3});",
                               receiveTableName, 126, primaryKeyName, ids);
                // The SELECT and this UPDATE are separate statements. Because the UPDATE is
                // limited to the keys just selected, rows inserted in between are not marked.
                DataManager.IData.ExecuteNonQuery(sql);

                // Naming the DataTable after the receive table lets the converter derive the pos_
                // name from it. DataSet.Tables.Add rejects a second table with the same name, so
                // two polled models must not share a receive table name.
                dt.TableName = receiveTableName;

                //settlement_log表查询的时候多添加了一个begin_settle_time字段，需要删除

                if (receiveTableName == SettlementLogInfo.RMS_MAIN_TABLE)
                    dt.Columns.Remove("begin_settle_time");

                // The table is attached only after the status update has run. If ExecuteNonQuery
                // throws, no table is added for this model and the exception leaves the method.
                target.Tables.Add(dt);
            }
        }

        /// <summary>
        /// Returns ids of orders whose sync_status is 0 and that are not yet listed in
        /// syn_consumption_data.
        /// </summary>
        public List<long> GetUploadConsumptionDataIds()
        {

            // Takes up to 100 ids from consumption_history and up to 100 from consumption, so at
            // most 200 ids come back. UNION ALL keeps an id twice if it qualifies in both tables.
            string sql = "(\r\nSELECT consumption_id,1 AS is_his FROM consumption_history \r\nWHERE consumption_id NOT IN (SELECT consumption_id FROM `syn_consumption_data`)\r\nAND sync_status = 0\r\nLIMIT 100)\r\nUNION ALL \r\n(\r\nSELECT consumption_id,0 AS is_his FROM consumption\r\nWHERE consumption_id NOT IN (SELECT consumption_id FROM `syn_consumption_data`)\r\nAND sync_status = 0\r\nLIMIT 100\r\n)";
            // Each id is converted with TryConvertUtil.ToLong, falling back to 0. Only
            // ConsumptionId is kept in the returned list, so the list does not say which table an
            // id came from.
            return DataManager.IData.ExecuteDataTable(sql, false).AsEnumerable().Select(dr => new
            {
                ConsumptionId = TryConvertUtil.ToLong(dr[0], 0),
                IsHis = TryConvertUtil.ToInt(dr[1], 0)

            }).ToList().Select(o => o.ConsumptionId).ToList();
        }
        /// <summary>
        /// 更新上传单表数据状态
        /// </summary>
        /// <param name="dic">表名与待更新数据主键ID</param>
        public void SetUploadSingleTableDataStatus(Dictionary<string, List<string>> dic)
        {
            // Every qualifying table adds one UPDATE statement to this builder, so all tables are
            // marked in one database call.
            StringBuilder sqlBuilder = new StringBuilder();
            // A null or empty dictionary builds no SQL and executes nothing.
            if (dic != null && dic.Count > 0)
            {
                foreach (var item in dic.Keys)
                {
                    // Keys are server names such as pos_consumption, and removing pos_ gives the
                    // local name used by DicTableKey. Replace removes every occurrence of pos_,
                    // not only a leading one.
                    string tableName = item.Replace("pos_", "");
                    List<string> idValue = dic[item];
                    // Tables with no entry in DicTableKey get an empty key and are skipped, as are
                    // null or empty id lists.
                    string primaryKey = GetPrimaryKey(tableName);
                    if (idValue != null && idValue.Count > 0 && !string.IsNullOrEmpty(primaryKey))
                    {
                        // Delete-log rows move from status 0 to 1; every other table moves from
                        // 126 to 127. Because of the status guard in the WHERE clause, an id whose
                        // row is not at the expected status is left unchanged. All ids are escaped
                        // and quoted as strings, numeric keys included, and a null id becomes an
                        // empty string.
                        if (tableName.Equals("sync_upload_data_delete"))
                            sqlBuilder.AppendFormat("UPDATE `{0}` SET sync_status={1} WHERE sync_status= 0  AND {2} in ({3});", tableName,
                            1,
                            primaryKey, string.Join(",", idValue.Select(t => "'" + MySqlHelper.EscapeString(t ?? string.Empty) + "'")));
                        else
                            sqlBuilder.AppendFormat("UPDATE `{0}` SET sync_status={1} WHERE sync_status= 126  AND {2} in ({3});", tableName,
                            127,
                            primaryKey, string.Join(",", idValue.Select(t => "'" + MySqlHelper.EscapeString(t ?? string.Empty) + "'")));
                    }
                }
            }
            // Runs the batched statements in a single ExecuteNonQuery call, and only when at least
            // one table produced SQL.
            if (sqlBuilder.Length > 0)
                DataManager.IData.ExecuteNonQuery(sqlBuilder.ToString());
        }

        /// <summary>
        /// 根据表名获取主键
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public string GetPrimaryKey(string tableName)
        {
            // Looks the table up by its local name in DicTableKey. For example, the key for
            // ConsumptionInfo.RMS_MAIN_TABLE is consumption_id. An unknown name returns an empty
            // string instead of throwing.
            if (DicTableKey.ContainsKey(tableName))
                return DicTableKey[tableName];
            else
                return string.Empty;
        }

        /// <summary>
        /// 在客户端表名，转换为在线库表名,并增加本地机构ID
        /// </summary>
        /// <param name="ds"></param>
        /// <returns></returns>
        public DataSet ConvertToROMTableSingleTableData(DataSet ds)
        {
            // Null input or a DataSet with no tables returns null, not an empty DataSet.
            if (ds == null || ds.Tables.Count == 0)
                return null;

            // Result DataSet keyed by server table names. Several source tables can merge into one
            // of its tables.
            DataSet target = new DataSet();

            // Source tables are changed in place: a column is added, values are stamped and
            // sync_status is removed. The caller's DataSet changes as well as the copy.
            foreach (DataTable source in ds.Tables)
            {
                // The online takeout order table is copied unchanged. It gets no organization
                // column, keeps any sync_status column and gets no pos_ prefix.
                if (source.TableName == "ol_ele_order") //线上外卖订单表
                {
                    var newTable = source.Copy();
                    newTable.TableName = newTable.TableName;
                    target.Tables.Add(newTable);
                }
                else
                {
                    // The organization column is added only when missing, so tables that already
                    // have it are not rejected by Columns.Add.
                    if (!source.Columns.Contains(ConstData.CreatedOrg.Name))//服务器端需要增加创建机构标识ID,明确数据应归属机构
                        source.Columns.Add(ConstData.CreatedOrg.Name, typeof(int));
                    // Every row gets the shop's organization id, overwriting any value already in
                    // the column.
                    foreach (DataRow dr in source.Rows)
                    {
                        dr[ConstData.CreatedOrg.Name] = ShopConfig.Instance.ShopOrg;

                    }

                    // sync_status is removed before upload so the server copy does not carry this
                    // column.
                    if (source.Columns.Contains(ConstData.SyncStatus.Name))
                        source.Columns.Remove(ConstData.SyncStatus.Name);

                    // Both consumption_history and consumption map to pos_consumption. Replace
                    // strips _history wherever it appears in the name.
                    string tableName = $"pos_{source.TableName.Replace("_history", "")}";

                    // The first table for a server name is copied in; later tables with the same
                    // server name are merged into that copy.
                    if (!target.Tables.Contains(tableName))
                    {
                        var newTable = source.Copy();
                        // Builds the same name as tableName above, so the Contains check finds
                        // this table on the next iteration.
                        newTable.TableName = $"pos_{newTable.TableName.Replace("_history", "")}";
                        target.Tables.Add(newTable);
                    }
                    else
                    {
                        // DataTable.Merge matches rows on a primary key when the tables define one
                        // and otherwise appends them. This is how live and history rows end up in
                        // a single table.
                        target.Tables[tableName].Merge(source);
                    }
                }
            }

            // Contains copies of the sources, so later changes to the input tables do not reach
            // it.
            return target;
        }

        /// <summary>
        /// 获取带上传的订单相关数据
        /// </summary>
        /// <returns></returns>
        public DataSet GetUploadConsumptionData(List<long> consumptionId)
        {
            // The DataSet can end up holding both live tables and _history tables for the same
            // ids.
            DataSet target = new DataSet();

            // The live pass adds nothing at all when none of the ids exist in consumption, which
            // leaves the table count at 0.
            FillUploadConsumptionDataSet(target, false, _dataSize, consumptionId);
            // History is read when the live pass found no rows or fewer consumption rows than ids
            // requested. Example: 5 ids with 3 found live gives 3 != 5, so history is queried for
            // all 5 ids and its tables are added under _history names. The lookup by the literal
            // name consumption depends on ConsumptionInfo.RMS_MAIN_TABLE having that value.
            if (target == null || target.Tables.Count == 0 || target.Tables["consumption"].Rows.Count != consumptionId.Count)
            {
                // Uses the same id list; ids already found live are not in the history tables'
                // result unless they exist there too.
                FillUploadConsumptionDataSet(target, true, _dataSize, consumptionId);
            }
            return target;
        }

        /// <summary>
        /// 同步自动退位上传订单
        /// </summary>
        /// <returns></returns>
        public DataSet GetSimpleConsumptionData(List<long> consumptionId)
        {
            // Live tables only; no history pass is made, even if some ids are not found.
            DataSet target = new DataSet();
            const bool isHistory = false;
            // isSimpleData makes the fill stop after payments and their ticket mappings.
            FillUploadConsumptionDataSet(target, isHistory, _dataSize, consumptionId, true);
            return target;
        }

        /// <summary>
        /// 处理MYSQL时间格式化问题
        /// 一年最后一天极个别会转换为0000
        /// </summary>
        /// <param name="dataFiled"></param>
        /// <returns></returns>
        private string DealMysqlTimeFormat(string dataFiled)
        {
            // Builds a select expression that turns NULL or zero dates into 0001-01-01 and keeps
            // the original column name. Example: for end_time it yields IF(IFNULL(end_time,
            // '0000-00-00 00:00:00') = '0000-00-00 00:00:00', '0001-01-01 00:00:00', end_time) AS
            // `end_time`.
            return $"  IF(IFNULL({dataFiled}, '0000-00-00 00:00:00') = '0000-00-00 00:00:00', '0001-01-01 00:00:00', {dataFiled}) AS `{dataFiled}`";
        }
        /// <summary>
        /// 填充上传订单收款数据DataSet
        /// </summary>
        /// <param name="target">更新DataSet</param>
        /// <param name="isHistory">是否是历史表</param>
        /// <param name="dataSize">数据限制条数</param>
        /// <param name="consumptionId">需要同步的消费单ID</param>
        private void FillUploadConsumptionDataSet(DataSet target, bool isHistory, int dataSize, List<long> consumptionId, bool isSimpleData = false)
        {

            // The suffix is applied to the FROM of consumption, dining_order, consumption_payment
            // and the order_dish tables. The other child tables are read from a single table each,
            // and only their DataTable name carries the suffix.
            string queryTableSuffix = isHistory ? "_history" : string.Empty;
            // Column list for the consumption table, taken from the ConsumptionInfo repository.
            List<string> fields = GetRepository<ConsumptionInfo>().GetAllFieldListWithTag();




            // Reused for every query below; each step overwrites it.
            string sql = string.Empty;

            // Ids are joined without quotes, for example 7,8,9. The list must contain at least one
            // id, because an empty list yields in().
            sql = string.Format("select {2} from consumption{0} where consumption_id in({1})",
                queryTableSuffix, String.Join<long>(",", consumptionId), string.Join(",", fields));
            DataTable consumptionDt = DataManager.IData.ExecuteDataTable(sql, false);
            // When no consumption matches, the method returns before adding any table.
            // GetUploadConsumptionData relies on this to detect an empty pass.
            if (consumptionDt == null || consumptionDt.Rows.Count == 0)
                return;
            // The name is the main table name plus the suffix. ConvertToROMTable4ConsumptionData
            // later reads the _history ending to set the daily-settlement flag.
            consumptionDt.TableName = ConsumptionInfo.RMS_MAIN_TABLE + queryTableSuffix;
            // The consumption table is added before its children, and ids for the child queries
            // come from it.
            target.Tables.Add(consumptionDt);


            //处理订单数据

            //关联consumption_id,取出dining_order_id
            List<long> consumptionIds = consumptionDt.ColumnValue2List<long>("consumption_id");
            // Child queries use the ids actually found, not the ids requested, so missing ids do
            // not pull in child rows.
            string idStr = String.Join<long>(",", consumptionIds);

            // Dining order columns, with three date columns replaced below.
            List<string> diningOrderFields = GetRepository<DiningOrderInfo>().GetAllFieldListWithTag();


            // Each date column is swapped for a DealMysqlTimeFormat expression. Remove works only
            // if the repository returns the name wrapped in backticks; the replacement is
            // appended, so these columns move to the end of the select list.
            diningOrderFields.Remove("`begin_time`");
            diningOrderFields.Add(DealMysqlTimeFormat("begin_time"));
            diningOrderFields.Remove("`end_time`");
            diningOrderFields.Add(DealMysqlTimeFormat("end_time"));
            diningOrderFields.Remove("`bill_date`");
            diningOrderFields.Add(DealMysqlTimeFormat("bill_date"));


            // Reads dining orders for the found consumptions from the live or history table,
            // depending on the suffix.
            sql = string.Format("SELECT {2} FROM dining_order{0} WHERE consumption_id IN ({1})",
                queryTableSuffix, idStr, string.Join(",", diningOrderFields));
            DataTable diningOrderDT = DataManager.IData.ExecuteDataTable(sql, false);
            if (diningOrderDT != null && diningOrderDT.Rows.Count > 0)
            {
                // Timer rows are read only in the live pass, from dining_order_timer without a
                // suffix.
                if (!isHistory)
                {
                    // Timers are linked through dining_order_id, so the order ids from the dining
                    // order table are collected first.
                    List<long> diningOrderIds = diningOrderDT.ColumnValue2List<long>("order_id");
                    string diningOrderIdStr = String.Join<long>(",", diningOrderIds);
                    List<string> diningOrderTimerFields = GetRepository<DiningOrderTimerInfo>().GetAllFieldListWithTag();
                    // The final SQL uses only the order ids and the field list.
                    sql = string.Format("SELECT {2} FROM dining_order_timer WHERE dining_order_id in ({1})",
                        queryTableSuffix, diningOrderIdStr, String.Join(",", diningOrderTimerFields));
                    var diningOrderTimerDt = DataManager.IData.ExecuteDataTable(sql, false);
                    if (diningOrderTimerDt != null && diningOrderTimerDt.Rows.Count > 0)
                    {
                        // Named with the suffix like every other table; in this branch the suffix
                        // is always empty.
                        diningOrderTimerDt.TableName = DiningOrderTimerInfo.RMS_MAIN_TABLE + queryTableSuffix;
                        target.Tables.Add(diningOrderTimerDt);
                    }
                }
                // Renaming happens after the timer lookup, which used the rows and not the name.
                diningOrderDT.TableName = DiningOrderInfo.RMS_MAIN_TABLE + queryTableSuffix;//转换表名
                // Dish data is fetched only when dining orders exist, because GetOrderDishData
                // needs their order ids.
                target.Tables.Add(diningOrderDT);

                //处理菜品
                GetOrderDishData(target, queryTableSuffix, diningOrderDT);
            }
            //处理收款数据
            List<string> consumptionPaymentFields = GetRepository<ConsumptionPaymentInfo>().GetAllFieldListWithTag();

            // Payments follow the live or history choice through the suffix.
            sql = $@"
                        SELECT {string.Join(",", consumptionPaymentFields)} FROM consumption_payment{queryTableSuffix} WHERE consumption_id IN ({idStr})";
            DataTable consumptionPayDt = DataManager.IData.ExecuteDataTable(sql, false);
            if (consumptionPayDt != null && consumptionPayDt.Rows.Count > 0)
            {
                // Ticket mappings are looked up only when payments exist, so an order without
                // payments adds neither table.
                consumptionPayDt.TableName = ConsumptionPaymentInfo.RMS_MAIN_TABLE + queryTableSuffix;
                target.Tables.Add(consumptionPayDt);

                // Ticket mappings are linked through payment_id, not consumption_id.
                List<long> paymentIds = consumptionPayDt.ColumnValue2List<long>("payment_id");
                string paymentIdStr = String.Join<long>(",", paymentIds);

                List<string> consumptionPaymentTicketMappingFields = GetRepository<ConsumptionPaymentTicketMappingInfo>().GetAllFieldListWithTag();

                // Reads consumption_payment_ticket_mapping without a suffix in both passes; only
                // the DataTable name gets the suffix.
                sql = $@"
                        SELECT {string.Join(",", consumptionPaymentTicketMappingFields)} FROM consumption_payment_ticket_mapping WHERE payment_id IN ({paymentIdStr})";

                DataTable consumptionPayTicketMappingDt = DataManager.IData.ExecuteDataTable(sql, false);
                if (consumptionPayTicketMappingDt != null && consumptionPayTicketMappingDt.Rows.Count > 0)
                {
                    consumptionPayTicketMappingDt.TableName = ConsumptionPaymentTicketMappingInfo.RMS_MAIN_TABLE + queryTableSuffix;

                    target.Tables.Add(consumptionPayTicketMappingDt);
                }
            }
            // Simple mode ends here. Member trades, online bookings, re-settlements, online and
            // bank payments, BOM rows and coupon details are left out.
            if (isSimpleData)
                return;
            //处理会员交易
            var consumptionMemberTradeInfos = GetRepository<ConsumptionMemberTradeInfo>().GetAllFieldListWithTag();
            // Member trades are read by the same consumption ids.
            sql = $@"
                                        SELECT { string.Join(",", consumptionMemberTradeInfos)} FROM consumption_member_trade WHERE consumption_id IN ({idStr})";

            DataTable memTradeDt = DataManager.IData.ExecuteDataTable(sql, false);
            if (memTradeDt != null && memTradeDt.Rows.Count > 0)
            {
                memTradeDt.TableName = ConsumptionMemberTradeInfo.RMS_MAIN_TABLE + queryTableSuffix;
                target.Tables.Add(memTradeDt);
            }
            //处理网上在线预订交易表
            var onlineOrderMappingInfos = GetRepository<OnlineOrderMappingInfo>().GetAllFieldListWithTag();
            // These two columns are removed from the select, so they are not uploaded. Remove
            // expects the backtick-quoted form.
            onlineOrderMappingInfos.Remove("`scan_fetch_code_time`");
            onlineOrderMappingInfos.Remove("`has_scan_fetch_code`");

            // The reduced column list is used to read online order mappings for the same
            // consumption ids.
            sql = $@"SELECT {String.Join(",", onlineOrderMappingInfos)} 
FROM
  `online_order_mapping` WHERE  consumption_id IN ({idStr})";

            DataTable onlineOrderMappingDt = DataManager.IData.ExecuteDataTable(sql, false);
            if (onlineOrderMappingDt != null && onlineOrderMappingDt.Rows.Count > 0)
            {
                onlineOrderMappingDt.TableName = OnlineOrderMappingInfo.RMS_MAIN_TABLE + queryTableSuffix;
                target.Tables.Add(onlineOrderMappingDt);
            }
            //处理重结订单
            var repaymentInfos = GetRepository<RepaymentConsumptionInfo>().GetAllFieldListWithTag();
            // Re-settlement rows for the same consumption ids.
            sql = $@"
                                        SELECT {string.Join(",", repaymentInfos)} FROM repayment_consumption WHERE consumption_id IN ({idStr})";

            DataTable rebackDt = DataManager.IData.ExecuteDataTable(sql, false);
            if (rebackDt != null && rebackDt.Rows.Count > 0)
            {
                // Pay rows are fetched only when re-settlement rows exist.
                rebackDt.TableName = RepaymentConsumptionInfo.RMS_MAIN_TABLE + queryTableSuffix;
                target.Tables.Add(rebackDt);

                /*处理重结订单关联的支付数据*/
                var repaymentConsumptionPayInfos = GetRepository<RepaymentConsumptionPayInfo>().GetAllFieldListWithTag();
                // The pay rows are found with a subquery on repayment_consumption for the same
                // consumption ids, not with the ids just read.
                sql = $@"
                                      select {string.Join(",", repaymentConsumptionPayInfos)} from repayment_consumption_pay where repayment_consumption_id in(SELECT repayment_consumption_id FROM repayment_consumption WHERE consumption_id IN ({idStr}))";

                DataTable rebackPayDt = DataManager.IData.ExecuteDataTable(sql, false);
                if (rebackPayDt != null && rebackPayDt.Rows.Count > 0)
                {
                    rebackPayDt.TableName = RepaymentConsumptionPayInfo.RMS_MAIN_TABLE + queryTableSuffix;
                    target.Tables.Add(rebackPayDt);
                }

            }
            //处理在线支付【均为一张订单消费实体一条记录】
            var consumptionOnlinePayInfos = GetRepository<ConsumptionOnlinePayInfo>().GetAllFieldListWithTag();
            // Matches online payments either by consumption_id or by order_whole_bill_id. UNION
            // also removes identical rows that match both conditions, so such a payment appears
            // once.
            sql = $@"
                                        SELECT {string.Join(",", consumptionOnlinePayInfos)} FROM consumption_online_pay WHERE consumption_id IN ({idStr})
                                        UNION 
                                        SELECT {string.Join(",", consumptionOnlinePayInfos)} FROM consumption_online_pay WHERE order_whole_bill_id IN ({idStr})
";
            DataTable consumptionOnlinePayDt = DataManager.IData.ExecuteDataTable(sql, false);
            if (consumptionOnlinePayDt != null && consumptionOnlinePayDt.Rows.Count > 0)
            {
                consumptionOnlinePayDt.TableName = ConsumptionOnlinePayInfo.RMS_MAIN_TABLE + queryTableSuffix;

                target.Tables.Add(consumptionOnlinePayDt);
                // Refunds are keyed by consumption_online_pay_id. Values that fail to convert
                // become 0.
                List<long> consumptionOnlinePayIdList = consumptionOnlinePayDt.AsEnumerable().Select(o => TryConvertUtil.ToLong(o["consumption_online_pay_id"], 0)).ToList();
                // The refund query runs only when at least one payment id was read.
                if (consumptionOnlinePayIdList != null && consumptionOnlinePayIdList.Count > 0)
                {
                    var consumptionOnlinePayRefundInfos = GetRepository<ConsumptionOnlinePayRefundInfo>().GetAllFieldListWithTag();
                    // Built by concatenation like the other queries; the ids are longs joined
                    // without quotes.
                    string sqlWhereArg = @"SELECT " + string.Join(",", consumptionOnlinePayRefundInfos) + @" 
FROM consumption_online_pay_refund WHERE consumption_online_pay_id IN (" + string.Join(",", consumptionOnlinePayIdList) + @")";
                    DataTable consumptionOnlinePayRefundDt = DataManager.IData.ExecuteDataTable(sqlWhereArg, false);
                    if (consumptionOnlinePayRefundDt != null && consumptionOnlinePayRefundDt.Rows.Count > 0)
                    {
                        // Refund table name takes the same suffix as its payments.
                        consumptionOnlinePayRefundDt.TableName = ConsumptionOnlinePayRefundInfo.RMS_MAIN_TABLE + queryTableSuffix;
                        target.Tables.Add(consumptionOnlinePayRefundDt);
                    }
                }
            }
            //银联
            var onlineBankPayInfos = GetRepository<OnlineBankPayInfo>().GetAllFieldListWithTag();
            // Bank payments are read by consumption id.
            sql = $@"
                                        SELECT {string.Join(",", onlineBankPayInfos)} FROM online_bank_pay WHERE consumption_id IN ({idStr})";
            DataTable onlineBankPayDt = DataManager.IData.ExecuteDataTable(sql, false);
            if (onlineBankPayDt != null && onlineBankPayDt.Rows.Count > 0)
            {
                onlineBankPayDt.TableName = OnlineBankPayInfo.RMS_MAIN_TABLE + queryTableSuffix;
                target.Tables.Add(onlineBankPayDt);
            }


            //处理消费单关联原料信息表
            var consumptionImsBoms = GetRepository<ConsumptionImsBomInfo>().GetAllFieldListWithTag();

            // BOM rows linked to the consumptions.
            sql = $@"SELECT {string.Join(",", consumptionImsBoms)} FROM consumption_ims_bom WHERE consumption_id IN ({idStr})";
            DataTable imsBomDt = DataManager.IData.ExecuteDataTable(sql, false);
            if (imsBomDt != null && imsBomDt.Rows.Count > 0)
            {
                imsBomDt.TableName = ConsumptionImsBomInfo.RMS_MAIN_TABLE + queryTableSuffix;
                target.Tables.Add(imsBomDt);
            }
            // Coupon detail rows are the last table added, and only when rows exist.
            var ccds = GetRepository<ConsumptionCouponDetailInfo>().GetAllFieldListWithTag();

            // Reads consumption_coupon_detail without a suffix in either pass.
            sql = $@"SELECT {string.Join(",", ccds)} FROM consumption_coupon_detail WHERE consumption_id IN ({idStr})";
            DataTable ccdsDt = DataManager.IData.ExecuteDataTable(sql, false);
            if (ccdsDt != null && ccdsDt.Rows.Count > 0)
            {
                // Suffix naming keeps this table in line with the rest for
                // ConvertToROMTable4ConsumptionData.
                ccdsDt.TableName = ConsumptionCouponDetailInfo.RMS_MAIN_TABLE + queryTableSuffix;
                target.Tables.Add(ccdsDt);
            }
        }

        /// <summary>
        /// 填充菜品数据
        /// </summary>
        /// <param name="target">更新的DataSet</param>
        /// <param name="queryTableSuffix">历史后缀</param>
        /// <param name="diningOrderDT">订单数据</param>
        private void GetOrderDishData(DataSet target, string queryTableSuffix, DataTable diningOrderDT)
        {
            // Returns without touching target when there are no dining orders.
            if (diningOrderDT == null || diningOrderDT.Rows.Count == 0)
                return;

            // Dishes are linked to dining orders through dining_order_id.
            List<long> diningOrderIds = diningOrderDT.ColumnValue2List<long>("order_id");
            string idStr = String.Join<long>(",", diningOrderIds);
            List<string> orderDishFields = GetRepository<OrderDishInfo>().GetAllFieldListWithTag();
            // dish_reminder_date is replaced by the DealMysqlTimeFormat expression, in the same
            // way as the dining order dates, and moves to the end of the select list.
            orderDishFields.Remove("`dish_reminder_date`");
            orderDishFields.Add(DealMysqlTimeFormat("dish_reminder_date"));

            // Field lists for the three child tables are fetched before the dish query, even if no
            // dishes are found.
            var orderDishOperationAuthorizerInfos = GetRepository<OrderDishOperationAuthorizerInfo>().GetAllFieldListWithTag();
            var orderDishRequestMappingInfos = GetRepository<OrderDishRequestMappingInfo>().GetAllFieldListWithTag();
            var crossOrderDishInfos = GetRepository<CrossOrderDishInfo>().GetAllFieldListWithTag();

            // order_dish and its three child tables all take the live or _history suffix, unlike
            // several consumption child tables.
            string sql = $@"SELECT {string.Join(",", orderDishFields)} FROM order_dish{queryTableSuffix} WHERE dining_order_id IN ({idStr})";

            DataTable orderDishDT = DataManager.IData.ExecuteDataTable(sql, false);
            if (orderDishDT != null && orderDishDT.Rows.Count > 0)
            {
                // Child tables are read only when dishes exist, because their ids come from this
                // table.
                orderDishDT.TableName = OrderDishInfo.RMS_MAIN_TABLE + queryTableSuffix;
                target.Tables.Add(orderDishDT);

                // Child rows are looked up by the order_dish_id values of the dishes just read.
                string orderDishIdStr = String.Join<long>(",", orderDishDT.ColumnValue2List<long>("order_dish_id"));
                sql = $@"
                        SELECT {string.Join(",", orderDishOperationAuthorizerInfos)} FROM order_dish_operation_authorizer{queryTableSuffix} WHERE order_dish_id IN ({orderDishIdStr})";

                // Operation authorizer rows for those dishes.
                DataTable orderDishOpaDT = DataManager.IData.ExecuteDataTable(sql, false);
                if (orderDishOpaDT != null && orderDishOpaDT.Rows.Count > 0)
                {
                    orderDishOpaDT.TableName = OrderDishOperationAuthorizerInfo.RMS_MAIN_TABLE + queryTableSuffix;
                    target.Tables.Add(orderDishOpaDT);
                }
                sql = $@"
                            SELECT  {string.Join(",", orderDishRequestMappingInfos)} FROM order_dish_request_mapping{queryTableSuffix} WHERE order_dish_id in ({orderDishIdStr})";

                // Request mapping rows for the same dish ids.
                DataTable orderDishReqDT = DataManager.IData.ExecuteDataTable(sql, false);
                if (orderDishReqDT != null && orderDishReqDT.Rows.Count > 0)
                {
                    orderDishReqDT.TableName = OrderDishRequestMappingInfo.RMS_MAIN_TABLE + queryTableSuffix;
                    target.Tables.Add(orderDishReqDT);
                }

                //跨单菜品
                sql = $@"
                                        SELECT {string.Join(",", crossOrderDishInfos)} FROM cross_order_dish{queryTableSuffix} WHERE order_dish_id in ({orderDishIdStr})";
                // Cross-order dish rows for the same dish ids, named with the same suffix.
                DataTable crossOrderDishReqDT = DataManager.IData.ExecuteDataTable(sql, false);
                if (crossOrderDishReqDT != null && crossOrderDishReqDT.Rows.Count > 0)
                {
                    crossOrderDishReqDT.TableName = CrossOrderDishInfo.RMS_MAIN_TABLE + queryTableSuffix;
                    target.Tables.Add(crossOrderDishReqDT);
                }



            }
        }

        /// <summary>
        /// 在客户端表名，转换为在线库表名
        /// </summary>
        /// <param name="ds">包含多表的DataSet</param>
        /// <returns>转换表名后的DataSet</returns>
        public DataSet ConvertToROMTable4ConsumptionData(DataSet ds)
        {
            // Null input or a DataSet with no tables returns null.
            if (ds == null || ds.Tables.Count == 0)
                return null;

            DataSet target = new DataSet();


            // Each source table is changed in place before being copied or merged, so the caller's
            // DataSet also gains and loses columns.
            foreach (DataTable source in ds.Tables)
            {
                // Decimal columns are collected first so each row can rewrite them below.
                List<string> decimalTableColumns = new List<string>();
                foreach (DataColumn dc in source.Columns)
                {
                    if (dc.DataType == typeof(decimal))
                        decimalTableColumns.Add(dc.ColumnName);
                }
                // Columns.Add throws when the name already exists, so no source table may already
                // contain the daily-settlement or organization column. Calling this method twice
                // on the same DataSet would therefore fail.
                source.Columns.Add(ConstData.IsDailySettlement.Name, typeof(int));
                source.Columns.Add(ConstData.CreatedOrg.Name, typeof(int));
                // History tables get 1 and live tables get 0. After the merge, this flag is what
                // tells history and live rows apart inside one pos_ table.
                int isHistory = source.TableName.EndsWith("_history") ? 1 : 0;
                foreach (DataRow dr in source.Rows)
                {
                    dr[ConstData.IsDailySettlement.Name] = isHistory;
                    // Every row gets the shop's organization id.
                    dr[ConstData.CreatedOrg.Name] = ShopConfig.Instance.ShopOrg;

                    foreach (var item in decimalTableColumns)
                    {
                        // Each decimal cell is rewritten through TryConvertUtil.ToDecimal with 0
                        // as the fallback value.
                        dr[item] = TryConvertUtil.ToDecimal(dr[item], 0m);
                    }

                }
                // sync_status is local bookkeeping and is removed before upload.
                if (source.Columns.Contains(ConstData.SyncStatus.Name))
                    source.Columns.Remove(ConstData.SyncStatus.Name);

                // consumption_history and consumption both become pos_consumption, so their rows
                // share one server table.
                string targetTableName = $"pos_{source.TableName.Replace("_history", "")}";
                if (!target.Tables.Contains(targetTableName))
                {
                    // The first table seen for a name is copied, which snapshots the rows and
                    // columns prepared above.
                    var newTable = source.Copy();
                    newTable.TableName = $"pos_{newTable.TableName.Replace("_history", "")}";
                    target.Tables.Add(newTable);
                }
                else
                {
                    // Later tables with the same server name are merged in. This combines the live
                    // and history passes of GetUploadConsumptionData.
                    target.Tables[targetTableName].Merge(source);
                }
            }

            // After merging, the daily-settlement column is dropped from every table whose name
            // ends with one of the listed table names. Tables not in the list keep it.
            foreach (DataTable dt in target.Tables)
            {
                if (dt.TableName.EndsWith(ConsumptionPaymentTicketMappingInfo.RMS_MAIN_TABLE)
                    || dt.TableName.EndsWith(OnlineOrderMappingInfo.RMS_MAIN_TABLE)
                    || dt.TableName.EndsWith(ConsumptionMemberTradeInfo.RMS_MAIN_TABLE) || dt.TableName.EndsWith(OnlineOrderMappingInfo.RMS_MAIN_TABLE)
                    || dt.TableName.EndsWith(RepaymentConsumptionInfo.RMS_MAIN_TABLE) || dt.TableName.EndsWith(ConsumptionOnlinePayInfo.RMS_MAIN_TABLE)
                    || dt.TableName.EndsWith(ConsumptionOnlinePayRefundInfo.RMS_MAIN_TABLE) || dt.TableName.EndsWith(OnlineBankPayInfo.RMS_MAIN_TABLE)
                    || dt.TableName.EndsWith(ConsumptionImsBomInfo.RMS_MAIN_TABLE) || dt.TableName.EndsWith(RepaymentConsumptionPayInfo.RMS_MAIN_TABLE)
                    || dt.TableName.EndsWith(CrossOrderDishInfo.RMS_MAIN_TABLE) || dt.TableName.EndsWith(ConsumptionCouponDetailInfo.RMS_MAIN_TABLE)
                    || dt.TableName.EndsWith(DiningOrderTimerInfo.RMS_MAIN_TABLE))
                {
                    // The column is removed only when present.
                    if (dt.Columns.Contains(ConstData.IsDailySettlement.Name))
                        dt.Columns.Remove(ConstData.IsDailySettlement.Name);
                }
            }
            // The result holds copies, so changes to the input tables after this call do not reach
            // it.
            return target;
        }

        /// <summary>
        /// 更新上传订单数据状态
        /// </summary>
        /// <param name="consumptionIds">上传数据ID</param>
        public void SetUploadConsumptionDataStatus(List<int> consumptionIds, bool isContainHistory)
        {
            // A null or empty list does nothing.
            if (consumptionIds == null || consumptionIds.Count == 0)
                return;
            string sql = string.Empty;
            // consumption_history is updated first, and only when the caller asks for it;
            // consumption is updated on every call.
            if (isContainHistory)
            {
                // Sets 127 regardless of the current status. Ids are joined without quotes, for
                // example 3,4,5.
                sql = string.Format("UPDATE consumption_history SET sync_status={0} WHERE  consumption_id in ({1})",
                127, String.Join<int>(",", consumptionIds));
                DataManager.IData.ExecuteNonQuery(sql);
            }
            // Ids that exist only in history match no row here, so this update changes nothing for
            // them.
            sql = string.Format("UPDATE consumption SET sync_status={0} WHERE  consumption_id in ({1})",
                127, String.Join<int>(",", consumptionIds));
            DataManager.IData.ExecuteNonQuery(sql);
        }

        #region 同步数据上传服务器


        /// <summary>
        /// 数据加锁，保证上传顺序
        /// </summary>
        private static readonly object lockUpload = new object();
        /// <summary>
        /// 上传数据
        /// </summary>
        /// <param name="url">请求服务器地址</param>
        /// <param name="version">同步后库版本 版本号轨迹 1.1 1.2</param>
        /// <param name="ds">上传数据</param>
        /// <param name="timeOut">超时时间，单位毫秒</param>
        /// <returns>响应成功的返回数据对象</returns>
        public object UploadData(string url, string version, DataSet ds, string action, int timeOut)
        {
            // Keeps the base address so the action path can be appended to it.
            string baseURL = url;
            byte[] datas = null;
            // The whole DataSet is serialized to a binary surrogate byte array before the request
            // is built.
            datas = DataSetSurrogateHelper.DatasetToBinarySurrogate(ds);

            // The action is appended to the base URL as plain text. The query carries v=1, an MD5
            // of the shop key, Environment.TickCount (which changes between calls) and the shop
            // code.
            url = new UriBuilder(baseURL + action)
            {
                Query = $"v=1&shopKey={SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey)}&_time_={Environment.TickCount}&sc={ShopConfig.Instance.ShopCode}"
            }.ToString();

            // Logs the full URL, including the hashed shop key and the shop code.
            LogUtil.Debug("同步数据【上传】地址:" + url);

            SystemKeyValueCollect keyValue = new SystemKeyValueCollect();
            // Compression is read from the system setting upload_data_with_compress and defaults
            // to true when the value is missing or cannot be converted.
            bool isZip = TryConvertUtil.ToBool(keyValue["upload_data_with_compress"], true);

            // Times the request so the duration is logged even when it fails.
            Stopwatch st = new Stopwatch();
            st.Start();
            WebUtil.ActionResult ar = null;
            try
            {
                // The compression type comes from the shop info fetched by GetShopInfo(true) and
                // is cast to CompressedType; timeOut is passed through in milliseconds.
                ar = HttpClientUtil.Instance.SendRequestWithHttpContent(url, datas, isZip, (CompressedType)ROMShopProxy.Instance.GetShopInfo(true).CompressedType, timeOut);
            }
            finally
            {
                // The finally block logs elapsed time whether the request returned or threw; an
                // exception still reaches the caller.
                LogUtil.Debug("同步耗时" + st.ElapsedMilliseconds + "ms");
            }


            // A null result is logged as a warning and returns null. The rows are not marked, so
            // they will be picked up again later.
            if (ar == null)
            {
                LogUtil.Warn("上传同步时超连接数,下次会重新同步");
                return null;
            }
            // Status 1 is success, and the response data is returned unchanged.
            if (ar.status == 1)
            {
                LogUtil.Info("数据上传成功");
                return ar.data;
            }
            else
            {
                // Failures log the status code and the response data.
                LogUtil.Error(string.Format("上传数据失败,错误编码:{0},错误提示:{1}", ar.statecode, ar.data));
                // On failure the data is still returned if its text contains a bracket, so a
                // payload shaped like an array is passed on for parsing. Any other failure returns
                // null.
                if (
                    ar.data != null && ar.data.ToString().Contains("["))
                    return ar.data;
            }
            return null;
        }

        /// <summary>
        /// Same parameters as UploadData; returns the server's reply as a list of strings, or null.
        /// </summary>
        public List<string> UploadDataReturnIDs(string url, string version, DataSet ds, string action, int timeOut)
        {

            // The lock is static and shared by all instances, so only one upload through this
            // method runs at a time in the process.
            lock (lockUpload)
            {
                var res = UploadData(url, version, ds, action, timeOut);
                // Null from UploadData is passed through, so the caller must treat null as nothing
                // confirmed.
                if (res == null)
                    return null;

                Newtonsoft.Json.Linq.JArray arrayIDs = null;


                // A string reply is parsed as JSON and cast to JArray. Any other reply must
                // already be a JArray, or the cast throws InvalidCastException.
                if (res.GetType() == typeof(string))
                {
                    arrayIDs = (Newtonsoft.Json.Linq.JArray)Newtonsoft.Json.JsonConvert.DeserializeObject(res.ToString());
                }
                else
                {
                    arrayIDs = (Newtonsoft.Json.Linq.JArray)res;
                }

                // One entry per array element, in array order.
                List<string> ret = new List<string>();
                // Each token becomes its ToString text. For plain string or number values this is
                // the raw value; nested objects would come out as JSON text.
                arrayIDs.ToList().ForEach(o => ret.Add(o.ToString()));

                return ret;
            }
        }
        #endregion

        /// <summary>
        /// 收款信息:组织完整dateset 
        /// </summary>
        /// <returns></returns>
        public UploadOrderTableData GetUploadOrder(long consumptionId)
        {
            // An empty object is returned when the id exists in neither table. Null is returned
            // only for a live order that fails the status check further down.
            UploadOrderTableData uot = new UploadOrderTableData();

            // The live consumption table is tried first; history is read only when no live row
            // exists.
            ConsumptionInfo ci = GetRepository<ConsumptionInfo>().GetModel(consumptionId);

            if (ci == null)
            {
                ConsumptionHistoryInfo chi = GetRepository<ConsumptionHistoryInfo>().GetModel(consumptionId);

                // Returns the empty object when the id is missing from history too.
                if (chi == null)
                    return uot;

                // History models are copied into live model types with ObjectCopyUtil, so both
                // branches fill the same typed collections.
                ci = ObjectCopyUtil.CopyFrom<ConsumptionHistoryInfo, ConsumptionInfo>(chi);

                uot.Consumption = ci;

                // Payments, dining orders and order dishes with their request mappings,
                // authorizers, cross-order and KDS rows come from _history tables. The remaining
                // relations are read from the tables the live branch uses.
                List<ConsumptionPaymentHistoryInfo> consumptionPaymentHis = GetRepository<ConsumptionPaymentHistoryInfo>().ListModelBySql(string.Format("SELECT * FROM consumption_payment_history WHERE consumption_id={0}", ci.ConsumptionId));
                // A fresh list is always assigned here, so ConsumptionPayments is never left unset
                // in this branch.
                uot.ConsumptionPayments = new List<ConsumptionPaymentInfo>();
                foreach (var item in consumptionPaymentHis)
                {
                    uot.ConsumptionPayments.Add(ObjectCopyUtil.CopyFrom<ConsumptionPaymentHistoryInfo, ConsumptionPaymentInfo>(item));
                }


                // Dining orders are copied one by one, in the same way as payments.
                List<DiningOrderHistoryInfo> diningOrderHis = GetRepository<DiningOrderHistoryInfo>().ListModelBySql(string.Format("SELECT * FROM dining_order_history WHERE consumption_id={0}", ci.ConsumptionId));
                uot.DiningOrders = new List<DiningOrderInfo>();
                foreach (var item in diningOrderHis)
                {
                    uot.DiningOrders.Add(ObjectCopyUtil.CopyFrom<DiningOrderHistoryInfo, DiningOrderInfo>(item));
                }

                // Timers and dishes are loaded only when dining orders exist; otherwise those
                // properties keep the UploadOrderTableData defaults.
                List<long> orderIds = uot.DiningOrders.Select(t => t.OrderId).ToList();
                if (orderIds.Count > 0)
                {
                    // Timers are read from dining_order_timer without a history suffix.
                    List<DiningOrderTimerInfo> orderTimers = GetRepository<DiningOrderTimerInfo>().ListModelBySql($"SELECT * FROM dining_order_timer WHERE dining_order_id IN ({String.Join<long>(",", orderIds)})");
                    uot.DiningOrderTimers = orderTimers;
                }



                // Ticket mappings are loaded only when at least one payment exists.
                List<long> paymentIds = uot.ConsumptionPayments.Select(t => t.PaymentId).ToList();
                if (paymentIds.Count > 0)
                {
                    uot.ConsumptionPaymentTicketMappings = GetRepository<ConsumptionPaymentTicketMappingInfo>().ListModelBySql(string.Format("SELECT * FROM consumption_payment_ticket_mapping WHERE payment_id IN ({0})", String.Join<long>(",", paymentIds)));
                }
                // Member trades and online mappings are matched by the consumption id.
                uot.ConsumptionMemberTrades = GetRepository<ConsumptionMemberTradeInfo>().ListModelBySql(string.Format("SELECT * FROM consumption_member_trade WHERE consumption_id={0}", ci.ConsumptionId));
                uot.OnlineOrderMappings = GetRepository<OnlineOrderMappingInfo>().ListModelBySql(string.Format("SELECT * FROM online_order_mapping WHERE consumption_id={0}", ci.ConsumptionId));

                // Re-settlement data is loaded only when ReSettleCount is above zero; otherwise
                // those collections keep their defaults.
                if (ci.ReSettleCount > 0)
                {
                    uot.RepaymentConsumptions = GetRepository<RepaymentConsumptionInfo>().ListModelBySql(string.Format("SELECT * FROM repayment_consumption WHERE consumption_id={0}", ci.ConsumptionId));

                    // Pay rows are loaded only when re-settlement rows exist.
                    List<long> repaymentConsumptionIds = uot.RepaymentConsumptions.Select(t => t.RepaymentConsumptionId).ToList();
                    if (repaymentConsumptionIds.Count > 0)
                    {
                        uot.RepaymentConsumptionPays = GetRepository<RepaymentConsumptionPayInfo>().ListModelBySql(string.Format("SELECT * FROM repayment_consumption_pay WHERE repayment_consumption_id IN ({0})", string.Join<long>(",", repaymentConsumptionIds)));
                    }
                }

                // Online payments are matched by consumption_id or order_whole_bill_id, as in the
                // DataSet path.
                uot.ConsumptionOnlinePays = GetRepository<ConsumptionOnlinePayInfo>().ListModelBySql(string.Format($"SELECT * FROM {ConsumptionOnlinePayInfo.RMS_MAIN_TABLE} WHERE (consumption_id={ci.ConsumptionId} OR order_whole_bill_id={ ci.ConsumptionId}) "));
                // Count is read directly, so ListModelBySql must return a list and not null here.
                if (uot.ConsumptionOnlinePays.Count > 0)
                {
                    List<long> consumptionOnlinePayIds = uot.ConsumptionOnlinePays.Select(t => t.ConsumptionOnlinePayId).ToList();
                    uot.ConsumptionOnlinePayRefunds = GetRepository<ConsumptionOnlinePayRefundInfo>().ListModelBySql(string.Format("SELECT * FROM consumption_online_pay_refund WHERE consumption_online_pay_id IN ({0})", string.Join<long>(",", consumptionOnlinePayIds)));
                }

                // BOM and coupon rows are matched by the consumption id.
                uot.ConsumptionImsBoms = GetRepository<ConsumptionImsBomInfo>().ListModelBySql(string.Format($"SELECT * FROM {ConsumptionImsBomInfo.RMS_MAIN_TABLE} WHERE consumption_id={ci.ConsumptionId}"));
                uot.ConsumptionCouponDetails = GetRepository<ConsumptionCouponDetailInfo>().ListModelBySql(string.Format("SELECT * FROM consumption_coupon_detail WHERE consumption_id={0}", ci.ConsumptionId));

                if (orderIds.Count > 0)
                {
                    // Dishes come from order_dish_history and are copied into OrderDishInfo.
                    List<OrderDishHistoryInfo> orderDishes = GetRepository<OrderDishHistoryInfo>().ListModelBySql(string.Format("SELECT * FROM order_dish_history WHERE dining_order_id IN ({0})", string.Join<long>(",", orderIds)));
                    uot.OrderDishes = new List<OrderDishInfo>();
                    foreach (var item in orderDishes)
                    {
                        uot.OrderDishes.Add(ObjectCopyUtil.CopyFrom<OrderDishHistoryInfo, OrderDishInfo>(item));
                    }

                    // Dish child rows are loaded only when dishes exist, using their OrderDishId
                    // values.
                    if (uot.OrderDishes.Count > 0)
                    {

                        List<long> orderDishIds = uot.OrderDishes.Select(t => t.OrderDishId).ToList();

                        // Request mappings are read from history and copied to live types.
                        List<OrderDishRequestMappingHistoryInfo> orderDishRequests = GetRepository<OrderDishRequestMappingHistoryInfo>()
                            .ListModelBySql(string.Format("SELECT * FROM order_dish_request_mapping_history WHERE order_dish_id IN ({0})", string.Join<long>(",", orderDishIds)));
                        uot.OrderDishRequestMappings = new List<OrderDishRequestMappingInfo>();
                        foreach (var item in orderDishRequests)
                        {
                            uot.OrderDishRequestMappings.Add(
                                ObjectCopyUtil.CopyFrom<OrderDishRequestMappingHistoryInfo, OrderDishRequestMappingInfo>(item));
                        }
                        // Operation authorizers follow the same read-and-copy pattern.
                        List<OrderDishOperationAuthorizerHistoryInfo> orderDishOperaters = GetRepository<OrderDishOperationAuthorizerHistoryInfo>()
                            .ListModelBySql(string.Format("SELECT * FROM order_dish_operation_authorizer_history WHERE order_dish_id IN ({0})", string.Join<long>(",", orderDishIds)));
                        uot.OrderDishOperationAuthorizers = new List<OrderDishOperationAuthorizerInfo>();
                        foreach (var item in orderDishOperaters)
                        {
                            uot.OrderDishOperationAuthorizers.Add(
                                ObjectCopyUtil.CopyFrom<OrderDishOperationAuthorizerHistoryInfo, OrderDishOperationAuthorizerInfo>(item));
                        }
                        //跨单菜品
                        List<CrossOrderDishHistoryInfo> crossInfos = GetRepository<CrossOrderDishHistoryInfo>()
                            .ListModelBySql(string.Format("SELECT * FROM cross_order_dish_history WHERE order_dish_id IN ({0})", string.Join<long>(",", orderDishIds)));
                        // Cross-order dishes are copied from history models.
                        uot.CrossOrderDishes = new List<CrossOrderDishInfo>();
                        foreach (var item in crossInfos)
                        {
                            // One copy per history row, in query order.
                            uot.CrossOrderDishes.Add(ObjectCopyUtil.CopyFrom<CrossOrderDishHistoryInfo, CrossOrderDishInfo>(item));
                        }
                        //KDS扩展信息表
                        List<KdsCrossOrderDishInfo> kdscrossInfos = GetRepository<KdsCrossOrderDishInfo>()
                            .ListModelBySql(string.Format("SELECT * FROM " + KdsCrossOrderDishInfo.RMS_MAIN_TABLE + "_history WHERE order_dish_id IN ({0})", string.Join<long>(",", orderDishIds)));
                        // The KDS table name is built from KdsCrossOrderDishInfo.RMS_MAIN_TABLE
                        // plus _history; the rows are used without copying.
                        uot.KdsCrossOrderDishes = kdscrossInfos;
                    }
                }
            }
            else
            {
                //处于下单操作状态的消费单不能上传数据，防止数据错乱
                if (ci.ConsumptionStatus != 99 && ci.OrderProperty != 1)
                    return null;

                // Reached only when ConsumptionStatus is 99 or OrderProperty is 1. Any other live
                // order returned null above, before any child rows were read.
                uot.Consumption = ci;

                // The live branch mirrors the history branch but reads live tables and uses the
                // models directly, with no copying.
                uot.ConsumptionPayments = GetRepository<ConsumptionPaymentInfo>().ListModelBySql(string.Format("SELECT * FROM consumption_payment WHERE consumption_id={0}", ci.ConsumptionId));
                uot.DiningOrders = GetRepository<DiningOrderInfo>().ListModelBySql(string.Format("SELECT * FROM dining_order WHERE consumption_id={0}", ci.ConsumptionId));

                // Dining order ids drive the timer and dish lookups below.
                List<long> orderIds = uot.DiningOrders.Select(t => t.OrderId).ToList();

                if (orderIds.Count > 0)
                {
                    List<DiningOrderTimerInfo> orderTimers = GetRepository<DiningOrderTimerInfo>().ListModelBySql($"SELECT * FROM dining_order_timer WHERE dining_order_id IN ({String.Join<long>(",", orderIds)})");
                    uot.DiningOrderTimers = orderTimers;
                }
                // Ticket mappings need at least one payment id.
                List<long> paymentIds = uot.ConsumptionPayments.Select(t => t.PaymentId).ToList();
                if (paymentIds.Count > 0)
                {
                    uot.ConsumptionPaymentTicketMappings = GetRepository<ConsumptionPaymentTicketMappingInfo>().ListModelBySql(string.Format("SELECT * FROM consumption_payment_ticket_mapping WHERE payment_id IN ({0})", String.Join<long>(",", paymentIds)));
                }
                uot.ConsumptionMemberTrades = GetRepository<ConsumptionMemberTradeInfo>().ListModelBySql(string.Format("SELECT * FROM consumption_member_trade WHERE consumption_id={0}", ci.ConsumptionId));
                uot.OnlineOrderMappings = GetRepository<OnlineOrderMappingInfo>().ListModelBySql(string.Format("SELECT * FROM online_order_mapping WHERE consumption_id={0}", ci.ConsumptionId));

                // Re-settlement data is read only when ReSettleCount is above zero.
                if (ci.ReSettleCount > 0)
                {
                    uot.RepaymentConsumptions = GetRepository<RepaymentConsumptionInfo>().ListModelBySql(string.Format("SELECT * FROM repayment_consumption WHERE consumption_id={0}", ci.ConsumptionId));

                    List<long> repaymentConsumptionIds = uot.RepaymentConsumptions.Select(t => t.RepaymentConsumptionId).ToList();
                    if (repaymentConsumptionIds.Count > 0)
                    {
                        uot.RepaymentConsumptionPays = GetRepository<RepaymentConsumptionPayInfo>().ListModelBySql(string.Format("SELECT * FROM repayment_consumption_pay WHERE repayment_consumption_id IN ({0})", string.Join<long>(",", repaymentConsumptionIds)));
                    }
                }

                // Uses the same consumption_id or order_whole_bill_id match as the history branch.
                uot.ConsumptionOnlinePays = GetRepository<ConsumptionOnlinePayInfo>().ListModelBySql(string.Format($"SELECT * FROM {ConsumptionOnlinePayInfo.RMS_MAIN_TABLE} WHERE (consumption_id={ci.ConsumptionId} OR order_whole_bill_id={ ci.ConsumptionId}) "));
                if (uot.ConsumptionOnlinePays.Count > 0)
                {
                    // Refunds are looked up by the ids of the online payments just loaded.
                    List<long> consumptionOnlinePayIds = uot.ConsumptionOnlinePays.Select(t => t.ConsumptionOnlinePayId).ToList();
                    uot.ConsumptionOnlinePayRefunds = GetRepository<ConsumptionOnlinePayRefundInfo>().ListModelBySql(string.Format("SELECT * FROM consumption_online_pay_refund WHERE consumption_online_pay_id IN ({0})", string.Join<long>(",", consumptionOnlinePayIds)));
                }


                // BOM and coupon details, matched by consumption id.
                uot.ConsumptionImsBoms = GetRepository<ConsumptionImsBomInfo>().ListModelBySql(string.Format($"SELECT * FROM {ConsumptionImsBomInfo.RMS_MAIN_TABLE} WHERE consumption_id={ci.ConsumptionId}"));
                uot.ConsumptionCouponDetails = GetRepository<ConsumptionCouponDetailInfo>().ListModelBySql(string.Format("SELECT * FROM consumption_coupon_detail WHERE consumption_id={0}", ci.ConsumptionId));


                // Dish data needs at least one dining order.
                if (orderIds.Count > 0)
                {
                    uot.OrderDishes = GetRepository<OrderDishInfo>().ListModelBySql(string.Format("SELECT * FROM order_dish WHERE dining_order_id IN ({0})", string.Join<long>(",", orderIds)));

                    // Child dish tables are queried only when dishes exist, because their filter
                    // is the dish id list.
                    if (uot.OrderDishes.Count > 0)
                    {
                        List<long> orderDishIds = uot.OrderDishes.Select(t => t.OrderDishId).ToList();
                        // Request mappings, authorizers and cross-order dishes are all matched by
                        // order_dish_id.
                        uot.OrderDishRequestMappings = GetRepository<OrderDishRequestMappingInfo>().ListModelBySql(string.Format("SELECT * FROM order_dish_request_mapping WHERE order_dish_id IN ({0})", string.Join<long>(",", orderDishIds)));
                        uot.OrderDishOperationAuthorizers = GetRepository<OrderDishOperationAuthorizerInfo>().ListModelBySql(string.Format("SELECT * FROM order_dish_operation_authorizer WHERE order_dish_id IN ({0})", string.Join<long>(",", orderDishIds)));
                        // Read from the live cross_order_dish table.
                        uot.CrossOrderDishes = GetRepository<CrossOrderDishInfo>().ListModelBySql(string.Format("SELECT * FROM cross_order_dish WHERE order_dish_id IN ({0})", string.Join<long>(",", orderDishIds)));

                        //KDS扩展信息表
                        uot.KdsCrossOrderDishes = GetRepository<KdsCrossOrderDishInfo>().ListModelBySql(string.Format("SELECT * FROM kds_cross_order_dish WHERE order_dish_id IN ({0})", string.Join<long>(",", orderDishIds)));

                    }
                }
            }

            // Returns the filled object. Relations that were skipped keep whatever
            // UploadOrderTableData initializes them to.
            return uot;
        }
    }
}
