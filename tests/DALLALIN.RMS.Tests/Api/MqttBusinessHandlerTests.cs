using System.IO.Compression;
using System.Reflection;
using System.Text;
using System.Threading;
using DALLALIN.RMS.API;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Services;
using DALLALIN.RMS.Tests.Business;
using DALLALIN.RMS.Tests.Cloud;
using MQTTnet.Core;
using MQTTnet.Core.Client;
using MQTTnet.Core.Packets;
using MQTTnet.Core.Protocol;
using MQTTnet.Implementations;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DALLALIN.RMS.Tests.Api
{
    // The cloud's MQTT messages to a shop, published to the broker that `./build.sh services` starts (127.0.0.1:1883, which
    // the cloud stand-in names in GetMqttConfigInfo) and received by the program's MQTT client started as HttpServerHost
    // starts it: MqttClientUtils.Startup with MqttBusinessHandler.MsgReceive as its handler, and the handler's queues
    // running (StartBusiness). The shop code is the tests' own, so the topics are too.
    [Collection("ShopDatabase")]
    public class MqttBusinessHandlerTests : IDisposable
    {
        private static readonly string ShopCode = CloudStandIn.NewShopCode();
        private static bool _started;

        private readonly ShopDatabase _db;
        private readonly CloudStandIn _cloud;

        public MqttBusinessHandlerTests(ShopDatabase db)
        {
            _db = db;
            _cloud = new CloudStandIn(db, ShopCode);
            _cloud.RegisterShop();
            // The shop's manager, staff 8001.
            Insert("INSERT INTO staff (staff_id, staff_serial, staff_name, is_enable, status_code) VALUES (7101, '8001', '店长', 1, 1);" +
                "INSERT INTO bi_staff_organization_map (staff_id, organization_id, status_code) VALUES (7101, 10001, 1)", "staff");
            if (!_started)
            {
                _started = true;
                typeof(MqttBusinessHandler).GetMethod("StartBusiness", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
                MqttClientUtils.Instance.OnMessageReceived += MqttBusinessHandler.MsgReceive;
                MqttClientUtils.Instance.Startup(ShopCode, ShopCode);
            }
            // Connected, and done subscribing to the shop's topics.
            var connecting = typeof(MqttClientUtils).GetField("isRunning", BindingFlags.NonPublic | BindingFlags.Instance);
            for (int i = 0; i < 100 && (!MqttClientUtils.Instance.IsMqttConnected || (bool)connecting.GetValue(MqttClientUtils.Instance)); i++)
            {
                Thread.Sleep(100);
            }
        }

        public void Dispose()
        {
            Insert("DELETE FROM dish_type WHERE dish_type_id=7301; DELETE FROM floor_setting WHERE floor_setting_id IN (7401, 7402, 7403);" +
                "DELETE FROM staff WHERE staff_id=7101; DELETE FROM bi_staff_organization_map WHERE staff_id=7101", "staff", "floor_setting");
            _cloud.Dispose();
        }

        [Fact]
        public async Task ExecuteSqlRunsTheCloudsSqlOnTheShopDatabase()
        {
            _db.Execute("INSERT INTO dish_type (dish_type_id, dish_type_name, status_code) VALUES (7301, '热菜', 1)");

            await Publish(50, "UPDATE dish_type SET dish_type_name='凉菜' WHERE dish_type_id=7301");

            string name = null;
            for (int i = 0; i < 100 && name != "凉菜"; i++)
            {
                Thread.Sleep(100);
                name = Convert.ToString(DbUtil.DataManager.IData.ExecuteScalar("SELECT dish_type_name FROM dish_type WHERE dish_type_id=7301"));
            }
            Assert.Equal("凉菜", name);
        }

        [Fact]
        public async Task CloudPosRequestIsAnsweredOnTheDevicesTopicAndAStaleOneIsNot()
        {
            // Two floors of the shop and one it deleted.
            Insert("INSERT INTO floor_setting (floor_setting_id, floor_name, status_code, created_org, created_on) VALUES " +
                "(7401, '大厅', 1, 10001, '2026-01-01'), (7402, '包间', 1, 10001, '2026-01-02'), (7403, '旧厅', 0, 10001, '2026-01-03')", "floor_setting");
            // The business classes read which cached tables changed at most every 0.8 s.
            Thread.Sleep(900);
            string device = "cpos-" + Guid.NewGuid().ToString("N");
            var replies = new List<JObject>();
            var client = new MqttClient(new MqttCommunicationAdapterFactory());
            client.ApplicationMessageReceived += (s, e) =>
            {
                lock (replies) replies.Add(JObject.Parse(Encoding.UTF8.GetString(e.ApplicationMessage.Payload)));
            };
            await client.ConnectAsync(new MqttClientTcpOptions { ClientId = device, Server = "127.0.0.1", Port = 1883, KeepAlivePeriod = TimeSpan.FromSeconds(30) });
            await client.SubscribeAsync(new List<TopicFilter> { new TopicFilter("notify/cloud_pos/" + device, MqttQualityOfServiceLevel.AtLeastOnce) });

            // FindFloors (4), once sent two minutes ago and once now.
            DateTime now = DateTime.Now;
            foreach (var sent in new[] { now.AddMinutes(-2), now })
            {
                await Publish(200, JsonConvert.SerializeObject(new
                {
                    RequestType = 4, RequestGuid = device + "/" + sent.Ticks, Param = "{}", StaffSerial = "8001", TimeStamp = sent, DeviceId = device
                }));
            }

            for (int i = 0; i < 100 && replies.Count == 0; i++)
            {
                Thread.Sleep(100);
            }
            Thread.Sleep(300);
            await client.DisconnectAsync();
            JObject reply = Assert.Single(replies);
            Assert.Equal(now.Ticks.ToString(), (string)reply["requestId"]);
            Assert.Equal(0, (int)reply["status"]);
            var floors = JArray.Parse(CompressUtil.ZipDeCompressString((string)reply["data"]));
            Assert.Equal(new[] { "包间", "大厅" }, floors.Select(f => (string)f["floor_name"]).OrderBy(n => n, StringComparer.Ordinal).ToArray());
        }

        // The collect-log job (51): the server's own upload (terminal 0) zips the day's log files of every level, found in the
        // folders of the rolling log files, and posts them to the ROMUrl of the shop's cloud profile, here the stand-in, which
        // keeps them under the shop's received/logs folder.
        [Fact]
        public async Task CollectLogUploadsTheServersLogFilesToTheCloud()
        {
            // The program's upgrade that makes the table of the upload missions.
            new MySqlScript(new MySqlConnection(Settings.Intance.DBConnectionString), new SqlUpgradeV8120210305().Sql).Execute();
            string mark = Guid.NewGuid().ToString("N");
            LogUtil.OpenAllLogFile();
            LogUtil.Error("error " + mark);
            LogUtil.Warn("warn " + mark);
            LogUtil.Info("info " + mark);
            LogUtil.Debug("debug " + mark);
            LogUtil.WriteBizLog("biz " + mark);

            await Publish(51, JsonConvert.SerializeObject(new { ClientType = 2, LogDate = DateTime.Today }));

            string logs = _cloud.Received("logs");
            for (int i = 0; i < 300 && !Directory.Exists(logs); i++)
            {
                Thread.Sleep(100);
            }
            Thread.Sleep(500);
            using (var zip = new ZipArchive(File.OpenRead(Assert.Single(Directory.GetFiles(logs, ShopCode + "_*.zip")))))
            {
                foreach (string level in new[] { "error", "warn", "info", "debug", "biz" })
                {
                    var entry = zip.Entries.Single(e => e.Name == "API_" + DateTime.Today.ToString("yyyyMMdd") + "_" + level + ".txt");
                    string text = new StreamReader(entry.Open()).ReadToEnd();
                    Assert.Contains(level + " " + mark, text);
                    Assert.Single(new[] { "error", "warn", "info", "debug", "biz" }, l => text.Contains(l + " " + mark));
                }
            }
        }

        // Rows written as the program writes them: the cached copies of the tables are marked stale.
        private void Insert(string sql, params string[] cachedTables)
        {
            _db.Execute(sql + ";" + string.Concat(cachedTables.Select(t => "REPLACE INTO table_data_cache (table_name, cache_key) VALUES ('" + t + "', UUID());")));
        }

        // A message to the shop's topic as the cloud sends it: {At, Msg}.
        private static async Task Publish(int at, string msg)
        {
            var cloud = new MqttClient(new MqttCommunicationAdapterFactory());
            await cloud.ConnectAsync(new MqttClientTcpOptions { ClientId = "cloud-" + Guid.NewGuid().ToString("N"), Server = "127.0.0.1", Port = 1883, KeepAlivePeriod = TimeSpan.FromSeconds(30) });
            await cloud.PublishAsync(new MqttApplicationMessage("notify/rms/" + ShopCode.Substring(0, 10) + "/" + ShopCode,
                Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { At = at, Msg = msg })), MqttQualityOfServiceLevel.AtLeastOnce, false));
            // The broker has acknowledged the message; the client library can lose the race to send its goodbye on a
            // socket its own reader is closing, which leaves the message delivered.
            try
            {
                await cloud.DisconnectAsync();
            }
            catch (IOException)
            {
            }
        }
    }
}
