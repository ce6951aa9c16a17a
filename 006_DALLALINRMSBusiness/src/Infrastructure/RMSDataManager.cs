/*
 * A DataManager for MySQL whose connection string is fixed at construction. A GUID created per
 * instance serves as its ContextID, so separate instances, such as the RMS and RZB entries in
 * DataManagerCollection, report distinct contexts.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using System;

namespace DALLALIN.RMS.Business.Infrastructure
{
    public class RMSDataManager : DataManager
    {
        private string _connectionString;
        private string _contextID;

        public RMSDataManager(string connectionString)
        {
            _connectionString = connectionString;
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
