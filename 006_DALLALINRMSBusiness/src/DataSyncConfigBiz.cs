/*
 * Reads the sync configuration rows from sync_config_table and turns each one into a SyncTable
 * inside a single SyncDataConfig. Columns is left null on every table here. Column definitions
 * come from a separate per-table query against sync_config_column, keyed by the table's id.
 */
using Garlavex.Framework.Common;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;
using DALLALIN.RMS.DTO.DataDTO;
using Evt.Framework.Common;

namespace DALLALIN.RMS.Business
{
    public class DataSyncConfigBiz
    {
        /// <summary>
        /// 获取全部Table
        /// </summary>
        /// <returns></returns>
        public SyncDataConfig GetSyncDataConfig()
        {
            string sql_table = @"select id,name,version,select_sql,update_sql,primary_key,target_table_name,target_primary_key from sync_config_table";
            DataTable table = DataManager.IData.ExecuteDataTable(sql_table, false);
            // An empty configuration table yields null rather than an empty SyncDataConfig, so
            // callers must check for null before reading Tables.
            if (table.Rows.Count == 0)
                return null;
            SyncDataConfig ret = new SyncDataConfig();
            ret.Tables = new List<SyncTable>();
            foreach (DataRow row in table.Rows)
            {
                SyncTable temp = new SyncTable();
                // Convert.ToInt32 throws on a DBNull id, while ToString on a DBNull text column
                // just gives an empty string, so only id must be non-null.
                temp.ID = Convert.ToInt32(row["id"]);
                temp.Name = row["name"].ToString();
                temp.TargetTableName = row["target_table_name"].ToString();
                temp.SelectSql = row["select_sql"].ToString();
                temp.UpdateSql = row["update_sql"].ToString();
                temp.PrimaryKey = row["primary_key"].ToString();
                temp.TargetPrimaryKey = row["target_primary_key"].ToString();
                temp.Columns = null;
                ret.Tables.Add(temp);
            }
            return ret;
        }
        /// <summary>
        /// 获取Column
        /// </summary>
        /// <param name="tableID"></param>
        /// <returns></returns>
        private List<SyncColumn> GetSyncColumns(int tableID)
        {
            // The column names are quoted with backticks because MySQL treats some of these words,
            // such as require, as keywords. The table id is passed as a parameter rather than
            // spliced into the text.
            string sql_column = @"select id,table_id,`name`,`type`,`require` from sync_config_column where table_id=@table_id;";
            ParameterCollection pc = new ParameterCollection();
            pc.Add("@table_id", tableID);
            DataTable table = DataManager.IData.ExecuteDataTable(sql_column, pc, false);
            // No matching columns returns null, not an empty list.
            if (table.Rows.Count == 0)
                return null;
            List<SyncColumn> ret = new List<SyncColumn>();
            foreach (DataRow row in table.Rows)
            {
                SyncColumn temp = new SyncColumn();
                temp.ID = Convert.ToInt32(row["id"]);
                temp.TableID = Convert.ToInt32(row["table_id"]);
                temp.Name = row["name"].ToString();
                temp.Type = row["type"].ToString();
                // Convert.ToBoolean maps a numeric flag such as a tinyint 1 to true and 0 to
                // false, and throws on DBNull.
                temp.Require = Convert.ToBoolean(row["require"]);
                ret.Add(temp);
            }
            return ret;
        }
    }
}
