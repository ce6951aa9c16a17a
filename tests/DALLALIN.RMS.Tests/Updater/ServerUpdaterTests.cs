using DALLALIN.RMS.Infrastructure;
using Microsoft.Win32;
using MySql.Data.MySqlClient;
using POSUpdater;
using Xunit;

namespace DALLALIN.RMS.Tests.Updater
{
    public class ServerUpdaterTests : IDisposable
    {
        /// <summary>
        /// Connection prefix without a database; each use appends "database=" with either mysql or
        /// the test database.
        /// </summary>
        const string Server = "server=127.0.0.1;port=3306;uid=rms;pwd=rms;charset=utf8mb4;";
        const string CyterelKey = @"SOFTWARE\Cyterel";

        readonly string _root = Path.Combine(Path.GetTempPath(), "rms-updater-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// A 12-hex-digit random suffix keeps the database name unique per run while staying short.
        /// </summary>
        readonly string _db = "rms_test_upd_" + Guid.NewGuid().ToString("N").Substring(0, 12);
        /// <summary>
        /// Maps each app to the [InstallPath, IsInstall] pair found before the test's first
        /// Register call for it.
        /// </summary>
        readonly Dictionary<string, object[]> _registered = new Dictionary<string, object[]>();
        /// <summary>
        /// Captured before the constructor repoints the updater at the test database.
        /// </summary>
        readonly string _programDb = Settings.Intance.DBConnectionString;

        public ServerUpdaterTests()
        {
            // The installed RMS service and POS, as the installer registers them in HKLM (Mono keeps it under /etc/mono/registry).
            Register("RMS_Service", Path.Combine(_root, "RMS", "Service"));
            Register("POS", Path.Combine(_root, "RMS", "POS"));

            MySqlHelper.ExecuteNonQuery(Server + "database=mysql", "CREATE DATABASE `" + _db + "`");
            MySqlHelper.ExecuteNonQuery(Server + "database=" + _db,
                "CREATE TABLE system_config (`key` VARCHAR(50) PRIMARY KEY, `value` VARCHAR(200));" +
                "INSERT INTO system_config VALUES ('db_use_version','v1'),('upgrade_flag','')");
            Directory.CreateDirectory(Path.Combine(_root, "RMS", "Service", "Data"));
            File.WriteAllText(Path.Combine(_root, "RMS", "Service", "Data", "Settings.config"),
                "<?xml version=\"1.0\"?><Settings><DBConnectionString>" + Server + "database=" + _db + "</DBConnectionString></Settings>");
            // The updater's own Data\Settings.config names the same local database.
            Settings.Intance.DBConnectionString = Server + "database=" + _db;
            Directory.CreateDirectory(Path.Combine(_root, "RMS", "POS"));
            File.WriteAllText(Path.Combine(_root, "RMS", "POS", "old.txt"), "old");
        }

        // Sets InstallPath/IsInstall of an app; values already there are put back by Dispose.
        void Register(string app, object path, object isInstall = null)
        {
            using (var key = Registry.LocalMachine.CreateSubKey(CyterelKey + "\\" + app))
            {
                // Only the first call for an app saves values, so later calls, including Dispose's
                // restoring calls, never overwrite the saved originals.
                if (!_registered.ContainsKey(app))
                {
                    _registered[app] = new[] { key.GetValue("InstallPath"), key.GetValue("IsInstall") };
                }
                key.SetValue("InstallPath", path);
                // IsInstall defaults to 1 when no value is passed.
                key.SetValue("IsInstall", isInstall ?? 1);
            }
        }

        string Config(string key)
        {
            // Convert.ToString turns a missing row (null) or DBNull into an empty string.
            return Convert.ToString(MySqlHelper.ExecuteScalar(Server + "database=" + _db, "SELECT `value` FROM system_config WHERE `key`='" + key + "'"));
        }

        [Fact]
        public void PackageIsAppliedFromTheCurrentVersion()
        {
            // Two steps: v0->v1 is already behind this database (v1) and must be skipped; v1->v2 runs its SQL and copies POS.
            var source = Path.Combine(_root, "source");
            Directory.CreateDirectory(Path.Combine(source, "v0_v1"));
            Directory.CreateDirectory(Path.Combine(source, "v1_v2", "POS"));
            // The steps are listed out of updateIndex order, with v1_v2 first.
            File.WriteAllText(Path.Combine(source, "Upgrate.xml"),
                "<Upgrates><Upgrate source=\"v1\" destination=\"v2\" package=\"v1_v2\" updateIndex=\"2\" />" +
                "<Upgrate source=\"v0\" destination=\"v1\" package=\"v0_v1\" updateIndex=\"1\" /></Upgrates>");
            File.WriteAllText(Path.Combine(source, "v0_v1", "a.sql"), "CREATE TABLE skipped_step (id INT);");
            File.WriteAllText(Path.Combine(source, "v1_v2", "a.sql"), "CREATE TABLE new_table (id INT);\nINSERT INTO new_table VALUES (7);");
            File.WriteAllText(Path.Combine(source, "v1_v2", "POS", "new.txt"), "new");
            Directory.CreateDirectory(Path.Combine(_root, "pkg"));
            var zip = Path.Combine(_root, "pkg", "v2.zip");
            // The whole source folder is zipped, so Upgrate.xml sits at the zip's root next to the
            // step folders.
            ZipHelper.ZipFileDirectory(source, zip);

            using (var form = new frmMain())
            {
                // The 120-second bound makes the test fail rather than hang if the upgrade never
                // completes; using disposes the form afterwards.
                Assert.True(form.StartUpgrade(zip).Wait(TimeSpan.FromSeconds(120)));
            }

            Assert.Equal("v2", Config("db_use_version"));
            Assert.Equal("v2", Config("upgrade_flag"));
            Assert.Equal(7, Convert.ToInt32(MySqlHelper.ExecuteScalar(Server + "database=" + _db, "SELECT id FROM new_table")));
            // A count of 0 shows the v0_v1 step's SQL never ran.
            Assert.Equal(0, Convert.ToInt32(MySqlHelper.ExecuteScalar(Server + "database=" + _db,
                "SELECT COUNT(*) FROM information_schema.tables WHERE table_schema='" + _db + "' AND table_name='skipped_step'")));
            var pos = Path.Combine(_root, "RMS", "POS");
            Assert.Equal("new", File.ReadAllText(Path.Combine(pos, "new.txt")));
            // old.txt survives, so the POS files are copied over the folder without clearing it
            // first.
            Assert.True(File.Exists(Path.Combine(pos, "old.txt")));
            Assert.Contains("<Version>v2</Version>", File.ReadAllText(Path.Combine(pos, "update", "update.xml")));
            // The clients' package and the service's update.xml that the API hands out.
            Assert.True(File.Exists(Path.Combine(_root, "pkg", "v2", "POS.zip")));
            var serviceXml = File.ReadAllText(Path.Combine(_root, "RMS", "Service", "update.xml"));
            Assert.Contains("<Version>v2</Version>", serviceXml);
            Assert.Contains("<PosIsUpdate>1</PosIsUpdate>", serviceXml);
        }

        public void Dispose()
        {
            Settings.Intance.DBConnectionString = _programDb;
            foreach (var app in _registered)
            {
                // A null InstallPath means the key had no install path before the test, so the
                // subkey is removed; false suppresses an error if it is already gone.
                if (app.Value[0] == null)
                    Registry.LocalMachine.DeleteSubKeyTree(CyterelKey + "\\" + app.Key, false);
                else
                    Register(app.Key, app.Value[0], app.Value[1]);
            }
            // Connects through the mysql database because the test database is the one being
            // dropped.
            MySqlHelper.ExecuteNonQuery(Server + "database=mysql", "DROP DATABASE IF EXISTS `" + _db + "`");
            Directory.Delete(_root, true);
        }
    }
}
