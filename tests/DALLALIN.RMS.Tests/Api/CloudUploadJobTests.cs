using System.Data;
using DALLALIN.DataSyncServiceClient.Services;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Services;
using DALLALIN.RMS.Tests.Business;
using DALLALIN.RMS.Tests.Cloud;
using MySql.Data.MySqlClient;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DALLALIN.RMS.Tests.Api
{
    // Two of HttpServerHost's background jobs for a registered shop, each run once as its timer runs it, against the cloud
    // stand-in: the data-sync upload (InitDataSyncTimerAndStart's upload timer) and the sold-out upload (StartSyncFixData).
    [Collection("ShopDatabase")]
    public class CloudUploadJobTests : IDisposable
    {
        private readonly ShopDatabase _db;
        private readonly CloudStandIn _cloud;

        public CloudUploadJobTests(ShopDatabase db)
        {
            _db = db;
            _cloud = new CloudStandIn(db, CloudStandIn.NewShopCode());
            _cloud.RegisterShop();
        }

        public void Dispose()
        {
            _db.Execute("DELETE FROM day_settlement WHERE day_settlement_id=7501; DELETE FROM consumption_history WHERE consumption_id=7601;" +
                "DELETE FROM syn_consumption_data WHERE consumption_id=7601; DELETE FROM dish_sale_out WHERE dish_sale_out_id=7701;" +
                "DELETE FROM cooking_sale_out WHERE cooking_sale_out_id=7801");
            _cloud.Dispose();
        }

        [Fact]
        public void DataSyncUploadSendsTheDayEndToTheCloudAndQueuesTheBill()
        {
            // The host upgrades the shop database before it starts the job; the upgrades that add columns the upload reads
            // (settlement_log.begin_settle_time, the online-pay tables' merchant keys and the refund tables' sync_status),
            // on this database instead of rmsdb.
            foreach (ISqlUpgrade upgrade in new ISqlUpgrade[] { new SqlUpgradeV810004(), new SqlUpgradeV8120250208() })
            {
                using (var connection = new MySqlConnection(Settings.Intance.DBConnectionString))
                {
                    connection.Open();
                    new MySqlScript(connection, upgrade.Sql.Replace("'rmsdb'", "'" + _db.Name + "'")).Execute();
                }
            }
            // A day end and a settled bill, neither uploaded yet.
            _db.Execute("INSERT INTO day_settlement (day_settlement_id, business_date, next_business_date, settlement_status, created_on, created_by, status_code, sync_status) " +
                "VALUES (7501, '2026-03-01', '2026-03-02', 1, '2026-03-02 02:00:00', 7, 1, 0);" +
                "INSERT INTO consumption_history (consumption_id, business_date, status_code, consumption_status, sync_status) VALUES (7601, '2026-03-01', 1, 99, 0)");

            var sync = new DataSyncService();
            sync.UploadConsumptionData(ROMBaseDataProxy.Instance.ApiUrl);
            sync.UploadSingleTableData(ROMBaseDataProxy.Instance.ApiUrl);

            var received = new DataSet();
            received.ReadXml(Directory.GetFiles(_cloud.Received("tables"), "*.xml").Single(), XmlReadMode.ReadSchema);
            DataRow dayEnd = received.Tables["pos_day_settlement"].Rows.Cast<DataRow>().Single();
            Assert.Equal(7501L, Convert.ToInt64(dayEnd["day_settlement_id"]));
            Assert.Equal(10001, Convert.ToInt32(dayEnd["created_org"]));
            Assert.Equal(127, Scalar("SELECT sync_status FROM day_settlement WHERE day_settlement_id=7501"));
            // The bill waits in the queue of the sales push.
            Assert.Equal(1, Scalar("SELECT COUNT(*) FROM syn_consumption_data WHERE consumption_id=7601"));
            Assert.Equal(127, Scalar("SELECT sync_status FROM consumption_history WHERE consumption_id=7601"));
        }

        [Fact]
        public void SoldOutUploadSendsTheSoldOutDishesAndCookingsToTheCloud()
        {
            _db.Execute("INSERT INTO dish_sale_out (dish_sale_out_id, dish_id, unit_id, sale_out_type, num, created_by, created_on, status_code) " +
                "VALUES (7701, 3, 1, 1, 0, 7, '2026-03-01 11:00:00', 1);" +
                "INSERT INTO cooking_sale_out (cooking_sale_out_id, cooking_id, sale_out_type, created_on) VALUES (7801, 12, 1, '2026-03-01 11:00:00')");

            // The two uploads of one tick of the job's timer.
            new DataSyncService().UploadDishSaleoutData();
            ROMShopProxy.Instance.UploadCookingSaleoutData(CookingSaleOutBiz.Instance.FindAllSaleoutCookingIds());

            JObject saleout = JObject.Parse(File.ReadAllText(_cloud.Received("saleout.json")));
            JToken dish = Assert.Single(saleout["DishSaleout"]);
            Assert.Equal(3, (int)dish["DishId"]);
            Assert.Equal(1, (int)dish["SaleOutType"]);
            Assert.Equal(new[] { 12 }, JArray.Parse(File.ReadAllText(_cloud.Received("cooking_saleout.json"))).Select(t => (int)t).ToArray());
        }

        private static int Scalar(string sql)
        {
            return Convert.ToInt32(DbUtil.DataManager.IData.ExecuteScalar(sql));
        }
    }
}
