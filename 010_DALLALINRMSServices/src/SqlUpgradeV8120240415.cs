namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 升级脚本 打印配置改由云端下发：记下本店尚未使用云端打印配置，
    /// 执行后由 SqlUpgradeManger 调用 PrintService.CheckUseCloudPrintConfig 上报本地配置
    /// </summary>
    public class SqlUpgradeV8120240415 : ISqlUpgrade
    {
        /// <summary>
        /// 版本
        /// </summary>
        public string Version
        {
            get { return "V8120240415"; }
        }

        /// <summary>
        /// SQL
        /// </summary>
        public string Sql
        {
            get
            {
                return @"INSERT IGNORE INTO `system_config` (`key`, `value`, `remark`) VALUES ('use_cloud_print_config', '0', '已使用云端打印配置');";
            }
        }
    }
}
