/*
 * Creates the remind_message table inside a temporary stored procedure that is created, called and
 * dropped. Because it uses CREATE TABLE IF NOT EXISTS, a repeated run leaves an existing table
 * untouched.
 */
using System;

namespace DALLALIN.RMS.Services
{
    public class SqlUpgradeV8120230821 : DALLALIN.RMS.Services.ISqlUpgrade
    {
        public string Version
        {
            get
            {
                return "V8120230821";
            }
        }

        public string Sql
        {
            get
            {
                // The index is named idx_businss_type, spelled exactly as the V8120230910 script
                // looks it up. Renaming it here would make that later check miss it.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';

CREATE TABLE IF NOT EXISTS `remind_message`(  
  `id` INT(10) UNSIGNED NOT NULL AUTO_INCREMENT COMMENT '主键id',
  `business_type` TINYint(4) NOT NULL DEFAULT 0 COMMENT '业务类型(1-划单提醒)',
  `message_text` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '消息内容',
  `created_on` DATETIME NOT NULL COMMENT '创建时间',
  PRIMARY KEY (`id`),
  INDEX `idx_businss_type` (`business_type`),
  INDEX `idx_created_on` (`created_on`)
) ENGINE=INNODB CHARSET=utf8 COLLATE=utf8_general_ci
COMMENT='消息提醒';

END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;
";
            }
        }
    }
}
