/*
 * Reads and writes the db_use_version and upgrade_flag rows of the MySQL system_config table in
 * the local service database. Every query gets its connection string from
 * GetLocalHostConntectionString. That method loads the string once from Data\Settings.config under
 * the service path and caches it in a static field. The two setters log SQL errors instead of
 * throwing, while GetCurrentVersion has no handler, so its errors reach the caller.
 */
using MySql.Data.MySqlClient;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Linq;

namespace POSUpdater
{
    public static class RMSDbUtil
    {
        /// <summary>
        /// Cached connection string. Empty means it is not loaded yet, so a failed load is tried
        /// again on the next call.
        /// </summary>
        private static string _connectionString = string.Empty;

        public static string GetCurrentVersion()
        {
            string cmdText = "select `value` from system_config where `key` = 'db_use_version'";
            return TryConvertUtil.ToString(MySqlHelper.ExecuteScalar(GetLocalHostConntectionString(), cmdText), string.Empty);
        }
        internal static void SetCurrentVersion(string lastVersion)
        {
            string connectionString = GetLocalHostConntectionString();
            try
            {
                string cmdText = "UPDATE system_config SET `value`=@value where `key` = 'db_use_version'";
                // A null version is written as an empty string. If no db_use_version row exists,
                // the UPDATE changes nothing.
                MySqlHelper.ExecuteNonQuery(connectionString, cmdText, new MySqlParameter("@value", lastVersion ?? string.Empty));
            }
            catch (Exception ex)
            {
                LogUtil.Error("执行sql错误,connection string is :" + connectionString, ex);                
            }
        }

        /// <summary>
        /// 写入客户端升级标志（upgrade_flag），客户端据此检查升级；错误只记日志
        /// </summary>
        internal static void SetUpgradeFlag(string upgradeFlag)
        {
            string connectionString = GetLocalHostConntectionString();
            try
            {
                string cmdText = "UPDATE system_config SET `value`=@value where `key` = 'upgrade_flag'";
                MySqlHelper.ExecuteNonQuery(connectionString, cmdText, new MySqlParameter("@value", upgradeFlag ?? string.Empty));
            }
            catch (Exception ex)
            {
                LogUtil.Error("执行sql错误,connection string is :" + connectionString, ex);
            }
        }

        public static string GetLocalHostConntectionString()
        {
            if (string.IsNullOrWhiteSpace(_connectionString))
            {
                string path = UpdateUtil.GetServicePath();
                // With no service path, the empty path is returned without caching, so a later
                // call looks it up again.
                if (string.IsNullOrWhiteSpace(path))
                    return path;
                string settings = System.IO.Path.Combine(path, "Data", "Settings.config");
                try
                {
                    _connectionString = Settings.LoadSetting(settings).DBConnectionString;
                }
                catch
                {
                    _connectionString = string.Empty;
                }
            }
            return _connectionString;
        }
    }
}
