using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure.ORM;
using Evt.Framework.Common;
using Xunit;

namespace DALLALIN.RMS.Tests.Business
{
    // A database of its own on the local MariaDB with the system_setting table, dropped afterwards.
    public class SettingDatabase : IDisposable
    {
        const string Server = "server=127.0.0.1;port=3306;uid=rms;pwd=rms;charset=utf8mb4;";
        private readonly RMSDataManager _admin;

        public SettingDatabase()
        {
            Name = "rms_test_biz_" + Guid.NewGuid().ToString("N").Substring(0, 12);
            _admin = new RMSDataManager(Server + "database=mysql");
            _admin.IData.ExecuteNonQuery("CREATE DATABASE `" + Name + "`");
            Manager = new RMSDataManager(Server + "database=" + Name);
            Manager.IData.ExecuteNonQuery("CREATE TABLE system_setting (setting_id INT AUTO_INCREMENT PRIMARY KEY, setting_key VARCHAR(50), setting_value TEXT)");
        }

        public string Name { get; private set; }

        public RMSDataManager Manager { get; private set; }

        public void Dispose()
        {
            _admin.IData.ExecuteNonQuery("DROP DATABASE IF EXISTS `" + Name + "`");
        }
    }

    // The repository every Biz class reaches through GetRepository<T>().
    public class DataAccessExtendTests : IClassFixture<SettingDatabase>
    {
        private readonly DataAccessExtend<SystemSettingInfo> _repository;

        public DataAccessExtendTests(SettingDatabase db)
        {
            _repository = new DataAccessExtend<SystemSettingInfo>(db.Manager);
        }

        private static ConditionCollection KeyIs(string key)
        {
            var cc = new ConditionCollection();
            cc.Add(new Condition("SettingKey", key));
            return cc;
        }

        [Fact]
        public void CreatedRowsAreFoundByPropertyConditionsAndKey()
        {
            var setting = new SystemSettingInfo { SettingKey = "create", SettingValue = "[1,2]" };
            int id = _repository.Create(setting);
            _repository.Create(new SystemSettingInfo { SettingKey = "create-other", SettingValue = "x" });

            Assert.True(id > 0);
            Assert.Equal(id, setting.SettingId);
            var found = _repository.ListModel(KeyIs("create"));
            Assert.Single(found);
            Assert.Equal("[1,2]", found[0].SettingValue);
            Assert.Equal("create", _repository.GetModel(id).SettingKey);
            Assert.True(_repository.IsExists(KeyIs("create-other")));
        }

        [Fact]
        public void UpdateWritesOnlyTheNamedFields()
        {
            var setting = new SystemSettingInfo { SettingKey = "update", SettingValue = "old" };
            _repository.Create(setting);
            setting.SettingKey = "changed";
            setting.SettingValue = "new";

            Assert.Equal(1, _repository.Update(setting, "SettingValue"));
            var stored = _repository.GetModel(setting.SettingId);
            Assert.Equal("update", stored.SettingKey);
            Assert.Equal("new", stored.SettingValue);
        }

        [Fact]
        public void BatchSqlKeepsQuotesAndBackslashesAndDeleteTakesOnlyMatches()
        {
            _repository.CreateBatch(new List<SystemSettingInfo>
            {
                new SystemSettingInfo { SettingKey = "batch", SettingValue = "O'Brien \\ 'x'" },
                new SystemSettingInfo { SettingKey = "batch", SettingValue = null },
                new SystemSettingInfo { SettingKey = "batch-keep", SettingValue = "k" }
            });

            var values = _repository.ListModel(KeyIs("batch"), null, new OrderBy { FieldName = "setting_id", SortType = SortTypeEnum.Asc }).Select(o => o.SettingValue).ToList();
            Assert.Equal(new[] { "O'Brien \\ 'x'", null }, values);
            Assert.Equal(2, _repository.Delete(KeyIs("batch")));
            Assert.Equal(1, _repository.Count(KeyIs("batch-keep")));
        }
    }
}
