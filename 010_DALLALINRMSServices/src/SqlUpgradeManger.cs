/*
 * Finds every ISqlUpgrade implementation in this assembly once and runs each one's MySQL script at
 * most once per install. The static constructor fills the shared _upgrades list. ExeUpgrade walks
 * that list and skips any upgrade whose '<Version>.v' marker file already exists in the upgradeSql
 * folder. It writes the marker only after the script succeeds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using MySql.Data.MySqlClient;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Services
{
    public static class SqlUpgradeManger
    {
        /// <summary>
        /// Filled only by the static constructor. Its order is whatever reflection returns, not
        /// sorted by Version, and ExeUpgrade runs the scripts in that order.
        /// </summary>
        private static List<ISqlUpgrade> _upgrades;

        static SqlUpgradeManger()
        {
            _upgrades = new List<ISqlUpgrade>();
            try
            {
                foreach (Type type in Assembly.GetAssembly(typeof(SqlUpgradeManger)).GetTypes()
                    .Where(t => t.GetInterfaces().Contains(typeof(ISqlUpgrade))).ToArray())
                {
                    // Each type needs a public parameterless constructor. If one throws, the catch
                    // ends the whole scan, so types after it are never loaded.
                    _upgrades.Add((ISqlUpgrade)Activator.CreateInstance(type));
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("获取升级脚本类错误", ex);
            }
        }

        public static void ExeUpgrade()
        {
            string upgradeDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "upgradeSql");
            if (!Directory.Exists(upgradeDir))
            {
                Directory.CreateDirectory(upgradeDir);
            }
            LogUtil.Info(string.Format("开始检查升级脚本...数量-{0}", _upgrades.Count));
            foreach (ISqlUpgrade upgrade in _upgrades)
            {
                if (string.IsNullOrWhiteSpace(upgrade.Sql))
                {
                    continue;
                }
                try
                {
                    // For Version "V8120210315" the marker is upgradeSql\V8120210315.v under the
                    // application base directory.
                    string flagFile = Path.Combine(upgradeDir, upgrade.Version + ".v");
                    if (!File.Exists(flagFile))
                    {
                        using (MySqlConnection conn = new MySqlConnection(Settings.Intance.DBConnectionString))
                        {
                            // MySqlScript honours the scripts' DELIMITER lines, so each stored
                            // procedure body is sent whole.
                            new MySqlScript(conn, upgrade.Sql).Execute();
                        }
                        LogUtil.Info("执行升级脚本[" + upgrade.Version + "]完成...");
                        // This extra step runs only for that one upgrade, and before the marker is
                        // written, so if it throws the script runs again next time.
                        if (upgrade is SqlUpgradeV8120240415)
                        {
                            PrintService.Instance.CheckUseCloudPrintConfig();
                        }
                        File.Create(flagFile).Dispose();
                    }
                }
                catch (Exception ex)
                {
                    // A failure leaves no marker, so the upgrade is retried on the next call. The
                    // loop goes on with the remaining upgrades.
                    LogUtil.Error("执行升级脚本[" + upgrade.Version + "]错误", ex);
                }
            }
        }
    }
}
