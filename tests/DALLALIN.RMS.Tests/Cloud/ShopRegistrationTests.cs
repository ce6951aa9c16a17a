/*
 * Tests shop registration against the local cloud server on the collection's shared database. A
 * wrong staff password is refused and leaves the shop unregistered. The right password writes the
 * shop's keys into system_config and makes ShopConfig report the shop as registered.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Services;
using DALLALIN.RMS.Tests.Business;
using Xunit;

namespace DALLALIN.RMS.Tests.Cloud
{
    // The shop server registers a fresh shop database with the cloud stand-in, the way the POS client asks it to.
    [Collection("ShopDatabase")]
    public class ShopRegistrationTests : IDisposable
    {
        private readonly CloudStandIn _cloud;

        public ShopRegistrationTests(ShopDatabase db)
        {
            // Each test gets a shop code of its own. Dispose puts system_config and the
            // process-wide settings back afterwards.
            _cloud = new CloudStandIn(db, CloudStandIn.NewShopCode());
        }

        public void Dispose()
        {
            _cloud.Dispose();
        }

        [Fact]
        public void RegistersOnlyWithTheStaffPassword()
        {
            // The refusal throws a BusinessException, and nothing is marked as registered.
            var refused = Assert.Throws<Evt.Framework.Common.BusinessException>(() => SystemService.Instance.RegisterShop(_cloud.ShopCode, "8001", "654321"));
            Assert.Contains("密码错误", refused.Message);
            Assert.False(ShopConfig.Instance.IsRegistered);

            Assert.Equal(string.Empty, SystemService.Instance.RegisterShop(_cloud.ShopCode, "8001", "123456"));

            Assert.Equal("1", Config("is_registered"));
            Assert.Equal(_cloud.ShopCode, Config("shop_code"));
            // The shop_org value 10001 comes from the organizationId of the cloud server's demo
            // shop.
            Assert.Equal("10001", Config("shop_org"));
            Assert.True(ShopConfig.Instance.IsRegistered);
            Assert.Equal(_cloud.ShopCode, ShopConfig.Instance.ShopCode);
        }

        private static string Config(string key)
        {
            return Convert.ToString(DbUtil.DataManager.IData.ExecuteScalar("SELECT `value` FROM system_config WHERE `key`='" + key + "'"));
        }
    }
}
