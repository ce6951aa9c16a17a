/*
 * Supplies a version label and a MySQL script that adds invoice_remark to consumption and
 * consumption_history, with each ALTER behind an existence check.
 */
namespace DALLALIN.RMS.Services {
    public class SqlUpgradeV8120220809 : ISqlUpgrade {
        public string Version {
            get { return "V8120220809"; }
        }
        public string Sql {
            // The two tables are checked separately, so a rerun after a partial failure adds only
            // the column still missing. Existing rows get an empty string from DEFAULT ''.
            get { return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';
    
IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'consumption' AND COLUMN_NAME = 'invoice_remark') THEN
    ALTER TABLE `consumption` ADD COLUMN `invoice_remark` varchar(100) NOT NULL DEFAULT '' COMMENT '发票备注' AFTER `invoice_money`;
END IF;	
IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'consumption_history' AND COLUMN_NAME = 'invoice_remark') THEN
    ALTER TABLE `consumption_history` ADD COLUMN `invoice_remark` varchar(100) NOT NULL DEFAULT '' COMMENT '发票备注' AFTER `invoice_money`;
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
