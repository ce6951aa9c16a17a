/*
 * Supplies a version label and a MySQL script that adds three columns to transfer_data_config in
 * one ALTER, using the same create-call-drop procedure pattern.
 */
namespace DALLALIN.RMS.Services {
    public class SqlUpgradeV8120220729 : ISqlUpgrade {
        public string Version {
            get { return "V8120220729"; }
        }
        public string Sql  {
            // Only group_limit_payment_json is checked, so the three columns are added together or
            // not at all, each chained by AFTER onto the one before it.
            get { return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';
    
IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'transfer_data_config' AND COLUMN_NAME = 'group_limit_payment_json') THEN
  ALTER TABLE `transfer_data_config`   
  ADD COLUMN `group_limit_payment_json` VARCHAR(2000) DEFAULT ''  NOT NULL   COMMENT '分组限制结算方式配置' AFTER `t_z1`,
  ADD COLUMN `created_on` DATETIME NULL   COMMENT '创建时间' AFTER `group_limit_payment_json`,
  ADD COLUMN `time_stamp` TIMESTAMP DEFAULT CURRENT_TIMESTAMP  NOT NULL   COMMENT '时间戳' AFTER `created_on`;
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
