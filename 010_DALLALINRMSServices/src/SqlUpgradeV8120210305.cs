/*
 * Creates upload_log_log, a MEMORY-engine log of per-terminal upload times, if the table does not
 * exist.
 */
using System;

namespace DALLALIN.RMS.Services
{
    public class SqlUpgradeV8120210305 : ISqlUpgrade
    {
        public string Version => "V8120210305";
        /// <summary>
        /// ENGINE=MEMORY keeps rows in RAM, so they are lost when the MySQL server restarts while
        /// the table definition stays. is_uploaded has no default, so inserts must set it.
        /// </summary>
        public string Sql => 
@"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    CREATE TABLE IF NOT EXISTS `upload_log_log` (
      `log_id` MEDIUMINT(8) UNSIGNED NOT NULL AUTO_INCREMENT COMMENT '数据日志ID，主键',
      `terminal_id` MEDIUMINT(8) UNSIGNED NOT NULL DEFAULT '0',
      `log_date` DATETIME NOT NULL DEFAULT '1900-01-01 00:00:00' COMMENT '获取时间',
      `is_uploaded` TINYint(4) NOT NULL COMMENT '是否已上传',
      `created_on` DATETIME NOT NULL DEFAULT '1900-01-01 00:00:00' COMMENT '创建时间',
      PRIMARY KEY (`log_id`),
      KEY idx_terminal(created_on,terminal_id,is_uploaded),
      KEY idx_log_date(log_date,terminal_id)
    ) ENGINE=MEMORY DEFAULT CHARSET=utf8 COMMENT='数据上传日志表';
END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;
";
    }
}
