using System.Collections.Specialized;
using System.Configuration;
using System.Configuration.Internal;
using System.Net;
using System.Reflection;
using System.Text;
using DALLALIN.RMS.API;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Services;
using DALLALIN.RMS.Services.PadApi;
using DALLALIN.RMS.Tests.Business;
using DALLALIN.RMS.Tests.Cloud;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DALLALIN.RMS.Tests.Api
{
    // The shop server as the program runs it, for the tests of the pad API: a shop database of its own with the program's
    // upgrades and a small shop's data (Data/shop.sql), the clock and id generator set up as the program's start does, the
    // HTTP host started with HttpServerHost.Start, the cloud stand-in answering the cloud calls, and two pad sessions holding
    // a logged-in staff, put there the way the pad API's login does after its terminal licence check, which stays in force:
    // the manager 8001 on pad "pad1", whose session id is its device id as the tablets send it, and the waiter 8002.
    public class ShopServer : ShopDatabase
    {
        private readonly HttpServerHost _host = new HttpServerHost();
        private readonly int _port = CloudStandIn.FreePort();
        private readonly dynamic _cloud;
        private readonly IInternalConfigSystem _config;
        private readonly string _received = Path.Combine(Path.GetTempPath(), "romcloud-" + Guid.NewGuid().ToString("N"));

        public const string Device = "pad1";

        public ShopServer()
        {
            using (var shop = new MySqlConnection(Settings.Intance.DBConnectionString))
            {
                // The upgrade scripts check their columns in the schema named rmsdb; here the shop database has its own name.
                foreach (var upgrade in typeof(SqlUpgradeManger).Assembly.GetTypes().Where(t => typeof(ISqlUpgrade).IsAssignableFrom(t) && !t.IsInterface))
                {
                    new MySqlScript(shop, ((ISqlUpgrade)Activator.CreateInstance(upgrade)).Sql.Replace("'rmsdb'", "DATABASE()")).Execute();
                }
                new MySqlScript(shop, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "shop.sql"))).Execute();
            }
            // The cloud stand-in, found through the apiUrl/romApiUrl app settings, as in CloudStandIn.
            string exe = CloudStandIn.RomCloudExe();
            int cloudPort = CloudStandIn.FreePort();
            _cloud = Activator.CreateInstance(Assembly.LoadFrom(exe).GetType("RomCloud.CloudServer"),
                Path.Combine(Path.GetDirectoryName(exe), "RomCloud.json"), _received, cloudPort);
            _cloud.Start();
            var appSettings = new NameValueCollection(ConfigurationManager.AppSettings);
            appSettings["apiUrl"] = "http://127.0.0.1:" + cloudPort;
            appSettings["romApiUrl"] = "http://127.0.0.1:" + cloudPort;
            // The server's debug log lines on, which the pad's AddLog writes.
            appSettings["openApiDebugLog"] = "1";
            _config = CloudStandIn.OverrideAppSettings(appSettings);
            ShopConfig.Instance.Reset();
            RMSDateTime.InitDateTime(SystemService.Instance.GetSystemDateTime());
            SnowFlakeBiz.Instance.InitSnowFlake(DTO.ClientType.API);
            ServerHostService.WebAPIPort = _port;
            _host.Start();
            Login(Device, "8001");
            Login("waiter", "8002");
            for (int i = 0; Get("Base/index") == null; i++)
            {
                Assert.True(i < 50, "the shop server does not answer");
                Thread.Sleep(200);
            }
        }

        // The login the pad API's Login makes once the terminal is licensed (PadApiServiceFacade.Login).
        private static void Login(string session, string loginName)
        {
            var user = UserBiz.Instance.GetUserInfoByLoginName(loginName);
            var info = new LoginInfo
            {
                LastLoginTime = RMSDateTime.Now,
                LastSettleTime = user.LastSettleDatetime,
                LoginName = loginName,
                UserName = StaffBiz.Instance.GetStaffById(user.StaffId).StaffName,
                StaffId = user.StaffId,
                IsSupperAdmin = user.IsSystem == 1
            };
            if (!info.IsSupperAdmin)
            {
                info.Operations = RoleBiz.Instance.FindRoleOperationByUserId(user.StaffId).Item1.ToArray();
            }
            var request = new System.Net.Http.HttpRequestMessage();
            request.Headers.Add("SessionID", session);
            PadApiHelper.ApiSession(request)["login_info"] = info;
        }

        /// <summary>
        /// A pad request: POST of the body as JSON to PadApi/{action} with the pad's headers; the reply {ResultCode, Data, Message}.
        /// </summary>
        public JObject Pad(string action, object body, string session = Device)
        {
            var request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + _port + "/PadApi/" + action);
            request.Method = "POST";
            request.Timeout = 60000;
            // A connection of its own: the server leaves unread the body of an action without parameters.
            request.KeepAlive = false;
            request.ContentType = "application/json";
            request.AutomaticDecompression = DecompressionMethods.GZip;
            request.Headers.Add("SessionID", session);
            request.Headers.Add("Cyterel-Header", "DeviceId=" + Device + ";DeviceType=1");
            byte[] data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body));
            using (var stream = request.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
            }
            string text;
            try
            {
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    text = reader.ReadToEnd();
                }
            }
            catch (WebException ex) when (ex.Response != null)
            {
                using (var reader = new StreamReader(ex.Response.GetResponseStream()))
                {
                    text = reader.ReadToEnd();
                }
            }
            Assert.True(text.StartsWith("{"), action + ": " + text);
            return JObject.Parse(text);
        }

        /// <summary>
        /// The Data of a pad reply that succeeded (ResultCode 1).
        /// </summary>
        public JToken Ok(string action, object body, string session = Device)
        {
            var reply = Pad(action, body, session);
            Assert.True((int)reply["ResultCode"] == 1, action + ": " + reply.ToString(Formatting.None));
            return reply["Data"];
        }

        /// <summary>
        /// A table opened for dinner at the POS (OpenTable); the new order's id.
        /// </summary>
        public long Open(int table, int people = 2)
        {
            return (long)Ok("OpenTable", new { TableIds = table.ToString(), PeopleNum = people, ForceOpen = 1, BusinessTimespanId = 2 })[0]["DiningOrderId"];
        }

        public object Scalar(string sql)
        {
            return DbUtil.DataManager.IData.ExecuteScalar(sql);
        }

        private string Get(string path)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + _port + "/" + path);
                request.Timeout = 5000;
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (WebException)
            {
                return null;
            }
        }

        public override void Dispose()
        {
            _host.Stop();
            _cloud.Stop();
            CloudStandIn.RestoreAppSettings(_config);
            if (Directory.Exists(_received))
            {
                Directory.Delete(_received, true);
            }
            base.Dispose();
        }
    }

    [CollectionDefinition("ShopServer", DisableParallelization = true)]
    public class ShopServerCollection : ICollectionFixture<ShopServer>
    {
    }
}
