/*
 * Returns a MySQL upgrade script, tagged with a fixed version string, that redefines
 * dictionary_data.data_value.
 */
namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 升级脚本 字典表调整
    /// </summary>
    public class SqlUpgradeV8120240807 : ISqlUpgrade
    {
        /// <summary>
        /// 版本
        /// </summary>
        public string Version
        {
            get { return "V8120240807"; }
        }

        /// <summary>
        /// SQL
        /// </summary>
        public string Sql
        {
            get
            {
                // The ALTER has no existence check. It makes data_value VARCHAR(2000), nullable,
                // utf8, so running it again only restates the same definition.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';

ALTER TABLE `dictionary_data` CHANGE `data_value` `data_value` VARCHAR (2000) CHARSET utf8 COLLATE utf8_general_ci NULL COMMENT '值';

END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;
";
            }
        }
    }
}
