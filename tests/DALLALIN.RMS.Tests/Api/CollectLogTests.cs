using System.IO.Compression;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Services;
using DALLALIN.RMS.Tests.Business;
using DALLALIN.RMS.Tests.Cloud;
using Xunit;

namespace DALLALIN.RMS.Tests.Api
{
    // The collect-log job (MQTT message 51) uploads the day's log files of the levels it asks for: UploadLogService looks in
    // the folders of the rolling log files for *_{level}.txt and posts them zipped to the ROMUrl of the shop's cloud profile,
    // here the cloud stand-in, which keeps them under the shop's received/logs folder.
    [Collection("ShopDatabase")]
    public class CollectLogTests : IDisposable
    {
        private readonly CloudStandIn _cloud;

        public CollectLogTests(ShopDatabase db)
        {
            _cloud = new CloudStandIn(db, CloudStandIn.NewShopCode());
            _cloud.RegisterShop();
        }

        public void Dispose()
        {
            _cloud.Dispose();
        }

        [Fact]
        public void UploadsTodaysFilesOfEveryLevel()
        {
            string mark = Guid.NewGuid().ToString("N");
            LogUtil.OpenAllLogFile();
            LogUtil.Error("error " + mark);
            LogUtil.Warn("warn " + mark);
            LogUtil.Info("info " + mark);
            LogUtil.Debug("debug " + mark);
            LogUtil.WriteBizLog("biz " + mark);
            new UploadLogService(ClientType.SelfService, DateTime.Today, 0).Start();

            string logs = _cloud.Received("logs");
            for (int i = 0; i < 300 && !Directory.Exists(logs); i++)
            {
                Thread.Sleep(100);
            }
            Thread.Sleep(500);
            using (var zip = new ZipArchive(File.OpenRead(Assert.Single(Directory.GetFiles(logs, _cloud.ShopCode + "_*.zip")))))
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
