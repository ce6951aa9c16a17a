/*
 * Supplies a version label and a MySQL script that adds dining_order_id to ol_yiding_order when
 * the column is missing.
 */
namespace DALLALIN.RMS.Services
{
    public class SqlUpgradeV8120220920 : ISqlUpgrade
    {
        public string Version
        {
            get { return "V8120220920"; }
        }
        public string Sql
        {
            get
            {
                // Existing rows get 0 from the DEFAULT. The column is placed AFTER pos_book_id, so
                // that column must already exist or the ALTER fails.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';
    
IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'ol_yiding_order' AND COLUMN_NAME = 'dining_order_id') THEN
    ALTER TABLE `ol_yiding_order` ADD COLUMN `dining_order_id` int(10) NOT NULL DEFAULT 0 COMMENT '线下订单id' AFTER `pos_book_id`;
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
