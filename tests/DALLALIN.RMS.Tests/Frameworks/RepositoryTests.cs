using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure.ORM;
using Evt.Framework.Common;
using Xunit;

namespace DALLALIN.RMS.Tests.Frameworks
{
    // The repository the business classes get from GetRepository<T>(), on the Evt data manager and 008's conditions.
    public class RepositoryTests : IClassFixture<ScratchDatabase>
    {
        private readonly ScratchDatabase _db;

        public RepositoryTests(ScratchDatabase db)
        {
            _db = db;
        }

        [Fact]
        public void InsertFindUpdateDelete()
        {
            var repo = new DataAccessExtend<DataLogInfo>(_db.Manager);
            var log = new DataLogInfo { BusinessDate = new DateTime(2024, 6, 1), DataStatus = 1, OperationTime = new DateTime(2024, 6, 1, 23, 0, 0) };
            int id = repo.Create(log);
            Assert.Equal(id, log.DataLogId);

            var found = repo.GetModel(id);
            Assert.Equal(new DateTime(2024, 6, 1), found.BusinessDate);
            Assert.Equal(1, found.DataStatus);

            found.DataStatus = 2;
            found.OperationTime = new DateTime(2030, 1, 1);
            Assert.Equal(1, repo.Update(found, "DataStatus"));
            var updated = repo.GetModel(id);
            Assert.Equal(2, updated.DataStatus);
            Assert.Equal(new DateTime(2024, 6, 1, 23, 0, 0), updated.OperationTime);

            var byKey = new ConditionCollection();
            byKey.Add(new Condition("DataLogId", id));
            Assert.Equal(1, repo.Delete(byKey));
            Assert.Null(repo.GetModel(id));
        }

        [Fact]
        public void ConditionQueryFiltersAndOrders()
        {
            var repo = new DataAccessExtend<DataLogInfo>(_db.Manager);
            foreach (var status in new[] { 10, 30, 20, 40 })
            {
                repo.Create(new DataLogInfo { BusinessDate = new DateTime(2024, 7, 1), DataStatus = status, OperationTime = new DateTime(2024, 7, 1) });
            }
            var cc = new ConditionCollection();
            cc.Add(new Condition("BusinessDate", new DateTime(2024, 7, 1)));
            cc.Add(new Condition("data_status", 15, OperationType.GreaterThan));
            var list = repo.ListModel(cc, null, new OrderBy { FieldName = "DataStatus", SortType = SortTypeEnum.Desc });

            Assert.Equal(new[] { 40, 30, 20 }, list.Select(o => o.DataStatus).ToArray());
            Assert.Equal(3, repo.Count(cc));
        }
    }
}
