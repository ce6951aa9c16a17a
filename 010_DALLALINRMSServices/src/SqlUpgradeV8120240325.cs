/*
 * Adds a num column to dish_rfid_mapping through a temporary stored procedure that is created,
 * called and dropped.
 */
using System;

namespace DALLALIN.RMS.Services
{
    public class SqlUpgradeV8120240325 : DALLALIN.RMS.Services.ISqlUpgrade
    {
        public string Version
        {
            get
            {
                return "V8120240325";
            }
        }

        public string Sql
        {
            get
            {
                // The column check in schema rmsdb skips the ALTER on reruns. Because of the
                // DECIMAL(11,4) type and default 1, every existing mapping gets a quantity of
                // 1.0000.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';

    IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'dish_rfid_mapping' AND COLUMN_NAME = 'num') THEN
      ALTER TABLE `dish_rfid_mapping` ADD COLUMN `num` DECIMAL(11,4) DEFAULT 1 NOT NULL COMMENT '数量' AFTER `rfid_no`;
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
