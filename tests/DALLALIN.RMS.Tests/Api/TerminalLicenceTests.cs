using System.Net.Http;
using DALLALIN.RMS.Services.PadApi;
using DALLALIN.RMS.Tests.Business;
using DALLALIN.RMS.Tests.Cloud;
using Evt.Framework.Common;
using Xunit;

namespace DALLALIN.RMS.Tests.Api
{
    // The pad login (PadApiController.PadLogin, LoginByMPos and Login call the pad API facade's Login) on a shop registered
    // with the cloud stand-in: before the staff's password is looked at, the terminal is licensed by the cloud
    // (SystemService.CheckAndRegisterTerminal), which the stand-in refuses, so the login fails with the refusal as the
    // message the host hands the client ({ResultCode: 0, Message}), and no terminal is recorded as licensed.
    [Collection("ShopDatabase")]
    public class TerminalLicenceTests : IDisposable
    {
        private readonly CloudStandIn _cloud;

        public TerminalLicenceTests(ShopDatabase db)
        {
            _cloud = new CloudStandIn(db, CloudStandIn.NewShopCode());
            _cloud.RegisterShop();
        }

        public void Dispose()
        {
            _cloud.Dispose();
        }

        [Fact]
        public void PadLoginIsRefusedByTheCloudsTerminalCheck()
        {
            var request = new HttpRequestMessage(HttpMethod.Post, "http://127.0.0.1:6364/PadApi/PadLogin");
            request.Headers.Add("Cyterel-Header", "DeviceId=pad-7101;DeviceType=1");

            var refused = Assert.Throws<MessageException>(() => PadApiServiceFacade.Instance(request).Login("8001", "123456"));

            Assert.StartsWith("注册终端失败：终端授权须由厂商云端办理", refused.Message);
            Assert.Equal(0L, Convert.ToInt64(DALLALIN.RMS.Business.Infrastructure.DbUtil.DataManager.IData.ExecuteScalar(
                "SELECT COUNT(*) FROM bi_terminal WHERE unique_code='pad-7101'")));
        }
    }
}
