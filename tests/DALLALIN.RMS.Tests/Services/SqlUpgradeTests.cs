using System.Reflection;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Services;
using MySql.Data.MySqlClient;
using Xunit;

namespace DALLALIN.RMS.Tests.Services
{
    public class SqlUpgradeTests
    {
        // The upgrade scripts look their columns up in the schema named rmsdb, the shop database that build.sh services
        // creates from 003's schema.sql, so they run there, as the API does at its start.
        const string ShopDb = "server=127.0.0.1;port=3306;uid=rms;pwd=rms;database=rmsdb;charset=utf8mb4";

        [Fact]
        public void EveryUpgradeScriptAppliesOnTheShopSchema()
        {
            string markers = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "upgradeSql");
            if (Directory.Exists(markers))
            {
                Directory.Delete(markers, true);
            }
            string old = Settings.Intance.DBConnectionString;
            Settings.Intance.DBConnectionString = ShopDb;
            try
            {
                SqlUpgradeManger.ExeUpgrade();
            }
            finally
            {
                Settings.Intance.DBConnectionString = old;
            }

            var versions = typeof(SqlUpgradeManger).Assembly.GetTypes()
                .Where(t => typeof(ISqlUpgrade).IsAssignableFrom(t) && !t.IsInterface)
                .Select(t => ((ISqlUpgrade)Activator.CreateInstance(t)).Version).ToList();
            Assert.True(versions.Count > 50);
            Assert.Empty(versions.Where(v => !File.Exists(Path.Combine(markers, v + ".v"))));
            using (var db = new MySqlConnection(ShopDb))
            {
                db.Open();
                // A table of upgrade V8120220725's and a column another one adds.
                Assert.Equal(1L, Convert.ToInt64(new MySqlCommand("SELECT COUNT(*) FROM information_schema.COLUMNS WHERE TABLE_SCHEMA='rmsdb' AND TABLE_NAME='consumption_payment' AND COLUMN_NAME='fixed_ticket_number'", db).ExecuteScalar()));
                Assert.Equal("0", new MySqlCommand("SELECT `value` FROM system_config WHERE `key`='use_cloud_print_config'", db).ExecuteScalar());
            }
        }
    }
}
