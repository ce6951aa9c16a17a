using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Services;
using DALLALIN.RMS.Tests.Business;
using Xunit;

namespace DALLALIN.RMS.Tests.Api
{
    // The collect-log job (MQTT message 51) uploads the day's log files of the levels it asks for: UploadLogService looks in
    // the folders of the rolling log files for *_{level}.txt and posts them zipped to the shop's cloud address, here a
    // listener of the test's own.
    [Collection("ShopDatabase")]
    public class CollectLogTests : IDisposable
    {
        private static readonly FieldInfo ShopConfigInstance = typeof(ShopConfig).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
        private static readonly FieldInfo ShopInfoCache = typeof(ROMShopProxy).GetField("_shopConfig", BindingFlags.NonPublic | BindingFlags.Static);
        private readonly object _shopConfig = ShopConfigInstance.GetValue(null);
        private readonly object _shopInfo = ShopInfoCache.GetValue(null);
        private readonly HttpListener _cloud = new HttpListener();

        public CollectLogTests(ShopDatabase db)
        {
            db.Execute("REPLACE INTO system_config (`key`, `value`) VALUES ('shop_code', '86000000010001'), ('shop_key', 'key')");
            ShopConfig.Instance.Reset();
        }

        public void Dispose()
        {
            _cloud.Close();
            ShopInfoCache.SetValue(null, _shopInfo);
            ShopConfigInstance.SetValue(null, _shopConfig);
        }

        [Fact]
        public void UploadsTodaysFilesOfEveryLevel()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _cloud.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _cloud.Start();
            ShopInfoCache.SetValue(null, new RegisterShopResultDTO { ROMUrl = "http://127.0.0.1:" + port });
            var upload = _cloud.GetContextAsync();

            string mark = Guid.NewGuid().ToString("N");
            LogUtil.OpenAllLogFile();
            LogUtil.Error("error " + mark);
            LogUtil.Warn("warn " + mark);
            LogUtil.Info("info " + mark);
            LogUtil.Debug("debug " + mark);
            LogUtil.WriteBizLog("biz " + mark);
            new UploadLogService(ClientType.SelfService, DateTime.Today, 0).Start();

            Assert.True(upload.Wait(30000));
            var context = upload.Result;
            Assert.Equal("/app_posapi/api/UploadLogs", context.Request.Url.AbsolutePath);
            var body = new MemoryStream();
            context.Request.InputStream.CopyTo(body);
            context.Response.Close();
            using (var zip = new ZipArchive(new MemoryStream(body.ToArray())))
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
    }
}
