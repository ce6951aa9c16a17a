/*
 * Provides process-wide database access. It creates a single RMSDataManager on first use from
 * Settings.Intance.DBConnectionString and routes the framework's SyncDataChange SQL callback to
 * SystemBiz. It also lazily creates one DataManagerCollection and builds transaction managers that
 * span its two databases. ClearPools resets MySQL connection pools after failures that look
 * connection-related. The TempThreadContext classes capture ServiceContext.Current when they are
 * constructed, so data handed to another thread carries the creating thread's context.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using MySql.Data.MySqlClient;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Linq;

namespace DALLALIN.RMS.Business.Infrastructure
{
    public static class DbUtil
    {
        private static RMSDataManager _dataManager = null;
        private static object locker = new object();
        /// <summary>
        /// Public, so it can be called directly to replace the shared manager; each call
        /// re-registers the SQL sync callback.
        /// </summary>
        public static void SetRMSDataManage()
        {
            _dataManager = new RMSDataManager(Settings.Intance.DBConnectionString);
            // Assigned through the DataManager type name rather than the new instance.
            Evt.Framework.DataAccess.DataManager.SyncDataChange = new DataChange(IData_SyncDataChange);
        }
        /// <summary>
        /// Receives the SQL text the framework reports and passes it to
        /// SystemBiz.Instance.ExceSQLCallBack.
        /// </summary>
        private static void IData_SyncDataChange(string sql)
        {
            SystemBiz.Instance.ExceSQLCallBack(sql);
        }

        public static RMSDataManager DataManager
        {
            get
            {
                // Double-checked locking means only the first caller pays for the lock. The same
                // locker guards DataManagers, whose constructor reads this property; Monitor locks
                // are re-entrant, so the nested lock on that thread does not deadlock.
                if (_dataManager == null)
                {
                    lock (locker)
                    {
                        if (_dataManager == null)
                        {
                            SetRMSDataManage();
                        }
                    }
                }
                return _dataManager;
            }
        }

        /// <summary>
        /// 清除连接池
        /// </summary>
        /// <param name="ex"></param>
        public static void ClearPools(Exception ex)
        {
            try
            {
                // The exception type and the text of ToString are both checked. Any single match
                // clears every MySQL pool. A null ex passes the type test and then throws on
                // ToString, which the catch swallows, so a null argument does nothing.
                if (ex is Evt.Framework.Common.DataAccessException//连接池关闭抛出的异常
                    || ex.ToString().Contains("MySql.Data.MySqlClient.MySqlException")//数据库重启抛出的异常
                    || ex.ToString().Contains("XAER_RMFAIL")//数据库重启抛出的异常
                    || ex.ToString().Contains("The command cannot be executed when global transaction")//数据库重启抛出的异常
                    )
                {
                    MySqlConnection.ClearAllPools();
                }
            }
            catch
            {
            }
        }

        static DataManagerCollection _dataManagerCollection = null;
        public static DataManagerCollection DataManagers
        {
            get
            {
                if (_dataManagerCollection == null)
                {
                    lock (locker)
                    {
                        if (_dataManagerCollection == null)
                        {
                            _dataManagerCollection = new DataManagerCollection();
                        }
                    }
                }
                return _dataManagerCollection;
            }
        }

        /// <summary>
        /// Returns a new TransactionManager on each call, enlisting the RMS and RZB managers in
        /// that order.
        /// </summary>
        public static TransactionManager GetTransactionManager()
        {
            TransactionManager tm = new TransactionManager();
            tm.AddDataManager(DataManagers.RMS);
            tm.AddDataManager(DataManagers.RZB);
            return tm;
        }
    }

    
    public class TempThreadContext<T>
    {
        public T Data { get; set; }
        public ServiceContext Current { get; set; }

        public TempThreadContext()
        {
            // Captured on the thread that constructs the object, not on the thread that later
            // reads it.
            this.Current = ServiceContext.Current;
        }

        public TempThreadContext(T data) : this()
        {
            this.Data = data;
        }
    }

    public class TempThreadContext<T1,T2,T3>
    {
        public T1 Data1 { get; set; }
        public T2 Data2 { get; set; }
        public T3 Data3 { get; set; }
        public ServiceContext Current { get; set; }

        public TempThreadContext()
        {
            this.Current = ServiceContext.Current;
        }

        public TempThreadContext(T1 data1,T2 data2,T3 data3) : this()
        {
            this.Data1 = data1;
            this.Data2 = data2;
            this.Data3 = data3;
        }
    }

}
