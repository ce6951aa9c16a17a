using DALLALIN.RMS.Business.Infrastructure;

namespace DALLALIN.RMS.Tests.Frameworks
{
    // A database of its own on the local MariaDB (user rms), dropped when the tests of a class are done.
    public class ScratchDatabase : IDisposable
    {
        const string Server = "server=127.0.0.1;port=3306;uid=rms;pwd=rms;charset=utf8mb4;";

        public ScratchDatabase()
        {
            Name = "rms_test_fw_" + Guid.NewGuid().ToString("N").Substring(0, 12);
            Admin = new RMSDataManager(Server + "database=mysql");
            Admin.IData.ExecuteNonQuery("CREATE DATABASE `" + Name + "`");
            Manager = Open();
            Manager.IData.ExecuteNonQuery("CREATE TABLE data_log (data_log_id INT AUTO_INCREMENT PRIMARY KEY, business_date DATETIME, data_status INT, operation_time DATETIME)");
        }

        public string Name { get; private set; }

        public RMSDataManager Admin { get; private set; }

        public RMSDataManager Manager { get; private set; }

        public RMSDataManager Open()
        {
            return new RMSDataManager(Server + "database=" + Name);
        }

        public int Count(RMSDataManager dm, string where)
        {
            return Convert.ToInt32(dm.IData.ExecuteScalar("SELECT COUNT(*) FROM data_log WHERE " + where));
        }

        public void Dispose()
        {
            Admin.IData.ExecuteNonQuery("DROP DATABASE IF EXISTS `" + Name + "`");
        }
    }
}
