// Replacement for the maker's Evt.Framework.DataAccess (one XA transaction over several databases).
using System;
using System.Collections.Generic;
using Evt.Framework.Common;
using MySql.Data.MySqlClient;

namespace Evt.Framework.DataAccess
{
    /// <summary>
    /// 分布式(XA)事务：XAStart后当前线程在各数据管理对象上的命令都在同一XA事务中，
    /// XACommit两阶段提交，XARollback全部回滚
    /// </summary>
    public class TransactionManager
    {
        private readonly List<DataManager> _managers = new List<DataManager>();
        private readonly List<DbContext> _contexts = new List<DbContext>();
        private string _xid;

        public void AddDataManager(DataManager dataManager)
        {
            if (!_managers.Contains(dataManager))
            {
                _managers.Add(dataManager);
            }
        }

        public void XAStart()
        {
            if (_xid != null)
            {
                throw new DataAccessException("XA事务已开始", null);
            }
            _xid = Guid.NewGuid().ToString("N");
            try
            {
                foreach (DataManager dm in _managers)
                {
                    if (dm.CurrentContext != null)
                    {
                        throw new DataAccessException("当前线程已有事务，不能开始XA事务", null);
                    }
                    DbContext ctx = dm.OpenContext();
                    ctx.IsXA = true;
                    _contexts.Add(ctx);
                    Run(ctx, "XA START " + Xid(_contexts.Count - 1));
                }
            }
            catch (Exception)
            {
                XARollback();
                throw;
            }
        }

        public void XACommit()
        {
            if (_xid == null)
            {
                throw new DataAccessException("没有可提交的XA事务", null);
            }
            try
            {
                foreach (DbContext ctx in _contexts)
                {
                    if (ctx.RollbackOnly)
                    {
                        throw new DataAccessException("XA事务中有操作已回滚，整个事务已回滚", null);
                    }
                }
                foreach (DbContext ctx in _contexts)
                {
                    Run(ctx, "XA END " + Xid(_contexts.IndexOf(ctx)));
                    Run(ctx, "XA PREPARE " + Xid(_contexts.IndexOf(ctx)));
                }
            }
            catch (Exception)
            {
                XARollback();
                throw;
            }
            List<DbContext> contexts = new List<DbContext>(_contexts);
            Exception failure = null;
            foreach (DbContext ctx in contexts)
            {
                try
                {
                    Run(ctx, "XA COMMIT " + Xid(_contexts.IndexOf(ctx)));
                }
                catch (Exception ex)
                {
                    failure = failure ?? ex;
                }
            }
            Close();
            if (failure != null)
            {
                throw failure;
            }
            foreach (DbContext ctx in contexts)
            {
                ctx.RaiseChanges();
            }
        }

        /// <summary>
        /// 回滚；没有进行中的XA事务时不做任何事
        /// </summary>
        public void XARollback()
        {
            if (_xid == null)
            {
                return;
            }
            foreach (DbContext ctx in _contexts)
            {
                try
                {
                    Run(ctx, "XA END " + Xid(_contexts.IndexOf(ctx)));
                }
                catch (Exception)
                {
                    // Already ended or prepared.
                }
                try
                {
                    Run(ctx, "XA ROLLBACK " + Xid(_contexts.IndexOf(ctx)));
                }
                catch (Exception)
                {
                    // Closing the connection below drops a branch that was never prepared.
                }
            }
            Close();
        }

        private void Close()
        {
            for (int i = 0; i < _contexts.Count; i++)
            {
                _managers[i].CloseContext(_contexts[i]);
            }
            _contexts.Clear();
            _xid = null;
        }

        /// <summary>
        /// 同一全局事务ID，每个数据库一个分支，使同一服务器上的两个库也能各自加入
        /// </summary>
        private string Xid(int branch)
        {
            return "'" + _xid + "','b" + branch + "'";
        }

        private static void Run(DbContext ctx, string sql)
        {
            try
            {
                using (MySqlCommand cmd = new MySqlCommand(sql, ctx.Connection))
                {
                    cmd.ExecuteNonQuery();
                }
            }
            catch (MySqlException ex)
            {
                throw DataManager.Wrap(ex, sql);
            }
        }
    }
}
