/*
 * Reshapes remind_message and renames it to cross_remind_message inside a temporary stored
 * procedure. Each step is guarded, so the script can run against a database at any stage of this
 * change.
 */
using System;

namespace DALLALIN.RMS.Services
{
    public class SqlUpgradeV8120230910 : DALLALIN.RMS.Services.ISqlUpgrade
    {
        public string Version
        {
            get
            {
                return "V8120230910";
            }
        }

        public string Sql
        {
            get
            {
                // The order matters. business_type is renamed to message_data_type first, because
                // message_data_id is placed after it and the key is built on it. The table rename
                // comes last so the earlier checks still find remind_message. Once the table has
                // been renamed, a rerun finds no remind_message and skips every step. An
                // idx_businss_type created by the V8120230821 script makes the index check skip
                // its ADD KEY.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';

IF EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'remind_message' AND COLUMN_NAME = 'business_type') THEN
    ALTER TABLE `remind_message` CHANGE `business_type` `message_data_type` TINYint(4) DEFAULT 0 NOT NULL COMMENT '消息数据类型(1-订单 2-商品分类 3-菜品)';
END IF;	   

IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'remind_message' AND COLUMN_NAME = 'message_data_id') 
and EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'remind_message')
THEN
    ALTER TABLE `remind_message` ADD COLUMN `message_data_id` INT(10) DEFAULT 0 NOT NULL COMMENT '消息数据id' AFTER `message_data_type`;
END IF;	  

IF NOT EXISTS(SELECT 1 FROM information_schema.statistics WHERE table_name = 'remind_message' AND index_name = 'idx_businss_type')
and EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'remind_message')
THEN 
	ALTER TABLE `remind_message` ADD  KEY `idx_businss_type` (`message_data_type`);
END IF;

IF EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'remind_message')
and not EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'cross_remind_message')
 THEN
    Rename table `remind_message` to `cross_remind_message`;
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
