using System.Net.Http;
using DALLALIN.RMS.Services.PadApi;
using DALLALIN.RMS.Tests.Business;
using DALLALIN.RMS.Tests.Cloud;
using Evt.Framework.Common;
using Xunit;

namespace DALLALIN.RMS.Tests.Api
{
    // The pad login (PadApiController.PadLogin, LoginByMPos and Login call the pad API facade's Login) on a shop registered
    // with the cloud stand-in: the terminal is licensed by the cloud first (SystemService.CheckAndRegisterTerminal), which
    // the stand-in refuses, so the login fails with the refusal as the message the host hands the client
    // ({ResultCode: 0, Message}), even with the right staff password, and no terminal is recorded as licensed.
    [Collection("ShopDatabase")]
    public class TerminalLicenceTests : IDisposable
    {
        private readonly ShopDatabase _db;
        private readonly CloudStandIn _cloud;

        public TerminalLicenceTests(ShopDatabase db)
        {
            _db = db;
            _cloud = new CloudStandIn(db, CloudStandIn.NewShopCode());
            _cloud.RegisterShop();
            _db.Execute("INSERT INTO staff (staff_id, staff_serial, staff_name, is_enable, status_code) VALUES (7101, '8001', '店长', 1, 1);" +
                "INSERT INTO `user` (staff_id, login_password, is_system, is_enable, status_code) VALUES (7101, 'e10adc3949ba59abbe56e057f20f883e', 1, 1, 1)");
        }

        public void Dispose()
        {
            _db.Execute("DELETE FROM staff WHERE staff_id=7101; DELETE FROM `user` WHERE staff_id=7101");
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
