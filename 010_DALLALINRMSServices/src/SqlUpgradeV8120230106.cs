/*
 * Supplies a version label and a MySQL script that adds return_dish_minutes_limit to
 * role_permission_limit when the column is missing.
 */
namespace DALLALIN.RMS.Services
{
    public class SqlUpgradeV8120230106 : ISqlUpgrade
    {
        public string Version
        {
            get { return "V8120230106"; }
        }
        public string Sql
        {
            get
            {
                // Existing rows get DEFAULT 0. The column is placed AFTER monthly_cut_limit, so
                // that column has to exist in role_permission_limit.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';
    
IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'role_permission_limit' AND COLUMN_NAME = 'return_dish_minutes_limit') THEN
    Alter table `role_permission_limit` add column `return_dish_minutes_limit` int(8) DEFAULT 0 NOT NULL COMMENT '限制N分钟后才可以退菜' after `monthly_cut_limit`;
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
