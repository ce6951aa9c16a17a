using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.Business;
using DALLALIN.RMS.DTO.Common;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;
using DALLALIN.RMS.Infrastructure;
using MySql.Data.MySqlClient;
using Xunit;

namespace DALLALIN.RMS.Tests.Business
{
    // The program's data manager points at a shop database of its own, loaded from 003's schema.sql, for the tests of this
    // collection; they run alone, since the data manager is shared by the whole process.
    public class ShopDatabase : IDisposable
    {
        const string Server = "server=127.0.0.1;port=3306;uid=rms;pwd=rms;charset=utf8mb4;";
        private readonly string _oldConnection;

        public ShopDatabase()
        {
            Name = "rms_test_shop_" + Guid.NewGuid().ToString("N").Substring(0, 12);
            using (var admin = new MySqlConnection(Server + "database=mysql"))
            {
                admin.Open();
                new MySqlCommand("CREATE DATABASE `" + Name + "`", admin).ExecuteNonQuery();
            }
            using (var shop = new MySqlConnection(Server + "database=" + Name))
            {
                shop.Open();
                new MySqlScript(shop, File.ReadAllText(SchemaPath())).Execute();
                // Added to a shop database by the program's upgrade V8120220725.
                new MySqlCommand("ALTER TABLE consumption_payment ADD COLUMN IF NOT EXISTS fixed_ticket_number MEDIUMINT UNSIGNED NOT NULL DEFAULT 0;" +
                    "ALTER TABLE consumption_payment_history ADD COLUMN IF NOT EXISTS fixed_ticket_number MEDIUMINT UNSIGNED NOT NULL DEFAULT 0", shop).ExecuteNonQuery();
            }
            _oldConnection = Settings.Intance.DBConnectionString;
            Settings.Intance.DBConnectionString = Server + "database=" + Name;
            DbUtil.SetRMSDataManage();
            ForgetRepositories();
        }

        // The business classes keep each entity's repository, made on the data manager of its first use, for the whole
        // process: when tests switch databases, the ones made before are dropped.
        public static void ForgetRepositories()
        {
            var cache = (System.Collections.IDictionary)typeof(BaseBiz).GetField("dic", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            lock (cache)
            {
                cache.Clear();
            }
        }

        // The business classes also keep copies of some tables in memory: the program's RemoveAllCache drops them, so that rows
        // a test writes straight into those tables are read.
        public static void ForgetCaches()
        {
            typeof(BaseBiz).GetMethod("RemoveAllCache", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(UserBiz.Instance, null);
        }

        public string Name { get; private set; }

        public void Execute(string sql)
        {
            DbUtil.DataManager.IData.ExecuteNonQuery(sql);
        }

        private static string SchemaPath()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "003_DALLALIN", "Data", "schema.sql")))
            {
                dir = dir.Parent;
            }
            return dir == null
                ? Path.Combine("/work/main", "003_DALLALIN", "Data", "schema.sql")
                : Path.Combine(dir.FullName, "003_DALLALIN", "Data", "schema.sql");
        }

        public virtual void Dispose()
        {
            Settings.Intance.DBConnectionString = _oldConnection;
            DbUtil.SetRMSDataManage();
            ForgetRepositories();
            using (var admin = new MySqlConnection(Server + "database=mysql"))
            {
                admin.Open();
                new MySqlCommand("DROP DATABASE IF EXISTS `" + Name + "`", admin).ExecuteNonQuery();
            }
        }
    }

    [CollectionDefinition("ShopDatabase", DisableParallelization = true)]
    public class ShopDatabaseCollection : ICollectionFixture<ShopDatabase>
    {
    }

    // The daily report (日汇总) the day settlement prints, computed from a few bills and booking deposits.
    [Collection("ShopDatabase")]
    public class ShiftExchangeReportTests
    {
        private readonly ShopDatabase _db;

        public ShiftExchangeReportTests(ShopDatabase db)
        {
            _db = db;
        }

        [Fact]
        public void DailyReportCountsDineInDeliveryAndBookingDeposits()
        {
            // A dine-in bill of 100 for 2 people and a delivery bill of 50, both settled on 2026-03-01; a third bill on another day.
            _db.Execute(@"
INSERT INTO consumption_history (consumption_id, business_date, bill_date, status_code, consumption_status, consumption_amount, need_pay_amount, people_num, created_by, terminal_id) VALUES
 (1, '2026-03-01', '2026-03-01 12:00:00', 1, 99, 100, 100, 2, 7, 1),
 (2, '2026-03-01', '2026-03-01 13:00:00', 1, 99, 50, 50, 1, 7, 1),
 (3, '2026-03-05', '2026-03-05 13:00:00', 1, 99, 999, 999, 9, 7, 1);
INSERT INTO dining_order_history (order_id, consumption_id, snack_type, people_num, status_code, is_main, group_serial) VALUES
 (11, 1, 1, 2, 1, 0, 0), (12, 2, 3, 1, 1, 0, 0), (13, 3, 1, 9, 1, 0, 0);
INSERT INTO consumption_payment_history (consumption_id, payment_money, sale_income, payment_type_id, status_code) VALUES
 (1, 100, 100, 1, 1), (2, 50, 50, 1, 1), (3, 999, 999, 1, 1);
INSERT INTO ol_book_deposit (ol_order_id, payment_pattern_id, payment_money, is_refund, business_date, created_by, status_code) VALUES
 (21, 1, 200, 0, '2026-03-01', 7, 1),
 (22, 1, 100, 0, '2026-03-02', 7, 1),
 (21, 1, 80, 1, '2026-03-02', 7, 1),
 (23, 1, 500, 0, '2026-03-05', 7, 1),
 (24, 1, 60, 0, '2026-03-01', 7, 0);");
            ServiceContext.Current.User = new LoginInfo { LoginName = "t", UserName = "t" };

            var report = ShiftExchangeBiz.Instance.GetDailyReportModel(new DateTime(2026, 3, 1), new DateTime(2026, 3, 2), 0, 0,
                SaleReportDishQueryType.DishAndPackageMain);

            Assert.Equal(2, report.DrpBillCount);
            Assert.Equal(150, report.DrpSettleAmount);
            Assert.Equal(100, report.DrpRoomEatAmount);
            Assert.Equal(2, report.DrpPersonCount);
            Assert.Equal(50, report.DrpTakeOutAmount);
            Assert.Equal(0, report.DrpPackTakeOutAmount);
            Assert.Equal(2, report.DrpDownPaymentCount);
            Assert.Equal(300, report.DrpDownPaymentAmount);
            Assert.Equal(80, report.DrpDownPaymentReturnAmount);
        }
    }
}
