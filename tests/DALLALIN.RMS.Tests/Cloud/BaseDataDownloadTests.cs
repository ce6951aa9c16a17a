/*
 * Registers a fresh shop database with the local cloud server, runs one base-data download, and
 * then checks what it wrote. The checks cover the staff and their logins, the dish tables, and the
 * download record. Finally it logs staff in through the downloaded rows.
 */
using DALLALIN.DataSyncServiceClient.Services;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Services;
using DALLALIN.RMS.Tests.Business;
using Evt.Framework.Common;
using Xunit;

namespace DALLALIN.RMS.Tests.Cloud
{
    // The shop server's base-data download (the timer of HttpServerHost.StartDownloadBaseData) on a freshly registered
    // shop database: it applies the rows the cloud stand-in queues at registration, and staff log in with them.
    [Collection("ShopDatabase")]
    public class BaseDataDownloadTests : IDisposable
    {
        private readonly ShopDatabase _db;
        private readonly CloudStandIn _cloud;

        // A shop database of its own: the download's rows stay out of the collection's shared one.
        public BaseDataDownloadTests()
        {
            _db = new ShopDatabase();
            _cloud = new CloudStandIn(_db, CloudStandIn.NewShopCode());
        }

        /// <summary>
        /// The cloud server is disposed first because it restores system_config through the data
        /// manager, which still points at this test's database until that database is disposed and
        /// dropped.
        /// </summary>
        public void Dispose()
        {
            _cloud.Dispose();
            _db.Dispose();
        }

        [Fact]
        public void AppliesTheCloudRowsAndStaffLogInWithThem()
        {
            // RegisterShop returns an empty string when the cloud accepts the staff login.
            Assert.Equal(string.Empty, SystemService.Instance.RegisterShop(_cloud.ShopCode, "8001", "123456"));

            // The download runs on a thread-pool task, and the test blocks until it finishes.
            Task.Run(() => new DataSyncService().DownloadBaseData(ROMBaseDataProxy.Instance.ApiUrl)).Wait();

            Assert.Equal("8001,8002", Scalar("SELECT GROUP_CONCAT(staff_serial ORDER BY staff_id) FROM staff WHERE staff_id IN (1001, 1002)"));
            Assert.Equal("1001:e10adc3949ba59abbe56e057f20f883e,1002:e10adc3949ba59abbe56e057f20f883e",
                Scalar("SELECT GROUP_CONCAT(staff_id, ':', login_password ORDER BY staff_id) FROM `user` WHERE staff_id IN (1001, 1002)"));
            Assert.Equal("4", Scalar("SELECT COUNT(*) FROM dish_type"));
            Assert.Equal("5", Scalar("SELECT COUNT(*) FROM dish"));
            Assert.Equal("2", Scalar("SELECT COUNT(*) FROM dish_portions"));
            Assert.Equal("5", Scalar("SELECT COUNT(*) FROM dish_portions_mapping"));
            // GROUP_CONCAT gives "3" only when the download table holds one non-null status, and
            // that status is 3.
            Assert.Equal("3", Scalar("SELECT GROUP_CONCAT(status) FROM sync_download_data"));

            // Repositories made before or during the download are dropped, so the logins below
            // build them afresh on the current data manager.
            ShopDatabase.ForgetRepositories();
            Assert.Equal(1001, UserBiz.Instance.AccountLogin("8001", "123456").StaffId);
            // A wrong password and an unknown account both fail with the same message.
            Assert.Equal("登录账号不存在或者密码错误！", Assert.Throws<BusinessException>(() => UserBiz.Instance.AccountLogin("8001", "654321")).Message);
            Assert.Equal("登录账号不存在或者密码错误！", Assert.Throws<BusinessException>(() => UserBiz.Instance.AccountLogin("8999", "123456")).Message);
        }

        /// <summary>
        /// The result is read as a string, so counts and joined lists are compared as text.
        /// </summary>
        private static string Scalar(string sql)
        {
            return Convert.ToString(DbUtil.DataManager.IData.ExecuteScalar(sql));
        }
    }
}
