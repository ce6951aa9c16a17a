/*
 * Supplies a version label and a MySQL script that adds is_allow_reduction_amount to dish, guarded
 * by an INFORMATION_SCHEMA check so a rerun skips it.
 */
namespace DALLALIN.RMS.Services
{
    public class SqlUpgradeV8120221106 : ISqlUpgrade
    {
        public string Version
        {
            get { return "V8120221106"; }
        }
        public string Sql
        {
            get
            {
                // Because of DEFAULT 1, every existing dish row starts with the flag set to 1 once
                // the column is added.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';
    
IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'dish' AND COLUMN_NAME = 'is_allow_reduction_amount') THEN
    Alter table `dish`  add column `is_allow_reduction_amount` TINYint(4) DEFAULT 1 NOT NULL COMMENT '是否允许参与减免金额 1-允许 0-不允许' after `is_ticket_pay`;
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
