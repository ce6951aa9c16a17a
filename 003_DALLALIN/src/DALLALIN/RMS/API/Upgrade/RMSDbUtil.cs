/*
 * Static helpers that the upgrade process uses to write and read upgrade-related keys in the local
 * system_config table through SystemBiz, and to reload the cached shop configuration. Every value
 * is stored as text. UpdateForceUpgradeProcess uses decimal.ToString with the current culture, so
 * the stored number follows that culture's decimal separator.
 */
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using System;
using System.Linq;

namespace DALLALIN.RMS.API.Upgrade
{
    /// <summary>
    /// 升级过程写入本地库 system_config 的信息
    /// </summary>
    public static class RMSDbUtil
    {
        /// <summary>
        /// 强制升级进度（upgrade_process，0-100），客户端由 UpgradeBiz.GetForeceUpgradeProcess 读取
        /// </summary>
        public static void UpdateForceUpgradeProcess(decimal process)
        {
            SystemBiz.Instance.SaveSystemConfig(new SystemConfigInfo() { Key = "upgrade_process", Value = process.ToString() });
        }

        /// <summary>
        /// 客户端升级标志（upgrade_flag），客户端据此检查升级
        /// </summary>
        public static void UpdateSystemConfigUpgradeFlag(string upgradeFlag)
        {
            SystemBiz.Instance.SaveSystemConfig(new SystemConfigInfo() { Key = "upgrade_flag", Value = upgradeFlag });
        }

        /// <summary>
        /// 当前使用的版本（db_use_version）
        /// </summary>
        public static void UpdateSystemConfigDBUseVersion(string version)
        {
            SystemBiz.Instance.SaveSystemConfig(new SystemConfigInfo() { Key = "db_use_version", Value = version });
        }

        /// <summary>
        /// 当前使用的版本（db_use_version），升级包中从此版本起升级
        /// </summary>
        public static string GetMainCurrentVersion()
        {
            // Scans the whole config list. When the key is absent or its value is null, the result
            // is an empty string, not null.
            return SystemBiz.Instance.FindSystemConfigList().Where(o => o.Key == "db_use_version").Select(o => o.Value).FirstOrDefault() ?? string.Empty;
        }

        /// <summary>
        /// 重新读取门店配置，数据库连不上时抛出异常
        /// </summary>
        public static void InitShopConfigInfo()
        {
            // If no ShopConfig instance exists yet, reading Instance loads it once and Reset then
            // loads it a second time. Otherwise the existing instance is refreshed in place.
            ShopConfig.Instance.Reset();
        }
    }
}
