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
using DALLALIN.RMS.Services;
using DALLALIN.RMS.Tests.Business;
using Xunit;

namespace DALLALIN.RMS.Tests.Cloud
{
    // The shop server registers a fresh shop database with the cloud stand-in (stubs/RomCloud), the way the POS client asks
    // it to; the program finds the cloud through the apiUrl/romApiUrl app settings, which this process answers with the
    // stand-in's address while the test runs. The shop database is the one the other tests of the program's data manager
    // share; its system_config is put back afterwards.
    [Collection("ShopDatabase")]
    public class ShopRegistrationTests : IDisposable
    {
        private const string ShopCode = "86000000010001";

        private readonly ShopDatabase _db;
        private readonly dynamic _server;
        private readonly string _received = Path.Combine(Path.GetTempPath(), "romcloud-" + Guid.NewGuid().ToString("N"));
        private readonly FieldInfo _configField = typeof(ConfigurationManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic)
            .Single(f => f.FieldType == typeof(IInternalConfigSystem));
        private readonly IInternalConfigSystem _config;
        private static readonly FieldInfo ShopConfigInstance = typeof(ShopConfig).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
        private static readonly FieldInfo ShopInfoCache = typeof(ROMShopProxy).GetField("_shopConfig", BindingFlags.NonPublic | BindingFlags.Static);
        private readonly object _shopConfig = ShopConfigInstance.GetValue(null);
        private readonly object _shopInfo = ShopInfoCache.GetValue(null);
        private readonly string _merchantHost = ROMBase.MerchantRealHost;
        // What the shop profile from the cloud sets: Consts.IsEnabledOem, IsGuestShow, IsInternalOpenGuestShow,
        // AllowDishManager, EnableBaiduDaintinessVoice, EncodeAmt.
        private readonly bool[] _consts = { Consts.IsEnabledOem, Consts.IsGuestShow, Consts.IsInternalOpenGuestShow,
            Consts.AllowDishManager, Consts.EnableBaiduDaintinessVoice, Consts.EncodeAmt };

        public ShopRegistrationTests(ShopDatabase db)
        {
            _db = db;
            _db.Execute("DROP TABLE IF EXISTS system_config_before; CREATE TABLE system_config_before AS SELECT * FROM system_config");
            string exe = RomCloudExe();
            int port = FreePort();
            _server = Activator.CreateInstance(Assembly.LoadFrom(exe).GetType("RomCloud.CloudServer"),
                Path.Combine(Path.GetDirectoryName(exe), "RomCloud.json"), _received, port);
            _server.Start();
            var appSettings = new NameValueCollection(ConfigurationManager.AppSettings);
            appSettings["apiUrl"] = "http://127.0.0.1:" + port;
            appSettings["romApiUrl"] = "http://127.0.0.1:" + port;
            // Mono's System.Web puts its own configuration system in place the first time the program url-encodes;
            // done here first so the override below stays in place.
            System.Web.HttpUtility.UrlEncode("8001 123456");
            _config = (IInternalConfigSystem)_configField.GetValue(null);
            _configField.SetValue(null, new AppSettingsOverride(_config, appSettings));
            ShopConfig.Instance.Reset();
        }

        public void Dispose()
        {
            _server.Stop();
            _configField.SetValue(null, _config);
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
            if (Directory.Exists(_received))
            {
                Directory.Delete(_received, true);
            }
        }

        [Fact]
        public void RegistersOnlyWithTheStaffPassword()
        {
            var refused = Assert.Throws<Evt.Framework.Common.BusinessException>(() => SystemService.Instance.RegisterShop(ShopCode, "8001", "654321"));
            Assert.Contains("密码错误", refused.Message);
            Assert.False(ShopConfig.Instance.IsRegistered);

            Assert.Equal(string.Empty, SystemService.Instance.RegisterShop(ShopCode, "8001", "123456"));

            Assert.Equal("1", Config("is_registered"));
            Assert.Equal(ShopCode, Config("shop_code"));
            Assert.Equal("10001", Config("shop_org"));
            Assert.True(ShopConfig.Instance.IsRegistered);
            Assert.Equal(ShopCode, ShopConfig.Instance.ShopCode);
        }

        private string Config(string key)
        {
            return Convert.ToString(DbUtil.DataManager.IData.ExecuteScalar("SELECT `value` FROM system_config WHERE `key`='" + key + "'"));
        }

        internal static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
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
