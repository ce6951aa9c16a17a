// Replacement for the maker's Evt.Framework.DataAccess (one database: connections, commands and transactions).
using System;
using System.Collections.Generic;
using System.Data;
using Evt.Framework.Common;
using MySql.Data.MySqlClient;

namespace Evt.Framework.DataAccess
{
    /// <summary>
    /// 数据变更回调，参数为已执行的数据变更SQL
    /// </summary>
    public delegate void DataChange(string sql);

    /// <summary>
    /// 数据管理基类：派生类给出连接串、数据库类型和上下文ID。
    /// 不在事务中时每条命令使用连接池中的一个连接；事务按线程保持，
    /// 同一线程在事务内的命令都走该事务的连接；TransactionScope中的命令走该环境事务的一个连接。
    /// </summary>
    public abstract class DataManager
    {
        /// <summary>
        /// 数据变更（增删改）执行成功后回调；事务中的变更在提交后回调
        /// </summary>
        public static DataChange SyncDataChange;

        [ThreadStatic]
        private static Dictionary<string, DbContext> _threadContexts;

        private readonly IData _data;

        /// <summary>
        /// TransactionScope（环境事务）中的命令共用该事务的一个连接，事务结束时关闭
        /// </summary>
        private readonly Dictionary<System.Transactions.Transaction, MySqlConnection> _scopeConnections = new Dictionary<System.Transactions.Transaction, MySqlConnection>();

        protected DataManager()
        {
            _data = new MySqlData(this);
        }

        public abstract string ConnectionString { get; }

        protected internal abstract DatabaseTypeEnum DatabaseType { get; }

        /// <summary>
        /// 区分同一连接串的不同管理对象的事务
        /// </summary>
        protected internal abstract string ContextID { get; }

        /// <summary>
        /// 执行SQL的对象
        /// </summary>
        public IData IData
        {
            get { return _data; }
        }

        /// <summary>
        /// 开始事务；已在事务中时加入该事务
        /// </summary>
        public void BeginTransaction()
        {
            DbContext ctx = CurrentContext;
            if (ctx != null)
            {
                ctx.Depth++;
                return;
            }
            ctx = OpenContext();
            try
            {
                ctx.Transaction = ctx.Connection.BeginTransaction();
            }
            catch (Exception ex)
            {
                CloseContext(ctx);
                throw Wrap(ex, "BEGIN");
            }
            ctx.Depth = 1;
        }

        /// <summary>
        /// 提交事务；内层提交只减少层数，最外层提交时真正提交
        /// </summary>
        public void CommitTransaction()
        {
            DbContext ctx = CurrentContext;
            if (ctx == null || ctx.Depth <= 0)
            {
                throw new DataAccessException("当前没有可提交的事务", null);
            }
            ctx.Depth--;
            if (ctx.Depth > 0 || ctx.IsXA)
            {
                return;
            }
            try
            {
                if (ctx.RollbackOnly)
                {
                    ctx.Transaction.Rollback();
                    throw new DataAccessException("事务中有操作已回滚，整个事务已回滚", null);
                }
                ctx.Transaction.Commit();
            }
            catch (MySqlException ex)
            {
                throw Wrap(ex, "COMMIT");
            }
            finally
            {
                CloseContext(ctx);
            }
            ctx.RaiseChanges();
        }

        /// <summary>
        /// 回滚事务；内层回滚使整个事务在最外层结束时回滚。没有事务时不做任何事
        /// </summary>
        public void RollbackTransaction()
        {
            DbContext ctx = CurrentContext;
            if (ctx == null)
            {
                return;
            }
            if (ctx.Depth > 1 || ctx.IsXA)
            {
                ctx.Depth = Math.Max(0, ctx.Depth - 1);
                ctx.RollbackOnly = true;
                return;
            }
            try
            {
                ctx.Transaction.Rollback();
            }
            catch (Exception)
            {
                // The connection is closed below; MySQL drops the uncommitted work with it.
            }
            finally
            {
                CloseContext(ctx);
            }
        }

        /// <summary>
        /// 新增实体。主键为默认值时不写主键列，由数据库生成，生成的值写回实体并返回；否则返回影响行数
        /// </summary>
        public int Create<T>(T model) where T : Model
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }
            EntityMapping mapping = EntityMapping.Get(model.GetType());
            FieldMapping pk = mapping.PrimaryKey;
            bool autoKey = pk != null && IsDefault(pk.Property.GetValue(model, null));
            List<FieldMapping> fields = mapping.Fields.FindAll(f => !(autoKey && f.PrimaryKey));
            ParameterCollection parameters = new ParameterCollection();
            List<string> names = new List<string>();
            List<string> values = new List<string>();
            for (int i = 0; i < fields.Count; i++)
            {
                names.Add("`" + fields[i].FieldName + "`");
                values.Add("@p" + i);
                parameters.Add("@p" + i, fields[i].Property.GetValue(model, null));
            }
            string sql = "INSERT INTO `" + mapping.TableName + "`(" + string.Join(",", names) + ") VALUES(" + string.Join(",", values) + ")";
            long insertId = 0;
            int rows = Execute(sql, parameters, false, -1, true, cmd =>
            {
                int n = cmd.ExecuteNonQuery();
                insertId = cmd.LastInsertedId;
                return n;
            });
            if (!autoKey)
            {
                return rows;
            }
            Type keyType = Nullable.GetUnderlyingType(pk.Property.PropertyType) ?? pk.Property.PropertyType;
            pk.Property.SetValue(model, Convert.ChangeType(insertId, keyType, System.Globalization.CultureInfo.InvariantCulture), null);
            return (int)insertId;
        }

        private static bool IsDefault(object value)
        {
            if (value == null)
            {
                return true;
            }
            Type type = value.GetType();
            return type.IsValueType && value.Equals(Activator.CreateInstance(type));
        }

        #region 连接与命令

        internal DbContext CurrentContext
        {
            get
            {
                DbContext ctx;
                if (_threadContexts != null && _threadContexts.TryGetValue(ContextID, out ctx))
                {
                    return ctx;
                }
                return null;
            }
        }

        internal DbContext OpenContext()
        {
            DbContext ctx = new DbContext();
            ctx.Connection = OpenConnection();
            if (_threadContexts == null)
            {
                _threadContexts = new Dictionary<string, DbContext>();
            }
            _threadContexts[ContextID] = ctx;
            return ctx;
        }

        internal void CloseContext(DbContext ctx)
        {
            if (_threadContexts != null)
            {
                DbContext current;
                if (_threadContexts.TryGetValue(ContextID, out current) && current == ctx)
                {
                    _threadContexts.Remove(ContextID);
                }
            }
            try
            {
                if (ctx.Transaction != null)
                {
                    ctx.Transaction.Dispose();
                }
                ctx.Connection.Dispose();
            }
            catch (Exception)
            {
                // A broken connection cannot be disposed cleanly; the pool drops it.
            }
        }

        private MySqlConnection OpenConnection()
        {
            if (DatabaseType != DatabaseTypeEnum.MySql)
            {
                throw new NotSupportedException("只支持MySQL数据库：" + DatabaseType);
            }
            MySqlConnection conn = new MySqlConnection(ConnectionString);
            try
            {
                conn.Open();
            }
            catch (Exception ex)
            {
                conn.Dispose();
                throw Wrap(ex, null);
            }
            return conn;
        }

        /// <summary>
        /// 当前环境事务的连接（首次使用时打开并加入该事务）；没有环境事务时返回null
        /// </summary>
        private MySqlConnection ScopeConnection()
        {
            System.Transactions.Transaction tx = System.Transactions.Transaction.Current;
            if (tx == null)
            {
                return null;
            }
            lock (_scopeConnections)
            {
                MySqlConnection conn;
                if (!_scopeConnections.TryGetValue(tx, out conn))
                {
                    conn = OpenConnection();
                    _scopeConnections.Add(tx, conn);
                    tx.TransactionCompleted += (sender, e) =>
                    {
                        lock (_scopeConnections)
                        {
                            _scopeConnections.Remove(tx);
                        }
                        conn.Dispose();
                    };
                }
                return conn;
            }
        }

        /// <summary>
        /// 在当前线程的事务连接（或新连接）上执行命令
        /// </summary>
        internal TResult Execute<TResult>(string sql, ParameterCollection parameters, bool isStoredProcedure, int commandTimeout, bool changesData, Func<MySqlCommand, TResult> action)
        {
            DbContext ctx = CurrentContext;
            MySqlConnection scopeConn = ctx == null ? ScopeConnection() : null;
            MySqlConnection conn = ctx != null ? ctx.Connection : scopeConn ?? OpenConnection();
            TResult result;
            try
            {
                using (MySqlCommand cmd = new MySqlCommand(sql, conn))
                {
                    if (ctx != null && ctx.Transaction != null)
                    {
                        cmd.Transaction = ctx.Transaction;
                    }
                    cmd.CommandType = isStoredProcedure ? CommandType.StoredProcedure : CommandType.Text;
                    if (commandTimeout >= 0)
                    {
                        cmd.CommandTimeout = commandTimeout;
                    }
                    if (parameters != null)
                    {
                        foreach (KeyValuePair<string, object> p in parameters)
                        {
                            cmd.Parameters.AddWithValue(SqlValue.ParameterName(p.Key), SqlValue.ToDb(p.Value));
                        }
                    }
                    result = action(cmd);
                }
            }
            catch (MySqlException ex)
            {
                throw Wrap(ex, sql);
            }
            finally
            {
                if (ctx == null && scopeConn == null)
                {
                    conn.Dispose();
                }
            }
            if (changesData && SyncDataChange != null)
            {
                string changeSql = SqlValue.Inline(sql, parameters);
                if (ctx != null)
                {
                    ctx.Changes.Add(changeSql);
                }
                else
                {
                    SyncDataChange(changeSql);
                }
            }
            return result;
        }

        internal static DataAccessException Wrap(Exception ex, string sql)
        {
            DataAccessException dex = ex as DataAccessException;
            if (dex != null)
            {
                return dex;
            }
            string message = string.IsNullOrEmpty(sql) ? ex.Message : ex.Message + " SQL: " + sql;
            return new DataAccessException(message, ex);
        }

        #endregion
    }

    /// <summary>
    /// 一个线程在一个数据管理对象上的事务连接
    /// </summary>
    internal class DbContext
    {
        public MySqlConnection Connection;
        public MySqlTransaction Transaction;
        public int Depth;
        public bool IsXA;
        public bool RollbackOnly;
        public readonly List<string> Changes = new List<string>();

        public void RaiseChanges()
        {
            DataChange callback = DataManager.SyncDataChange;
            if (callback == null)
            {
                return;
            }
            foreach (string sql in Changes)
            {
                callback(sql);
            }
            Changes.Clear();
        }
    }
}
