using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO.DataModel;
using Evt.Framework.Common;
using Xunit;

namespace DALLALIN.RMS.Tests.Frameworks
{
    // The Evt data manager as 006's RMSDataManager uses it: insert by mapping, SQL with parameters, transactions.
    public class DataManagerTests : IClassFixture<ScratchDatabase>
    {
        private readonly ScratchDatabase _db;

        public DataManagerTests(ScratchDatabase db)
        {
            _db = db;
        }

        [Fact]
        public void CreateInsertsTheMappedRowAndWritesBackTheGeneratedKey()
        {
            var log = new DataLogInfo { BusinessDate = new DateTime(2024, 5, 6), DataStatus = 3, OperationTime = new DateTime(2024, 5, 6, 22, 10, 0) };
            int id = _db.Manager.Create(log);

            Assert.True(id > 0);
            Assert.Equal(id, log.DataLogId);
            var pc = new ParameterCollection();
            pc.Add("@id", id);
            var row = _db.Manager.IData.ExecuteDataTable("SELECT * FROM data_log WHERE data_log_id=@id", pc, false).Rows[0];
            Assert.Equal(3, Convert.ToInt32(row["data_status"]));
            Assert.Equal(new DateTime(2024, 5, 6, 22, 10, 0), (DateTime)row["operation_time"]);
        }

        [Fact]
        public void RollbackDiscardsEverythingSinceBeginIncludingNestedWork()
        {
            var dm = _db.Manager;
            dm.BeginTransaction();
            dm.IData.ExecuteNonQuery("INSERT INTO data_log (data_status) VALUES (71)");
            dm.BeginTransaction();
            dm.IData.ExecuteNonQuery("INSERT INTO data_log (data_status) VALUES (71)");
            dm.CommitTransaction();
            Assert.Equal(2, _db.Count(dm, "data_status=71"));
            Assert.Equal(0, _db.Count(_db.Open(), "data_status=71"));
            dm.RollbackTransaction();
            Assert.Equal(0, _db.Count(dm, "data_status=71"));

            dm.BeginTransaction();
            dm.IData.ExecuteNonQuery("INSERT INTO data_log (data_status) VALUES (72)");
            dm.CommitTransaction();
            Assert.Equal(1, _db.Count(_db.Open(), "data_status=72"));
        }

        [Fact]
        public void XaTransactionCommitsOrRollsBackBothDatabases()
        {
            var local = _db.Manager;
            var other = _db.Open();
            var tm = new Evt.Framework.DataAccess.TransactionManager();
            tm.AddDataManager(local);
            tm.AddDataManager(other);
            tm.XAStart();
            local.IData.ExecuteNonQuery("INSERT INTO data_log (data_status) VALUES (81)");
            other.IData.ExecuteNonQuery("INSERT INTO data_log (data_status) VALUES (81)");
            tm.XARollback();
            Assert.Equal(0, _db.Count(_db.Open(), "data_status=81"));

            tm.XAStart();
            local.IData.ExecuteNonQuery("INSERT INTO data_log (data_status) VALUES (82)");
            other.IData.ExecuteNonQuery("INSERT INTO data_log (data_status) VALUES (82)");
            tm.XACommit();
            Assert.Equal(2, _db.Count(_db.Open(), "data_status=82"));
        }

        [Fact]
        public void FailedSqlThrowsDataAccessException()
        {
            var ex = Assert.Throws<DataAccessException>(() => _db.Manager.IData.ExecuteNonQuery("UPDATE no_such_table SET a=1"));
            Assert.Contains("no_such_table", ex.Message);
        }
    }
}
