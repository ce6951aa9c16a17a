/*
 * Runs SQL script files against the local MySQL database and dumps that database to a timestamped
 * file with mysqldump. Both public methods start from GetConnectionString, which reads the
 * program's own setting and falls back to the installed service's Data\Settings.config, throwing
 * when neither gives a value. BackupDb parses the connection string with
 * MySqlConnectionStringBuilder to build the mysqldump command line. It finds the executable
 * through GetMysqlDumpPath, which looks in a MySql\bin folder next to the service folder before
 * relying on the system path.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using MySql.Data.MySqlClient;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 本地 MySQL 数据库：执行脚本文件、备份
    /// </summary>
    public static class DBHelper
    {
        /// <summary>
        /// 本地数据库连接字符串：程序的 Data\Settings.config，没有时取已安装服务的 Data\Settings.config
        /// </summary>
        private static string GetConnectionString()
        {
            string connectionString = Settings.Intance.DBConnectionString;
            if (string.IsNullOrWhiteSpace(connectionString))
            {
                // Fallback for when the program's own setting is blank; a blank service path skips
                // this lookup and leads to the exception below.
                string servicePath = UpdateUtil.GetServicePath();
                if (!string.IsNullOrWhiteSpace(servicePath))
                {
                    connectionString = Settings.LoadSetting(Path.Combine(servicePath, "Data", "Settings.config")).DBConnectionString;
                }
            }
            // Checked after the fallback, so both sources being empty ends in one explicit error
            // instead of a failed connection attempt.
            if (string.IsNullOrWhiteSpace(connectionString))
            {
                throw new InvalidOperationException("未配置数据库连接，请检查Data\\Settings.config");
            }
            return connectionString;
        }

        /// <summary>
        /// 执行 SQL 脚本文件（支持 DELIMITER）
        /// </summary>
        public static void ExcuteSqlFile(string sqlFile)
        {
            string sql = File.ReadAllText(sqlFile, Encoding.UTF8);
            using (MySqlConnection connection = new MySqlConnection(GetConnectionString()))
            {
                connection.Open();
                // MySqlScript splits the text into statements and honours DELIMITER lines, so
                // procedure or trigger bodies that contain semicolons run as one statement;
                // Execute returns the statement count that is logged.
                MySqlScript script = new MySqlScript(connection, sql);
                int count = script.Execute();
                LogUtil.Info(string.Format("执行脚本{0}完成，共{1}条语句", sqlFile, count));
            }
        }

        /// <summary>
        /// 用 mysqldump 备份本地数据库到指定文件夹，返回备份文件路径
        /// </summary>
        public static string BackupDb(string dir)
        {
            MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder(GetConnectionString());
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            // Name is the database name plus local time to the second, e.g. a database named shop
            // gives shop_yyyyMMddHHmmss.sql; two backups within the same second would share one
            // name.
            string backupFile = Path.Combine(dir, string.Format("{0}_{1}.sql", builder.Database, DateTime.Now.ToString("yyyyMMddHHmmss")));
            StringBuilder args = new StringBuilder();
            args.AppendFormat("--host=\"{0}\" --port={1} --user=\"{2}\"", builder.Server, builder.Port, builder.UserID);
            // --single-transaction dumps transactional tables from one consistent snapshot without
            // locking them, --routines and --triggers put stored code into the dump, and utf8mb4
            // keeps four-byte characters intact.
            args.Append(" --single-transaction --routines --triggers --default-character-set=utf8mb4");
            args.AppendFormat(" --result-file=\"{0}\" \"{1}\"", backupFile, builder.Database);

            using (Process process = new Process())
            {
                process.StartInfo.FileName = GetMysqlDumpPath();
                process.StartInfo.Arguments = args.ToString();
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.RedirectStandardError = true;
                process.StartInfo.RedirectStandardOutput = true;
                // The password is passed through the environment so it does not show in the process list.
                process.StartInfo.EnvironmentVariables["MYSQL_PWD"] = builder.Password;
                process.Start();
                // Stderr is drained asynchronously while stdout is read to the end, so mysqldump
                // cannot stall on a full pipe buffer, which could happen if one stream were read
                // only after the other finished.
                var errorTask = process.StandardError.ReadToEndAsync();
                process.StandardOutput.ReadToEnd();
                string error = errorTask.Result;
                process.WaitForExit();
                // A non-zero exit code counts as failure, and the captured stderr text becomes the
                // exception message.
                if (process.ExitCode != 0)
                {
                    throw new Exception("备份数据库失败：" + error);
                }
            }
            LogUtil.Info("备份数据库完成：" + backupFile);
            return backupFile;
        }

        /// <summary>
        /// 安装目录下 MySql\bin 中的 mysqldump，没有时用系统路径中的 mysqldump
        /// </summary>
        private static string GetMysqlDumpPath()
        {
            string servicePath = UpdateUtil.GetServicePath();
            if (!string.IsNullOrWhiteSpace(servicePath))
            {
                // The folder searched is the parent of the service folder, so MySql\bin is
                // expected as a sibling of the service directory.
                DirectoryInfo parent = new DirectoryInfo(servicePath).Parent;
                if (parent != null)
                {
                    string dump = Path.Combine(parent.FullName, "MySql", "bin", "mysqldump.exe");
                    if (File.Exists(dump))
                    {
                        return dump;
                    }
                }
            }
            // A bare name is resolved through the system PATH when the process starts.
            return "mysqldump";
        }
    }
}
