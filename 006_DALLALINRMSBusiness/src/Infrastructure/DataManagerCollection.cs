/*
 * Holds two named DataManagers that are created together in the constructor. RMS is the same
 * shared instance that DbUtil.DataManager returns, and RZB is a separate MySQL manager opened on
 * the headquarters connection string. RZBDataManager is a MySQL DataManager that keeps its own
 * connection string and a per-instance context ID.
 */
using Evt.Framework.DataAccess;
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.Business.Infrastructure
{
    public class DataManagerCollection
    {
        private const string RMS_DB = "RMS_DB";
        private const string RZB_DB = "RZB_DB";

        /// <summary>
        /// Both keys are filled in the constructor, so the indexers in RMS and RZB cannot miss.
        /// </summary>
        private Dictionary<string, DataManager> _dataManagers = new Dictionary<string, DataManager>();

        public DataManagerCollection()
        {
            // Stores the instance that DbUtil.DataManager returns at construction time, which
            // triggers its lazy creation. A later SetRMSDataManage call does not update this
            // entry.
            _dataManagers[RMS_DB] = DbUtil.DataManager;
            // A new instance with its own GUID context ID, separate from the RMS manager.
            _dataManagers[RZB_DB] = new RMSDataManager(ROMDatabaseProxy.Instance.HQDBConnectionString);
        }

        /// <summary>
        /// 获取RMS数据管理对象
        /// </summary>
        public DataManager RMS
        {
            get { return _dataManagers[RMS_DB]; }
        }

        /// <summary>
        /// 获取RZB数据管理对象
        /// </summary>
        public DataManager RZB
        {
            get { return _dataManagers[RZB_DB]; }
        }
    }

    internal class RZBDataManager : DataManager
    {
        private string _connectionString;
        private string _contextID;

        public RZBDataManager(string connectionString)
        {
            _connectionString = connectionString;
            // A fresh GUID per instance gives each manager a distinct ContextID.
            _contextID = Guid.NewGuid().ToString();
        }

        public override string ConnectionString
        {
            get { return _connectionString; }
        }

        protected override Evt.Framework.Common.DatabaseTypeEnum DatabaseType
        {
            get { return Evt.Framework.Common.DatabaseTypeEnum.MySQL; }
        }

        protected override string ContextID
        {
            get { return _contextID; }
        }
    }
}
