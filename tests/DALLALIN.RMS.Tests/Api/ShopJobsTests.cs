// The server's timed upload of online pay logs to the report database, and a desk swap from the 客必得 platform.
using System.Collections.Specialized;
using System.Configuration;
using System.Reflection;
using System.Text.RegularExpressions;
using DALLALIN.RMS.API;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Services;
using DALLALIN.RMS.Services.Book;
using DALLALIN.RMS.Tests.Business;
using DALLALIN.RMS.Tests.Cloud;
using Xunit;

namespace DALLALIN.RMS.Tests.Api
{
    /// <summary>
    /// Test classes in the ShopDatabase collection share one database fixture, and xUnit runs them
    /// one after another.
    /// </summary>
    [Collection("ShopDatabase")]
    public class ShopJobsTests
    {
        private readonly ShopDatabase _db;

        public ShopJobsTests(ShopDatabase db)
        {
            _db = db;
        }

        /// <summary>
        /// Runs only the named table's CREATE TABLE IF NOT EXISTS statement from an upgrade script,
        /// matched up to the first semicolon, and none of the script's other statements.
        /// </summary>
        private void CreateTable(string upgradeSql, string table)
        {
            _db.Execute(Regex.Match(upgradeSql, "CREATE TABLE IF NOT EXISTS `" + table + "`[^;]*;").Value);
        }

        private object Scalar(string sql)
        {
            return DbUtil.DataManager.IData.ExecuteScalar(sql);
        }

        // A pending log row written to the report database is marked uploaded (1 in the table's sync_status).
        [Fact]
        public void UploadedPayLogIsMarkedUploaded()
        {
            CreateTable(new SqlUpgradeV811226().Sql, "online_pay_trade_log");
            // A pending row (sync_status 0), plus the enable_online_pay_log dictionary switch set
            // to 1; the finally block deletes the switch again.
            _db.Execute("INSERT INTO online_pay_trade_log (shop_code, pay_trade_no, trade_amount, sync_status, created_on) VALUES ('s1', 'P1', 12.5, 0, NOW());" +
                "INSERT INTO dictionary_data (data_type, data_key, data_value, status_code, created_on) VALUES (0, 'enable_online_pay_log', '1', 1, NOW())");
            var appSettings = new NameValueCollection(ConfigurationManager.AppSettings);
            // The report database is the shop database itself, so online_pay_trade_data can be
            // read back below with the same Scalar.
            appSettings["PayTransferDataBase"] = Settings.Intance.DBConnectionString;
            // OverrideAppSettings hands back the settings in force before, and the finally block
            // restores them.
            var config = CloudStandIn.OverrideAppSettings(appSettings);
            var host = new HttpServerHost();
            try
            {
                // StartTimerBusiness is private, so it is invoked by reflection; this starts the
                // timed jobs without starting the HTTP host.
                typeof(HttpServerHost).GetMethod("StartTimerBusiness", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(host, null);
                // Polls up to 150 times at 200 ms each, about 30 seconds, and stops once
                // sync_status leaves 0. If it never does, the assertions below fail.
                for (int i = 0; i < 150 && Convert.ToInt32(Scalar("SELECT sync_status FROM online_pay_trade_log WHERE pay_trade_no='P1'")) == 0; i++)
                {
                    Thread.Sleep(200);
                }
            }
            finally
            {
                // The tick ends by setting the timer again: it is stopped once that is done.
                Thread.Sleep(1000);
                ((System.Threading.Timer)typeof(HttpServerHost).GetField("_timerBusinessTimer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(host)).Change(Timeout.Infinite, Timeout.Infinite);
                CloudStandIn.RestoreAppSettings(config);
                _db.Execute("DELETE FROM dictionary_data WHERE data_key='enable_online_pay_log'");
            }
            // The log's trade amount of 12.5 has been copied into the report table.
            Assert.Equal(12.5m, Convert.ToDecimal(Scalar("SELECT trade_amount FROM online_pay_trade_data WHERE pay_trade_no='P1'")));
            Assert.Equal(1, Convert.ToInt32(Scalar("SELECT sync_status FROM online_pay_trade_log WHERE pay_trade_no='P1'")));
        }

        // A booking on desks d1 and d2 swapped from d1 to d3 holds d3 and d2.
        [Fact]
        public void DeskSwapMovesTheBookingToTheTargetDesk()
        {
            CreateTable(new SqlUpgradeV8120230501().Sql, "ol_kbd_order");
            // Booking k1 holds desks d1 and d2, with 2 and 3 people.
            _db.Execute("INSERT INTO ol_kbd_order (OrderId, order_status, DeskIds, deskpeople, created_on, modified_on) VALUES " +
                "('k1', 3, 'd1,d2', '[{\"deskid\":\"d1\",\"people\":2},{\"deskid\":\"d2\",\"people\":3}]', NOW(), NOW())");

            // The source and target order are both k1, so this moves a desk within one booking
            // rather than between two.
            KbdService.Instance.ReceiveKBDRequest("{\"msgid\":\"m1\",\"operatetype\":\"swapdeskreq\",\"data\":{\"orderid\":\"k1\",\"odeskid\":\"d1\",\"torderid\":\"k1\",\"tdeskid\":\"d3\"}}");

            // d3 takes d1's place in the desk list, so the order is kept, and d1's 2 people move
            // with it to d3.
            Assert.Equal("d3,d2", Scalar("SELECT DeskIds FROM ol_kbd_order WHERE OrderId='k1'"));
            Assert.Equal("[{\"deskid\":\"d3\",\"people\":2},{\"deskid\":\"d2\",\"people\":3}]", Scalar("SELECT deskpeople FROM ol_kbd_order WHERE OrderId='k1'"));
        }
    }
}
