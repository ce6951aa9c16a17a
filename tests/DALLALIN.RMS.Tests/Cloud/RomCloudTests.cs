using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using ActionResult = DALLALIN.RMS.Infrastructure.WebUtil.ActionResult;

namespace DALLALIN.RMS.Tests.Cloud
{
    /// <summary>
    /// The cloud stand-in (stubs/RomCloud) with its demo shop, asked the way ROMBase sends a call: method in the URL,
    /// parameters as a form body, through HttpClientUtil.
    /// </summary>
    public class RomCloudTests : IDisposable
    {
        private const string ShopCode = "86000000010001";
        private const string ShopKey = "7c9e2f4a1b6d4e8f9a3c5b7d1e2f4a6c";

        private readonly dynamic _server;
        private readonly string _received = Path.Combine(Path.GetTempPath(), "romcloud-" + Guid.NewGuid().ToString("N"));
        private readonly int _port;

        public RomCloudTests()
        {
            string exe = RomCloudExe();
            _port = FreePort();
            _server = Activator.CreateInstance(Assembly.LoadFrom(exe).GetType("RomCloud.CloudServer"),
                Path.Combine(Path.GetDirectoryName(exe), "RomCloud.json"), _received, _port);
            _server.Start();
        }

        public void Dispose()
        {
            _server.Stop();
            if (Directory.Exists(_received))
            {
                Directory.Delete(_received, true);
            }
        }

        [Fact]
        public void ShopInfoComesSealedWithTheShopKey()
        {
            ActionResult result = Call("GetShopInfo20220520", ShopKeyParameter());
            JObject sealedInfo = JObject.Parse(result.data.ToString());
            var info = JsonConvert.DeserializeObject<RegisterShopResultDTO>(
                SecurityUtil.SqlDesDecrypt(sealedInfo["Salt"].ToString() + ShopKey, sealedInfo["Data"].ToString()));

            Assert.Equal(ShopCode, info.Code);
            Assert.True(info.UseMqtt);
            Assert.Contains("server=127.0.0.1", info.DbString);
        }

        [Fact]
        public void RegistrationNeedsTheStaffPassword()
        {
            Assert.Throws<Evt.Framework.Common.BusinessException>(() => Call("RegisterShopV11", new Dictionary<string, string> { { "staffSerial", "8001" }, { "pwd", "654321" } }));

            ActionResult registered = Call("RegisterShopV11", new Dictionary<string, string> { { "staffSerial", "8001" }, { "pwd", "123456" } });
            var shop = JsonConvert.DeserializeObject<RegisterShopResultDTO>(registered.data.ToString());
            Assert.Equal(ShopKey, shop.Key);
            Assert.Equal(10001u, shop.OrganizationId);
        }

        [Fact]
        public void TerminalAndDataAuthorizationAreRefused()
        {
            var terminal = ShopKeyParameter();
            terminal.Add("uniqueCode", "PAD-01");
            terminal.Add("terminalType", "2");
            Assert.False(TryConvertUtil.ToBool(Call("CheckUniqueCodeIsEnable", terminal).data));
            Assert.Throws<Evt.Framework.Common.BusinessException>(() => Call("BindUniqueCode", terminal));
            Assert.Throws<Evt.Framework.Common.BusinessException>(() => Call("GetDataAuthorization", ShopKeyParameter()));
        }

        private ActionResult Call(string method, Dictionary<string, string> parameters)
        {
            string url = string.Format("http://127.0.0.1:{0}/{1}/app_posapi/api/{2}?_time_={3}", _port, ShopCode, method, Environment.TickCount);
            byte[] body = Encoding.UTF8.GetBytes(HttpClientUtil.BuilderBodyParams(parameters));
            return HttpClientUtil.Instance.SendWebRequest(url, body, 15, true, true, new Dictionary<string, string>(), "");
        }

        private static Dictionary<string, string> ShopKeyParameter()
        {
            return new Dictionary<string, string> { { "shopKey", SecurityUtil.ConvertToMD5(ShopKey) } };
        }

        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// The newest build of the stand-in beside this source tree.
        /// </summary>
        private static string RomCloudExe([CallerFilePath] string source = "")
        {
            string bin = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "..", "..", "..", "stubs", "RomCloud", "bin"));
            return Directory.GetFiles(bin, "RomCloud.exe", SearchOption.AllDirectories)
                .OrderByDescending(File.GetLastWriteTimeUtc).First();
        }
    }
}
