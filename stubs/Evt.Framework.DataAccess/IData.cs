// Replacement for the maker's Evt.Framework.DataAccess (runs SQL text against the manager's database).
using System.Data;
using Evt.Framework.Common;
using MySql.Data.MySqlClient;

namespace Evt.Framework.DataAccess
{
    /// <summary>
    /// 执行SQL语句；isStoredProcedure为true时sql为存储过程名
    /// </summary>
    public interface IData
    {
        /// <summary>
        /// 命令超时（秒），小于0时用驱动默认值
        /// </summary>
        int CommandTimeout { get; set; }

        int ExecuteNonQuery(string sql, ParameterCollection parameters = null, bool isStoredProcedure = false);

        object ExecuteScalar(string sql, ParameterCollection parameters = null, bool isStoredProcedure = false);

        DataTable ExecuteDataTable(string sql, ParameterCollection parameters = null, bool isStoredProcedure = false);

        DataTable ExecuteDataTable(string sql, bool isStoredProcedure);

        DataSet ExecuteDataSet(string sql, ParameterCollection parameters = null, bool isStoredProcedure = false);

        DataSet ExecuteDataSet(string sql, bool isStoredProcedure);
    }

    internal class MySqlData : IData
    {
        private readonly DataManager _manager;

        public MySqlData(DataManager manager)
        {
            _manager = manager;
            CommandTimeout = -1;
        }

        public int CommandTimeout { get; set; }

        public int ExecuteNonQuery(string sql, ParameterCollection parameters = null, bool isStoredProcedure = false)
        {
            return _manager.Execute(sql, parameters, isStoredProcedure, CommandTimeout, true, cmd => cmd.ExecuteNonQuery());
        }

        public object ExecuteScalar(string sql, ParameterCollection parameters = null, bool isStoredProcedure = false)
        {
            return _manager.Execute(sql, parameters, isStoredProcedure, CommandTimeout, !isStoredProcedure && StartsWithChange(sql), cmd => cmd.ExecuteScalar());
        }

        /// <summary>
        /// INSERT ...; SELECT LAST_INSERT_ID() 之类先变更后取值的语句
        /// </summary>
        private static bool StartsWithChange(string sql)
        {
            string head = (sql ?? string.Empty).TrimStart();
            foreach (string verb in new[] { "INSERT", "UPDATE", "DELETE", "REPLACE" })
            {
                if (head.StartsWith(verb, System.StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        public DataTable ExecuteDataTable(string sql, ParameterCollection parameters = null, bool isStoredProcedure = false)
        {
            return _manager.Execute(sql, parameters, isStoredProcedure, CommandTimeout, false, cmd =>
            {
                DataTable dt = new DataTable();
                using (MySqlDataAdapter adapter = new MySqlDataAdapter(cmd))
                {
                    adapter.Fill(dt);
                }
                return dt;
            });
        }

        public DataTable ExecuteDataTable(string sql, bool isStoredProcedure)
        {
            return ExecuteDataTable(sql, null, isStoredProcedure);
        }

        public DataSet ExecuteDataSet(string sql, ParameterCollection parameters = null, bool isStoredProcedure = false)
        {
            return _manager.Execute(sql, parameters, isStoredProcedure, CommandTimeout, false, cmd =>
            {
                DataSet ds = new DataSet();
                using (MySqlDataAdapter adapter = new MySqlDataAdapter(cmd))
                {
                    adapter.Fill(ds);
                }
                return ds;
            });
        }

        public DataSet ExecuteDataSet(string sql, bool isStoredProcedure)
        {
            return ExecuteDataSet(sql, null, isStoredProcedure);
        }
    }
}
