using System.Net;
using System.Net.Sockets;
using System.Threading;
using DALLALIN.RMS.API;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Services;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DALLALIN.RMS.Tests.Api
{
    /// <summary>
    /// The API's HTTP host started as the program starts it (HttpServerHost.Start), on a free port handed over through
    /// ServerHostService.WebAPIPort, against the local MariaDB (rmsdb); Base/index answers over HTTP.
    /// </summary>
    public class HttpServerHostTests
    {
        [Fact]
        public void BaseIndexAnswersOverHttp()
        {
            Settings.Intance.DBConnectionString = "server=127.0.0.1;port=3306;uid=rms;pwd=rms;database=rmsdb;charset=utf8mb4";
            // The data manager is made from the settings once per process; other tests point it elsewhere.
            DALLALIN.RMS.Business.Infrastructure.DbUtil.SetRMSDataManage();
            DALLALIN.RMS.Tests.Business.ShopDatabase.ForgetRepositories();
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            ServerHostService.WebAPIPort = port;

            var host = new HttpServerHost();
            host.Start();
            try
            {
                Assert.Equal("ok", (string)JObject.Parse(Get(port, "Base/index"))["Data"]);
                // mpos/{*pathInfo} reaches a controller only through AppSignHttpControllerSelector.
                Assert.Equal("ok", (string)JObject.Parse(Get(port, "mpos/Base/index"))["Data"]);
            }
            finally
            {
                host.Stop();
            }
        }

        // The server opens a moment after Start returns, so the first requests may be refused or go unanswered.
        private static string Get(int port, string path)
        {
            for (int i = 0; ; i++)
            {
                try
                {
                    var request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + port + "/" + path);
                    request.Timeout = 5000;
                    using (var response = request.GetResponse())
                    using (var reader = new StreamReader(response.GetResponseStream()))
                    {
                        return reader.ReadToEnd();
                    }
                }
                catch (WebException) when (i < 30) { Thread.Sleep(200); }
            }
        }
    }
}
