/*
 * Adds belong_user_id to table_status_mapping and, in the same ALTER, redefines the id and
 * created_on columns. It uses a procedure that is created, called and dropped.
 */
using System;

namespace DALLALIN.RMS.Services
{
    public class SqlUpgradeV8120240118 : DALLALIN.RMS.Services.ISqlUpgrade
    {
        public string Version
        {
            get
            {
                return "V8120240118";
            }
        }

        public string Sql
        {
            get
            {
                // All three changes share one guard on belong_user_id, so they apply together
                // once. created_on becomes nullable and moves after table_status, and existing
                // rows get belong_user_id 0.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';

    IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'table_status_mapping' AND COLUMN_NAME = 'belong_user_id') THEN
        ALTER TABLE `table_status_mapping`   
	CHANGE `table_status_mapping_id` `table_status_mapping_id` INT(11) NOT NULL AUTO_INCREMENT COMMENT '餐台状态映射ID'  FIRST,
	CHANGE `created_on` `created_on` DATETIME NULL COMMENT '创建时间'  AFTER `table_status`,
	ADD COLUMN `belong_user_id` MEDIUMINT(8) UNSIGNED DEFAULT 0 NOT NULL COMMENT '归属用户ID' AFTER `created_on`;
    END IF;

END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;
";
            }
        }
    }
}
