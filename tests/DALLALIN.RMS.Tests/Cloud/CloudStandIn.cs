using System.Collections.Specialized;
using System.Configuration;
using System.Configuration.Internal;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Tests.Business;
using Newtonsoft.Json.Linq;

namespace DALLALIN.RMS.Tests.Cloud
{
    // The cloud stand-in (stubs/RomCloud) serving the demo shop of its RomCloud.json under a shop code of the test's own,
    // on a free port, which the shop's profile names as its ROMUrl; while a test runs, the program finds it through the
    // apiUrl/romApiUrl app settings, which this process answers with the stand-in's address. What the program keeps of the
    // cloud's shop profile and the shop database's system_config are put back afterwards.
    public class CloudStandIn : IDisposable
    {
        private static readonly FieldInfo ConfigField = typeof(ConfigurationManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic)
            .Single(f => f.FieldType == typeof(IInternalConfigSystem));
        private static readonly FieldInfo ShopConfigInstance = typeof(ShopConfig).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
        private static readonly FieldInfo ShopInfoCache = typeof(ROMShopProxy).GetField("_shopConfig", BindingFlags.NonPublic | BindingFlags.Static);

        private readonly ShopDatabase _db;
        private readonly dynamic _server;
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "romcloud-" + Guid.NewGuid().ToString("N"));
        private readonly IInternalConfigSystem _config;
        private readonly object _shopConfig = ShopConfigInstance.GetValue(null);
        private readonly object _shopInfo = ShopInfoCache.GetValue(null);
        private readonly string _merchantHost = ROMBase.MerchantRealHost;
        private readonly string _shopOrg;
        // What the shop profile from the cloud sets: Consts.IsEnabledOem, IsGuestShow, IsInternalOpenGuestShow,
        // AllowDishManager, EnableBaiduDaintinessVoice, EncodeAmt.
        private readonly bool[] _consts = { Consts.IsEnabledOem, Consts.IsGuestShow, Consts.IsInternalOpenGuestShow,
            Consts.AllowDishManager, Consts.EnableBaiduDaintinessVoice, Consts.EncodeAmt };

        // A shop code no other test run shares (the MQTT topics are named after it).
        public static string NewShopCode()
        {
            return "87" + string.Concat(Guid.NewGuid().ToByteArray().Take(12).Select(b => (b % 10).ToString()));
        }

        public CloudStandIn(ShopDatabase db, string shopCode)
        {
            _db = db;
            _db.Execute("DROP TABLE IF EXISTS system_config_before; CREATE TABLE system_config_before AS SELECT * FROM system_config");
            string exe = RomCloudExe();
            JObject data = JObject.Parse(File.ReadAllText(Path.Combine(Path.GetDirectoryName(exe), "RomCloud.json")));
            JObject shop = (JObject)data["shops"][0];
            shop["code"] = shopCode;
            int port = FreePort();
            shop["profile"]["ROMUrl"] = "http://127.0.0.1:" + port;
            ShopCode = shopCode;
            ShopKey = (string)shop["key"];
            _shopOrg = (string)shop["organizationId"];
            Directory.CreateDirectory(_folder);
            string dataFile = Path.Combine(_folder, "RomCloud.json");
            File.WriteAllText(dataFile, data.ToString());

            _server = Activator.CreateInstance(Assembly.LoadFrom(exe).GetType("RomCloud.CloudServer"), dataFile, Path.Combine(_folder, "received"), port);
            _server.Start();

            var appSettings = new NameValueCollection(ConfigurationManager.AppSettings);
            appSettings["apiUrl"] = "http://127.0.0.1:" + port;
            appSettings["romApiUrl"] = "http://127.0.0.1:" + port;
            _config = OverrideAppSettings(appSettings);
            ShopInfoCache.SetValue(null, null);
            ShopConfig.Instance.Reset();
        }

        // The program reads these app settings until the returned configuration system is put back (RestoreAppSettings).
        internal static IInternalConfigSystem OverrideAppSettings(NameValueCollection appSettings)
        {
            // Mono's System.Web puts its own configuration system in place the first time the program url-encodes;
            // done here first so the override below stays in place.
            System.Web.HttpUtility.UrlEncode("8001 123456");
            var config = (IInternalConfigSystem)ConfigField.GetValue(null);
            ConfigField.SetValue(null, new AppSettingsOverride(config, appSettings));
            return config;
        }

        internal static void RestoreAppSettings(IInternalConfigSystem config)
        {
            ConfigField.SetValue(null, config);
        }

        public string ShopCode { get; private set; }

        public string ShopKey { get; private set; }

        // The system_config rows the registration with the cloud writes (SystemService.RegisterShop), base data not yet
        // downloaded, so the host's jobs that wait for it stay waiting.
        public void RegisterShop()
        {
            _db.Execute("REPLACE INTO system_config (`key`, `value`) VALUES ('shop_org', '" + _shopOrg + "'), ('is_registered', '1'), " +
                "('base_data_is_initialized', '0'), ('shop_code', '" + ShopCode + "'), ('shop_key', '" + ShopKey + "'), ('tranmc', '0'), ('db_version', '11')");
            ShopConfig.Instance.Reset();
        }

        // A file the stand-in wrote for the shop (events.log, saleout.json, tables/...).
        public string Received(string name)
        {
            return Path.Combine(_folder, "received", ShopCode, name);
        }

        public void Dispose()
        {
            _server.Stop();
            RestoreAppSettings(_config);
            ROMBase.MerchantRealHost = _merchantHost;
            ROMDatabaseProxy.Instance.HQDBConnectionString = null;
            ShopInfoCache.SetValue(null, _shopInfo);
            ShopConfigInstance.SetValue(null, _shopConfig);
            Consts.IsEnabledOem = _consts[0];
            Consts.IsGuestShow = _consts[1];
            Consts.IsInternalOpenGuestShow = _consts[2];
            Consts.AllowDishManager = _consts[3];
            Consts.EnableBaiduDaintinessVoice = _consts[4];
            Consts.EncodeAmt = _consts[5];
            _db.Execute("DELETE FROM system_config; INSERT INTO system_config SELECT * FROM system_config_before; DROP TABLE system_config_before");
            Directory.Delete(_folder, true);
        }

        internal static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        internal static string RomCloudExe([CallerFilePath] string source = "")
        {
            string bin = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "..", "..", "..", "stubs", "RomCloud", "bin"));
            return Directory.GetFiles(bin, "RomCloud.exe", SearchOption.AllDirectories)
                .OrderByDescending(File.GetLastWriteTimeUtc).First();
        }

        internal class AppSettingsOverride : IInternalConfigSystem
        {
            private readonly IInternalConfigSystem _inner;
            private readonly NameValueCollection _appSettings;

            public AppSettingsOverride(IInternalConfigSystem inner, NameValueCollection appSettings)
            {
                _inner = inner;
                _appSettings = appSettings;
            }

            public bool SupportsUserConfig
            {
                get { return _inner.SupportsUserConfig; }
            }

            public object GetSection(string configKey)
            {
                return configKey == "appSettings" ? _appSettings : _inner.GetSection(configKey);
            }

            public void RefreshConfig(string sectionName)
            {
                _inner.RefreshConfig(sectionName);
            }
        }
    }
}
