using System.Net;
using System.Net.Http;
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
    /// ServerHostService.WebAPIPort, against the local MariaDB (rmsdb); Base/index answers over HTTP, also to a burst of requests.
    /// </summary>
    public class HttpServerHostTests
    {
        [Fact]
        public void BaseIndexAnswersOverHttp()
        {
            int port;
            var host = StartHost(out port);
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

        // 300 requests, 30 at a time: every one is answered, and the host keeps answering afterwards.
        [Fact]
        public async Task AnswersEveryRequestOfABurst()
        {
            int port;
            var host = StartHost(out port);
            try
            {
                Get(port, "Base/index");
                ServicePointManager.FindServicePoint(new Uri("http://127.0.0.1:" + port)).ConnectionLimit = 30;
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) })
                using (var slots = new SemaphoreSlim(30))
                {
                    var answers = await Task.WhenAll(Enumerable.Range(0, 300).Select(async i =>
                    {
                        await slots.WaitAsync();
                        try
                        {
                            return await client.GetStringAsync("http://127.0.0.1:" + port + (i % 2 == 0 ? "/Base/index" : "/mpos/Base/index"));
                        }
                        finally
                        {
                            slots.Release();
                        }
                    }));
                    Assert.All(answers, a => Assert.Equal("ok", (string)JObject.Parse(a)["Data"]));
                }
                Assert.Equal("ok", (string)JObject.Parse(Get(port, "Base/index"))["Data"]);
            }
            finally
            {
                host.Stop();
            }
        }

        private static HttpServerHost StartHost(out int port)
        {
            Settings.Intance.DBConnectionString = "server=127.0.0.1;port=3306;uid=rms;pwd=rms;database=rmsdb;charset=utf8mb4";
            // The data manager is made from the settings once per process; other tests point it elsewhere.
            DALLALIN.RMS.Business.Infrastructure.DbUtil.SetRMSDataManage();
            DALLALIN.RMS.Tests.Business.ShopDatabase.ForgetRepositories();
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            ServerHostService.WebAPIPort = port;

            var host = new HttpServerHost();
            host.Start();
            return host;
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
